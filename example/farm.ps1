# A farm administrator's script for the host example: one command a line.
New-SPWebApplication -Name Intranet -Url http://intranet/
New-SPSite http://intranet/ -OwnerAlias contoso\ann -Name "Intranet"

# the farm features start each part's logging; Magical Collaboration's registers its quota templates
Enable-SPFeature SOLLAZA.Farm
Enable-SPFeature Magical.Collaboration.Farm
Enable-SPFeature Magical.MySite.Farm
Enable-SPFeature Magical.Publishing.Farm
Enable-SPFeature Magical.RecordCenter.Farm
Enable-SPFeature Magical.Search.Farm
Enable-SPFeature Prirolin.SharePoint.Server.Farm
Get-SPQuotaTemplate

# site features: a project site under sites/, customized, with its metadata provider, default quota, groups and the root's admins
New-SPSite http://intranet/sites/alpha -OwnerAlias contoso\bob -Name "Alpha Project"
New-SPUser -UserAlias contoso\carl -Web http://intranet/ -SiteCollectionAdmin
Enable-SPFeature Magical.Collaboration.ProjectWebCustomization -Url http://intranet/sites/alpha
New-SPListItem -Web http://intranet/sites/alpha -List Tasks -Title "Write the plan"
Enable-SPFeature SOLLAZA.MetadataRequired -Url http://intranet/sites/alpha -Properties "MetadataProvider=Magical.Collaboration.ProjectMetadata, Magical.Collaboration"
Enable-SPFeature SOLLAZA.QuotaAdmin -Url http://intranet/sites/alpha -Properties DefaultQuotaTemplate=Project
Enable-SPFeature SOLLAZA.StandardGroups -Url http://intranet/sites/alpha
Enable-SPFeature SOLLAZA.SynchronizeAdmins -Url http://intranet/sites/alpha
Get-SPSite http://intranet/sites/alpha
Get-SPWeb http://intranet/sites/alpha
Invoke-WebRequest http://intranet/sites/alpha -User contoso\bob

# farm administration: the web application feature (web.config, site management job), provisioning settings, IIS binding
Enable-SPFeature SOLLAZA.WebApplication -Url http://intranet/
Set-SOLLAZASiteProvisioningSettings -WebApplication http://intranet/ -ActiveAuthenticationProvider "Prirolin.SharePoint.MemberSiteProvisioningAuthenticationProvider, Prirolin.SharePoint.Foundation, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" -WebTemplates STS#0,MPS#0,BLOG#0
Get-SOLLAZASiteProvisioningSettings -WebApplication http://intranet/
Add-SOLLAZAIisBinding -WebApplication http://intranet/ -Zone Default -Protocol http -Port 8080 -HostName intranet.contoso.com
Start-SPTimerJob sollaza-sitemanagement -WebApplication http://intranet/
Get-SPWebApplication http://intranet/

# pages: a member creates a project site through NewSPSite; its owner completes the site information first
Enable-SPFeature SOLLAZA.StandardGroups -Url http://intranet/
New-SPUser -UserAlias contoso\mia -Web http://intranet/ -Group "Intranet Members"
Invoke-WebRequest http://intranet/_layouts/SOLLAZA/NewSPSite.aspx -User contoso\mia
Invoke-WebRequest http://intranet/_layouts/SOLLAZA/NewSPSite.aspx -User contoso\mia -Method Post -Body "TxtSiteTitle=Beta Project&TxtSiteUrl=beta&SelectedTemplate=STS#0&BtnCreateSite=Create"
Enable-SPFeature SOLLAZA.StandardGroups -Url http://intranet/sites/beta
Enable-SPFeature SOLLAZA.MetadataRequired -Url http://intranet/sites/beta -Properties "MetadataProvider=Magical.Collaboration.ProjectMetadata, Magical.Collaboration"
Enable-SPFeature Magical.Collaboration.ProjectWebCustomization -Url http://intranet/sites/beta
Enable-SPFeature SOLLAZA.MetadataRedirect -Url http://intranet/sites/beta
Invoke-WebRequest http://intranet/sites/beta -User contoso\mia
Invoke-WebRequest http://intranet/sites/beta/_layouts/SOLLAZA/SPSiteMetadata.aspx?First=1 -User contoso\mia
Invoke-WebRequest http://intranet/sites/beta/_layouts/SOLLAZA/SPSiteMetadata.aspx?First=1 -User contoso\mia -Method Post -Body "ProjectNumberTextBox=P-4711&BtnCreateSite=OK"
Get-SPWeb http://intranet/sites/beta

# scripts and the e-mail link service: Beta's Tasks list (its id is the same in every run), two of its items
New-SPListItem -Web http://intranet/sites/beta -List Tasks -Title "Kick-off"
New-SPListItem -Web http://intranet/sites/beta -List Tasks -Title "Review"
New-SPListItem -Web http://intranet/sites/beta -List Tasks -Title "Launch"
Invoke-WebRequest "http://intranet/sites/beta/_vti_bin/SOLLAZA/JavaScriptSupport.svc/CreateLinkEmailBody?l=03df0379-c198-29c6-8c76-68dfea653c54&ids=1,3" -User contoso\mia
