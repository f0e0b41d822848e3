/*
 * Drives the SOLLAZA layout pages through Farm.Host, which runs its commands in order and returns
 * their output together, so each assert searches that text for a status code, a Location header or
 * a piece of HTML. The tests cover the quota page, the self-service site creation page with its
 * provider and template settings, and the redirect that sends a site owner to fill in metadata.
 * They also cover the metadata page itself and how a radio button group is posted.
 */
using System.IO;
using Microsoft.SharePoint.Utilities;
using Xunit;

namespace Magical.Tests
{
    public class PageTests
    {
        /// <summary>
        /// Assembly-qualified type names for the settings cmdlet; under Members a user outside Root
        /// Members is refused, while under Everyone a user the root does not know may create a
        /// site.
        /// </summary>
        const string Members = "Prirolin.SharePoint.MemberSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
        const string Everyone = "Prirolin.SharePoint.EveryoneSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

        /// <summary>
        /// Builds the settings command, where templates is a comma-separated list such as
        /// STS#0,MPS#0 and only those templates are offered on the page.
        /// </summary>
        static string ProviderMayCreate(string provider, string root, string templates)
        {
            return string.Format("Set-SOLLAZASiteProvisioningSettings -WebApplication {0} -ActiveAuthenticationProvider \"{1}\" -WebTemplates {2}", root, provider, templates);
        }

        /// <summary>A project site under the root, owned by mia with vic as visitor, that requires its metadata.</summary>
        static string NewProjectSite(string root)
        {
            string site = root + "sites/alpha";
            // The commands run in this order: the standard groups exist before vic is added to
            // Alpha Visitors, and the metadata requirement is set before the redirect that
            // enforces it.
            Farm.Host("New-SPSite " + site + " -OwnerAlias mia -Name Alpha", "Enable-SPFeature SOLLAZA.StandardGroups -Url " + site,
                "New-SPUser -UserAlias vic -Web " + site + " -Group \"Alpha Visitors\"",
                "Enable-SPFeature SOLLAZA.MetadataRequired -Url " + site + " -Properties \"MetadataProvider=Magical.Collaboration.ProjectMetadata, Magical.Collaboration\"",
                "Enable-SPFeature Magical.Collaboration.ProjectWebCustomization -Url " + site, "Enable-SPFeature SOLLAZA.MetadataRedirect -Url " + site);
            return site;
        }

        [Fact]
        public void QuotaAdminPageOpensWithItsTitleAndDescription()
        {
            string output = Farm.Host("Invoke-WebRequest " + Farm.NewHostedRootSite() + "_layouts/SOLLAZA/QuotaAdmin.aspx -User owner");
            Assert.Contains("StatusCode : 200", output);
            Assert.Contains("<h1>Default Quota</h1>", output);
            Assert.Contains("<p>The quota template that the site management job gives to site collections without a quota.</p>", output);
        }

