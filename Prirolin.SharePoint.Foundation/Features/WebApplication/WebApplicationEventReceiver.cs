using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.WebApplication
{
    /// <summary>
    /// Defines the event receivers of WebApplication scoped feature
    /// </summary>
    [Guid("13987144-9c68-4709-a53a-7c74e78a18b9")]
    public class WebApplicationEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Occurs when a feature is activated.
        /// </summary>
        /// <param name="properties">An <see cref="SPFeatureReceiverProperties"/> object that represents the properties of the event.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Requires a web application scoped feature, since the cast yields null otherwise.
            var app = properties.Feature.Parent as SPWebApplication;
            app.ProvisionInfrastructure();
        }

        /// <summary>
        /// Occurs when a feature is deactivated.
        /// </summary>
        /// <param name="properties">An <see cref="SPFeatureReceiverProperties"/> object that represents the properties of the event.</param>
        public override void FeatureDeactivating(SPFeatureReceiverProperties properties)
        {
            // Runs before the feature is removed, so it must undo whatever ProvisionInfrastructure
            // set up; keep the two calls paired.
            var app = properties.Feature.Parent as SPWebApplication;
            app.DeprovisionInfrastructure();
        }
    }
}
