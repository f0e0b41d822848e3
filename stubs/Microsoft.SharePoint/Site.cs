// Stand-in for SharePoint's site object model (Microsoft.SharePoint): site collections and their root webs, in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Microsoft.SharePoint
{
    public class SPException : Exception
    {
        public SPException(string message) : base(message) { }
        public string NativeErrorMessage { get { return Message; } }
        public string NativeStackTrace { get { return StackTrace; } }
    }

    public static class SPSecurity
    {
        public delegate void CodeToRunElevated();

        /// <summary>
        /// The delegate runs under the caller's identity. SharePoint's RunWithElevatedPrivileges
        /// runs it under the application pool's account.
        /// </summary>
        public static void RunWithElevatedPrivileges(CodeToRunElevated code)
        {
            code();
        }
    }

    /// <summary>The request in progress: the host sets it for each request it serves (one at a time).</summary>
    public class SPContext
    {
        public const string SystemAccount = "SHAREPOINT\\system";

        public SPContext(SPWeb web, string loginName)
        {
            Web = web;
            LoginName = loginName ?? SystemAccount;
        }

        /// <summary>
        /// This stub's Current is a settable static, so a test or host assigns it. In SharePoint it
        /// is read-only and comes from the current HTTP request.
        /// </summary>
        public static SPContext Current { get; set; }

        public SPWeb Web { get; private set; }
        public SPSite Site { get { return Web.Site; } }
        public SPFile File { get; set; }
        public string LoginName { get; private set; }
    }

    public class SPSite : IDisposable
    {
        // every handle of a site collection shares the state of the one that created it
        readonly SPSite c;
        readonly SPUrlZone zone;
        Guid id;
        SPWebApplication application;
        string serverRelativeUrl;
        SPWeb rootWeb;
        SPFeatureCollection features;
        ushort quotaId;
        internal string OwnerLogin;
        internal string SecondaryLogin;

        public SPSite(string requestUrl)
        {
            Uri uri = new Uri(requestUrl);
            SPAlternateUrl alternate;
            SPWebApplication app = SPWebApplication.Lookup(uri, out alternate);
            string path = uri.AbsolutePath.TrimEnd('/') + "/";
            c = app == null ? null : app.Sites
                .Where(s => path.StartsWith(s.ServerRelativeUrl.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(s => s.ServerRelativeUrl.Length).FirstOrDefault();
            if (c == null)
                throw new FileNotFoundException(string.Format("The site {0} could not be found in the Web application.", requestUrl));
            zone = alternate.UrlZone;
        }

        public SPSite(Guid id)
        {
            c = SPWebService.ContentService.WebApplications.SelectMany(a => a.Sites).FirstOrDefault(s => s.ID == id);
            if (c == null)
                throw new FileNotFoundException(string.Format("The site with the id {0} could not be found.", id));
        }

        SPSite(SPWebApplication application, string serverRelativeUrl)
        {
            c = this;
            id = Guid.NewGuid();
            this.application = application;
            this.serverRelativeUrl = serverRelativeUrl;
            features = new SPFeatureCollection(this);
        }

        /// <summary>Creates a site collection at the server relative url, under one of the web application's prefixes.</summary>
        internal static SPSite Create(SPWebApplication application, string serverRelativeUrl, string title, string description, uint lcid, string webTemplate, string ownerLogin, string secondaryContactLogin)
        {
            string url = "/" + serverRelativeUrl.Trim('/');
            string[] segments = url.Trim('/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            bool underPrefix = application.Prefixes.Any(p => p.PrefixType == SPPrefixType.Explicit
                ? string.Equals(p.Name, string.Join("/", segments), StringComparison.OrdinalIgnoreCase)
                : segments.Length == 2 && string.Equals(p.Name, segments[0], StringComparison.OrdinalIgnoreCase));
            if (!underPrefix)
                throw new SPException(string.Format("The url {0} is not under a managed path of the web application.", url));
            if (application.Sites.Any(s => string.Equals(s.ServerRelativeUrl, url, StringComparison.OrdinalIgnoreCase)))
                throw new SPException(string.Format("Another site already exists at {0}. Delete this site before attempting to create a new site with the same URL.", url));
            if (string.IsNullOrEmpty(ownerLogin))
                throw new ArgumentNullException("ownerLogin");
            SPWebTemplate template = SPWebTemplate.All.FirstOrDefault(t => string.Equals(t.Name, webTemplate ?? "STS#0", StringComparison.OrdinalIgnoreCase));
            if (template == null)
                throw new SPException(string.Format("The template {0} is not available.", webTemplate));

            SPSite site = new SPSite(application, url);
            site.rootWeb = new SPWeb(site, title, description, lcid, template);
            site.OwnerLogin = site.EnsureAdmin(ownerLogin);
            if (!string.IsNullOrEmpty(secondaryContactLogin))
                site.SecondaryLogin = site.EnsureAdmin(secondaryContactLogin);
            application.Sites.Add(site);
            return site;
        }

        string EnsureAdmin(string login)
        {
            rootWeb.SiteUsers.Add(login, null, null, null);
            rootWeb.SiteUsers[login].IsSiteAdmin = true;
            return login;
        }

        public Guid ID { get { return c.id; } }
        public SPWebApplication WebApplication { get { return c.application; } }
        public SPUrlZone Zone { get { return zone; } }
        public string ServerRelativeUrl { get { return c.serverRelativeUrl; } }
        public string Url { get { return MakeFullUrl(ServerRelativeUrl).TrimEnd('/'); } }
        public SPWeb RootWeb { get { return c.rootWeb; } }
        public SPFeatureCollection Features { get { return c.features; } }
        /// <summary>A copy of the site's quota: a change counts once the quota is assigned.</summary>
        public SPQuota Quota
        {
            get { return new SPQuota { QuotaID = c.quotaId }; }
            set { c.quotaId = value.QuotaID; }
        }
        public SPUser Owner { get { return RootWeb.SiteUsers.FindUser(c.OwnerLogin) ?? new SPUser(RootWeb, c.OwnerLogin); } }
        public SPUser SecondaryContact { get { return c.SecondaryLogin == null ? null : RootWeb.SiteUsers.FindUser(c.SecondaryLogin) ?? new SPUser(RootWeb, c.SecondaryLogin); } }

        public string MakeFullUrl(string serverRelativeUrl)
        {
            return new Uri(WebApplication.GetResponseUri(Zone), serverRelativeUrl).ToString();
        }

        /// <summary>
        /// This OpenWeb always returns the root web. SharePoint's parameterless OpenWeb opens the
        /// web that best matches the url given to the SPSite constructor, which can be a subsite.
        /// </summary>
        public SPWeb OpenWeb()
        {
            return RootWeb;
        }

        /// <summary>
        /// The lcid is ignored here, so the same fixed list comes back for every language.
        /// </summary>
        public SPWebTemplateCollection GetWebTemplates(uint lcid)
        {
            return new SPWebTemplateCollection(SPWebTemplate.All);
        }

        /// <summary>
        /// The owner and contact names and emails are ignored. Only the logins reach Create, which
        /// applies the same managed-path and duplicate checks as New-SPSite.
        /// </summary>
        public SPSite SelfServiceCreateSite(string url, string title, string description, uint nLCID, string webTemplate, string ownerLogin, string ownerName, string ownerEmail, string contactLogin, string contactName, string contactEmail)
        {
            return Create(WebApplication, new Uri(url).AbsolutePath, title, description, nLCID, webTemplate, ownerLogin, contactLogin);
        }

        /// <summary>
        /// Nothing happens here. SharePoint's Dispose releases the site collection's unmanaged
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class SPWebTemplate
    {
        // name, title, category, description
        static readonly string[] templates =
        {
            "STS#0|Team Site|Collaboration|A site for teams to organize, author, and share information.",
            "STS#1|Blank Site|Collaboration|A blank site for you to customize.",
            "STS#2|Document Workspace|Collaboration|A site for colleagues to work together on a document.",
            "WIKI#0|Wiki Site|Collaboration|A site for a community to brainstorm and share ideas.",
            "BLOG#0|Blog|Collaboration|A site for a person or team to post ideas, observations, and expertise.",
            "MPS#0|Basic Meeting Workspace|Meetings|A site to plan, organize, and capture the results of a meeting.",
            "MPS#1|Blank Meeting Workspace|Meetings|A blank meeting site for you to customize.",
            "MPS#2|Decision Meeting Workspace|Meetings|A site for meetings that track status or make decisions.",
            "MPS#3|Social Meeting Workspace|Meetings|A site to plan social occasions.",
            "MPS#4|Multipage Meeting Workspace|Meetings|A site to plan, organize, and capture the results of a meeting, with several pages.",
            "BDR#0|Document Center|Enterprise|A site to centrally manage documents in your enterprise.",
            "OFFILE#1|Records Center|Enterprise|A site designed for records management.",
            "SRCHCEN#0|Enterprise Search Center|Enterprise|A site for delivering the search experience."
        };

        internal static IEnumerable<SPWebTemplate> All
        {
            get { return templates.Select(t => t.Split('|')).Select(t => new SPWebTemplate { Name = t[0], Title = t[1], DisplayCategory = t[2], Description = t[3] }); }
        }

        public string Name { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public string DisplayCategory { get; private set; }
        /// <summary>
        /// Always false here, whereas SharePoint reports true for templates meant only for
        /// subsites.
        /// </summary>
        public bool IsSubWebOnly { get { return false; } }
    }

    public class SPWebTemplateCollection : IEnumerable<SPWebTemplate>
    {
        readonly List<SPWebTemplate> templates;

        public SPWebTemplateCollection(IEnumerable<SPWebTemplate> templates)
        {
            this.templates = templates.ToList();
        }

        public int Count { get { return templates.Count; } }
        public SPWebTemplate this[int index] { get { return templates[index]; } }
        public IEnumerator<SPWebTemplate> GetEnumerator() { return templates.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SPLanguage
    {
        public int LCID { get; internal set; }
        public string DisplayName { get; internal set; }
    }

    public class SPLanguageCollection : List<SPLanguage>
    {
    }

    public class SPRegionalSettings
    {
        /// <summary>
        /// This is a fixed list of two languages, while SharePoint lists the language packs
        /// installed on the farm.
        /// </summary>
        public SPLanguageCollection InstalledLanguages
        {
            get
            {
                return new SPLanguageCollection
                {
                    new SPLanguage { LCID = 1033, DisplayName = "English" },
                    new SPLanguage { LCID = 1031, DisplayName = "German" }
                };
            }
        }
    }

    public class SPWeb : SPSecurableObject, IDisposable
    {
        readonly SPSite site;
        SPWebTemplate[] availableTemplates;

        internal SPWeb(SPSite site, string title, string description, uint language, SPWebTemplate template)
        {
            this.site = site;
            ID = Guid.NewGuid();
            Title = title;
            Description = description;
            Language = language;
            WebTemplate = template.Name.Split('#')[0];
            Configuration = short.Parse(template.Name.Split('#')[1]);
            Properties = new SPPropertyBag();
            AllProperties = new Hashtable();
            SiteUsers = new SPUserCollection(this, null);
            SiteGroups = new SPGroupCollection(this);
            RoleDefinitions = new SPRoleDefinitionCollection();
            RegionalSettings = new SPRegionalSettings();
            Features = new SPFeatureCollection(this);
            Lists = new SPListCollection(this);
            AvailableFields = new SPFieldCollection(null, SPField.SiteColumns);
            MasterUrl = CustomMasterUrl = ServerRelativeUrl.TrimEnd('/') + "/_catalogs/masterpage/default.master";
            RootFolder = new SPFolder { Url = "", WelcomePage = "SitePages/Home.aspx" };
            HasUniqueRoleAssignments = true;

            SPList pages = Lists[Lists.Add("Site Pages", "", "SitePages", null, (int)SPListTemplateType.WebPageLibrary, null, SPListTemplate.QuickLaunchOptions.On)];
            pages.RootFolder.Files.Add("Home.aspx");
        }

        public Guid ID { get; private set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public uint Language { get; private set; }
        public string WebTemplate { get; private set; }
        public short Configuration { get; private set; }
        public string MasterUrl { get; set; }
        public string CustomMasterUrl { get; set; }
        public SPSite Site { get { return site; } }
        public string Url { get { return site.Url; } }
        public string ServerRelativeUrl { get { return site.ServerRelativeUrl; } }
        public SPPropertyBag Properties { get; private set; }
        public Hashtable AllProperties { get; private set; }
        public SPListCollection Lists { get; private set; }
        public SPFieldCollection AvailableFields { get; private set; }
        public SPFolder RootFolder { get; private set; }
        public SPUserCollection SiteUsers { get; private set; }
        public SPGroupCollection SiteGroups { get; private set; }
        public SPRoleDefinitionCollection RoleDefinitions { get; private set; }
        public SPRegionalSettings RegionalSettings { get; private set; }
        public SPFeatureCollection Features { get; private set; }
        public SPGroup AssociatedOwnerGroup { get; set; }
        public SPGroup AssociatedMemberGroup { get; set; }
        public SPGroup AssociatedVisitorGroup { get; set; }

        /// <summary>The user of the request in progress, the system account outside of requests.</summary>
        public SPUser CurrentUser
        {
            get
            {
                string login = SPContext.Current == null ? SPContext.SystemAccount : SPContext.Current.LoginName;
                return SiteUsers.FindUser(login) ?? new SPUser(this, login);
            }
        }

        public SPFile GetFile(string url)
        {
            return Lists.SelectMany(l => l.RootFolder.Files).FirstOrDefault(f => string.Equals(f.Url, url.TrimStart('/'), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The lcid is ignored. The list set by SetAvailableWebTemplates is returned for any
        /// language, or every template if none was set.
        /// </summary>
        public SPWebTemplateCollection GetAvailableWebTemplates(uint lcid)
        {
            return new SPWebTemplateCollection(availableTemplates ?? SPWebTemplate.All);
        }

        public void SetAvailableWebTemplates(Collection<SPWebTemplate> templates, uint lcid)
        {
            availableTemplates = templates.ToArray();
        }

        /// <summary>Creates the owners, members and visitors groups named after the seed and associates them with the web.</summary>
        public void CreateDefaultAssociatedGroups(string userLogin, string userLogin2, string groupNameSeed)
        {
            AssociatedOwnerGroup = EnsureGroup(groupNameSeed + " Owners", SPRoleType.Administrator);
            AssociatedMemberGroup = EnsureGroup(groupNameSeed + " Members", SPRoleType.Contributor);
            AssociatedVisitorGroup = EnsureGroup(groupNameSeed + " Visitors", SPRoleType.Reader);
            foreach (string login in new[] { userLogin, userLogin2 }.Where(l => !string.IsNullOrEmpty(l)))
                AssociatedOwnerGroup.Users.Add(login, null, null, null);
        }

        SPGroup EnsureGroup(string name, SPRoleType role)
        {
            SPGroup group = SiteGroups.FirstOrDefault(g => g.Name == name);
            if (group == null)
            {
                SiteGroups.Add(name, null, null, null);
                group = SiteGroups[name];
                var assignment = new SPRoleAssignment(group);
                assignment.RoleDefinitionBindings.Add(RoleDefinitions.GetByType(role));
                RoleAssignments.Add(assignment);
            }
            return group;
        }

        /// <summary>
        /// Nothing happens here, because this stub applies every change to the in-memory objects at
        /// once. SharePoint's Update writes pending changes to the content database.
        /// </summary>
        public void Update()
        {
        }

        /// <summary>
        /// Nothing happens here, unlike SharePoint, whose Dispose frees the web's unmanaged
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
