/*
 * Provides a PowerShell cmdlet base that changes the IIS site behind one zone of a SharePoint web
 * application on each farm server, together with one cmdlet that uses it to add an IIS binding.
 * InternalValidate loads the web application and rejects a zone that has no IIS settings.
 * UpdateDataObject then looks up the IIS site by its server comment on each server through a
 * remote ServerManager and calls PerformActionOnSite, committing only when that call returns true.
 */
using System;
using System.Management.Automation;
using Microsoft.SharePoint.PowerShell;
using Microsoft.SharePoint.Administration;
using Microsoft.Web.Administration;

namespace Prirolin.SharePoint.PowerShell
{
    abstract class IisApplicationCmdlet : SPSetCmdletBase<SPWebApplication>
    {
        [Parameter(Mandatory = true, ValueFromPipeline = true)]
        public SPWebApplicationPipeBind WebApplication
        {
            get;
            set;
        }

        [Parameter(Mandatory = true)]
        public SPUrlZone Zone
        {
            get;
            set;
        }

        protected override void InternalValidate()
        {
            // DataObject is set here and read by UpdateDataObject, which depends on this
            // validation having run first.
            DataObject = WebApplication.Read();

            if (!DataObject.IisSettings.ContainsKey(Zone))
            {
                ThrowTerminatingError(
                    new PSInvalidOperationException("Zone is not valid for this web application"),
                    ErrorCategory.InvalidData,
                    this
                    );
            }
        }

        protected override void UpdateDataObject()
        {
            // The zone's IIS server comment is the IIS site name that is looked up on each server.
            string serverComment = DataObject.IisSettings[Zone].ServerComment;

            foreach (var server in SPFarm.Local.Servers)
            {
                // Servers with an invalid role are skipped and get no lookup or change.
                if (server.Role == SPServerRole.Invalid)
                    continue;

                bool applied = false;
                DateTime started = DateTime.Now;

                // Each server is tried every two seconds, with a fresh ServerManager each time,
                // until the site is found or two minutes pass; a timeout only writes a warning,
                // then the next server is tried.
                while (!applied)
                {
                    ServerManager serverManager = ServerManager.OpenRemote(server.Address);
                    Site iisSite = serverManager.Sites[serverComment];
                    if (iisSite != null)
                    {
                        applied = true;
                        if (PerformActionOnSite(iisSite, server.Address))
                        {
                            serverManager.CommitChanges();
                        }
                    }
                    serverManager.Dispose();

                    System.Threading.Thread.Sleep(2000);

                    if (DateTime.Now > started.AddMinutes(2))
                    {
                        WriteWarning(string.Format("Could not find {0} on {1}", serverComment, server.Address));
                        applied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Implementations change the given IIS site and return true only when CommitChanges should
        /// be called for that server.
        /// </summary>
        protected abstract bool PerformActionOnSite(Site site, string serverName);
    }

    [SPCmdlet(RequireUserFarmAdmin = true)]
    [Cmdlet(VerbsCommon.Add, "SOLLAZAIisBinding")]
    class AddIisBindingCmdlet : IisApplicationCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Protocol
        { get; set; }

        [Parameter(Mandatory = false)]
        public string HostName
        { get; set; }

        [Parameter(Mandatory = true)]
        public string Port
        { get; set; }

        [Parameter(Mandatory = false)]
        public string IPAddress
        { get; set; }

        protected override bool PerformActionOnSite(Site site, string serverName)
        {
            // The binding string has the form IP:port:host; with no IPAddress, Port "80" and
            // HostName "intranet" it is "*:80:intranet", and with HostName unset it is "*:80:".
            var bindingInformation = string.Format("{0}:{1}:{2}", string.IsNullOrEmpty(IPAddress) ? "*" : IPAddress, Port, HostName);
            var exists = false;

            this.Host.UI.WriteLine(string.Format("Updating bindings for {0} on {1}", site.Name, serverName));
            this.Host.UI.WriteLine(string.Format("Protocol: {0} BindingInformation: {1}", Protocol, bindingInformation));

            // A binding counts as present only when both its protocol and its binding string match
            // exactly, so the same port with another host name is still added.
            foreach (Binding binding in site.Bindings)
            {
                if (binding.Protocol == Protocol && binding.BindingInformation == bindingInformation)
                {
                    exists = true;
                }
            }

            // Returning false leaves that server's configuration uncommitted.
            if (!exists)
            {
                site.Bindings.Add(bindingInformation, Protocol);
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
