/*
 * Checks what farm-scoped features set up on activation: diagnostics areas that announce
 * themselves in the log, quota templates kept in bytes and updated rather than duplicated, and
 * resources resolved per UI culture with fallback to the neutral file.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Magical.Collaboration;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Prirolin.Foundation;
using Xunit;

namespace Magical.Tests
{
    public class FarmTests
    {
        /// <summary>
        /// Disables and then enables the feature in one run, so the returned text holds the log
        /// output of both steps.
        /// </summary>
        static string Reactivate(string feature)
        {
            return Farm.Run("Disable-SPFeature " + feature, "Enable-SPFeature " + feature);
        }

        [Theory]
        [InlineData("SOLLAZA.Farm", "The Prirolin Foundation")]
        [InlineData("Magical.Collaboration.Farm", "Magical Collaboration")]
        [InlineData("Magical.MySite.Farm", "Magical My Site")]
        [InlineData("Magical.Publishing.Farm", "Magical Publishing")]
        [InlineData("Magical.RecordCenter.Farm", "Magical Record Center")]
        [InlineData("Magical.Search.Farm", "Magical Search")]
        [InlineData("Prirolin.SharePoint.Server.Farm", "The Prirolin Foundation Server")]
        public void FarmFeatureStartsTheLoggingOfItsArea(string feature, string area)
        {
            // Log lines read area, category, level and message separated by " | "; activation is
            // expected to log one Verbose line naming its own area.
            Assert.Contains(area + " | None | Verbose | Initializing diagnostics service: " + area, Reactivate(feature));
        }

        [Fact]
        public void CollaborationQuotaTemplatesAreRegisteredInBytesAndUpdatedInPlace()
        {
            Reactivate("Magical.Collaboration.Farm");
            SPQuotaTemplate project = SPWebService.ContentService.QuotaTemplates["Project"];
            // A second reactivation must report no error and, as checked below, keep a single
            // "Project" template with the same QuotaID, so it is updated in place rather than
            // added again.
            Assert.DoesNotContain("ERROR", Reactivate("Magical.Collaboration.Farm"));

            Assert.Single(SPWebService.ContentService.QuotaTemplates, t => t.Name == "Project");
            SPQuotaTemplate again = SPWebService.ContentService.QuotaTemplates["Project"];
            Assert.Equal(project.QuotaID, again.QuotaID);
            // Sizes are megabytes times 1048576 bytes; for example 1500 MB gives 1,572,864,000
            // bytes.
            Assert.Equal(1500L * 1048576, again.StorageMaximumLevel);
            Assert.Equal(1000L * 1048576, again.StorageWarningLevel);
            SPQuotaTemplate department = SPWebService.ContentService.QuotaTemplates["Department"];
            Assert.Equal(4000L * 1048576, department.StorageMaximumLevel);
            Assert.Equal(3000L * 1048576, department.StorageWarningLevel);
        }

        [Fact]
        public void ResourcesComeFromTheCultureFileThenTheNeutralOne()
        {
            string culture = Path.Combine(SPUtility.Hive, "Resources", "SOLLAZA.Foundation.de-DE.resx");
            // A German resource file that holds only one key, so every other key must fall back to
            // the neutral file.
            File.WriteAllText(culture, "<root><data name=\"Page_QuotaAdmin_Title\"><value>Standardkontingent</value></data></root>");
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("Standardkontingent", SOLLAZA_Foundation_Resources.Page_QuotaAdmin_Title);
                Assert.Equal("Select a language:", SOLLAZA_Foundation_Resources.LanguagePicker_Label);
                Assert.Equal("Project", Magical_Collaboration_Resources.QuotaTemplate_Project_Name);
                // A key found in no file comes back as its $Resources token rather than null or an
                // exception.
                Assert.Equal("$Resources:NoSuchKey", SOLLAZA_Foundation_Resources.GetString("NoSuchKey"));
            }
            finally
            {
                // Restores the thread culture and deletes the file so later tests see only the
                // neutral resources.
                Thread.CurrentThread.CurrentUICulture = ui;
                File.Delete(culture);
            }
        }
    }
}
