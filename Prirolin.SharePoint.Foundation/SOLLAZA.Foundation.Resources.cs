/*
 * Localized strings. Each static property passes its own key to GetString, which resolves the key
 * in the SOLLAZA.Foundation resource file for the current thread's UI culture. Nothing is cached,
 * so every read is a fresh lookup. The key is the string literal inside each getter, not the
 * property name, so renaming a property leaves its resource entry untouched, while editing a
 * literal needs a matching entry.
 */
using System.Resources;
using Microsoft.SharePoint.Utilities;
using System.Threading;

namespace Prirolin.Foundation
{
    /// <summary>
    /// The class is not static so that Prirolin.SharePoint.Resources can derive from it, and
    /// callers reach these static members through either class name, for example
    /// Resources.Page_QuotaAdmin_Title.
    /// </summary>
    public class SOLLAZA_Foundation_Resources
    {

        /// <summary>
        /// Reading this twice performs two lookups, and if the thread's UI culture changed in
        /// between, the second read returns the text for the new culture.
        /// </summary>
        public static string Announcement_Permissions_Description
        {
            get
            {
                return GetString("Announcement_Permissions_Description");
            }
        }


        /// <summary>
        /// Resolves the token $Resources:Announcement_Permissions_Title, the pattern that every
        /// property below also follows.
        /// </summary>
        public static string Announcement_Permissions_Title
        {
            get
            {
                return GetString("Announcement_Permissions_Title");
            }
        }


        /// <summary>
        /// This getter adds no check of its own when the resource file lacks the key; it returns
        /// whatever GetLocalizedString yields.
        /// </summary>
        public static string InputFormControl_SiteOwner_Title
        {
            get
            {
                return GetString("InputFormControl_SiteOwner_Title");
            }
        }


        public static string InputFormSection_SiteOwner_Description
        {
            get
            {
                return GetString("InputFormSection_SiteOwner_Description");
            }
        }


        public static string InputFormSection_SiteOwner_Title
        {
            get
            {
                return GetString("InputFormSection_SiteOwner_Title");
            }
        }


        /// <summary>
        /// Like the others, this returns text in the reading thread's UI culture, so storing the
        /// result fixes it to that one culture.
        /// </summary>
        public static string JobDefinition_SiteManagement_Description
        {
            get
            {
                return GetString("JobDefinition_SiteManagement_Description");
            }
        }


        public static string JobDefinition_SiteManagement_DisplayName
        {
            get
            {
                return GetString("JobDefinition_SiteManagement_DisplayName");
            }
        }


        public static string LanguagePicker_Label
        {
            get
            {
                return GetString("LanguagePicker_Label");
            }
        }


        /// <summary>
        /// The resource entry must be spelled exactly as this key,
        /// Page_NewSPSitePage_UrlSection_Title, not with the Page_NewSPSite_ prefix that the
        /// neighbouring keys use.
        /// </summary>
        public static string Page_NewSPSitePage_UrlSection_Title
        {
            get
            {
                return GetString("Page_NewSPSitePage_UrlSection_Title");
            }
        }


        public static string Page_NewSPSite_AdminSection_Description
        {
            get
            {
                return GetString("Page_NewSPSite_AdminSection_Description");
            }
        }


        public static string Page_NewSPSite_AdminSection_Title
        {
            get
            {
                return GetString("Page_NewSPSite_AdminSection_Title");
            }
        }


        public static string Page_NewSPSite_Description
        {
            get
            {
                return GetString("Page_NewSPSite_Description");
            }
        }


        public static string Page_NewSPSite_Description_Text
        {
            get
            {
                return GetString("Page_NewSPSite_Description_Text");
            }
        }


        /// <summary>
        /// ToolTip keys such as this one are separate entries from the matching _Text keys, so
        /// changing one text leaves the other as it was.
        /// </summary>
        public static string Page_NewSPSite_Description_ToolTip
        {
            get
            {
                return GetString("Page_NewSPSite_Description_ToolTip");
            }
        }


        public static string Page_NewSPSite_Error
        {
            get
            {
                return GetString("Page_NewSPSite_Error");
            }
        }


        public static string Page_NewSPSite_MissingAuthenticationProvider
        {
            get
            {
                return GetString("Page_NewSPSite_MissingAuthenticationProvider");
            }
        }


        public static string Page_NewSPSite_Owner_Title
        {
            get
            {
                return GetString("Page_NewSPSite_Owner_Title");
            }
        }


        public static string Page_NewSPSite_Progress_Text
        {
            get
            {
                return GetString("Page_NewSPSite_Progress_Text");
            }
        }


        /// <summary>
        /// Page_NewSPSite_Title and Page_NewSPSite_Title_Text are separate keys, because the suffix
        /// is part of the key, so each needs its own entry.
        /// </summary>
        public static string Page_NewSPSite_Title
        {
            get
            {
                return GetString("Page_NewSPSite_Title");
            }
        }


