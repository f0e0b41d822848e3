/*
 * Looks up features in a collection by definition name. The name is mapped to a definition ID
 * through the farm's installed feature definitions, and the collection is then indexed by that ID.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using System.Collections.Generic;
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;

namespace Prirolin.SharePoint
{
    public static class SPFeatureCollectionExtensions
    {
        /// <summary>
        /// Throws, rather than returning false, when the name is empty or not installed in the
        /// farm, because FindByName does.
        /// </summary>
        static public bool IsActivated(this SPFeatureCollection features, string name)
        {
            return features.FindByName(name) != null;
        }

        static public SPFeature FindByName(this SPFeatureCollection features, string name)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            SPFeatureDefinition definition = SPFarm.Local.FeatureDefinitions[name];

            if (definition == null)
            {
                throw new ArgumentOutOfRangeException("name");
            }

            return features[definition.Id];
        }

        public static void Deactivate(this SPFeatureCollection features, string name)
        {
            SPFeature feature = features.FindByName(name);
            if (feature != null)
            {
                // Does nothing when the feature is not active in this collection.
                features.Remove(feature.DefinitionId);
            }
        }
    }
}
