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
