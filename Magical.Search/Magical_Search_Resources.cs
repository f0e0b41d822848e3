/*
 * Returns the string for a resource key in the current thread's UI language, taken from the
 * Magical.Search resources.
 */
using System;
using System.Threading;
using Microsoft.SharePoint.Utilities;

namespace Magical.Search
{
    public class Magical_Search_Resources
    {
        public static string GetString(string key)
        {
            uint lcid = (uint)Thread.CurrentThread.CurrentUICulture.LCID;
            // For key Title this builds $Resources:Title, the expression form that
            // GetLocalizedString resolves.
            string expKey = String.Format("$Resources:{0}", key);

            return SPUtility.GetLocalizedString(expKey, "Magical.Search", lcid);
        }
    }
}
