/*
 * PowerShell cmdlets for farm administrators that read and change a web application's site
 * provisioning settings. The set cmdlet compares the requested provider name and template list
 * with the stored settings and saves only when one of them differs, retrying after a concurrency
 * conflict. The get cmdlet returns the stored settings as a single object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirolin.SharePoint;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using System.Management.Automation;
using Microsoft.SharePoint.PowerShell;
				
namespace Prirolin.SharePoint.PowerShell
{
    [Cmdlet(VerbsCommon.Set, "SOLLAZASiteProvisioningSettings")]
    [SPCmdletAttribute(RequireUserFarmAdmin=true)]
    internal class SetSiteProvisioningSettingsCmdlet : SPCmdlet
    {
        [Parameter(Mandatory=true, ValueFromPipeline = true)]
        public SPWebApplicationPipeBind WebApplication { get; set; }

        [Parameter(Mandatory=true)]
        public string ActiveAuthenticationProvider { get; set; }

        [Parameter(Mandatory = true)]
        public string[] WebTemplates { get; set; }

        protected override void InternalProcessRecord()
        {
            // Each pass reads the web application and its settings again, so a retry after a
            // concurrency conflict compares against freshly read values; the loop ends only after
            // a successful save or when nothing changed.
            while (true)
            {
                SPWebApplication application = WebApplication.Read();
                bool update = false;
                SiteProvisioningSettings settings = application.GetSiteProvisioningSettings();

                // The comparison is ordinal and case-sensitive, so a name that differs only in
                // letter case still counts as a change.
                if (!ActiveAuthenticationProvider.Equals(settings.ActiveAuthenticationProvider))
                {
                    settings.ActiveAuthenticationProvider = ActiveAuthenticationProvider;
                    update = true;
                }

                // Comparing the set difference in both directions ignores order and duplicates.
                // For example, requested {"A","B"} against stored {"B","A","A"} leaves both
                // differences empty, so no update happens; requested {"A"} against stored
                // {"A","B"} leaves "B", so the list is replaced.
                if (WebTemplates.Except(settings.WebTemplates).Count() > 0 || settings.WebTemplates.Except(WebTemplates).Count() > 0)
                {
                    settings.WebTemplates = WebTemplates;
                    update = true;

                }

                try
                {
                    // When nothing changed, no save happens and the loop still ends through the
                    // break below.
                    if (update)
                    {
                        Host.UI.WriteLine(string.Format("Updating site Provisioning Settings for {0}", application.GetResponseUri(SPUrlZone.Default)));
                        settings.Update();
                    }
                    break; // it updated!!! never update more than once as SPJobDefinitionServiceInstall gets upset if the settings get changed more than once while it is suspended.
                }
                catch (SPUpdatedConcurrencyException)
                {
                    // it failed, update the web application and try again.
                    application = application.Clone() as SPWebApplication;
                }
            }
        }
    }

    [Cmdlet(VerbsCommon.Get, "SOLLAZASiteProvisioningSettings")]
    [SPCmdletAttribute(RequireUserFarmAdmin = true)]
    internal class GetSiteProvisioningSettingsCmdlet : SPGetCmdletBase<SiteProvisioningSettings>
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        public SPWebApplicationPipeBind WebApplication { get; set; }

        /// <summary>
        /// The settings are also stored in DataObject before being returned as a one-element array.
        /// </summary>
        protected override IEnumerable<SiteProvisioningSettings> RetrieveDataObjects()
        {
            // Read the web application from the pipe object
            SPWebApplication application = WebApplication.Read();

            // Create the Data Object from the pipeline item from SPWebApplication
            DataObject = application.GetSiteProvisioningSettings();

            // Return the settings as an array
            return new SiteProvisioningSettings[] { DataObject };
        }
    }
}