        [Fact]
        public void NewSitePageCreatesTheSiteWithItsTemplateOwnerAndTheRootsSecondaryContact()
        {
            string root = Farm.NewHostedRootSite(), page = "Invoke-WebRequest " + root + "_layouts/SOLLAZA/NewSPSite.aspx -User mia";
            string output = Farm.Host("New-SPUser -UserAlias mia -Web " + root + " -Group \"Root Members\"", ProviderMayCreate(Members, root, "STS#0,MPS#0"), page,
                page + " -Method Post -Body \"TxtSiteTitle=Alpha&TxtSiteUrl=alpha&SelectedTemplate=MPS#0&BtnCreateSite=Create\"", "Get-SPSite " + root + "sites/alpha");

            // Only the configured templates appear: MPS#0 is listed under Meetings, while BLOG#0,
            // left out of STS#0,MPS#0, is not.
            Assert.Contains("<a href=\"javascript:ShowWebTemplates('1','Meetings')\">Meetings</a>", output);
            Assert.Contains("<option value=\"MPS#0\">Basic Meeting Workspace</option>", output);
            Assert.DoesNotContain("BLOG#0", output);
            Assert.Contains("Site collection " + root + "sites/alpha has been created", output);
            Assert.Contains("Location   : " + root + "sites/alpha", output);
            Assert.Contains("Owner                        : mia", output);
            Assert.Contains("SecondaryContact             : second", output);
            Assert.Contains("Template                     : MPS#0", output);

            // under the Everyone provider a user the root does not know creates a site they own; an unknown owner typed by hand is refused
            root = Farm.NewHostedRootSite();
            page = "Invoke-WebRequest " + root + "_layouts/SOLLAZA/NewSPSite.aspx -User anyone";
            // The first post names nobody as owner and is refused with a no-match message. The
            // second post changes only the owner to anyone, and the blog site then exists with
            // anyone as owner.
            output = Farm.Host(ProviderMayCreate(Everyone, root, "STS#0,BLOG#0"), page,
                page + " -Method Post -Body \"TxtSiteTitle=Blog&TxtSiteUrl=blog&SelectedTemplate=BLOG#0&PeOwner=nobody&BtnCreateSite=Create\"",
                page + " -Method Post -Body \"PeOwner=anyone&BtnCreateSite=Create\"", "Get-SPSite " + root + "sites/blog");
            Assert.DoesNotContain("No exact match was found: anyone", output);
            Assert.Contains("No exact match was found: nobody", output);
            Assert.Contains("Location   : " + root + "sites/blog", output);
            Assert.Contains("Owner                        : anyone", output);
            Assert.Contains("Template                     : BLOG#0", output);
        }

        [Fact]
        public void NewSitePageRefusesWithoutProviderOutsideTheMembersWithoutTitleAndOnATakenUrl()
        {
            string root = Farm.NewHostedRootSite(), page = "Invoke-WebRequest " + root + "_layouts/SOLLAZA/NewSPSite.aspx -User ";
            // Before any provider is configured, the page redirects to the error page instead of
            // showing the form.
            Assert.Contains("Location   : " + root + "_layouts/Error.aspx?ErrorText=Self-service%20site%20creation%20is%20not%20configured", Farm.Host(page + "mia"));

            Farm.Host("New-SPUser -UserAlias mia -Web " + root + " -Group \"Root Members\"", ProviderMayCreate(Members, root, "STS#0"), "New-SPSite " + root + "sites/taken -OwnerAlias mia");
            // vic is not in Root Members, so the Members provider sends the request to the
            // access-denied page.
            Assert.Contains("Location   : " + root + "_layouts/AccessDenied.aspx", Farm.Host(page + "vic"));
            // Each post is preceded by a GET of the page in the same Host call, and a post without
            // TxtSiteTitle fails validation.
            Assert.Contains("<li>You must specify a title for the site.</li>", Farm.Host(page + "mia", page + "mia -Method Post -Body \"TxtSiteUrl=beta&BtnCreateSite=Create\""));
            // sites/taken was created above, so the same URL ends on the error page with the
            // underlying message.
            Assert.Contains("Location   : " + root + "_layouts/Error.aspx?ErrorText=The site collection could not be created: Another%20site%20already%20exists",
                Farm.Host(page + "mia", page + "mia -Method Post -Body \"TxtSiteTitle=Again&TxtSiteUrl=taken&SelectedTemplate=STS#0&BtnCreateSite=Create\""));
        }

        [Fact]
        public void MetadataRedirectSendsTheOwnerToTheMetadataPageAndOthersToTheError()
        {
            string site = NewProjectSite(Farm.NewHostedRootSite()), get = "Invoke-WebRequest " + site;

            // Only the owner mia goes to the metadata page, with First=1, while vic on a content
            // page gets the not-ready error. settings.aspx still opens for vic, and a postback by
            // mia returns 200 without a redirect.
            Assert.Contains("Location   : " + site + "/_layouts/SOLLAZA/SPSiteMetadata.aspx?First=1", Farm.Host(get + " -User mia"));
            Assert.Contains("Location   : " + site + "/_layouts/error.aspx?ErrorText=This site is not ready yet", Farm.Host(get + "/SitePages/Home.aspx -User vic"));
            Assert.Contains("<h1>Site Settings: Alpha</h1>", Farm.Host(get + "/_layouts/settings.aspx -User vic"));
            Assert.Contains("StatusCode : 200", Farm.Host(get + " -User mia -Method Post -Body __EVENTTARGET="));
        }

