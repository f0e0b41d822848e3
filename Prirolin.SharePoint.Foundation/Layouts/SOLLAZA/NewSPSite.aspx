<%@ Page Language="C#" Inherits="Prirolin.SharePoint.Layouts.NewSPSite, Prirolin.SharePoint.Foundation" MasterPageFile="~/_layouts/application.master" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<%@ Register TagPrefix="SOLLAZA" Namespace="Prirolin.SharePoint.WebControls" Assembly="Prirolin.SharePoint.Foundation" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server"><asp:Literal ID="Literal1" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server"><asp:Literal ID="Literal2" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageDescription" runat="server"><asp:Literal ID="Literal3" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Description %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
    <asp:ValidationSummary ID="ValSummary" runat="server" HeaderText="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_ValidationSummary_HeaderText %>" />
    <h3><asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_TitleDescriptionSection_Title %>" /></h3>
    <asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Title_Text %>" />
    <SharePoint:InputFormTextBox ID="TxtSiteTitle" runat="server" ToolTip="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Title_ToolTip %>" />
    <SharePoint:InputFormRequiredFieldValidator ID="ReqValTxtCreateSiteTitle" runat="server" ControlToValidate="TxtSiteTitle" ErrorMessage="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Title_ErrorMessage %>" />
    <asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Description_Text %>" />
    <SharePoint:InputFormTextBox ID="TxtSiteDescription" runat="server" TextMode="MultiLine" ToolTip="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Description_ToolTip %>" />
    <h3><asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSitePage_UrlSection_Title %>" /></h3>
    <asp:Label ID="LblWebApplicationUrl" runat="server" />
    <asp:DropDownList ID="DdlUrlPrefixes" runat="server" ToolTip="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_UrlPrefix_ToolTip %>" />
    <asp:Label ID="LabelURLPrefix" runat="server" />
    <asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Url_Text %>" />
    <SharePoint:InputFormTextBox ID="TxtSiteUrl" runat="server" ToolTip="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Url_ToolTip %>" />
    <SharePoint:InputFormRequiredFieldValidator ID="ReqValSiteName" runat="server" ControlToValidate="TxtSiteUrl" ErrorMessage="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Url_ErrorMessage %>" />
    <SharePoint:UrlNameValidator ID="CusValSiteName" runat="server" ControlToValidate="TxtSiteUrl" />
    <SOLLAZA:WebTemplatePicker ID="WebTemplatePicker" runat="server" />
    <h3><asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_AdminSection_Title %>" /></h3>
    <asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_NewSPSite_Owner_Title %>" />
    <SharePoint:PeopleEditor ID="PeOwner" runat="server" />
    <asp:Button ID="BtnCreateSite" runat="server" Text="Create" OnClick="BtnCreateSite_Click" />
</asp:Content>
