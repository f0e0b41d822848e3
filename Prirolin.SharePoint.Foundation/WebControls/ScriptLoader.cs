using System;
using System.Web.UI.WebControls;

using Microsoft.SharePoint.WebControls;

namespace Prirolin.SharePoint.WebControls
{
	/// <summary>
	/// Contains the client-side loading of the SOLLAZA.js JavaScript control class
	/// </summary>
	internal class ScriptLoader : WebControl
	{
		/// <summary>
		/// Occurs when the control is loaded and rendered on the page
		/// 
		/// We need to register and load jQuery as well as our own library
		/// </summary>
		protected override void OnPreRender(EventArgs e)
		{
			// Load the jQuery library
			ScriptLink.Register(this.Page, "SOLLAZA/jquery-1.6.3.min.js", false, true);

			// After the rest of the page content, load our library
			ScriptLink.RegisterScriptAfterUI(this.Page, "SOLLAZA/SOLLAZA.js", false, true);
			
			// Both scripts are registered during pre-render, before the base call, so the links
			// are in place when the page renders. Only SOLLAZA.js waits until after the UI has
			// loaded.
			base.OnPreRender(e);
		}
	}
}
