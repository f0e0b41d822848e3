using System;
using System.Runtime.InteropServices;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Magical.MySite.Features.Farm {
	/// <summary>
	/// This class handles the event raised during feature activation.
	/// </summary>
	/// <remarks>
	/// The GUID attached to this class may be used during packaging and should not be modified.
	/// </remarks>

	[Guid( "47d0dd91-d498-4776-8bdd-363b29301235" )]
	public class FarmEventReceiver : SPFeatureReceiver {
		/// <summary>
		/// Only activation is handled; deactivation, install and uninstall keep the base behaviour.
		/// Activation writes only the logger's initialize message.
		/// </summary>
		public override void FeatureActivated( Microsoft.SharePoint.SPFeatureReceiverProperties properties ) {
			Logger.L.AddInitializeMessage();
		}
	}
}
