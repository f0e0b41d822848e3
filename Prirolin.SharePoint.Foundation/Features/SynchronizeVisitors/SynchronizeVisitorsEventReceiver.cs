using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.SynchronizeVisitors
{
    /// <summary>
    /// Defines event receiver of features scope GlobalSite to synchronize visitors
    /// </summary>
    [Guid("9b7f118f-bb56-4fea-84ac-771cec745c42")]
    public class SynchronizeVisitorsEventReceiver : SPFeatureReceiver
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
            // after SynchronizeVisitors returns.
            using (SPSite rootSite = site.FindRootSPSite())
            {
                rootSite.SynchronizeVisitors(site);
            }
        }
    }
}
