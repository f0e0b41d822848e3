using Microsoft.SharePoint;

namespace Prirolin.SharePoint
{
	/// <summary>
	/// Abstracts a provisioning step run under the self-provisioning system
	/// </summary>
	public interface ISiteManagementStep
	{
		/// <summary>
		/// Executes the provisioning step - returns true if the step completes successfully - otherwise false
		/// </summary>
		bool Execute(SPSite root, SPSite site);
	}
}
