using System;
using System.Linq;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Extension methods related to quota's and quota management
	/// </summary>
	public static class QuotaExtensions
	{
		private const string DefaultQuotaTemplateKey = "SOLLAZA.DefaultQuota";

		/// <summary>
		/// Sets the default quota template value
		/// </summary>
		public static bool SetDefaultQuotaTemplate(this SPSite site, string quotaName)
		{
			// The default quota tempalte is stored in the root web on the site 
			return site.RootWeb.SetLocalizableProperty(DefaultQuotaTemplateKey, quotaName);
		}

		/// <summary>
		/// Reads the default quota template value and assigns this to the site SPSite
		/// 
		/// If there's no quota name defined - or the quota template could not be found - the method will not change the current quota
		/// </summary>
		public static void UpdateQuotaTemplate(this SPSite site)
		{
			if (site == null)
			{
				throw new ArgumentNullException("site");
			}

			// Read the default quota name from the root-web
			string quotaName = site.RootWeb.Properties.Read(DefaultQuotaTemplateKey, string.Empty);

			// Only continue if the quotaID is set to '0' - meaning no quota currently assigned
			if (site.Quota.QuotaID == 0)
			{
				// Lookup the quota template - if we cannot find a quota - we're silently leaving the SPA
				SPQuotaTemplate quota = SPWebService.ContentService.QuotaTemplates[quotaName];

				if (quota != null)
				{
					Logger.L.AddInformation(Category.Administration, "Setting quota {0} at {1}", quota.Name, site.Url);
					// Assign the quota; the Quota property returns a copy
					site.Quota = quota;
				}
			}
		}
	}
}
