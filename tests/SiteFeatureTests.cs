/*
 * Activates site features on fresh root sites through Farm.Run, then inspects the result with the
 * server object model. It checks the web customizations' lists, home page parts and allowed
 * templates, and that re-activation keeps content. It also checks the default quota property, the
 * standard groups, and the copying of admins, visitors and search settings from the root site to a
 * site under it.
 */
using System.Linq;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Prirolin.SharePoint;
using Xunit;

namespace Magical.Tests
{
    public class SiteFeatureTests
    {
        /// <summary>
        /// The six lists that both web customizations must create exactly once.
        /// </summary>
        static readonly string[] StandardLists = { "Shared Documents", "Team Discussion", "Announcements", "Links", "Calendar", "Tasks" };

        [Theory]
        [InlineData("Magical.Collaboration.ProjectWebCustomization", "Project Site", "BLOG#0 MPS#0 MPS#1 MPS#2 MPS#3 MPS#4")]
        [InlineData("Magical.Collaboration.DepartmentWebCustomization", "Department Site", "BLOG#0 MPS#0 MPS#1 MPS#2 MPS#3 MPS#4 WIKI#0")]
        public void WebCustomizationProvisionsListsWelcomePageAndTemplates(string feature, string templateName, string templates)
        {
            string url = Farm.NewRootSite();
            Assert.DoesNotContain("ERROR", Farm.Run("Enable-SPFeature " + feature + " -Url " + url));

            SPWeb web = new SPSite(url).RootWeb;
            foreach (string title in StandardLists)
                Assert.Single(web.Lists, l => l.Title == title);
            SPFile home = web.GetFile(web.RootFolder.WelcomePage);
            string wiki = (string)home.Item[SPBuiltInFieldId.WikiField];
            // Maps each web part's title to where its div appears in the wiki HTML. The div id is
            // the part ID without its first two characters and with hyphens for underscores, so
            // g_ab_cd becomes div_ab-cd, and a part missing from the HTML maps to -1.
            var parts = home.GetLimitedWebPartManager(PersonalizationScope.Shared).WebParts.ToDictionary(p => p.Title, p => wiki.IndexOf("div_" + p.ID.Substring(2).Replace('_', '-')));
            Assert.Equal(new[] { "Shared Documents", "Tasks" }, parts.Keys.OrderBy(k => k));
            // A positive index rules out a part missing from the page, and the smaller index puts
            // Tasks first in the HTML.
            Assert.True(0 < parts["Tasks"] && parts["Tasks"] < parts["Shared Documents"], "Tasks on the left, Documents on the right");
            Assert.Equal(templateName, web.GetFriendlyTemplateName());
            // Template names are sorted and joined with spaces to match the expected string.
            Assert.Equal(templates, string.Join(" ", web.GetAvailableWebTemplates(web.Language).Select(t => t.Name).OrderBy(n => n)));
        }

        [Fact]
        public void ActivatingAgainKeepsListsAndTheCustomizedPage()
        {
            string url = Farm.NewRootSite();
            const string feature = "Magical.Collaboration.ProjectWebCustomization -Url ";
            Farm.Run("Enable-SPFeature " + feature + url, "New-SPListItem -Web " + url + " -List Tasks -Title Plan");
            SPFile home = new SPSite(url).RootWeb.GetFile("SitePages/Home.aspx");
            string wiki = (string)home.Item[SPBuiltInFieldId.WikiField];
            // The page text and the first part are captured before deactivating and reactivating,
            // so they can be compared afterwards.
            WebPart first = home.GetLimitedWebPartManager(PersonalizationScope.Shared).WebParts[0];

            Assert.DoesNotContain("ERROR", Farm.Run("Disable-SPFeature " + feature + url, "Enable-SPFeature " + feature + url));

            SPWeb web = new SPSite(url).RootWeb;
            // One list beyond the six named ones means no list was added twice, and the Tasks item
            // survives.
            Assert.Equal(StandardLists.Length + 1, web.Lists.Count);
            Assert.Equal("Plan", web.Lists["Tasks"].Items.Single().Title);
            Assert.Equal(wiki, (string)home.Item[SPBuiltInFieldId.WikiField]);
            Assert.Same(first, home.GetLimitedWebPartManager(PersonalizationScope.Shared).WebParts[0]);
        }

