/*
 * Department site metadata that adds no values of its own to SiteMetadata.
 */
using Microsoft.SharePoint;
using Prirolin.SharePoint;

namespace Magical.Collaboration
{
    class DepartmentMetadata : SiteMetadata
    {


        public DepartmentMetadata(SPSite site)
            : base(site)
        {
        }
    }
}
