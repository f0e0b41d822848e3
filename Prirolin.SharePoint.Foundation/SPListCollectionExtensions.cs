/*
 * Returns the list with a given title, creating it only when none exists yet.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Security;
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;
using Microsoft.SharePoint.Utilities;
using System.Threading;

namespace Prirolin.SharePoint
{
    public static class SPListCollectionExtensions
    {
        static public SPList Provision(this SPListCollection lists, string title, string description, 
            string url, string featureId, SPListTemplateType templateType, string docTemplateType, 
            SPListTemplate.QuickLaunchOptions quickLaunchOptions)
        {
            uint cultureId = (uint)System.Threading.Thread.CurrentThread.CurrentUICulture.LCID;

            string resourceFile = "core";

            // title, description and url go through GetLocalizedString with the core resource file
            // and the UI culture, so each may be a $Resources token. The check for an existing
            // list uses the resolved title.
            SPList targetList = lists.TryGetList(SPUtility.GetLocalizedString(title, resourceFile, cultureId));

            if (targetList != null)
            {
                // An existing list is returned as it is; its description, URL and template are
                // neither compared nor changed.
                return targetList;
            }

            Guid targetListId = lists.Add(SPUtility.GetLocalizedString(title, resourceFile, cultureId), SPUtility.GetLocalizedString(description, resourceFile, cultureId), SPUtility.GetLocalizedString(url, resourceFile, cultureId), featureId,
                (int)templateType, docTemplateType, quickLaunchOptions);

            return lists[targetListId];

        }
    }

}
