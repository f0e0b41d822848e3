/*
 * Turns resource keys into localized strings. Each static property passes its own key to
 * GetString, which wraps it as a $Resources expression and resolves it through
 * SPUtility.GetLocalizedString in the Magical.Collaboration resource file for the current thread's
 * UI culture. Nothing is cached, so every property read repeats the lookup and follows the culture
 * of whichever thread reads it.
 */
using System;
using System.Threading;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Magical.Collaboration
{
    public class Magical_Collaboration_Resources
    {
        /// <summary>
        /// Each key literal must match a resource file entry exactly. It is independent of the
        /// property name, so renaming a property alone changes no lookup.
        /// </summary>
        public static string InputFormControl_ProjectNumber_LabelText
        {
            get { return GetString("InputFormControl_ProjectNumber_LabelText"); }
        }

        public static string InputFormControl_ProjectNumber_RequiredError
        {
            get { return GetString("InputFormControl_ProjectNumber_RequiredError"); }
        }

        public static string InputFormSection_ProjectInformation_Description
        {
            get { return GetString("InputFormSection_ProjectInformation_Description"); }
        }

        public static string InputFormSection_ProjectInformation_Title
        {
            get { return GetString("InputFormSection_ProjectInformation_Title"); }
        }

        public static string ProjectBlog_Description
        {
            get { return GetString("ProjectBlog_Description"); }
        }

        public static string ProjectBlog_Title
        {
            get { return GetString("ProjectBlog_Title"); }
        }

        public static string ProjectWiki_Description
        {
            get { return GetString("ProjectWiki_Description"); }
        }

        public static string ProjectWiki_Title
        {
            get { return GetString("ProjectWiki_Title"); }
        }

        /// <summary>
        /// Used by the farm feature receiver as the name of the department quota template.
        /// </summary>
        public static string QuotaTemplate_Department_Name
        {
            get { return GetString("QuotaTemplate_Department_Name"); }
        }

        /// <summary>
        /// Used by the farm feature receiver as the name of the project quota template.
        /// </summary>
        public static string QuotaTemplate_Project_Name
        {
            get { return GetString("QuotaTemplate_Project_Name"); }
        }

        public static string Template_ContentTypeHub_Description
        {
            get { return GetString("Template_ContentTypeHub_Description"); }
        }

        public static string Template_ContentTypeHub_DisplayCategory
        {
            get { return GetString("Template_ContentTypeHub_DisplayCategory"); }
        }

        public static string Template_ContentTypeHub_Title
        {
            get { return GetString("Template_ContentTypeHub_Title"); }
        }

        public static string Template_Department_Description
        {
            get { return GetString("Template_Department_Description"); }
        }

        public static string Template_Department_DisplayCategory
        {
            get { return GetString("Template_Department_DisplayCategory"); }
        }

        /// <summary>
        /// Passed by the department web feature receiver to SetFriendlyTemplateName.
        /// </summary>
        public static string Template_Department_ID
        {
            get { return GetString("Template_Department_ID"); }
        }

        public static string Template_Department_Title
        {
            get { return GetString("Template_Department_Title"); }
        }

        public static string Template_Project_Description
        {
            get { return GetString("Template_Project_Description"); }
        }

        public static string Template_Project_DisplayCategory
        {
            get { return GetString("Template_Project_DisplayCategory"); }
        }

        /// <summary>
        /// Passed by the project web feature receiver to SetFriendlyTemplateName.
        /// </summary>
        public static string Template_Project_ID
        {
            get { return GetString("Template_Project_ID"); }
        }

        public static string Template_Project_Title
        {
            get { return GetString("Template_Project_Title"); }
        }

        public static string GetString(string key)
        {
            // The LCID is cast to uint for GetLocalizedString; for an en-US UI culture it is 1033.
            uint lcid = (uint)Thread.CurrentThread.CurrentUICulture.LCID;
            // For example, the key ProjectWiki_Title becomes $Resources:ProjectWiki_Title.
            string resourceValue = String.Format("$Resources:{0}", key);
            // The second argument names the resource file to search.
            return SPUtility.GetLocalizedString(resourceValue, "Magical.Collaboration", lcid);
        }
    }
}
