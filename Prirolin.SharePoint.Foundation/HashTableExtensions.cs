/*
 * Extension methods that treat a Hashtable as a keyed settings store. Write adds, changes or
 * removes an entry and reports whether anything changed, and Read returns a typed value or a
 * default.
 */
using System;
using System.Collections;

namespace Prirolin.SharePoint
{
    public static class HashTableExtension
    {
        static public bool Write(this Hashtable ht, string key, object value)
        {
            if (ht == null)
            {
                throw new ArgumentNullException("ht");
            }

            if (ht.ContainsKey(key))
            {
                // Writing null deletes an existing key, so this method never stores null.
                if (value == null)
                {
                    ht.Remove(key);
                    return true;
                }
                else
                {
                    // if not equal to new value then update
                    if (!ht[key].Equals(value))
                    {
                        ht[key] = value;
                        return true;
                    }
                }
            }
            else
            {
                // Writing null for a missing key does nothing and returns false.
                if (value != null)
                {
                    ht.Add(key, value);
                    return true;
                }
            }
            // return false because no update occurred
            return false;
        }
        static public T Read<T>(this Hashtable ht, string key, T defaultValue)
        {
            if (ht == null)
            {
                throw new ArgumentNullException("ht");
            }

            if (ht.ContainsKey(key))
            {
                // The cast throws InvalidCastException when the stored value is not a T, for
                // example an int stored under the key and read as string.
                return (T)ht[key];
            }
            else
            {
                return defaultValue;
            }
        }
    }
}
