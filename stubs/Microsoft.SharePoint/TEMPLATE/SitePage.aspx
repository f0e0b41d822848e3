<%-- Stand-in for SharePoint's wiki site page: the web's page with its wiki content and web parts. --%>
<%@ Page Language="C#" Inherits="Microsoft.SharePoint.WebPartPages.WikiEditPage, Microsoft.SharePoint" MasterPageFile="~/_layouts/application.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server"><asp:Literal ID="PageTitle" runat="server" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server"><asp:Literal ID="WikiField" runat="server" /></asp:Content>
