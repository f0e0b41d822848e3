using Microsoft.SharePoint;
using Prirolin.Foundation;

				
namespace Prirolin.SharePoint
{
    /// <summary>
    /// A dummy proivder that you can use when you need to provision a new site using System Account for example, as this user is filtered out from all SPUserCollections
    /// </summary>
    internal class EveryoneSiteProvisioningAuthenticationProvider : ISiteProvisioningAuthenticationProvider
    {
        /// <summary>
        /// The display Name of the provider.
        /// </summary>
        public string Name
        {
            // The display name comes from the resource file rather than a literal, so it can be
            // localised.
            get { return SOLLAZA_Foundation_Resources.SiteProvisioningProvider_Everyone_Name; }
        }

        /// <summary>
        /// Is this provider able to be used.
        /// </summary>
        /// <param name="context">The context of where we are looking for</param>
        /// <param name="user">The user that is being checked.</param>
        /// <returns>True if this provider can provision.</returns>
        public bool CanProvision(SPSite context, SPUser user)
        {
            // Both context and user are ignored, so every user may provision, including accounts
            // that appear in no user collection.
            return true;
        }

    }
}
