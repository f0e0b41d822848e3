/*
 * Reads and writes entries in a persisted object's Properties hashtable through the Hashtable Read
 * and Write helpers. Write only reports whether something changed, and nothing here calls Update
 * to save it.
 */
using System;
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint
{
    public static class SPPersistedObjectExtensions
    {
        static public bool Write(this SPPersistedObject obj, string key, object value)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            return obj.Properties.Write(key, value);
        }

        static public T Read<T>(this SPPersistedObject obj, string key, T defaultValue)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }

            return obj.Properties.Read<T>(key, defaultValue);
        }
    }
}
