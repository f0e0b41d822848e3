using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint.Features.MetadataRequired
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("31ef4f1c-4b88-46ed-9761-38d76e0d142c")]
    public class MetadataRequiredEventReceiver : SPFeatureReceiver
    {
        const string MetadataProviderKey = "MetadataProvider";

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The as-cast gives null unless the feature is scoped to a site collection.
            SPSite site = properties.Feature.Parent as SPSite;

            // An absent property reads as the empty string, so a missing MetadataProvider stops
            // activation below.
            string provider = properties.Feature.Properties.Read(MetadataProviderKey, string.Empty);

            if (provider == string.Empty)
            {
                throw new InvalidOperationException("MetadataProvider has not been specified");
            }

            // Only the type of the created object is kept; the instance is built just to obtain
            // that type.
            SiteMetadata metadata = ProvisioningUtilities.CreateObjectFromString<SiteMetadata>(provider, site);
            site.SetMetadataProvider(metadata.GetType());

            site.RootWeb.Properties.Update();
        }
    }
}
