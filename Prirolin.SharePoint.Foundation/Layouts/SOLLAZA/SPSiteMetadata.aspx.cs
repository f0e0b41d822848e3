/*
 * Edits the current site collection's metadata: the owner, plus whatever fields are exposed by the
 * controls in the AdditionalMetadata delegate control that implement ISiteMetadataControl.
 * Page_Load copies the stored metadata into the controls on first load. BtnOK_Clicked copies the
 * values back, saves them, turns off the MetadataRedirect feature and redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using Prirolin.Foundation;

namespace Prirolin.SharePoint.Layouts
{
    public class SPSiteMetadata : LayoutsPageBase
    {
        protected System.Web.UI.WebControls.Literal Literal1;
        protected System.Web.UI.WebControls.Literal Literal2;
        protected System.Web.UI.WebControls.Literal Literal3;
        protected System.Web.UI.UserControl AdministrationSection;
        protected PeopleEditor OwnerEditor;
        protected DelegateControl AdditionalMetadata;
        protected System.Web.UI.WebControls.Button BtnCreateSite;
        protected System.Web.UI.WebControls.Button BtnCancel;

        protected void Page_Load(object sender, EventArgs e)
        {
            SPSite site = SPContext.Current.Site;

            // Controls are filled only on first load so that postbacks keep the user's edits.
            if (!IsPostBack)
            {
                SiteMetadata metadata = site.GetMetadata<SiteMetadata>();
                if (metadata != null)
                {
                    OwnerEditor.CommaSeparatedAccounts = metadata.Owner;
                    // When the metadata stores no owner, the site collection owner's login is
                    // shown instead.
                    if (string.IsNullOrEmpty(OwnerEditor.CommaSeparatedAccounts))
                    {
                        OwnerEditor.CommaSeparatedAccounts = site.Owner.LoginName;
                    }

                    // Only the delegate control's direct children that implement
                    // ISiteMetadataControl take part; every other control is skipped.
                    foreach (var o in AdditionalMetadata.Controls)
                    {
                        ISiteMetadataControl control = o as ISiteMetadataControl;
                        if (control != null)
                        {
                            control.UpdateControls(metadata);
                        }
                    }
                }
            }
        }

        protected void BtnOK_Clicked(object sender, EventArgs e)
        {            
            SPSite site = SPContext.Current.Site;

            Validate();
            if (!IsValid)
                return;
            
            SiteMetadata metadata = site.GetMetadata<SiteMetadata>();
            if (metadata != null)
            {
                metadata.Owner = OwnerEditor.CommaSeparatedAccounts;
                foreach (var o in AdditionalMetadata.Controls)
                {
                    ISiteMetadataControl control = o as ISiteMetadataControl;
                    if (control != null)
                    {
                        control.UpdateMetadata(metadata);
                    }
                }

                // All values are saved in one Update, after every control has written its part.
                metadata.Update();
            }
            
            // Once the form is valid, the feature is deactivated even when no metadata object was
            // found.
            site.Features.Deactivate(FeatureName.MetadataRedirect);
            
            // With First=1 the user goes to the web's own URL; any other request returns to the
            // settings page.
            if (Request.QueryString["First"] == "1")
                Page.ToCustomPage(SPContext.Current.Web.Url);
            else
                Page.ToSettingsPage();
        }

        protected void CancelButtonClick(object sender, EventArgs e)
        {
            Page.ToSettingsPage();
        }
    }
}
