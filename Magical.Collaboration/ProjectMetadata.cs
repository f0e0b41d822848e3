/*
 * Site metadata that also carries a project number, loaded from the MGL.ProjectNumber key on
 * construction and written back during TransferValues.
 */
using Microsoft.SharePoint;
using Prirolin.SharePoint;

namespace Magical.Collaboration
{
    class ProjectMetadata : SiteMetadata
    {
        const string ProjectNumberKey = "MGL.ProjectNumber";

        public string ProjectNumber { get; set; }

        public ProjectMetadata(SPSite site)
            : base(site)
        {
            this.ProjectNumber = Read(ProjectNumberKey, "");
        }

        protected override bool TransferValues()
        {
            bool dirty = base.TransferValues();

            // The non-short-circuit |= still runs Write when the base already reported changes.
            dirty |= Write(ProjectNumberKey, this.ProjectNumber);

            return dirty;
        }
    }
}
