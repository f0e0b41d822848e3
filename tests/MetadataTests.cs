/*
 * Checks the SOLLAZA.MetadataRequired feature on a fresh root site. Activated with a
 * MetadataProvider type, the site returns metadata of that type whose values persist through
 * Update and a new SPSite. Activated without one, activation throws and leaves neither the feature
 * nor any metadata behind.
 */
using System;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;
using Xunit;

namespace Magical.Tests
{
    public class MetadataTests
    {
        [Fact]
        public void MetadataRequiredKeepsTheProviderWhoseValuesSurviveUpdate()
        {
            string url = Farm.NewRootSite();
            string output = Farm.Run("Enable-SPFeature SOLLAZA.MetadataRequired -Url " + url + " -Properties \"MetadataProvider=Magical.Collaboration.ProjectMetadata, Magical.Collaboration\"");
            Assert.DoesNotContain("ERROR", output);

            SiteMetadata metadata = new SPSite(url).GetMetadata<SiteMetadata>();
            Assert.Equal("Magical.Collaboration.ProjectMetadata", metadata.GetType().FullName);
            metadata.Owner = "domain\\ann";
            // The variable is typed as the base SiteMetadata, so the provider's own ProjectNumber
            // is reached by reflection.
            metadata.GetType().GetProperty("ProjectNumber").SetValue(metadata, "P-42", null);
            metadata.Update();

            // A new SPSite reads the metadata again, so the asserts see what Update stored.
            SiteMetadata again = new SPSite(url).GetMetadata<SiteMetadata>();
            Assert.Equal("domain\\ann", again.Owner);
            Assert.Equal("P-42", again.GetType().GetProperty("ProjectNumber").GetValue(again, null));
        }

        [Fact]
        public void MetadataRequiredWithoutProviderIsRefused()
        {
            SPSite site = new SPSite(Farm.NewRootSite());
            Guid feature = SPFarm.Local.FeatureDefinitions["SOLLAZA.MetadataRequired"].Id;

            var error = Assert.Throws<InvalidOperationException>(() => site.Features.Add(feature));
            Assert.Equal("MetadataProvider has not been specified", error.Message);
            Assert.Null(site.Features[feature]);
            Assert.Null(site.GetMetadata<SiteMetadata>());
        }
    }
}
