using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.Workflow;

namespace Magical.Publishing.Features.Farm {
  /// <summary>
  /// This class handles events raised during feature activation, 
  /// deactivation, installation, uninstallation, and upgrade.
  /// </summary>
  /// <remarks>
  /// The GUID attached to this class may be used during packaging and
  /// should not be modified.
  /// </remarks>
  [Guid("03d2bd57-7ef2-4468-9b72-59b5c109f9c6")]
  public class FarmEventReceiver : SPFeatureReceiver {

    /// <summary>
    /// Occurs after a Feature is activated.
    /// </summary>
    public override void FeatureActivated(SPFeatureReceiverProperties properties) {

      // Activation only writes a message through the farm-local logger; an exception thrown here
      // makes the feature activation fail.
      Logger.L.AddInitializeMessage();
      
    }

  }
}
