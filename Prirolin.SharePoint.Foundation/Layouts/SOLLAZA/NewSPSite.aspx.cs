/*
 * Serves a self-service page that creates a new site collection under one of the web application's
 * wildcard managed paths. Page_Load finds the current site, its web application and that
 * application's public URL for the site's zone. It then checks that a provisioning authentication
 * provider exists and lets the current user provision, and on first load it fills the prefix list
 * and the default owner. BtnCreateSite_Click validates the input, builds the target URL with
 * ConstructUrl, picks administrators with FindAdmins, and creates the site collection under
 * elevated privileges behind a long-operation progress page. Page_Load sets the three private
 * fields and the other methods read them, so it must run first on every request.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using Microsoft.SharePoint.WebControls;
using Microsoft.SharePoint.WebPartPages;
using Prirolin.Foundation;
using Encoding = System.Text.Encoding;

namespace Prirolin.SharePoint.Layouts
{
    public class NewSPSite : LayoutsPageBase
    {
        /// <summary>
        /// The public base URL of the web application for the current site's zone; the prefix label
        /// and the new site URL are both resolved against it.
        /// </summary>
        private Uri _webApplicationUrl;
        private SPSite _site;
        private SPWebApplication _webApplication;

        protected System.Web.UI.WebControls.Literal Literal1;
        protected System.Web.UI.WebControls.Literal Literal2;
        protected System.Web.UI.WebControls.Literal Literal3;
        protected System.Web.UI.WebControls.Label LabelMessage;
        protected System.Web.UI.WebControls.Label LabelErrorMessage;
        protected System.Web.UI.WebControls.ValidationSummary ValSummary;
        protected System.Web.UI.WebControls.Button BtnCreateSiteTop;
        protected System.Web.UI.UserControl idTitleDescSection;
        protected InputFormTextBox TxtSiteTitle;
        protected InputFormRequiredFieldValidator ReqValTxtCreateSiteTitle;
        protected InputFormTextBox TxtSiteDescription;
        protected EncodedLiteral EncodedLiteral1;
        protected System.Web.UI.WebControls.Label LabelURLPrefix;
        protected EncodedLiteral EncodedLiteral2;
        protected System.Web.UI.WebControls.Label LblWebApplicationUrl;
        protected System.Web.UI.WebControls.DropDownList DdlUrlPrefixes;
        protected InputFormTextBox TxtSiteUrl;
        protected InputFormRequiredFieldValidator ReqValSiteName;
        protected UrlNameValidator CusValSiteName;
        protected System.Web.UI.WebControls.Literal Literal4;
        protected Prirolin.SharePoint.WebControls.WebTemplatePicker WebTemplatePicker;
        protected PeopleEditor PeOwner;
        protected System.Web.UI.WebControls.Button BtnCreateSite;
        
        protected void Page_Load(object sender, EventArgs e)
        {
            _site = SPContext.Current.Site;
            _webApplication = _site.WebApplication;
            // GetResponseUri with the current site's zone gives the address for that zone, so the
            // generated URLs use that zone rather than the default one.
            _webApplicationUrl = _webApplication.GetResponseUri(_site.Zone);

            SiteProvisioningSettings provisioningSettings = _webApplication.GetSiteProvisioningSettings();
            ISiteProvisioningAuthenticationProvider authenticationProvider = provisioningSettings.CreateAuthenticationProvider();

            // A null provider means none is configured in the provisioning settings, and the user
            // is sent to an error page; otherwise the provider decides whether this user may
            // provision from this site.
            if (authenticationProvider == null)
            {
                Page.ToErrorPage(SOLLAZA_Foundation_Resources.Page_NewSPSite_MissingAuthenticationProvider);
            }
            else if (!authenticationProvider.CanProvision(_site, _site.RootWeb.CurrentUser))
            {
                Page.ToAccessDeniedPage();
            }

            LblWebApplicationUrl.Text = _webApplicationUrl.ToString();
            
            // Prefixes and the owner default are filled only on first load; on postback the
            // drop-down and people editor restore their own state, and adding the prefixes again
            // would duplicate the entries.
            if (!Page.IsPostBack)
            {
                AddUrlPrefixes();
                
                // The current user becomes the default owner only when the editor is empty;
                // Validate makes the editor resolve the account it was just given.
                if (string.IsNullOrEmpty(PeOwner.CommaSeparatedAccounts))
                {
                    PeOwner.CommaSeparatedAccounts = SPContext.Current.Web.CurrentUser.LoginName;
                    PeOwner.Validate();
                }
            }

            LabelURLPrefix.Text = new Uri(_webApplicationUrl, DdlUrlPrefixes.SelectedValue + "/").ToString();
        }

        protected void BtnCreateSite_Click(object sender, EventArgs e)
        {
            // The page validators and the owner picker are both checked before anything is
            // created; if the page is invalid, the method returns and the page shows its messages
            // again.
            Validate();
            PeOwner.Validate();

            if (!IsValid)
                return;

            string title = TxtSiteTitle.Text;
            string description = TxtSiteDescription.Text;
            string template = WebTemplatePicker.SelectedTemplate;
            uint lcid = WebTemplatePicker.Lcid;
            Uri uri = ConstructUrl();

            string owner = PeOwner.CommaSeparatedAccounts;
            
            // FindAdmins makes the chosen owner the primary administrator and the root site
            // collection's secondary contact, when one is set, the secondary.
            string primaryAdmin;
            string secondaryAdmin;
            FindAdmins(out primaryAdmin, out secondaryAdmin, owner);

            Logger.L.AddInformation(Category.Administration, "Starting provisioning of site collection {0}", uri);

            // SPLongOperation shows a progress page while the work runs; its End call redirects
            // the browser, so both the success path and the failure path finish by calling End.
            using (SPLongOperation operation = new SPLongOperation(Page))
            {
                operation.LeadingHTML = string.Format(SOLLAZA_Foundation_Resources.Page_NewSPSite_Progress_Text, uri);
                operation.Begin();

                try
                {
                    // The site is reopened by ID inside the elevated delegate because an SPSite
                    // built there carries the elevated identity, while the SPContext instance
                    // keeps the user's. The created site is disposed at once, since only its
                    // creation matters here.
                    SPSecurity.RunWithElevatedPrivileges(delegate
                                                             {
                                                                 using (SPSite site = new SPSite(SPContext.Current.Site.ID))
                                                                 using (SPSite newSite = site.SelfServiceCreateSite(uri.ToString(), title, description, lcid, template, primaryAdmin, null, null, secondaryAdmin, null, null))
                                                                 {
                                                                 }
                                                             });

                    Logger.L.AddInformation(Category.Administration, "Site collection {0} has been created", uri);
                    // Redirects the browser to the new site collection's URL.
                    operation.End(uri.ToString());
                }
                catch (System.Threading.ThreadAbortException)
                {
                    //Redirecting, thus an exception is thrown. Do not end the operation here. Doing so means that the redirection never takes place
                }
                catch (Exception ex)
                {
                    Logger.L.AddException(Category.Administration, ex, "Error creating site collection");
                    // Failures are logged, then the user is sent to the current web's Error.aspx
                    // with ErrorText set to the resource text followed by the URL-encoded
                    // exception message.
                    operation.End(SPContext.Current.Web.Url + "/_layouts/Error.aspx", SPRedirectFlags.Default, Context, "ErrorText=" + SOLLAZA_Foundation_Resources.Page_NewSPSite_Error + SPEncode.UrlEncode(ex.Message));
                }
            }
        }

        private void AddUrlPrefixes()
        {
            // Only wildcard inclusions are offered, because an explicit inclusion names one site
            // collection path rather than a parent that can hold new ones.
            foreach (SPPrefix prefix in _webApplication.Prefixes)
            {
                if (prefix.PrefixType == SPPrefixType.WildcardInclusion)
                {
                    DdlUrlPrefixes.Items.Add(new ListItem(prefix.Name, prefix.Name));
                }
            }
        }

        private Uri ConstructUrl()
        {
            Uri prefix = new Uri(_webApplicationUrl, DdlUrlPrefixes.SelectedValue + "/");
            return new Uri(prefix, TxtSiteUrl.Text);
        }

        private void FindAdmins(out string primary, out string secondary, string owner)
        {
            // Locals are needed because an anonymous method cannot capture out parameters; their
            // values are copied out after the delegate returns.
            string sec = null;
            string prim = null;

            SPSecurity.RunWithElevatedPrivileges(delegate
                                                     {
                                                         // The root site collection is opened under the
                                                         // application pool identity so that its secondary
                                                         // contact can be read; the secondary stays null when
                                                         // no contact is set.
                                                         using (SPSite rootSite = SPContext.Current.Site.FindRootSPSite())
                                                         {
                                                             prim = owner;
                                                             sec = rootSite.SecondaryContact == null ? null : rootSite.SecondaryContact.LoginName;
                                                         }
                                                     });

            primary = prim;
            secondary = sec;
        }
    }
}
