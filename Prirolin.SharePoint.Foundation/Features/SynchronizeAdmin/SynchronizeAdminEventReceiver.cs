using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.SynchronizeAdmin
{
    /// <summary>
    /// Defines event receiver of features scope GlobalSite to synchronize administrators
    /// </summary>
    [Guid("ce074828-d7ec-4c79-9bed-d27dac7c0415")]
    public class SynchronizeAdminEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Occurs when a feature is activated.
        /// </summary>
        /// <param name="properties">An <see cref="SPFeatureReceiverProperties"/> object that represents the properties of the event.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Requires a site collection parent; a null cast result is not handled here.
            var site = properties.Feature.Parent as SPSite;
            // The root site is disposed when the block ends, so nothing taken from it may be kept
            // after SynchronizeAdmins returns.
            using (SPSite rootSite = site.FindRootSPSite())
            {
                rootSite.SynchronizeAdmins(site);
            }
        }
    }
}
