// Stand-in for SharePoint's web controls and web part pages (Microsoft.SharePoint.WebControls, .WebPartPages), on ASP.NET.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Microsoft.SharePoint.WebControls
{
    public class LayoutsPageBase : Page
    {
    }

    public class InputFormTextBox : TextBox
    {
    }

    public class InputFormRequiredFieldValidator : RequiredFieldValidator
    {
    }

    public class EncodedLiteral : Literal
    {
        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(HttpUtility.HtmlEncode(Text));
        }
    }

    /// <summary>Accepts a name for a site's url: no characters a url cannot hold, no leading or trailing dot.</summary>
    public class UrlNameValidator : BaseValidator
    {
        public UrlNameValidator()
        {
            ErrorMessage = "The URL name holds characters that a URL cannot hold.";
        }

        protected override bool EvaluateIsValid()
        {
            string name = GetControlValidationValue(ControlToValidate);
            return string.IsNullOrEmpty(name) || (Regex.IsMatch(name, @"^[^\s\\/:*?""<>|#{}%&~]+$") && !name.StartsWith(".") && !name.EndsWith("."));
        }
    }

    /// <summary>Takes accounts separated by commas; they are valid when each is a user of the current site.</summary>
    public class PeopleEditor : TextBox, IValidator
    {
        public PeopleEditor()
        {
            IsValid = true;
        }

        public string CommaSeparatedAccounts
        {
            get { return Text; }
            set { Text = value; }
        }

        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.Validators.Add(this);
        }

        public void Validate()
        {
            // the site's users, and the account of the request, which the directory always knows
            SPUserCollection users = SPContext.Current.Web.SiteUsers;
            string[] unknown = (CommaSeparatedAccounts ?? "").Split(',').Select(a => a.Trim())
                .Where(a => a.Length > 0 && users.FindUser(a) == null && !string.Equals(a, SPContext.Current.LoginName, StringComparison.OrdinalIgnoreCase)).ToArray();
            IsValid = unknown.Length == 0;
            ErrorMessage = IsValid ? null : "No exact match was found: " + string.Join(", ", unknown);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            if (!IsValid)
                writer.Write("<span class=\"ms-error\">{0}</span>", HttpUtility.HtmlEncode(ErrorMessage));
        }
    }

    /// <summary>Holds the controls that the active features register for its ControlId, by sequence.</summary>
    public class DelegateControl : Control
    {
        public string ControlId { get; set; }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            SPWeb web = SPContext.Current.Web;
            IEnumerable<SPFeature> features = SPFarm.Local.Features.Concat(web.Site.WebApplication.Features).Concat(web.Site.Features).Concat(web.Features);
            // Every matching control is added here, lowest Sequence first, unlike SharePoint,
            // whose DelegateControl by default shows only the one with the lowest Sequence unless
            // AllowMultipleControls is set.
            foreach (XElement element in features.SelectMany(f => f.Definition.Controls).Where(c => (string)c.Attribute("Id") == ControlId).OrderBy(c => (int?)c.Attribute("Sequence") ?? 0))
            {
                string source = (string)element.Attribute("ControlSrc");
                Controls.Add(source != null
                    ? Page.LoadControl(source)
                    : (Control)Activator.CreateInstance(Type.GetType((string)element.Attribute("ControlClass") + ", " + (string)element.Attribute("ControlAssembly"), true), true));
            }
        }
    }

    /// <summary>A long operation: Begin shows the leading text, End goes to the page that follows.</summary>
    public class SPLongOperation : IDisposable
    {
        readonly Page page;

        public SPLongOperation(Page page)
        {
            this.page = page;
        }

        public string LeadingHTML { get; set; }

        public void Begin()
        {
            // Only LeadingHTML is written here, without SharePoint's wait page around it.
            page.Response.Write(LeadingHTML);
        }

        public void End(string strRedirectPage)
        {
            End(strRedirectPage, SPRedirectFlags.Default, HttpContext.Current, null);
        }

        public void End(string strUrl, SPRedirectFlags rgfRedirect, HttpContext context, string strQueryString)
        {
            SPUtility.Redirect(strUrl, rgfRedirect, context, strQueryString);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Script references of a page, in the order they are registered, from the web's layouts folder.</summary>
    public static class ScriptLink
    {
        public static void Register(Page page, string name, bool localizable, bool defer)
        {
            // The localizable and defer flags are ignored in this stub, so every script comes from
            // the layouts folder itself, unlike SharePoint, where a localizable script is taken
            // from the folder of the site's language.
            page.ClientScript.RegisterClientScriptInclude(typeof(ScriptLink), name, SPContext.Current.Web.ServerRelativeUrl.TrimEnd('/') + "/_layouts/" + name);
        }

        public static void RegisterScriptAfterUI(Page page, string name, bool localizable, bool defer)
        {
            Register(page, name, localizable, defer);
        }
    }
}

namespace Microsoft.SharePoint.WebPartPages
{
    /// <summary>The web parts of a page file.</summary>
    public class SPLimitedWebPartManager : IDisposable
    {
        readonly SPFile file;

        internal SPLimitedWebPartManager(SPFile file)
        {
            this.file = file;
        }

        public List<WebPart> WebParts { get { return file.WebParts; } }

        public void AddWebPart(WebPart webPart, string zoneId, int zoneIndex)
        {
            // The zone id and index are ignored in this stub and the part is only appended to the
            // file's list, unlike SharePoint, which places the part in that zone at that index.
            file.WebParts.Add(webPart);
        }

        public void DeleteWebPart(WebPart webPart)
        {
            file.WebParts.Remove(webPart);
        }

        public void Dispose()
        {
        }
    }

    public static class SPWebPartManager
    {
        public static WebPart CreateWebPartFromList(SPList list, bool fullPage)
        {
            return new ListViewWebPart { ListName = list.ID.ToString("B"), Title = list.Title };
        }
    }

    /// <summary>Shows a list's title and its items.</summary>
    public class ListViewWebPart : WebPart
    {
        public string ListName { get; set; }

        internal string Html(SPWeb web)
        {
            SPList list = web.Lists[new Guid(ListName)];
            var html = new StringBuilder();
            html.AppendFormat("<h3>{0}</h3><ul>", HttpUtility.HtmlEncode(list.Title));
            foreach (SPListItem item in list.Items)
                html.AppendFormat("<li>{0}</li>", HttpUtility.HtmlEncode(item.Name));
            return html.Append("</ul>").ToString();
        }
    }

    /// <summary>A web's wiki page: its wiki field, with each of its web parts shown in its place.</summary>
    public class WikiEditPage : Page
    {
        protected Literal PageTitle;
        protected Literal WikiField;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            SPFile file = SPContext.Current.File;
            string content = file.Item[SPBuiltInFieldId.WikiField] as string ?? string.Empty;
            foreach (ListViewWebPart part in file.WebParts.OfType<ListViewWebPart>())
            {
                string id = "div_" + part.ID.Substring(2).Replace('_', '-') + "\"";
                content = content.Replace(id + " />", id + ">" + part.Html(SPContext.Current.Web) + "</div>");
            }
            PageTitle.Text = HttpUtility.HtmlEncode(SPContext.Current.Web.Title);
            WikiField.Text = content;
        }
    }
}
