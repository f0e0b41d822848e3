using System;
using System.Runtime.InteropServices;

using Prirolin.SharePoint;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Diagnostics;
using Microsoft.SharePoint.Utilities;

namespace Magical.Search.Features.Farm
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class may be used during packaging and should not be modified.
    /// </remarks>

    [Guid("1cfaa9aa-319a-4215-a715-94134c16de68")]
    public class FarmEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Activation writes one Verbose initialization trace to the first category of the Magical
        /// Search area and provisions nothing else.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            Logger.L.AddInitializeMessage();
        }
    }
}
