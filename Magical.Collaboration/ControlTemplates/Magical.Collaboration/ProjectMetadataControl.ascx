<%@ Control Language="C#" Inherits="Magical.Collaboration.ControlTemplates.Magical.Collaboration.ProjectMetadataControl, Magical.Collaboration" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<h3><asp:Literal runat="server" Text="<%$ SOLLAZAResources:Magical.Collaboration,InputFormSection_ProjectInformation_Title %>" /></h3>
<p><asp:Literal runat="server" Text="<%$ SOLLAZAResources:Magical.Collaboration,InputFormSection_ProjectInformation_Description %>" /></p>
<asp:Literal runat="server" Text="<%$ SOLLAZAResources:Magical.Collaboration,InputFormControl_ProjectNumber_LabelText %>" />
<asp:TextBox ID="ProjectNumberTextBox" runat="server" />
<SharePoint:InputFormRequiredFieldValidator ID="ValidateLibraryTitle" runat="server" ControlToValidate="ProjectNumberTextBox" ErrorMessage="<%$ SOLLAZAResources:Magical.Collaboration,InputFormControl_ProjectNumber_RequiredError %>" />
