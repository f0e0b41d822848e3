using Microsoft.SharePoint;
using Prirolin.Foundation;

				
namespace Prirolin.SharePoint
{
    /// <summary>
    /// Only let Principals in the Members Group create a new site.
    /// </summary>
    internal class MemberSiteProvisioningAuthenticationProvider : ISiteProvisioningAuthenticationProvider
    {
        /// <summary>
        /// The display Name of the provider.
        /// </summary>
        public string Name
        {
            get { return SOLLAZA_Foundation_Resources.SiteProvisioningProvier_Member_Name; }
        }

        /// <summary>
        /// Is this provider able to be used.
        /// </summary>
        /// <param name="context">The context of where we are looking for</param>
        /// <param name="user">The user that is being checked.</param>
        /// <returns>True if this provider can provision.</returns>
        public bool CanProvision(SPSite context, SPUser user)
        {

            // A root web with no associated member group grants nobody. Checking here first keeps
            // the lookup below from dereferencing null.
            if (context.RootWeb.AssociatedMemberGroup == null)
                return false;

            // Only a match on the user's login name grants provisioning; any other result denies
            // it.
            if (context.RootWeb.AssociatedMemberGroup.Users.FindByLogin(user.LoginName) != null)
                return true;

            return false;
        }

    }
}
