using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;

namespace Prirolin.SharePoint
{
    public static class SPFieldCollectionExtensions
    {
        /// <summary>
        /// Finds a field by ID.
        /// </summary>
        /// <param name="fields">The field collection, which contains the field to find.</param>
        /// <param name="id">The ID of the field.</param>
        /// <returns>An SPField object that represents the column in the field collection, if the column is in the collection. If the column is not in the collection, the method returns null.</returns>
        static public SPField FindById(this SPFieldCollection fields, Guid id)
        {
            if (fields == null)
            {
                throw new ArgumentNullException("fields");
            }

            // Any exception from the indexer, not only a missing field, is turned into null.
            try
            {
                return fields[id];
            }
            catch (Exception)
            {
                return null;
            }            
        }
    }
}
