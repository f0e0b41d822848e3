using System.ComponentModel.Design;
using System;
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Prvodes extensio methods for Sharepoint Classes
    /// </summary>
    public static class SiteProvisioningExtensions
    {
        /// <summary>
        /// Gets the Site provisioning settings for the web appilcation
        /// </summary>
        /// <param name="application">The web application you wish to retreive provisioning settings for.</param>
        /// <returns>THe Site Provisioning Settings for this web application</returns>
		public static SiteProvisioningSettings GetSiteProvisioningSettings(this SPWebApplication application)
		{
			// An extension method can be invoked on a null reference, so null must be rejected
			// explicitly.
			if (application == null)
				throw new ArgumentNullException("application");

			// Settings are built through Create on every call.
			return SiteProvisioningSettings.Create(application);
		}
    }
}
