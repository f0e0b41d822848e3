// Stand-in for SharePoint's PowerShell snap-in (Microsoft.SharePoint.PowerShell): its cmdlet base classes, pipe binds and the farm administrator's cmdlets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management.Automation;
using Microsoft.SharePoint.Administration;
using Microsoft.Web.Administration;

namespace Microsoft.SharePoint.PowerShell
{
    /// <summary>
    /// Nothing in these stubs reads RequireUserFarmAdmin, so no cmdlet here checks that the caller
    /// is a farm administrator.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SPCmdletAttribute : Attribute
    {
        public bool RequireUserFarmAdmin { get; set; }
    }

    /// <summary>Runs the Internal* steps as the snap-in does: begin, then validate and process the record, then end.</summary>
    public abstract class SPCmdlet : PSCmdlet
    {
        protected override void BeginProcessing()
        {
            InternalBeginProcessing();
        }

        protected override void ProcessRecord()
        {
            InternalValidate();
            InternalProcessRecord();
        }

        protected override void EndProcessing()
        {
            InternalEndProcessing();
        }

        protected virtual void InternalBeginProcessing()
        {
        }

        protected virtual void InternalValidate()
        {
        }

        protected virtual void InternalProcessRecord()
        {
        }

        protected virtual void InternalEndProcessing()
        {
        }

        protected void ThrowTerminatingError(Exception exception, ErrorCategory category, object target)
        {
            ThrowTerminatingError(new ErrorRecord(exception, exception.GetType().Name, category, target));
        }
    }

    public abstract class SPGetCmdletBase<TCmdletObject> : SPCmdlet
    {
        protected TCmdletObject DataObject { get; set; }

        protected abstract IEnumerable<TCmdletObject> RetrieveDataObjects();

        protected override void InternalProcessRecord()
        {
            foreach (TCmdletObject dataObject in RetrieveDataObjects())
                WriteObject(dataObject);
        }
    }

    public abstract class SPSetCmdletBase<TCmdletObject> : SPCmdlet
    {
        protected TCmdletObject DataObject { get; set; }

        protected virtual void UpdateDataObject()
        {
        }

        protected override void InternalProcessRecord()
        {
            UpdateDataObject();
        }
    }

    public sealed class SPWebApplicationPipeBind
    {
        readonly string identity;

        public SPWebApplicationPipeBind(string identity)
        {
            this.identity = identity;
        }

        public SPWebApplication Read()
        {
            Uri uri;
            SPWebApplication application = Uri.TryCreate(identity, UriKind.Absolute, out uri)
                ? SPWebApplication.Lookup(uri)
                : SPWebService.ContentService.WebApplications.FirstOrDefault(a => string.Equals(a.Name, identity, StringComparison.OrdinalIgnoreCase));
            if (application == null)
                throw new SPException(string.Format("Cannot find an SPWebApplication object that contains the following Name or Url: {0}.", identity));
            return application;
        }
    }

    [Cmdlet(VerbsCommon.New, "SPWebApplication")]
    class NewSPWebApplication : SPCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Name { get; set; }

        [Parameter(Mandatory = true)]
        public string Url { get; set; }

