using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Security;
using Prirolin.SharePoint;
using Microsoft.SharePoint.WebControls;
using System.Web;


namespace Magical.Collaboration.Features.ProjectWebCustomization
{
    /// <summary>
    /// This class handles events raised during feature activation, deactivation, installation, uninstallation, and upgrade.
    /// </summary>
    /// <remarks>
    /// The GUID attached to this class needs to be set to a unique value using Tools -> Generate GUID.
    /// </remarks>
    [Guid("cfad1c37-9ee6-4467-a65a-7f49b786fbe0")]
    public class ProjectWebCustomizationEventReceiver : SPFeatureReceiver
    {
        // Welcome page layout with Tasks and Documents side by side
        const string WelcomePageLayout =
            "<table id=\"layoutsTable1\" style=\"width:100%\">" +
            "\t<tbody>" +
            "\t\t<tr style=\"vertical-align:top\">" +
            "\t\t\t<td style=\"width:50%\">" +
            "\t\t\t\t[Tasks]" +
            "\t\t\t</td>" +
            "\t\t\t<td style=\"width:50%\">" +
            "\t\t\t\t[Documents]" +
            "\t\t\t</td>" +
            "\t\t</tr>" +
            "\t</tbody>" +
            "</table>";

        /// <summary>
        /// Parent is cast with "as", so activating at any scope other than a web leaves web null.
        /// </summary>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            SPWeb web = properties.Feature.Parent as SPWeb;

            // Add standard lists
            SPWebExtensions.ProvisionStandardLists(web);

            // Get home page
            SPFile home = web.GetFile(web.RootFolder.WelcomePage);

            // Set custom layout
            WikiPageModification changes = new WikiPageModification(home);

            changes.LoadTemplate(WelcomePageLayout);
            // Lists are found by title and must already exist, which is why provisioning comes
            // first. The second argument matches a placeholder in WelcomePageLayout.
            changes.Register(web.Lists["Shared Documents"], "Documents");
            changes.Register(web.Lists["Tasks"], "Tasks");
            changes.Commit();

            // Configure custom settings
            bool propertiesChanged = false;

            // Project Template
            propertiesChanged |= web.SetFriendlyTemplateName(Magical_Collaboration_Resources
                .Template_Project_ID);

            // Unlike the department web, WIKI#0 is left out here.
            propertiesChanged |= web.SetAvailableWebTemplates(
                "MPS#0",    // Team Site
                "MPS#1",    // Meeting Workspace
                "MPS#2",    // Decision Meeting Workspace
                "MPS#3",    // Social Meeting Workspace
                "MPS#4",    // Multipage Meeting Workspace
                "BLOG#0");  // Blog

            // Both saves are skipped unless a setter reported a change. |= above keeps both
            // setters running regardless of order.
            if (propertiesChanged)
            {
                web.Properties.Update();
                web.Update();
            }
        }
    }
}
