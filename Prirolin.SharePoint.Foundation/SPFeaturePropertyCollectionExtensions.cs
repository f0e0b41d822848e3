/*
 * Reads and changes feature properties by name, falling back to a default on read.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;

namespace Prirolin.SharePoint
{
    public static class SPFeaturePropertyCollectionExtensions
    {
        static public string Read(this SPFeaturePropertyCollection collection, string name, string defaultValue)
        {
            SPFeatureProperty property = collection[name];

            // A property holding an empty string reads as defaultValue, the same as a missing one.
            if (property != null && string.IsNullOrEmpty(property.Value) == false)
            {
                return property.Value;
            }

            return defaultValue;
        }

        static public bool Write(this SPFeaturePropertyCollection collection, string name, string value)
        {
            SPFeatureProperty property = collection[name];

            // Only existing properties change; a missing name returns false and adds nothing. The
            // comparison is ordinal and case sensitive, and nothing here saves the change.
            if (property != null)
            {
                if (string.Equals(property.Value, value, System.StringComparison.Ordinal) == false)
                {
                    property.Value = value;
                    return true;
                }
            }

            return false;
        }
    }
}
