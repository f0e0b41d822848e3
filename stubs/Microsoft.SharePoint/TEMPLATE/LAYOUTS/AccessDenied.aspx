<%-- Stand-in for SharePoint's access denied page. --%>
<%@ Page Language="C#" MasterPageFile="~/_layouts/application.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Access Denied</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Access Denied</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server"><div class="ms-error">You are not authorized: <%= HttpUtility.HtmlEncode(Microsoft.SharePoint.SPContext.Current.Web.CurrentUser.LoginName) %> does not have permission to perform this action or access this resource.</div></asp:Content>
