<%@ Page Language="C#" Inherits="Prirolin.SharePoint.Layouts.SOLLAZA.QuotaAdmin, Prirolin.SharePoint.Foundation" MasterPageFile="~/_layouts/application.master" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server"><asp:Literal ID="Literal1" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_QuotaAdmin_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server"><asp:Literal ID="Literal2" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_QuotaAdmin_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageDescription" runat="server"><asp:Literal ID="Literal3" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_QuotaAdmin_Description %>" /></asp:Content>
