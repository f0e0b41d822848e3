using Microsoft.SharePoint;
using System.Runtime.InteropServices;

namespace Prirolin.SharePoint.Features.StandardGroups
{
    /// <summary>
    /// Defines event receiver of features scope Site to provision default groups
    /// </summary>
    [Guid("5c185729-fa1a-412c-be5c-1bc1d9d5ee12")]
    public class StandardGroupsEventReceiver : SPFeatureReceiver
    {
        /// <summary>
        /// Occurs when a feature is activated.
        /// </summary>
        /// <param name="properties">An <see cref="SPFeatureReceiverProperties"/> object that represents the properties of the event.</param>
        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature must be scoped to a site collection, because the cast yields null for
            // any other parent and site is used unchecked.
            var site = properties.Feature.Parent as SPSite;
            Logger.L.AddInformation(Category.Administration, "Creating standard groups for {0}", site.Url);

            // The site collection owner becomes the groups' owner, the empty second login leaves
            // no secondary owner, and the root web title seeds the group names.
            site.RootWeb.CreateDefaultAssociatedGroups(site.Owner.LoginName, "", site.RootWeb.Title);
        }
   }
}
