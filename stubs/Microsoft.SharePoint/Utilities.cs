// Stand-in for SharePoint's utilities (Microsoft.SharePoint.Utilities): resources from the hive's Resources folder, redirects, encoders.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Utilities
{
    [Flags]
    public enum SPRedirectFlags
    {
        Default = 0, CheckUrl = 1, Trusted = 2, RelativeToLayoutsPage = 4, UseSource = 8,
        RelativeToLocalizedLayoutsPage = 16, DoNotEncodeUrl = 32, DoNotEndResponse = 64, Static = 128
    }

    public class SPPropertyBag : StringDictionary
    {
        /// <summary>
        /// Does nothing in this stub, whereas SharePoint saves the bag's changes only on Update.
        /// </summary>
        public void Update()
        {
        }
    }

    public static class SPUtility
    {
        static readonly Regex resourceToken = new Regex(@"\$Resources:(?:(?<file>[^,;]+),)?(?<key>[^;]+);?");
        static readonly Dictionary<string, Dictionary<string, string>> resourceFiles = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The folder the farm is installed in: FEATURES, Resources, _layouts, ...</summary>
        public static string Hive
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>Replaces each $Resources:file,key; (or $Resources:key; of the default file) by its text for the language; an unknown key stays as it is.</summary>
        public static string GetLocalizedString(string source, string defaultResourceFile, uint language)
        {
            if (string.IsNullOrEmpty(source))
                return source;

            string culture = new CultureInfo((int)language).Name;
            return resourceToken.Replace(source, m =>
            {
                string file = m.Groups["file"].Success ? m.Groups["file"].Value : defaultResourceFile;
                string value;
                foreach (string name in new[] { file + "." + culture, file })
                    if (ReadResources(name).TryGetValue(m.Groups["key"].Value, out value))
                        return value;
                return m.Value;
            });
        }

        static Dictionary<string, string> ReadResources(string name)
        {
            Dictionary<string, string> values;
            if (!resourceFiles.TryGetValue(name, out values))
            {
                string path = Path.Combine(Hive, "Resources", name + ".resx");
                values = File.Exists(path)
                    ? XElement.Load(path).Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"))
                    : new Dictionary<string, string>();
                resourceFiles[name] = values;
            }
            return values;
        }

        public static bool Redirect(string url, SPRedirectFlags flags, HttpContext context)
        {
            return Redirect(url, flags, context, null);
        }

        /// <summary>Redirects to the url (to the Source of the request with UseSource); a relative url is one of the current web's layouts pages.</summary>
        public static bool Redirect(string url, SPRedirectFlags flags, HttpContext context, string queryString)
        {
            string source = context.Request.QueryString["Source"];
            // This stub does not act on CheckUrl, Trusted or the layouts flags: it follows Source
            // as given and reads every relative url as a layouts page. SharePoint checks that a
            // Source url is local and uses RelativeToLayoutsPage to choose the layouts folder.
            if ((flags & SPRedirectFlags.UseSource) != 0 && !string.IsNullOrEmpty(source))
                url = source;
            else if (!url.StartsWith("/") && !Uri.IsWellFormedUriString(url, UriKind.Absolute))
                url = SPContext.Current.Web.Url + "/_layouts/" + url;

            if (!string.IsNullOrEmpty(queryString))
                url += (url.Contains("?") ? "&" : "?") + queryString;

            context.Response.Redirect(url, (flags & SPRedirectFlags.DoNotEndResponse) == 0);
            return true;
        }
    }

    public static class SPHttpUtility
    {
        public static string EcmaScriptStringLiteralEncode(string scriptLiteralToEncode)
        {
            return HttpUtility.JavaScriptStringEncode(scriptLiteralToEncode);
        }
    }

    public static class SPEncode
    {
        public static string UrlEncode(string urlToEncode)
        {
            return Uri.EscapeDataString(urlToEncode ?? string.Empty);
        }
    }
}
