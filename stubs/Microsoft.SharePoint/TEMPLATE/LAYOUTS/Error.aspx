<%-- Stand-in for SharePoint's error page: shows the ErrorText it is given. --%>
<%@ Page Language="C#" MasterPageFile="~/_layouts/application.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server">Error</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server">Error</asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server"><div class="ms-error"><%= HttpUtility.HtmlEncode(Request.QueryString["ErrorText"]) %></div></asp:Content>
