using System;
using System.Threading;
using System.Web.UI.WebControls;
using System.Web;

using Microsoft.SharePoint;
using Microsoft.SharePoint.Utilities;

using Prirolin.Foundation;

namespace Prirolin.SharePoint.WebControls
{
	/// <summary>
	/// Performs a redirect to the meta-data page it the site-administrator has not yet completed the provisioning
	/// </summary>
	internal class MetadataRedirect : WebControl
	{
		protected override void OnLoad(EventArgs e)
		{
			//	We only want to make the redirect on the first call (no post-backs are allowed)
			if (this.Page.IsPostBack == false && PerformRedirect() == true)
			{
				// When SPUtility.Redirect aborts the thread, the abort is raised again at the end
				// of this catch, so base.OnLoad below is then not reached.
				try
				{
					//	Add query-string parameters telling the meta-data page it's the first time
					if(SPContext.Current.Web.AssociatedOwnerGroup.ContainsCurrentUser == true)
						SPUtility.Redirect(UrlPaths.SiteMetadata, SPRedirectFlags.CheckUrl | SPRedirectFlags.RelativeToLayoutsPage, HttpContext.Current, "First=1");
					else
						SPUtility.Redirect("error.aspx", SPRedirectFlags.CheckUrl | SPRedirectFlags.RelativeToLayoutsPage, HttpContext.Current, "ErrorText=" + SOLLAZA_Foundation_Resources.PostProvisioning_NotComplete);
				}
				//	We're catching thread-abort exceptions since SPUtility.Redirect causes a threadabort
				catch (ThreadAbortException) { }
			}

			base.OnLoad(e);
		}

		/// <summary>
		/// Determines if the current page is not one of the pages that must be reachable without the redirect
		/// </summary>
		private bool PerformRedirect()
		{
			// AbsolutePath leaves out the query string, so the "First=1" added by the redirect has
			// no effect on these checks.
			string path = this.Page.Request.Url.AbsolutePath;
			StringComparison comparisonType = StringComparison.InvariantCultureIgnoreCase;

			// The metadata and error pages are the redirect targets, so they must be exempt or
			// each redirect would redirect again.
			if (path.EndsWith(UrlPaths.SiteMetadata, comparisonType))
				return false;

			if (path.EndsWith("_layouts/settings.aspx", comparisonType))
				return false;

			if (path.EndsWith("_layouts/error.aspx", comparisonType))
				return false;

			if (path.EndsWith("_layouts/deleteweb.aspx", comparisonType))
				return false;

			return true;
		}
	}
}
