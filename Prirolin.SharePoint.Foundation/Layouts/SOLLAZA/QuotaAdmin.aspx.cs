/*
 * Code-behind for an application page built on LayoutsPageBase. It declares three Literal
 * controls, and its Page_Load is empty, so it runs no code of its own when the page loads.
 */
using System;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.WebControls;
using System.Web.UI.WebControls;
using Microsoft.SharePoint.Utilities;

namespace Prirolin.SharePoint.Layouts.SOLLAZA
{
    public class QuotaAdmin : LayoutsPageBase
    {
        protected Literal Literal1;
        protected Literal Literal2;
        protected Literal Literal3;

        #region Page Handlers

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion

    }
}
