using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines extension methods over <see cref="SPSite"/>
    /// </summary>
    public static class SPSiteExtensions
    {
        /// <summary>
        /// Specifies the name of the root web property that stores the type of the metadata provider
        /// </summary>
        private const string MetadataProviderKey = "SOLLAZA.MetadataProvider";

        /// <summary>
        /// Rebases the url
        /// </summary>
        /// <returns>a string</returns>
        /// <param name="site">Related SPSite</param>
        /// <param name="url">an url</param>
        public static string RebaseUrl(this SPSite site, string url)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }
            // new Uri throws for a null string or one that is not an absolute URI.
            return RebaseUrl(site, new Uri(url)).ToString();
        }

        /// <summary>
        /// Rebases the url
        /// </summary>
        /// <returns>an Uri</returns>
        /// <param name="site">Related SPSite</param>
        /// <param name="uri">an Uri</param>
        public static Uri RebaseUrl(this SPSite site, Uri uri)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            // Maps the URI onto the alternate access URL of the site's own zone.
            return SPFarm.Local.AlternateUrlCollections.RebaseUriWithAlternateUri(uri, site.Zone);
        }

        /// <summary>
        /// Gets a value indicating wether the specified <see cref="SPSite"/> is root site or not
        /// </summary>
        /// <returns>true if root site, else false</returns>
        /// <param name="site">specified SPSite instance</param>
        public static bool IsRoot(this SPSite site)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            // Ordinal match against "/", so only the collection at the web application root
            // counts.
            return String.Equals(@"/", site.ServerRelativeUrl, StringComparison.Ordinal);
        }

        /// <summary>
        /// Finds the root site collection
        /// </summary>
        /// <returns>an SPSite</returns>
        /// <param name="site">SPSite instance</param>
        /// <remarks>Caller is responsible to call Dispose()</remarks>
        public static SPSite FindRootSPSite(this SPSite site)
        {
            // Opens the root collection through the response URL of the same zone as this site.
            // The returned SPSite is a new instance that the caller must dispose.
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            Uri uri = site.WebApplication.GetResponseUri(site.Zone);
            return new SPSite(uri.ToString());
        }

        /// <summary>
        /// Synchronizes the administrators of this instance and the target
        /// </summary>
        /// <param name="site">SPSite instance</param>
        /// <param name="target">target instance</param>
        public static void SynchronizeAdmins(this SPSite site, SPSite target)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // Synchronizing a collection with itself is skipped.
            if (site.ID == target.ID) // nothing to do
            {
                return;
            }

            Logger.L.AddInformation(Category.Administration, "Synchronizing admins from {0} to {1}", site.Url, target.Url);

            SPUserCollection su = site.RootWeb.SiteUsers;
            SPUserCollection tu = target.RootWeb.SiteUsers;
            su.Synchronize(tu, true);
        }

        /// <summary>
        /// Synchronizes the visitors of this instance and the target
        /// </summary>
        /// <param name="site">SPSite instance</param>
        /// <param name="target">target instance</param>
        public static void SynchronizeVisitors(this SPSite site, SPSite target)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (site.ID == target.ID) // nothing to do
            {
                return;
            }

            // If either collection has no associated visitor group, nothing is synchronized or
            // logged.
            if (site.RootWeb.AssociatedVisitorGroup != null && target.RootWeb.AssociatedVisitorGroup != null)
            {
                Logger.L.AddInformation(Category.Administration, "Synchronizing visitors from {0} to {1}", site.Url, target.Url);

                SPUserCollection su = site.RootWeb.AssociatedVisitorGroup.Users;
                SPUserCollection tu = target.RootWeb.AssociatedVisitorGroup.Users;
                su.Synchronize(tu, false);
            }
        }

        /// <summary>
        /// Sets the metadata provider of the site collection
        /// </summary>
        /// <returns>true if changed, else false</returns>
        /// <param name="site">SPSite instance</param>
        /// <param name="provider">a type derived from <see cref="SiteMetadata"/></param>
        public static bool SetMetadataProvider(this SPSite site, Type provider)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            // Stores the assembly-qualified type name so GetMetadata can create the provider from
            // this property.
            return site.RootWeb.Properties.Write(MetadataProviderKey, provider.AssemblyQualifiedName);
        }

        /// <summary>
        /// Creates the metadata of the site collection through its metadata provider
        /// </summary>
        /// <returns>the metadata, or null if no provider is set</returns>
        /// <param name="site">SPSite instance</param>
        public static T GetMetadata<T>(this SPSite site) where T : SiteMetadata
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            // Returns null when no provider type is set.
            return site.RootWeb.CreateObjectFromPropertyString<T>(MetadataProviderKey, site);
        }

        /// <summary>
        /// Synchronizes Search Box related properties
        /// </summary>
        /// <param name="site">SPSite instance</param>
        /// <param name="target">target instance</param>
        public static void SynchronizeSearchBox(this SPSite site, SPSite target)
        {
            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            if (site.ID == target.ID)
            {
                return;
            }

            bool commit = false;
            // Keys must match the stored property names exactly.
            string[] keys = 
            {
                "SRCH_ENH_FTR_URL",
                "SRCH_SITE_DROPDOWN_MODE",
                "SRCH_TRAGET_RESULTS_PAGE"
            };

            foreach (string key in keys)
            {
                string value = site.RootWeb.AllProperties.Read(key, String.Empty);
                // An empty source value is skipped, so it never clears the target's value.
                if (!String.IsNullOrEmpty(value))
                {
                    commit |= target.RootWeb.AllProperties.Write(key, value);
                }
            }

            // The target root web is saved once, and only if some write actually changed a value.
            if (commit)
            {
                target.RootWeb.Update();
            }
        }
    }
}