        protected override void InternalProcessRecord()
        {
            Uri url = new Uri(Url);
            if (SPWebApplication.Lookup(url) != null || SPWebService.ContentService.WebApplications.Any(a => a.Name == Name))
                throw new SPException(string.Format("A web application named {0} or at {1} already exists.", Name, url));
            // SharePoint's New-SPWebApplication writes the SPWebApplication object to the
            // pipeline. This stub writes only the default zone's url as a string.
            WriteObject(new SPWebApplication(Name, url).GetResponseUri(SPUrlZone.Default).ToString());
        }
    }

    [Cmdlet(VerbsCommon.New, "SPSite")]
    class NewSPSite : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Url { get; set; }

        [Parameter(Mandatory = true)]
        public string OwnerAlias { get; set; }

        [Parameter]
        public string SecondaryOwnerAlias { get; set; }

        [Parameter]
        public string Template { get; set; }

        [Parameter]
        public string Name { get; set; }

        [Parameter]
        public uint Language { get; set; }

        [Parameter]
        public string QuotaTemplate { get; set; }

        protected override void InternalProcessRecord()
        {
            Uri url = new Uri(Url);
            SPWebApplication application = new SPWebApplicationPipeBind(Url).Read();
            SPQuotaTemplate quota = QuotaTemplate == null ? null : SPWebService.ContentService.QuotaTemplates[QuotaTemplate];
            if (QuotaTemplate != null && quota == null)
                throw new SPException(string.Format("The quota template {0} does not exist.", QuotaTemplate));
            SPSite site = SPSite.Create(application, url.AbsolutePath, Name ?? "", "", Language == 0 ? 1033 : Language, Template, OwnerAlias, SecondaryOwnerAlias);
            if (quota != null)
                site.Quota = quota;
            // SharePoint's New-SPSite writes the SPSite object to the pipeline. This stub writes
            // only the site collection's url string.
            WriteObject(site.Url);
        }
    }

    [Cmdlet(VerbsCommon.New, "SPUser")]
    class NewSPUser : SPCmdlet
    {
        [Parameter(Mandatory = true)]
        public string UserAlias { get; set; }

        [Parameter(Mandatory = true)]
        public string Web { get; set; }

        [Parameter]
        public SwitchParameter SiteCollectionAdmin { get; set; }

        [Parameter]
        public string Group { get; set; }

        protected override void InternalProcessRecord()
        {
            SPWeb web = new SPSite(Web).OpenWeb();
            web.SiteUsers.Add(UserAlias, null, null, null);
            if (SiteCollectionAdmin)
                web.SiteUsers[UserAlias].IsSiteAdmin = true;
            if (!string.IsNullOrEmpty(Group))
                web.SiteGroups[Group].Users.Add(UserAlias, null, null, null);
            // SharePoint's New-SPUser writes an SPUser object to the pipeline. This stub writes
            // back only the alias string it was given.
            WriteObject(UserAlias);
        }
    }

    [Cmdlet(VerbsCommon.New, "SPListItem")]
    class NewSPListItem : SPCmdlet
    {
        [Parameter(Mandatory = true)]
        public string Web { get; set; }

        [Parameter(Mandatory = true)]
        public string List { get; set; }

        [Parameter(Mandatory = true)]
        public string Title { get; set; }

        protected override void InternalProcessRecord()
        {
            SPListItem item = new SPSite(Web).OpenWeb().Lists[List].Items.Add();
            item["Title"] = Title;
            item.Update();
            WriteObject(string.Format("{0} #{1}", item.ParentList.Title, item.ID));
        }
    }

    [Cmdlet(VerbsCommon.Set, "SPWeb")]
    class SetSPWeb : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        /// <summary>Key=Value pairs for the web's AllProperties.</summary>
        [Parameter(Mandatory = true)]
        public string[] Properties { get; set; }

        protected override void InternalProcessRecord()
        {
            SPWeb web = new SPSite(Identity).OpenWeb();
            foreach (string[] property in Properties.Select(p => p.Split(new[] { '=' }, 2)))
                web.AllProperties[property[0].Trim()] = property.Length > 1 ? property[1].Trim() : "";
            web.Update();
        }
    }

    /// <summary>Enables or disables a feature at its scope: the farm, or the web application, site or web at the url.</summary>
    abstract class FeatureCmdlet : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        [Parameter]
        public string Url { get; set; }

        protected SPFeatureDefinition Definition
        {
            get
            {
                SPFeatureDefinition definition = SPFarm.Local.FeatureDefinitions[Identity];
                if (definition == null)
                    throw new SPException(string.Format("Cannot find a Feature object with Path or Id: {0}", Identity));
                return definition;
            }
        }

        protected SPFeatureCollection Features
        {
            get
            {
                switch (Definition.Scope)
                {
                    case SPFeatureScope.Farm:
                        return SPFarm.Local.Features;
                    case SPFeatureScope.WebApplication:
                        return new SPWebApplicationPipeBind(Url).Read().Features;
                    case SPFeatureScope.Site:
                        return new SPSite(Url).Features;
                    default:
                        return new SPSite(Url).OpenWeb().Features;
                }
            }
        }
    }

    [Cmdlet(VerbsLifecycle.Enable, "SPFeature")]
    class EnableSPFeature : FeatureCmdlet
    {
        /// <summary>Key=Value pairs, as a site template's feature properties would give.</summary>
        [Parameter]
        public string[] Properties { get; set; }

        protected override void InternalProcessRecord()
        {
            var properties = (Properties ?? new string[0]).Select(p => p.Split(new[] { '=' }, 2)).Select(p => new SPFeatureProperty(p[0].Trim(), p.Length > 1 ? p[1].Trim() : ""));
            Features.Add(Definition.Id, properties.ToList());
        }
    }

    [Cmdlet(VerbsLifecycle.Disable, "SPFeature")]
    class DisableSPFeature : FeatureCmdlet
    {
        protected override void InternalProcessRecord()
        {
            Features.Remove(Definition.Id);
        }
    }

    [Cmdlet(VerbsLifecycle.Start, "SPTimerJob")]
    class StartSPTimerJob : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        [Parameter]
        public string WebApplication { get; set; }

        protected override void InternalProcessRecord()
        {
            var applications = WebApplication == null ? SPWebService.ContentService.WebApplications : new List<SPWebApplication> { new SPWebApplicationPipeBind(WebApplication).Read() };
            var jobs = applications.SelectMany(a => a.JobDefinitions).Where(j => j.Name == Identity).ToList();
            if (jobs.Count == 0)
                throw new SPException(string.Format("Cannot find an SPTimerJob object with Id or Name: {0}", Identity));
            foreach (SPJobDefinition job in jobs)
            {
                Host.UI.WriteLine(string.Format("Running {0} ({1}) on {2}", job.Name, job.Title, job.WebApplication.GetResponseUri(SPUrlZone.Default)));
                // Each matching job's Execute runs at once, in this PowerShell process and in the
                // order found. SharePoint's Start-SPTimerJob instead has the timer service run the
                // job.
                job.Execute(Guid.Empty);
            }
        }
    }

    [Cmdlet(VerbsCommon.Get, "SPQuotaTemplate")]
    class GetSPQuotaTemplate : SPCmdlet
    {
        protected override void InternalProcessRecord()
        {
            foreach (SPQuotaTemplate template in SPWebService.ContentService.QuotaTemplates)
                WriteObject(template);
        }
    }

    [Cmdlet(VerbsCommon.Get, "SPWebApplication")]
    class GetSPWebApplication : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        protected override void InternalProcessRecord()
        {
            SPWebApplication application = new SPWebApplicationPipeBind(Identity).Read();
            // SharePoint's Get-SPWebApplication writes SPWebApplication objects. This stub writes
            // a summary object of strings and sequences instead, and it reads the IIS bindings and
            // web.config on each call.
            WriteObject(new
            {
                application.Name,
                Url = application.GetResponseUri(SPUrlZone.Default),
                Zones = application.IisSettings.Keys,
                IisBindings = SPFarm.Local.Servers.Select(s => s.Address + ": " + string.Join(" ", ServerManager.OpenRemote(s.Address).Sites[application.IisSettings[SPUrlZone.Default].ServerComment].Bindings.Select(b => b.Protocol + "/" + b.BindingInformation))),
                Features = application.Features.Select(f => f.Definition.DisplayName),
                JobDefinitions = application.JobDefinitions.Select(j => j.Name),
                Sites = application.Sites.Select(s => s.Url),
                WebConfig = application.WebConfigPath + Environment.NewLine + File.ReadAllText(application.WebConfigPath)
            });
        }
    }

    [Cmdlet(VerbsCommon.Get, "SPSite")]
    class GetSPSite : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        protected override void InternalProcessRecord()
        {
            SPSite site = new SPSite(Identity);
            // SharePoint's Get-SPSite writes SPSite objects. This stub writes a summary object of
            // logins, ids and names instead.
            WriteObject(new
            {
                site.Url,
                Owner = site.Owner.LoginName,
                SecondaryContact = site.SecondaryContact == null ? null : site.SecondaryContact.LoginName,
                site.Quota.QuotaID,
                Language = site.RootWeb.Language,
                Template = site.RootWeb.WebTemplate + "#" + site.RootWeb.Configuration,
                Features = site.Features.Select(f => f.Definition.DisplayName),
                SiteCollectionAdministrators = site.RootWeb.SiteUsers.Where(u => u.IsSiteAdmin).Select(u => u.LoginName)
            });
        }
    }

    [Cmdlet(VerbsCommon.Get, "SPWeb")]
    class GetSPWeb : SPCmdlet
    {
        [Parameter(Mandatory = true, Position = 0)]
        public string Identity { get; set; }

        protected override void InternalProcessRecord()
        {
            SPWeb web = new SPSite(Identity).OpenWeb();
            // SharePoint's Get-SPWeb writes SPWeb objects. This stub writes a summary object
            // instead, and it reads the root web because OpenWeb here ignores the url's path.
            WriteObject(new
            {
                web.Url,
                web.Title,
                Features = web.Features.Select(f => f.Definition.DisplayName),
                Lists = web.Lists.Select(l => string.Format("{0} ({1} items) {2}", l.Title, l.Items.Count, l.ID)),
                Users = web.SiteUsers.Select(u => u.LoginName),
                Groups = web.SiteGroups.Select(g => string.Format("{0} [{1}]", g.Name, string.Join(" ", g.Users.Select(u => u.LoginName)))),
                AssociatedGroups = new[] { web.AssociatedOwnerGroup, web.AssociatedMemberGroup, web.AssociatedVisitorGroup }.Where(g => g != null).Select(g => g.Name),
                Permissions = web.RoleAssignments.Select(a => a.Member.Name + ": " + string.Join("+", a.RoleDefinitionBindings.Select(d => d.Name))),
                AvailableWebTemplates = web.GetAvailableWebTemplates(web.Language).Select(t => t.Name),
                web.Properties,
                web.AllProperties
            });
        }
    }
}
