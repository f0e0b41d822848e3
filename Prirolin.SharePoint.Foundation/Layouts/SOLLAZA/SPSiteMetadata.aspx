<%@ Page Language="C#" Inherits="Prirolin.SharePoint.Layouts.SPSiteMetadata, Prirolin.SharePoint.Foundation" MasterPageFile="~/_layouts/application.master" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitle" runat="server"><asp:Literal ID="Literal1" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_WebMetadata_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageTitleInTitleArea" runat="server"><asp:Literal ID="Literal2" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_WebMetadata_Title %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderPageDescription" runat="server"><asp:Literal ID="Literal3" runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,Page_WebMetadata_Description %>" /></asp:Content>
<asp:Content ContentPlaceHolderID="PlaceHolderMain" runat="server">
    <h3><asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,InputFormSection_SiteOwner_Title %>" /></h3>
    <p><asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,InputFormSection_SiteOwner_Description %>" /></p>
    <asp:Literal runat="server" Text="<%$ SOLLAZAResources:SOLLAZA.Foundation,InputFormControl_SiteOwner_Title %>" />
    <SharePoint:PeopleEditor ID="OwnerEditor" runat="server" />
    <SharePoint:DelegateControl ID="AdditionalMetadata" ControlId="AdditionalMetadata" runat="server" />
    <asp:Button ID="BtnCreateSite" runat="server" Text="OK" OnClick="BtnOK_Clicked" />
    <asp:Button ID="BtnCancel" runat="server" Text="Cancel" OnClick="CancelButtonClick" CausesValidation="false" />
</asp:Content>
