/*
 * Tests the extension helpers on SharePoint object-model types and plain collections: permissions,
 * fields, ratings, event receivers, features, users and claims, zone urls, web settings,
 * web.config modifications, diagnostics and property read/write helpers. Most tests build a fresh
 * web application through Farm.NewRootSite and then call the helpers directly, capturing console
 * output with Farm.Log only where a helper reports by logging. A rule checked throughout is that
 * setters return true only when they changed something and that repeated calls change nothing.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Publishing;
using Microsoft.SharePoint.Utilities;
using Prirolin.SharePoint;
using Prirolin.SharePoint.Server;
using Xunit;
using Category = Prirolin.SharePoint.Category;
using Logger = Prirolin.SharePoint.Logger;

namespace Magical.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// A partial assembly-qualified name without version or key; the tests below expect it to
        /// resolve and instantiate the provider all the same.
        /// </summary>
        const string Everyone = "Prirolin.SharePoint.EveryoneSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation";

        /// <summary>
        /// Gives the root web of a new site collection with two more features enabled; the tests
        /// using it rely on its Tasks and Links lists and its associated visitor and member groups.
        /// </summary>
        static SPWeb NewTeamSite()
        {
            string url = Farm.NewRootSite();
            Farm.Run("Enable-SPFeature Magical.Collaboration.ProjectWebCustomization -Url " + url, "Enable-SPFeature SOLLAZA.StandardGroups -Url " + url);
            return new SPSite(url).RootWeb;
        }

        /// <summary>
        /// Raw web.config text of the Default zone, so tests can look for exact attribute strings.
        /// </summary>
        static string WebConfig(SPWebApplication application)
        {
            return File.ReadAllText(Path.Combine(application.IisSettings[SPUrlZone.Default].Path.FullName, "web.config"));
        }

        [Fact]
        public void SetPermissionBreaksInheritanceOnceAndGrantsTheRole()
        {
            SPWeb web = NewTeamSite();
            SPList tasks = web.Lists["Tasks"];
            tasks.SetPermission(web.AssociatedVisitorGroup, SPRoleType.Contributor);
            tasks.SetPermission(web.AssociatedMemberGroup, SPRoleType.Reader);
            // The web keeps inheritance; granting Contribute to the visitors is expected to add to
            // their existing Read binding rather than replace it.
            web.SetPermission(web.AssociatedVisitorGroup, SPRoleType.Contributor);

            Assert.True(tasks.HasUniqueRoleAssignments);
            // Only the two grants are expected on the list, in the order made, each written as
            // member name plus role names joined with +.
            Assert.Equal(new[] { "Root Visitors Contribute", "Root Members Read" }, tasks.RoleAssignments.Select(a => a.Member.Name + " " + string.Join("+", a.RoleDefinitionBindings.Select(d => d.Name))));
            Assert.Equal("Read+Contribute", string.Join("+", web.RoleAssignments.Single(a => a.Member.Name == "Root Visitors").RoleDefinitionBindings.Select(d => d.Name)));
        }

        [Fact]
        public void AddFieldAddsAnAvailableFieldOnceAndToTheDefaultViewOnlyWhenAsked()
        {
            SPList links = NewTeamSite().Lists["Links"];
            // RatingsCount goes only to content types, so it stays out of the default view;
            // AverageRatings is added twice but expected once, and an unknown field id is expected
            // to be ignored without throwing.
            links.AddField(FieldId.RatingsCount, SPAddFieldOptions.AddToAllContentTypes);
            links.AddField(FieldId.AverageRatings, SPAddFieldOptions.AddFieldToDefaultView);
            links.AddField(FieldId.AverageRatings, SPAddFieldOptions.AddFieldToDefaultView);
            links.AddField(Guid.NewGuid(), SPAddFieldOptions.AddFieldToDefaultView);

            Assert.Equal(new[] { "ID", "Title", "RatingCount", "AverageRating" }, links.Fields.Select(f => f.InternalName));
            Assert.Equal(new[] { "Title", "AverageRating" }, links.DefaultView.ViewFields);
            Assert.Equal("Number of Ratings", links.Fields.FindById(FieldId.RatingsCount).Title);
            Assert.Null(links.Fields.FindById(SPBuiltInFieldId.WikiField));
        }

        [Fact]
        public void EnableRatingAddsTheRatingFieldsAndLogsAFailureInsteadOfThrowing()
        {
            SPWeb web = NewTeamSite();
            web.Lists["Tasks"].EnableRating();
            // EnableRating is expected to add both rating fields, with only the average shown in
            // the default view.
            Assert.Equal(new[] { "Title", "AverageRating" }, web.Lists["Tasks"].DefaultView.ViewFields);
            Assert.True(web.Lists["Tasks"].Fields.Contains(FieldId.RatingsCount));

            SPList links = web.Lists["Links"];
            // A field with the internal name AverageRating but a new id makes EnableRating fail;
            // the failure is logged under the server area's Provisioning category at Unexpected
            // level instead of escaping Farm.Log, and the rating field is not added.
            links.Fields.AddFieldAsXml("<Field ID=\"{" + Guid.NewGuid() + "}\" Name=\"AverageRating\" DisplayName=\"Grade\" Type=\"Text\" />", false, SPAddFieldOptions.Default);
            Assert.Contains("The Prirolin Foundation Server | Provisioning | Unexpected | A duplicate field name \"AverageRating\" was found.", Farm.Log(() => links.EnableRating()));
            Assert.False(links.Fields.Contains(FieldId.AverageRatings));
        }

        [Fact]
        public void EventReceiverIsRegisteredOncePerEventTypeWithItsSequenceRaisedAbove10000()
        {
            SPEventReceiverDefinitionCollection receivers = NewTeamSite().Lists["Tasks"].EventReceivers;
            receivers.Add(SPEventReceiverType.ItemAdded, typeof(HelperTests), 100);
            receivers.Add(SPEventReceiverType.ItemAdded, typeof(HelperTests), 200);
            // Sequences below 10000 are expected to be raised by 10000 (100 gives 10100), a second
            // ItemAdded registration of the same class is ignored, and 10500 is kept as given.
            receivers.Add(SPEventReceiverType.ItemUpdated, typeof(HelperTests), 10500);

            Assert.Equal(new[] { "ItemAdded 10100", "ItemUpdated 10500" }, receivers.Select(r => r.Type + " " + r.SequenceNumber));
            Assert.Equal(typeof(HelperTests).FullName, receivers.First().Class);
        }

        [Fact]
        public void FeaturesAreFoundActivatedAndDeactivatedByName()
        {
            SPSite site = new SPSite(Farm.NewRootSite());
            Assert.False(site.Features.IsActivated("SOLLAZA.StandardGroups"));
            Farm.Run("Enable-SPFeature SOLLAZA.StandardGroups -Url " + site.Url);
            Assert.True(site.Features.IsActivated("SOLLAZA.StandardGroups"));

            site.Features.Deactivate("SOLLAZA.StandardGroups");
            // Deactivating a feature that is already inactive is expected not to throw, while
            // FindByName throws for an unknown name.
            site.Features.Deactivate("SOLLAZA.StandardGroups");
            Assert.False(site.Features.IsActivated("SOLLAZA.StandardGroups"));
            Assert.Throws<ArgumentOutOfRangeException>(() => site.Features.FindByName("SOLLAZA.NoSuchFeature"));
        }

        [Fact]
        public void UsersAreAddedOnceAndAccountsBecomeClaims()
        {
            SPUserCollection users = new SPSite(Farm.NewRootSite()).RootWeb.SiteUsers;
            Assert.Null(users.FindByLogin("contoso\\dora"));
            // Adding the same login twice returns the same user object, and the collection ends
            // with two entries, so no extra user was made.
            Assert.Same(users.Add("contoso\\dora"), users.Add("contoso\\dora"));
            Assert.Equal(2, users.Count);

            // The claims prefix is added only when missing and stripped only when present, so both
            // helpers can be applied twice safely.
            Assert.Equal("i:0#.w|contoso\\dora", UserUtilites.AddClaimsPrefix("contoso\\dora"));
            Assert.Equal("i:0#.w|contoso\\dora", UserUtilites.AddClaimsPrefix("i:0#.w|contoso\\dora"));
            Assert.Equal("contoso\\dora", UserUtilites.ExtractDomainUser("i:0#.w|contoso\\dora"));
            Assert.Equal("contoso\\dora", UserUtilites.ExtractDomainUser("contoso\\dora"));
        }

        [Fact]
        public void UrlsAreRebasedToTheZoneTheSiteIsOpenedIn()
        {
            string url = Farm.NewRootSite("New-SPSite " + Farm.NextUrl + "sites/sub -OwnerAlias bob"), corp = url.Replace("/test", "/corp");
            SPWebApplication.Lookup(new Uri(url)).AlternateUrls.Add(new SPAlternateUrl(new Uri(corp), SPUrlZone.Intranet));

            SPSite viaCorp = new SPSite(corp + "sites/sub");
            // RebaseUrl moves a url into the zone the SPSite was opened through, keeping path and
            // query; opened via the Default url, it maps the corp url back.
            Assert.Equal(corp + "sites/sub/Lists/Tasks?ID=1", viaCorp.RebaseUrl(url + "sites/sub/Lists/Tasks?ID=1"));
            Assert.Equal(url + "sites/sub", new SPSite(url + "sites/sub").RebaseUrl(corp + "sites/sub"));
            Assert.False(viaCorp.IsRoot());
            Assert.True(viaCorp.FindRootSPSite().IsRoot());
        }

        [Fact]
        public void WebSettingsChangeOnlyWhenTheirValueDoes()
        {
            string url = Farm.NewRootSite("New-SPSite " + Farm.NextUrl + "sites/sub -OwnerAlias bob");
            SPWeb root = new SPSite(url).RootWeb, sub = new SPSite(url + "sites/sub").RootWeb;

            // SetMasterPages returns true only when it changed a url; the sub-site is its own site
            // collection, so its master urls are rooted at /sites/sub.
            Assert.True(root.SetMasterPages("v4.master", "custom.master"));
            Assert.False(root.SetMasterPages("v4.master", "custom.master"));
            Assert.True(sub.SetMasterPages("v4.master", "custom.master"));
            Assert.Equal(new[] { "/_catalogs/masterpage/v4.master", "/sites/sub/_catalogs/masterpage/custom.master" }, new[] { root.MasterUrl, sub.CustomMasterUrl });

            Assert.Equal("STS#0", root.GetFriendlyTemplateName());
            // The property is stored resolved: the $Resources token yields "Tasks", and the second
            // identical call reports no change.
            Assert.True(root.SetLocalizableProperty("Tests.List", "$Resources:core,taskList;"));
            Assert.False(root.SetLocalizableProperty("Tests.List", "$Resources:core,taskList;"));
            Assert.Equal("Tasks", root.Properties["Tests.List"]);

            // A missing property yields null rather than an exception; once it holds a type name,
            // an instance of that type is created.
            Assert.Null(root.CreateObjectFromPropertyString<ISiteProvisioningAuthenticationProvider>("Tests.Provider"));
            root.Properties.Write("Tests.Provider", Everyone);
            Assert.Equal("Everyone", root.CreateObjectFromPropertyString<ISiteProvisioningAuthenticationProvider>("Tests.Provider").Name);
        }

        [Fact]
        public void WebConfigModificationsReplaceTheOwnersEarlierOnesAndApplyOnlyChanges()
        {
            SPWebApplication application = SPWebApplication.Lookup(new Uri(Farm.NewRootSite()));
            // Modifications are grouped by owner; this other owner's entry must survive the later
            // commits of the Tests owner.
            var other = new WebConfigModifications(application, "Other");
            other.AddChildNode("add[@key='Other']", "configuration/appSettings", "<add key=\"Other\" value=\"1\" />");
            other.Commit();

            var first = new WebConfigModifications(application, "Tests");
            first.AddAppSetting("Mode", "A");
            first.AddHttpModule("Module", typeof(HelperTests));
            first.AddHttpHandler("*.test", "GET", false, typeof(HelperTests));
            first.AddSafeControl(typeof(HelperTests));
            first.AddExpressionBuilder("Tests", typeof(HelperTests));
            first.Commit();
            string config = WebConfig(application);
            // Each helper writes its own element; the checks look for exact attribute text, e.g.
            // validate="False" from the false argument.
            foreach (string expected in new[] { "<add key=\"Mode\" value=\"A\" />", "<add name=\"Module\"", "<add verb=\"GET\" path=\"*.test\" validate=\"False\"", "Namespace=\"Magical.Tests\"", "<add expressionPrefix=\"Tests\"" })
                Assert.Contains(expected, config);

            // A new set for the same owner replaces everything that owner committed before: Mode
            // becomes B and the module is gone, while the other owner's setting stays.
            var second = new WebConfigModifications(application, "Tests");
            second.AddAppSetting("Mode", "B");
            second.Commit();
            config = WebConfig(application);
            Assert.Contains("<add key=\"Mode\" value=\"B\" />", config);
            Assert.Contains("<add key=\"Other\" value=\"1\" />", config);
            Assert.DoesNotContain("<add name=\"Module\"", config);

            var third = new WebConfigModifications(application, "Tests");
            third.AddAppSetting("Mode", "B");
            // An identical set commits nothing and only logs; the Commit method group is passed as
            // the Action.
            Assert.Contains("No changes applied to web config", Farm.Log(third.Commit));
        }

        [Fact]
        public void DiagnosticsWriteWarningsErrorsAndExceptionsUnderTheirCategory()
        {
            string log = Farm.Log(() =>
            {
                // Warnings log at Medium, errors at High and exceptions at Unexpected, all under
                // the base area with the given category; format arguments are applied to the
                // message.
                Logger.L.AddWarning(Category.Deployment, "warned {0}", 1);
                Logger.L.AddError(Category.Configuration, "failed {0}", 2);
                try
                {
                    throw new SPException("native failure");
                }
                catch (SPException e)
                {
                    Logger.L.AddException(Category.Provisioning, e, "while {0}: ", "testing");
                }
            });

            Assert.Contains("The Prirolin Foundation | Deployment | Medium | warned 1", log);
            Assert.Contains("The Prirolin Foundation | Configuration | High | failed 2", log);
            // An exception line is the formatted prefix, the exception message, a tab and the
            // stack trace; the next assert expects the message again, tab-delimited, after the
            // stack trace starts.
            Assert.Contains("The Prirolin Foundation | Provisioning | Unexpected | while testing: native failure\t  at Magical.Tests.HelperTests", log);
            Assert.Contains("\tnative failure\t", log.Substring(log.IndexOf("HelperTests")));
            Assert.Equal("WebPart", Logger.L[Category.WebPart].Name);
        }

        [Fact]
        public void EventSourcesAreCreatedForEachAreaOnTheFarmsServer()
        {
            string folder = Path.Combine(SPUtility.Hive, "eventlog");
            // Points Mono's EventLog at a local file store under the hive, so sources are created
            // there; the finally block unsets the variable and deletes the folder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            try
            {
                Logger.L.RegisterEventSources();
                Prirolin.SharePoint.Server.Logger.L.RegisterEventSources();
                Assert.True(EventLog.SourceExists("The Prirolin Foundation", SPFarm.Local.Servers[0].Address));
                Assert.True(EventLog.SourceExists("The Prirolin Foundation Server", SPFarm.Local.Servers[0].Address));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DataHelpersWriteOnlyChangesAndReadDefaults()
        {
            var table = new Hashtable();
            Assert.True(table.Write("k", 1));
            Assert.False(table.Write("k", 1));
            // Writing null over a value counts as a change; Read then falls back to the default
            // because the key holds null.
            Assert.True(table.Write("k", null));
            Assert.False(table.Write("k", null));
            Assert.Equal(7, table.Read("k", 7));

            SPWeb web = new SPSite(Farm.NewRootSite()).RootWeb;
            Assert.True(web.Properties.Write("Tests.Case", "Value"));
            Assert.False(web.Properties.Write("Tests.Case", "Value"));
            Assert.Equal("none", web.Properties.Read("Tests.Missing", "none"));

            SiteProvisioningSettings settings = web.Site.WebApplication.GetSiteProvisioningSettings();
            Assert.True(settings.Write("Tests.Count", 3));
            Assert.Equal(3, settings.Read("Tests.Count", 0));

            var properties = new SPFeaturePropertyCollection { new SPFeatureProperty("Empty", ""), new SPFeatureProperty("Name", "a") };
            // An empty feature property value counts as missing, and Write changes only existing
            // properties: a missing name returns false without adding one.
            Assert.Equal("default", properties.Read("Empty", "default"));
            Assert.False(properties.Write("Name", "a"));
            Assert.True(properties.Write("Name", "b"));
            Assert.False(properties.Write("Missing", "b"));

            // CreateList drops empty entries, so "a;;b" gives two items and "" none; EnsureTrail
            // appends the suffix only when absent.
            Assert.Equal(new[] { "a", "b" }, "a;;b".CreateList(";"));
            Assert.Empty("".CreateList(";"));
            Assert.Equal("http://x/", "http://x".EnsureTrail("/"));
            Assert.Equal("http://x/", "http://x/".EnsureTrail("/"));
            Assert.Equal("1, 2, 3", new[] { 1, 2, 3 }.CreateSeperatedString(", "));
            Assert.Equal("Everyone", ProvisioningUtilities.CreateObjectFromString<ISiteProvisioningAuthenticationProvider>(Everyone).Name);
        }
    }
}
