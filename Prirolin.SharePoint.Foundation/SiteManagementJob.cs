using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Prirolin.Foundation;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Timer job that runs the site management steps on every site collection of a web application
	/// </summary>
	public class SiteManagementJob : SPJobDefinition
	{
		/// <summary>
		/// The name of the job
		/// </summary>
		public const string JobName = "sollaza-sitemanagement";

		/// <summary>
		/// Used by the serialization framework
		/// </summary>
		public SiteManagementJob()
			: base()
		{
		}

		/// <summary>
		/// Creates the job for the web application
		/// </summary>
		public SiteManagementJob(SPWebApplication application)
			: base(JobName, application, null, SPJobLockType.Job)
		{
			Title = SOLLAZA_Foundation_Resources.JobDefinition_SiteManagement_DisplayName;
		}

		public override string Description
		{
			get { return SOLLAZA_Foundation_Resources.JobDefinition_SiteManagement_Description; }
		}

		/// <summary>
		/// Runs each ISiteManagementStep of the solution with the root site collection and each site collection of the web application
		/// </summary>
		public override void Execute(Guid targetInstanceId)
		{
			// Steps are found by reflection in the assembly that defines ISiteManagementStep and
			// created fresh on each run. Each needs a public parameterless constructor. Creation
			// happens outside the per-step try, so one failure here stops the whole run.
			ISiteManagementStep[] steps = typeof(ISiteManagementStep).Assembly.GetTypes()
				.Where(t => t.IsClass && !t.IsAbstract && typeof(ISiteManagementStep).IsAssignableFrom(t))
				.Select(t => (ISiteManagementStep)Activator.CreateInstance(t))
				.ToArray();

			// The root site collection, opened through the default zone url, is shared by every
			// step and every site collection during the run.
			using (SPSite root = new SPSite(WebApplication.GetResponseUri(SPUrlZone.Default).ToString()))
			{
				foreach (SPSite site in WebApplication.Sites)
				{
					Logger.L.AddInformation(Category.Administration, "Managing site collection {0}", site.Url);

					foreach (ISiteManagementStep step in steps)
					{
						// A step that throws is logged and skipped, so the remaining steps and
						// site collections still run.
						try
						{
							// Returning false means the step did not complete; this is logged as a
							// warning, not an error.
							if (!step.Execute(root, site))
							{
								Logger.L.AddWarning(Category.Administration, "{0} did not complete at {1}", step.GetType().Name, site.Url);
							}
						}
						catch (Exception ex)
						{
							Logger.L.AddException(Category.Administration, ex, "{0} failed at {1}: ", step.GetType().Name, site.Url);
						}
					}

					// Each SPSite from the Sites collection is disposed once all steps have run on
					// it.
					site.Dispose();
				}
			}
		}
	}
}
