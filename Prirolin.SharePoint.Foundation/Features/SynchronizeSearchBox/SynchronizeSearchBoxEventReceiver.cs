using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.SynchronizeSearchBox
{
    /// <summary>
    /// Defines event receiver of features scope GlobalSite to synchronize Search Box properties
    /// </summary>
    [Guid("06eec2bd-73a3-4f98-8ec8-b57ea1d263b5")]
    public class SynchronizeSearchBoxEventReceiver : SPFeatureReceiver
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
            // after SynchronizeSearchBox returns.
            using (SPSite rootSite = site.FindRootSPSite())
            {
                rootSite.SynchronizeSearchBox(site);
            }
        }
    }
}
