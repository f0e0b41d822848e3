/*
 * Each test builds a fresh web application with Farm.NewRootSite, drives it with script lines
 * through Farm.Run, and then checks both the captured console output and the state read back
 * through the object model, IIS configuration or web.config. Output markers such as "Updating" or
 * "ERROR:" show whether a cmdlet acted, so the tests assert on their absence as well as their
 * presence.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.Web.Administration;
using Prirolin.SharePoint;
using Xunit;

namespace Magical.Tests
{
    public class FarmAdministrationTests
    {
        /// <summary>
        /// Assembly-qualified provider type names, passed to the cmdlet and compared with what the
        /// settings store, so the stored value keeps the full form.
        /// </summary>
        const string Everyone = "Prirolin.SharePoint.EveryoneSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
        const string Members = "Prirolin.SharePoint.MemberSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

        /// <summary>
        /// The provider is quoted because its name holds commas and spaces, while the template list
        /// goes bare as one comma-separated value; returns the console output of that one line.
        /// </summary>
        static string SetSettings(string url, string provider, string templates)
        {
            return Farm.Run(string.Format("Set-SOLLAZASiteProvisioningSettings -WebApplication {0} -ActiveAuthenticationProvider \"{1}\" -WebTemplates {2}", url, provider, templates));
        }

        [Fact]
        public void ProvisioningSettingsPersistAndAreReplacedOnlyWhenChanged()
        {
            string url = Farm.NewRootSite();
            Assert.Contains("Updating site Provisioning Settings", SetSettings(url, Everyone, "STS#0,MPS#0"));
            // Same provider and the same templates in another order: no "Updating" is expected, so
            // the change check ignores template order.
            Assert.DoesNotContain("Updating", SetSettings(url, Everyone, "MPS#0,STS#0"));
            Assert.Contains("Updating", SetSettings(url, Members, "MPS#0,STS#0"));
            // An unknown type name is rejected with an error and, as the asserts below show,
            // changes neither the active provider nor the provider list.
            Assert.Contains("ERROR: Cannot assign Foo.Bar as the active authentication provide", SetSettings(url, "Foo.Bar", "STS#0"));

            SiteProvisioningSettings settings = SPWebApplication.Lookup(new System.Uri(url)).GetSiteProvisioningSettings();
            Assert.Equal(Members, settings.ActiveAuthenticationProvider);
            // The templates keep the order of the first call, even after the third call updated
            // the provider.
            Assert.Equal(new[] { "STS#0", "MPS#0" }, settings.WebTemplates);
            Assert.Equal(new[] { Everyone, Members }, settings.AuthenticationProviders);
            Assert.Equal("MemberSiteProvisioningAuthenticationProvider", settings.CreateAuthenticationProvider().GetType().Name);
            Assert.Contains("ActiveAuthenticationProvider : " + Members, Farm.Run("Get-SOLLAZASiteProvisioningSettings -WebApplication " + url));
        }

        [Fact]
        public void IisBindingIsAddedOnceToTheZonesSite()
        {
            string url = Farm.NewRootSite();
            const string binding = " -Protocol http -Port 8080 -HostName portal";
            // The same binding is added twice in one run; the count below expects the second call
            // to leave IIS unchanged.
            Farm.Run("Add-SOLLAZAIisBinding -WebApplication " + url + " -Zone Default" + binding, "Add-SOLLAZAIisBinding -WebApplication " + url + " -Zone Default" + binding);

            string site = SPWebApplication.Lookup(new System.Uri(url)).IisSettings[SPUrlZone.Default].ServerComment;
            // ServerComment names the zone's IIS site; its bindings come from the first farm
            // server's IIS configuration as protocol plus "address:port:host", where * means all
            // addresses.
            var bindings = ServerManager.OpenRemote(SPFarm.Local.Servers[0].Address).Sites[site].Bindings.Select(b => b.Protocol + " " + b.BindingInformation);
            Assert.Equal(1, bindings.Count(b => b == "http *:8080:portal"));
            Assert.Contains("ERROR: Zone is not valid for this web application", Farm.Run("Add-SOLLAZAIisBinding -WebApplication " + url + " -Zone Internet" + binding));
        }

        [Fact]
        public void WebApplicationFeatureModifiesWebConfigAndKeepsOneSiteManagementJob()
        {
            // Farm.NextUrl is evaluated before NewRootSite increments its counter, so the feature
            // line targets the web application this call creates.
            string url = Farm.NewRootSite("Enable-SPFeature SOLLAZA.WebApplication -Url " + Farm.NextUrl);
            SPWebApplication application = SPWebApplication.Lookup(new System.Uri(url));

            XElement config = XElement.Load(Path.Combine(application.IisSettings[SPUrlZone.Default].Path.FullName, "web.config"));
            // The type attribute is assembly-qualified; splitting at the first comma leaves only
            // the type name to compare.
            Assert.Equal("Prirolin.SharePoint.ResourceExpressionBuilder", ((string)config.Descendants("add").Single(e => (string)e.Attribute("expressionPrefix") == "SOLLAZAResources").Attribute("type")).Split(',')[0]);
            Assert.Single(config.Descendants("SafeControl"), e => (string)e.Attribute("Namespace") == "Prirolin.SharePoint.WebControls");
            Assert.Equal("sollaza-sitemanagement", application.JobDefinitions.Single().Name);

            Farm.Run("Disable-SPFeature SOLLAZA.WebApplication -Url " + url);
            Assert.Empty(application.JobDefinitions);
        }

        [Fact]
        public void SiteManagementJobGivesTheDefaultQuotaOnlyToSitesWithout()
        {
            string url = Farm.NewRootSite("Enable-SPFeature Magical.Collaboration.Farm");
            // Three site collections: one without a quota, one already on Department, and one
            // whose default names no existing template; the web application feature is enabled
            // last, which creates the job started next.
            Farm.Run("New-SPSite " + url + "sites/none -OwnerAlias bob", "New-SPSite " + url + "sites/some -OwnerAlias bob -QuotaTemplate Department",
                "New-SPSite " + url + "sites/unknown -OwnerAlias bob",
                "Enable-SPFeature SOLLAZA.QuotaAdmin -Url " + url + "sites/none -Properties DefaultQuotaTemplate=Project",
                "Enable-SPFeature SOLLAZA.QuotaAdmin -Url " + url + "sites/some -Properties DefaultQuotaTemplate=Project",
                "Enable-SPFeature SOLLAZA.QuotaAdmin -Url " + url + "sites/unknown -Properties DefaultQuotaTemplate=Nothing",
                "Enable-SPFeature SOLLAZA.WebApplication -Url " + url);

            Assert.Contains("Setting quota Project at " + url + "sites/none", Farm.Run("Start-SPTimerJob sollaza-sitemanagement -WebApplication " + url));
            SPQuotaTemplateCollection templates = SPWebService.ContentService.QuotaTemplates;
            Assert.Equal(templates["Project"].QuotaID, new SPSite(url + "sites/none").Quota.QuotaID);
            Assert.Equal(templates["Department"].QuotaID, new SPSite(url + "sites/some").Quota.QuotaID);
            // A default that names no known template leaves the quota untouched, so the QuotaID
            // stays 0.
            Assert.Equal(0, new SPSite(url + "sites/unknown").Quota.QuotaID);
        }
    }
}
