/*
 * Looks up localized strings from the Magical.RecordCenter resources in the current thread's UI
 * culture; Resources only inherits this lookup.
 */
using Microsoft.SharePoint.Utilities;
using System.Threading;

namespace Magical.RecordCenter {
    public class Magical_RecordCenter_Resources {
        public static string GetString(string key) {
            uint LCID = (uint)System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;
            // The key is wrapped in the $Resources: form, so the key Title becomes
            // $Resources:Title.
            string resource = $"$Resources:{key}";
            return SPUtility.GetLocalizedString(resource, "Magical.RecordCenter", LCID);
        }
    }
}

namespace Magical.RecordCenter {
    internal class Resources : Magical_RecordCenter_Resources {
    }
}
