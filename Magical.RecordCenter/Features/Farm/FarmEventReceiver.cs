using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Runtime.InteropServices;

namespace Magical.RecordCenter.Features.Farm
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("1c755abf-c433-45a4-a2f6-3486615abfd1")]
    public class FarmEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Only activation is handled; other feature events use the base receiver's behavior.
        /// Activation writes the initialize message through the farm-local Logger.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            Logger.L.AddInitializeMessage();
        }
    }
}
