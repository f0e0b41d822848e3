using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines extension methods over <see cref="SPWeb"/>
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Reviewed")]
    public static class SPWebExtensions
    {
        /// <summary>
        /// Specifies the name of the property that stores a localized string that represents the friendly name of template
        /// </summary>
        private const string FriendlyTemplateNameKey = "SOLLAZA.Template";

        /// <summary>
        /// Sets fine-grained permissions
        /// </summary>
        /// <param name="web">SPWeb instance</param>
        /// <param name="principal">the SPPrincipal instance</param>
        /// <param name="role">the desired role type</param>
        public static void SetPermission(this SPWeb web, SPPrincipal principal, SPRoleType role)
        {
            // The parent's role assignments are not copied when inheritance is broken. Inheritance
            // is broken only on the first call; later calls add to the web's own assignments.
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            if (principal == null)
            {
                throw new ArgumentNullException("principal");
            }

            if (!web.HasUniqueRoleAssignments)
            {
                web.BreakRoleInheritance(false);
            }

            // A principal that already has an assignment gets the role added to it. Assignments it
            // already holds are not removed.
            var assignment = new SPRoleAssignment(principal);
            SPRoleDefinition definition = web.RoleDefinitions.GetByType(role);
            assignment.RoleDefinitionBindings.Add(definition);
            web.RoleAssignments.Add(assignment);
        }

        /// <summary>
        /// Sets master pages
        /// </summary>
        /// <returns>true, if any property is changed, else false</returns>
        /// <param name="web">SPWeb instance</param>
        /// <param name="masterPage">default master</param>
        /// <param name="customMasterPage">custom master</param>
        public static bool SetMasterPages(this SPWeb web, string masterPage, string customMasterPage)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            if (string.IsNullOrEmpty(masterPage))
            {
                throw new ArgumentNullException("masterPage");
            }

            if (string.IsNullOrEmpty(customMasterPage))
            {
                throw new ArgumentNullException("customMasterPage");
            }
            
            // Every argument check runs before the web is read, so a bad argument leaves the web
            // untouched.
            string site = web.Site.ServerRelativeUrl;

            string master = web.MasterUrl;
            string custom = web.CustomMasterUrl;
            bool commit = false;
            // The root site collection's url ends with "/" and others do not. "/" plus "x.master"
            // gives "/_catalogs/masterpage/x.master", while "/sites/a" gives
            // "/sites/a/_catalogs/masterpage/x.master".
            if (site.EndsWith("/", StringComparison.OrdinalIgnoreCase))
            {
                master = site + "_catalogs/masterpage/" + masterPage;
                custom = site + "_catalogs/masterpage/" + customMasterPage;
            }
            else
            {
                master = site + "/_catalogs/masterpage/" + masterPage;
                custom = site + "/_catalogs/masterpage/" + customMasterPage;
            }

            // The comparison ignores case, so a url that differs only in case is not rewritten and
            // does not count as a change. Both properties are only set here, never saved, so the
            // caller must call web.Update when true is returned.
            if (!web.MasterUrl.Equals(master, StringComparison.InvariantCultureIgnoreCase))
            {
                web.MasterUrl = master;
                commit = true;
            }

            if (!web.CustomMasterUrl.Equals(custom, StringComparison.InvariantCultureIgnoreCase))
            {
                web.CustomMasterUrl = custom;
                commit = true;
            }

            return commit;
        }


        /// <summary>
        /// Sets friendly name of a related <see cref="SPWebTemplate"/> for a specific <see cref="SPWeb"/>
        /// </summary>
        /// <returns>true if changed, else false</returns>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <param name="templateId">localization id</param>
        public static bool SetFriendlyTemplateName(this SPWeb web, string templateId)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            // templateId is a key in the "core" resources. It is resolved in the web's language,
            // not the current thread's.
            string friendlyName = SPUtility.GetLocalizedString(templateId, "core", web.Language);
            return web.Properties.Write(FriendlyTemplateNameKey, friendlyName);
        }

        /// <summary>
        /// Returns the friendly name of the web template
        /// </summary>
        /// <returns>friendly name</returns>
        /// <param name="web">target <see cref="SPWeb"/></param>
        public static string GetFriendlyTemplateName(this SPWeb web)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            // Fallback in the form template#configuration; template STS with configuration 0 gives
            // "STS#0". The '#' is a char, and string concatenation turns it into text.
            string tname = web.WebTemplate + '#' + web.Configuration;
            return web.Properties.Read(FriendlyTemplateNameKey, tname);
        }

        /// <summary>
        /// Sets the available web templates
        /// </summary>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <param name="templates">templates list</param>
        /// <returns>true if changed, else false</returns>
        public static bool SetAvailableWebTemplates(this SPWeb web, params string[] templates)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            // Null or no names leaves the web's template settings unchanged.
            if (templates == null || templates.Length == 0)
            {
                return false;
            }

            var seed = new Collection<SPWebTemplate>();
            // Names that match no template available in the web's language are dropped. If none
            // match, the web is given an empty set. Any non-empty argument is reported as a
            // change.
            foreach (SPWebTemplate template in web.GetAvailableWebTemplates(web.Language))
            {
                if (templates.Contains(template.Name))
                {
                    seed.Add(template);
                }
            }

            web.SetAvailableWebTemplates(seed, web.Language);
            return true;
        }

        /// <summary>
        /// Creates an object of the specified type and deserializes it's content from a string, that is stored using the specified key
        /// </summary>
        /// <typeparam name="T">type of T</typeparam>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <param name="key">target key</param>
        /// <returns>an object of T</returns>
        public static T CreateObjectFromPropertyString<T>(this SPWeb web, string key) where T : class
        {
            // An empty stored string is treated the same as a missing key.
            string s = web.Properties.Read(key, string.Empty);
            if (s != string.Empty)
            {
                return ProvisioningUtilities.CreateObjectFromString<T>(s);
            }

            // T is a reference type, so the result is null when nothing is stored.
            return default(T);
        }

        /// <summary>
        /// Creates an object of the specified type and deserializes it's content from a string, that is stored using the specified key
        /// </summary>
        /// <typeparam name="T">type of T</typeparam>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <param name="args">Specifies the parameters to inject</param>
        /// <param name="key">target key</param>
        /// <returns>an object of T</returns>
        public static T CreateObjectFromPropertyString<T>(this SPWeb web, string key, params object[] args) where T : class
        {
            // Same as the overload above; args are passed on to the object being created.
            string s = web.Properties.Read(key, string.Empty);
            if (s != string.Empty)
            {
                return ProvisioningUtilities.CreateObjectFromString<T>(s, args);
            }

            return default(T);
        }

        /// <summary>
        /// Sets a localizable property 
        /// </summary>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <param name="value">value to store</param>
        /// <param name="key">target key</param>
        /// <returns>true if changed, else false</returns>
        public static bool SetLocalizableProperty(this SPWeb web, string key, string value)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            // An empty value is rejected just like null, and with the same exception type.
            if (String.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            // value is a resource key in "core", resolved in the web's language before it is
            // stored, so the stored text is fixed in that language.
            string localizedVersion = SPUtility.GetLocalizedString(value, "core", web.Language);
            return web.Properties.Write(key, localizedVersion);
        }

        /// <summary>
        /// Provisions a list of standard lists
        /// </summary>
        /// <param name="web">target <see cref="SPWeb"/></param>
        /// <remarks>
        /// Compatible with standard Team Site
        /// </remarks>
        public static void ProvisionStandardLists(this SPWeb web)
        {
            if (web == null)
            {
                throw new ArgumentNullException("web");
            }

            // Titles and folder urls are "$Resources:core,...;" tokens resolved against the core
            // resources. Every list except the document library is placed under the lists folder,
            // and all six appear on the Quick Launch.
            web.Lists.Provision("$Resources:core,shareddocuments_Title;", "", "$Resources:core,shareddocuments_Folder;", "00BFEA71-E717-4E80-AA17-D0C71B360101", SPListTemplateType.DocumentLibrary, "101", SPListTemplate.QuickLaunchOptions.On);
            web.Lists.Provision("$Resources:core,discussions_Title;", "", "$Resources:core,lists_Folder;/$Resources:core,discussions_Folder;", "00BFEA71-6A49-43FA-B535-D15C05500108", SPListTemplateType.DiscussionBoard, "", SPListTemplate.QuickLaunchOptions.On);
            web.Lists.Provision("$Resources:core,announceList;", "", "$Resources:core,lists_Folder;/$Resources:core,announce_Folder;", "00BFEA71-D1CE-42de-9C63-A44004CE0104", SPListTemplateType.Announcements, "", SPListTemplate.QuickLaunchOptions.On);
            web.Lists.Provision("$Resources:core,linksList;", "", "$Resources:core,lists_Folder;/$Resources:core,links_Folder;", "00BFEA71-2062-426C-90BF-714C59600103", SPListTemplateType.Links, "", SPListTemplate.QuickLaunchOptions.On);
            web.Lists.Provision("$Resources:core,calendarList;", "", "$Resources:core,lists_Folder;/$Resources:core,calendar_Folder;", "00BFEA71-EC85-4903-972D-EBE475780106", SPListTemplateType.Events, "", SPListTemplate.QuickLaunchOptions.On);
            web.Lists.Provision("$Resources:core,taskList;", "", "$Resources:core,lists_Folder;/$Resources:core,tasks_Folder;", "00BFEA71-A83E-497E-9BA0-7A5C597D0107", SPListTemplateType.Tasks, "", SPListTemplate.QuickLaunchOptions.On);
        }
    }
}
