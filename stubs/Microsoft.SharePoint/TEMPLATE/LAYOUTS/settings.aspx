<%-- Stand-in for SharePoint's site settings page. --%>
<%@ Page Language="C#" MasterPageFile="~/_layouts/application.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Site Settings</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Site Settings: <%= HttpUtility.HtmlEncode(Microsoft.SharePoint.SPContext.Current.Web.Title) %></asp:Content>