        [Fact]
        public void QuotaAdminStoresTheDefaultQuotaOnlyWhenGiven()
        {
            string given = Farm.NewRootSite(), none = Farm.NewRootSite();
            Farm.Run("Enable-SPFeature SOLLAZA.QuotaAdmin -Url " + given + " -Properties DefaultQuotaTemplate=Project", "Enable-SPFeature SOLLAZA.QuotaAdmin -Url " + none);

            Assert.Equal("Project", new SPSite(given).RootWeb.Properties["SOLLAZA.DefaultQuota"]);
            // Without the property, the feature writes no key at all rather than an empty value.
            Assert.False(new SPSite(none).RootWeb.Properties.ContainsKey("SOLLAZA.DefaultQuota"));
        }

        [Fact]
        public void StandardGroupsAreNamedAfterTheSiteWithItsOwnerInTheOwners()
        {
            SPWeb web = new SPSite(Farm.NewRootSite()).RootWeb;
            Farm.Run("Enable-SPFeature SOLLAZA.StandardGroups -Url " + web.Site.Url);

            Assert.Equal(new[] { "Root Owners", "Root Members", "Root Visitors" }, new[] { web.AssociatedOwnerGroup.Name, web.AssociatedMemberGroup.Name, web.AssociatedVisitorGroup.Name });
            Assert.Equal("owner", web.AssociatedOwnerGroup.Users.Single().LoginName);
            Assert.Equal(3, web.RoleAssignments.Count);
        }

        [Fact]
        public void SynchronizationCopiesTheRootsAdminsVisitorsAndSearchBoxAndRemovesTheOthers()
        {
            string root = Farm.NewRootSite(), sub = root + "sites/sub";
            Farm.Run("New-SPSite " + sub + " -OwnerAlias bob -Name Sub",
                "New-SPUser -UserAlias carl -Web " + root + " -SiteCollectionAdmin",
                "Enable-SPFeature SOLLAZA.StandardGroups -Url " + root, "Enable-SPFeature SOLLAZA.StandardGroups -Url " + sub,
                "New-SPUser -UserAlias vera -Web " + root + " -Group \"Root Visitors\"",
                "New-SPUser -UserAlias walt -Web " + sub + " -Group \"Sub Visitors\"",
                "Set-SPWeb " + root + " -Properties SRCH_ENH_FTR_URL=/search,SRCH_SITE_DROPDOWN_MODE=HideScopeDD");
            // Activated on the root itself, SynchronizeAdmins prints no Synchronizing message.
            Assert.DoesNotContain("Synchronizing", Farm.Run("Enable-SPFeature SOLLAZA.SynchronizeAdmins -Url " + root));

            Assert.DoesNotContain("ERROR", Farm.Run("Enable-SPFeature SOLLAZA.SynchronizeAdmins -Url " + sub,
                "Enable-SPFeature SOLLAZA.SynchronizeVisitors -Url " + sub, "Enable-SPFeature SOLLAZA.SynchronizeSearchBox -Url " + sub));

            SPWeb web = new SPSite(sub).RootWeb;
            // carl and the root's owner become admins of sub, while bob, the sub's own owner, no
            // longer is one; likewise walt leaves the visitors and vera takes his place.
            Assert.Equal(new[] { "carl", "owner" }, Admins(sub));
            Assert.Equal("vera", web.AssociatedVisitorGroup.Users.Single().LoginName);
            Assert.Equal("/search", web.AllProperties["SRCH_ENH_FTR_URL"]);
            Assert.Equal("HideScopeDD", web.AllProperties["SRCH_SITE_DROPDOWN_MODE"]);
            // This key was never set on the root, so it must not appear on sub either.
            Assert.False(web.AllProperties.ContainsKey("SRCH_TRAGET_RESULTS_PAGE"));
        }

        /// <summary>
        /// Login names of the site collection admins of url, sorted so the comparison does not
        /// depend on order.
        /// </summary>
        static string[] Admins(string url)
        {
            return new SPSite(url).RootWeb.SiteUsers.Where(u => u.IsSiteAdmin).Select(u => u.LoginName).OrderBy(l => l).ToArray();
        }
    }
}
