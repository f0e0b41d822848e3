using System;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Microsoft.SharePoint;

namespace Prirolin.SharePoint.Services
{
	/// <summary>
	/// The services the SOLLAZA.js client calls on the current web (_vti_bin/SOLLAZA/JavaScriptSupport.svc)
	/// </summary>
	public class JavaScriptSupport : IJavaScriptSupport
	{
		/// <summary>
		/// Creates an e-mail body with a link to each of the items, one item a line
		/// </summary>
		/// <param name="library">The id of a list of the current web</param>
		/// <param name="items">The ids of the list's items, separated by commas</param>
		public string CreateLinkEmailBody(string library, string items)
		{
			// Requires a SharePoint request context; the list and item ids are resolved only
			// within the current web.
			SPWeb web = SPContext.Current.Web;

			Guid listId;
			// An id that is not a Guid and a Guid that matches no list both produce the same
			// FaultException, which reaches the client as a service fault.
			SPList list = Guid.TryParse(library, out listId) ? web.Lists.Cast<SPList>().FirstOrDefault(l => l.ID == listId) : null;
			if (list == null)
			{
				throw new FaultException(string.Format("{0} is not the id of a list of {1}", library, web.Url));
			}

			StringBuilder body = new StringBuilder();
			// Null items gives an empty body. Empty entries such as the middle one in "1,,2" are
			// skipped.
			foreach (string id in (items ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int itemId;
				SPListItem item = int.TryParse(id, out itemId) ? list.Items.Cast<SPListItem>().FirstOrDefault(i => i.ID == itemId) : null;
				// One unknown id fails the whole call, so no partial body is ever returned.
				if (item == null)
				{
					throw new FaultException(string.Format("{0} is not the id of an item of {1}", id, list.Title));
				}

				// Documents link to the file itself; other items link to the display form, e.g.
				// "…/DispForm.aspx?ID=7". MakeFullUrl turns either into an absolute url.
				string url = item.File != null ? item.File.ServerRelativeUrl : list.DefaultDisplayFormUrl + "?ID=" + item.ID;
				// Items without a title are listed under their Name.
				body.AppendFormat("{0}: {1}", string.IsNullOrEmpty(item.Title) ? item.Name : item.Title, web.Site.MakeFullUrl(url)).AppendLine();
			}

			return body.ToString();
		}
	}
}
