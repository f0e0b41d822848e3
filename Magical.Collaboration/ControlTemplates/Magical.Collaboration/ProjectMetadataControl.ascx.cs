/*
 * Binds a project number text box to ProjectMetadata through ISiteMetadataControl. UpdateControls
 * copies the stored number into the box, and UpdateMetadata copies the box text back. Both first
 * require the passed SiteMetadata to be a ProjectMetadata, keep it in _metadata, and throw
 * InvalidCastException otherwise.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint.WebControls;
using Prirolin.SharePoint;

namespace Magical.Collaboration.ControlTemplates.Magical.Collaboration
{
    public class ProjectMetadataControl : System.Web.UI.UserControl, ISiteMetadataControl
    {
        ProjectMetadata _metadata;

        protected System.Web.UI.UserControl AdministrationSection;
        protected System.Web.UI.WebControls.TextBox ProjectNumberTextBox;
        protected InputFormRequiredFieldValidator ValidateLibraryTitle;

        #region ISiteMetadataControl Members

        void ISiteMetadataControl.UpdateControls(SiteMetadata metadata)
        {
            // The as cast yields null for a null argument or for any other SiteMetadata type, so
            // both cases end in the exception below.
            _metadata = metadata as ProjectMetadata;
            if (_metadata == null)
                throw new InvalidCastException(
                    "A ProjectMetadata object was expected");

            ProjectNumberTextBox.Text = _metadata.ProjectNumber;
        }

        void ISiteMetadataControl.UpdateMetadata(SiteMetadata metadata)
        {
            _metadata = metadata as ProjectMetadata;
            if (_metadata == null)
                throw new InvalidCastException(
                    "A ProjectMetadata object was expected");

            // Only the property is set here; nothing is saved by this method.
            _metadata.ProjectNumber = ProjectNumberTextBox.Text;
        }

        #endregion
    }
}
