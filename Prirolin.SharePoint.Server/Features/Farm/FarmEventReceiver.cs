using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;

namespace Prirolin.SharePoint.Server.Features.Farm
{
    /// <summary>
    /// This class handles the event raised during feature activation.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("7cf4005e-8f76-4114-a00e-ad5e09b02a97")]
    public class FarmEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Only activation is handled. Each activation writes the initialize message through the
        /// shared Logger.L instance and does nothing else.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            Logger.L.AddInitializeMessage();
        }
    }
}