        [Fact]
        public void MetadataPageSavesOwnerAndProjectNumberAndStopsTheRedirect()
        {
            string site = NewProjectSite(Farm.NewHostedRootSite()), page = "Invoke-WebRequest " + site + "/_layouts/SOLLAZA/SPSiteMetadata.aspx?First=1 -User mia";

            // Posting an empty project number redisplays the form with a validation message, and
            // the owner editor comes prefilled with mia.
            string output = Farm.Host(page, page + " -Method Post -Body \"ProjectNumberTextBox=&BtnCreateSite=OK\"");
            Assert.Contains("value=\"mia\" name=\"ctl00$PlaceHolderMain$OwnerEditor\"", output);
            Assert.Contains("Project number:", output);
            Assert.Contains(">You must specify the project number.</span>", output);

            // A valid post redirects to the site root, and the commands that follow show the
            // stored properties, the site's features and what vic now sees.
            output = Farm.Host(page + " -Method Post -Body \"ProjectNumberTextBox=P-42&BtnCreateSite=OK\"", "Get-SPWeb " + site, "Get-SPSite " + site, "Invoke-WebRequest " + site + " -User vic");
            // Carriage returns are removed so the newline marks the end of the Location value,
            // which shows the redirect goes to the site root and no deeper path.
            Assert.Contains("Location   : " + site + "\n", output.Replace("\r", ""));
            Assert.Contains("mgl.projectnumber=P-42", output);
            Assert.Contains("sollaza.owner=mia", output);
            // Only the features listed after Get-SPSite are searched, so the redirect feature must
            // be gone once the metadata is saved.
            Assert.DoesNotContain("SOLLAZA.MetadataRedirect", output.Substring(output.IndexOf("PS> Get-SPSite")));
            Assert.Contains("<h3>Tasks</h3>", output);

            // Without First=1 the page edits the saved values: P-42 is shown and Cancel returns to
            // site settings.
            page = "Invoke-WebRequest " + site + "/_layouts/SOLLAZA/SPSiteMetadata.aspx -User mia";
            output = Farm.Host(page, page + " -Method Post -Body BtnCancel=Cancel");
            Assert.Contains("value=\"P-42\"", output);
            Assert.Contains("Location   : " + site + "/_layouts/settings.aspx", output);
        }

        [Fact]
        public void BrowserPostsTheCheckedRadioButtonOfAGroup()
        {
            // Writes a throwaway page with a RadioButtonList into the hive's _layouts folder, so
            // it is served under the new root site.
            string file = Path.Combine(SPUtility.Hive, "_layouts", "Choice.aspx"), page = "Invoke-WebRequest " + Farm.NewHostedRootSite() + "_layouts/Choice.aspx -User owner";
            File.WriteAllText(file, "<%@ Page Language=\"C#\" %><form runat=\"server\"><asp:RadioButtonList ID=\"Choice\" runat=\"server\">" +
                "<asp:ListItem Selected=\"True\">first</asp:ListItem><asp:ListItem>second</asp:ListItem></asp:RadioButtonList></form>");
            try
            {
                string output = Farm.Host(page, page + " -Method Post");
                // Only the output after the last prompt, that of the post, is checked, so first
                // must still be checked after the round trip.
                Assert.Contains("value=\"first\" checked=\"checked\"", output.Substring(output.LastIndexOf("PS>")));
            }
            finally
            {
                // The page is deleted even when an assert fails, so it does not stay in the shared
                // hive.
                File.Delete(file);
            }
        }
    }
}
