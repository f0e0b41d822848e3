using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.Farm
{
    /// <summary>
    /// Defines event receiver of features scoped Farm to initialize module's log
    /// </summary>
    [Guid("cc7fb5f8-d35c-4932-a76f-dd8c99ff5cd6")]
    public class FarmEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Occurs when a feature is activated.
        /// </summary>
        /// <param name="properties">An <see cref="SPFeatureReceiverProperties"/> object that represents the properties of the event.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Only writes the initialization message through the shared logger; activating this
            // feature provisions nothing.
            Logger.L.AddInitializeMessage();
        }
    }
}
