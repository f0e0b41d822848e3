/*
 * Holds shared string constants, the names of the SOLLAZA features and the relative path of the
 * site metadata page, so that callers use one spelling of each.
 */
namespace Prirolin.SharePoint
{
    class FeatureName
    {
        public const string MetadataRequired = "SOLLAZA.MetadataRequired";
        public const string MetadataRedirect = "SOLLAZA.MetadataRedirect";
        public const string StandardGroups = "SOLLAZA.StandardGroups";
        public const string SynchronizeAdmins = "SOLLAZA.SynchronizeAdmins";
        public const string SynchronizeVisitors = "SOLLAZA.SynchronizeVisitors";
        public const string OwnerRemainsAdmin = "SOLLAZA.OwnerRemainsAdmin";
    }

    class UrlPaths
    {
        public const string SiteMetadata = "SOLLAZA/SPSiteMetadata.aspx";
    }
}
