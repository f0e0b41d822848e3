/*
 * A provisioning step that applies the site's default quota template and always reports success.
 */
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint
{
	internal class QuotaManagementStep : ISiteManagementStep
	{
		#region ISiteManagementStep Members

		public bool Execute(SPSite root, SPSite site)
		{
			site.UpdateQuotaTemplate();
			return true;
		}

		#endregion
	}
}
