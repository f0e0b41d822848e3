using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;
using Prirolin.SharePoint;

namespace Magical.Collaboration.Features.Farm
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class needs to be set to a unique value using Tools -> Generate GUID.
    /// </remarks>
    [Guid("45227986-e8de-443d-8d28-0cdab2ef0e0b")]
    public class FarmEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// The logger is initialized before the two quota templates are registered, so later log
        /// calls find it ready.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // Make sure the logger is up and running
            Logger.L.AddInitializeMessage();

            // The names come through GetString, so the registered name depends on the UI culture
            // of the activating thread. Department figures (4000, 3000) are above the project ones
            // (1500, 1000).
            SPQuotaTemplateCollectionExtensions.Register(
                SPWebService.ContentService.QuotaTemplates,
                Magical_Collaboration_Resources.QuotaTemplate_Project_Name,
                1500L,
                1000L);

            SPQuotaTemplateCollectionExtensions.Register(
                SPWebService.ContentService.QuotaTemplates,
                Magical_Collaboration_Resources.QuotaTemplate_Department_Name,
                4000L,
                3000L);
        }

    }
}