        public static string Page_NewSPSite_TitleDescriptionSection_Description
        {
            get
            {
                return GetString("Page_NewSPSite_TitleDescriptionSection_Description");
            }
        }


        public static string Page_NewSPSite_TitleDescriptionSection_Title
        {
            get
            {
                return GetString("Page_NewSPSite_TitleDescriptionSection_Title");
            }
        }


        public static string Page_NewSPSite_Title_ErrorMessage
        {
            get
            {
                return GetString("Page_NewSPSite_Title_ErrorMessage");
            }
        }


        public static string Page_NewSPSite_Title_Text
        {
            get
            {
                return GetString("Page_NewSPSite_Title_Text");
            }
        }


        public static string Page_NewSPSite_Title_ToolTip
        {
            get
            {
                return GetString("Page_NewSPSite_Title_ToolTip");
            }
        }


        public static string Page_NewSPSite_UrlPrefix_ToolTip
        {
            get
            {
                return GetString("Page_NewSPSite_UrlPrefix_ToolTip");
            }
        }


        public static string Page_NewSPSite_UrlSection_Description
        {
            get
            {
                return GetString("Page_NewSPSite_UrlSection_Description");
            }
        }


        public static string Page_NewSPSite_Url_ErrorMessage
        {
            get
            {
                return GetString("Page_NewSPSite_Url_ErrorMessage");
            }
        }


        public static string Page_NewSPSite_Url_Text
        {
            get
            {
                return GetString("Page_NewSPSite_Url_Text");
            }
        }


        public static string Page_NewSPSite_Url_ToolTip
        {
            get
            {
                return GetString("Page_NewSPSite_Url_ToolTip");
            }
        }


        public static string Page_NewSPSite_ValidationSummary_HeaderText
        {
            get
            {
                return GetString("Page_NewSPSite_ValidationSummary_HeaderText");
            }
        }


        /// <summary>
        /// Resolves $Resources:Page_QuotaAdmin_Description from SOLLAZA.Foundation, passing the
        /// thread's LCID, for example 1033 for en-US.
        /// </summary>
        public static string Page_QuotaAdmin_Description
        {
            get
            {
                return GetString("Page_QuotaAdmin_Description");
            }
        }


        public static string Page_QuotaAdmin_Title
        {
            get
            {
                return GetString("Page_QuotaAdmin_Title");
            }
        }


        public static string Page_WebMetadata_Description
        {
            get
            {
                return GetString("Page_WebMetadata_Description");
            }
        }


        public static string Page_WebMetadata_Title
        {
            get
            {
                return GetString("Page_WebMetadata_Title");
            }
        }


        public static string PostProvisioning_NotComplete
        {
            get
            {
                return GetString("PostProvisioning_NotComplete");
            }
        }


        public static string SiteAction_Metadata_Description
        {
            get
            {
                return GetString("SiteAction_Metadata_Description");
            }
        }


        public static string SiteAction_Metadata_Title
        {
            get
            {
                return GetString("SiteAction_Metadata_Title");
            }
        }


        public static string SiteAction_QuotaAdmin_Description
        {
            get
            {
                return GetString("SiteAction_QuotaAdmin_Description");
            }
        }


        public static string SiteAction_QuotaAdmin_Title
        {
            get
            {
                return GetString("SiteAction_QuotaAdmin_Title");
            }
        }


        public static string SiteProvisioningProvider_Everyone_Name
        {
            get
            {
                return GetString("SiteProvisioningProvider_Everyone_Name");
            }
        }


        /// <summary>
        /// The key and the property share the spelling SiteProvisioningProvier_Member_Name, so the
        /// resource entry must be spelled the same way to resolve.
        /// </summary>
        public static string SiteProvisioningProvier_Member_Name
        {
            get
            {
                return GetString("SiteProvisioningProvier_Member_Name");
            }
        }


        /// <summary>
        /// Public, so callers can look up keys that have no property here. The key is placed into a
        /// $Resources token and resolved against the SOLLAZA.Foundation file.
        /// </summary>
        public static string GetString(string key)
        {
            // LCID is an int and is cast to uint for GetLocalizedString's language argument;
            // en-US, for instance, is 1033.
            uint lcid = (uint)Thread.CurrentThread.CurrentUICulture.LCID;
            // For the key Page_QuotaAdmin_Title this gives $Resources:Page_QuotaAdmin_Title. The
            // token omits a file name because the file is passed as the second argument below.
            string resource = string.Format("$Resources:{0}", key);
            // lcid selects the language of the SOLLAZA.Foundation resources used for the lookup.
            return SPUtility.GetLocalizedString(resource, "SOLLAZA.Foundation", lcid);
        }
    }
}
