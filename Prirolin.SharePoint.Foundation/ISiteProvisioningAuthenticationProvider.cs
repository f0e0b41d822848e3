using System.Linq;
using Microsoft.SharePoint;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Describes who can request provisioning pages within a site-collection
	/// 
	/// Most common are Everyone and Members - this is typical for Intranet scenario
	/// 
	/// However - it's also possible in a Internet scenario to allow owners and visitors
	/// </summary>
	public interface ISiteProvisioningAuthenticationProvider
	{
		/// <summary>
		/// A friendly name identifying the provider
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Called from the ProvisioningProvider to determine if the user is allowed some or all site-provisioning
		/// based on the specific provider
		/// 
		/// Sits on top of all other permission systems and determines if the user is allowed to do self-provisioning
		/// based on the provider factory - in effect this will matter in an Internet scenario where we want to ONLY
		/// allow e.g. the site-owners to do the actual self-provisioning
		/// </summary>
		bool CanProvision(SPSite context, SPUser user);
	}
}
