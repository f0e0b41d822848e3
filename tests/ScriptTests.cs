/*
 * Calls the CreateLinkEmailBody operation of JavaScriptSupport.svc on a site with three tasks and
 * checks its JSON answers and its faults. It then checks that the SOLLAZA.WebApplication feature
 * adds the jQuery and SOLLAZA.js script tags to pages, in that order.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Magical.Tests
{
    public class ScriptTests
    {
        [Fact]
        public void LinkEmailBodyServiceLinksTheChosenItemsAndFaultsOnWrongIds()
        {
            string site = Farm.NewHostedRootSite() + "sites/links", add = "New-SPListItem -Web " + site + " -List Tasks -Title ";
            string lists = Farm.Host("New-SPSite " + site + " -OwnerAlias mia", "Enable-SPFeature Magical.Collaboration.ProjectWebCustomization -Url " + site,
                add + "Plan", add + "Build", add + "Ship", "Get-SPWeb " + site);
            // List ids are read from the Get-SPWeb output, where each list appears as its title,
            // item count and id.
            string tasks = Regex.Match(lists, @"Tasks \(3 items\) ([0-9a-f-]+)").Groups[1].Value, pages = Regex.Match(lists, @"Site Pages \(1 items\) ([0-9a-f-]+)").Groups[1].Value;
            string service = "Invoke-WebRequest \"" + site + "/_vti_bin/SOLLAZA/JavaScriptSupport.svc/CreateLinkEmailBody?l=";

            // JSON escapes slashes as \/, and these are undone so the URLs can be matched as plain
            // text.
            string output = Farm.Host(service + tasks + "&ids=1,3\" -User mia", service + pages + "&ids=1\" -User mia").Replace("\\/", "/");
            // ids=1,3 yields one title-and-URL line per item, Plan and Ship, skipping Build, while
            // a Site Pages item is named by its file name.
            Assert.Contains("{\"CreateLinkEmailBodyResult\":\"Plan: " + site + "/Lists/Tasks/DispForm.aspx?ID=1\\nShip: " + site + "/Lists/Tasks/DispForm.aspx?ID=3\\n\"}", output);
            Assert.Contains("{\"CreateLinkEmailBodyResult\":\"Home.aspx: " + site + "/SitePages/Home.aspx\\n\"}", output);

            // Each wrong input, such as id 4 beyond the three tasks, must return status 500 with a
            // Fault element.
            foreach (string wrong in new[] { tasks + "&ids=1,4", "00000000-0000-0000-0000-000000000000&ids=1" })
            {
                output = Farm.Host(service + wrong + "\" -User mia");
                Assert.Contains("StatusCode : 500", output);
                Assert.Contains("<Fault", output);
            }
        }

        [Fact]
        public void PagesOfTheWebApplicationCarryJQueryThenTheSollazaScript()
        {
            string root = Farm.NewHostedRootSite(), page = "Invoke-WebRequest " + root + " -User owner";
            Assert.DoesNotContain("SOLLAZA.js", Farm.Host(page));

            string output = Farm.Host("Enable-SPFeature SOLLAZA.WebApplication -Url " + root, page);
            // The jQuery tag must be present and must come before the SOLLAZA.js tag in the page.
            int jquery = output.IndexOf("<script src=\"/_layouts/SOLLAZA/jquery-1.6.3.min.js\" type=\"text/javascript\"></script>");
            Assert.True(jquery > 0 && jquery < output.IndexOf("<script src=\"/_layouts/SOLLAZA/SOLLAZA.js\" type=\"text/javascript\"></script>"));
        }
    }
}
