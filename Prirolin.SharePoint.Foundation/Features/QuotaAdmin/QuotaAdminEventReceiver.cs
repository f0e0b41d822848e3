using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Prirolin.SharePoint;

namespace Prirolin.SharePoint.Features.QuotaAdmin
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("76135b29-9545-4252-9603-5059eaa9bd00")]
    public class QuotaAdminEventReceiver : SPFeatureReceiver
    {
        const string DefaultQuotaTemplateKey = "DefaultQuotaTemplate";

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The as-cast gives null unless the feature is scoped to a site collection.
            SPSite site = properties.Feature.Parent as SPSite;

            string quotaTemplate = properties.Feature.Properties.Read(DefaultQuotaTemplateKey, string.Empty);

            // The template is optional: with no DefaultQuotaTemplate property, activation succeeds
            // and leaves the site unchanged.
            if (quotaTemplate != string.Empty)
            {
               site.SetDefaultQuotaTemplate(quotaTemplate);
                site.RootWeb.Properties.Update();
            }
        }
    }
}
