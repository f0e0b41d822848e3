/*
 * Extension methods on Page that send the browser to SharePoint's error, access denied and
 * settings pages, or to a given URL, through SPUtility.Redirect. Each method rejects a null page
 * but then redirects through HttpContext.Current rather than the page itself. Each also wraps the
 * redirect in a catch for the ThreadAbortException that ending the response raises.
 */
using System;
using Microsoft.SharePoint.Utilities;
using System.Web.UI;
using System.Threading;
using System.Web;

namespace Prirolin.SharePoint
{
    public static class PageExtensions
    {
        public static void ToErrorPage(this Page page, string errorMessage)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            try
            {
                // The message is URL-encoded into an ErrorText query value. DoNotEncodeUrl stops
                // SPUtility from encoding the assembled URL again. UseSource lets a Source
                // parameter in the current request take the place of the target.
                SPUtility.Redirect("Error.aspx", SPRedirectFlags.UseSource | SPRedirectFlags.DoNotEncodeUrl, HttpContext.Current, "ErrorText=" + SPEncode.UrlEncode(errorMessage));
            }
            catch (ThreadAbortException)
            {
                // do nothing; just expected side affect of redirect
            }
        }

        public static void ToAccessDeniedPage(this Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            try
            {
                SPUtility.Redirect("AccessDenied.aspx", SPRedirectFlags.UseSource | SPRedirectFlags.DoNotEncodeUrl, HttpContext.Current);
            }
            catch (ThreadAbortException)
            {
                // do nothing; just expected side affect of redirect
            }
        }

        public static void ToSettingsPage(this Page page)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            try
            {
                SPUtility.Redirect("settings.aspx", SPRedirectFlags.UseSource | SPRedirectFlags.DoNotEncodeUrl, HttpContext.Current);
            }
            catch (ThreadAbortException)
            {
                // do nothing; just expected side affect of redirect
            }
        }

        /// <summary>
        /// Unlike the fixed-page helpers, this one passes Default flags, which drops UseSource and
        /// DoNotEncodeUrl, so a Source parameter in the request is not applied.
        /// </summary>
        public static void ToCustomPage(this Page page, string url)
        {
            if (page == null)
            {
                throw new ArgumentNullException("page");
            }

            // An empty URL is also rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }

            try
            {
                SPUtility.Redirect(url, SPRedirectFlags.Default, HttpContext.Current);
            }
            catch (ThreadAbortException)
            {
            }
        }
    }
}
