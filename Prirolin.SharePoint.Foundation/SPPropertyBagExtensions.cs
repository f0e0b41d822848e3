/*
 * Reads and writes string values in an SPPropertyBag. Neither method calls Update, so saving is
 * left to the caller.
 */
using System;
using Microsoft.SharePoint.Utilities;

namespace Prirolin.SharePoint
{
    public static class SPPropertyBagExtensions
    {
        static public bool Write(this SPPropertyBag properties, string key, object value)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            // Values are stored as text, so 5 is stored as "5", and null becomes an empty string
            // rather than removing the key.
            string valueAsString = value == null ? "" : value.ToString();

            // add or replace a new metadata value key
            if (properties.ContainsKey(key))
            {
                // The comparison is ordinal and case sensitive, so writing "Yes" over "yes" counts
                // as a change and returns true.
                if (string.Compare(properties[key], valueAsString, System.StringComparison.Ordinal) != 0)
                {
                    properties[key] = valueAsString;
                    return true;
                }
            }
            else
            {
                properties.Add(key, valueAsString);
                return true;
            }

            return false;
        }

        static public string Read(this SPPropertyBag properties, string key, string defaultValue)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            if (properties.ContainsKey(key))
            {
                // A key that is present with an empty value returns that empty string, not
                // defaultValue.
                return properties[key];
            }        

            return defaultValue;
        }

    }
}
