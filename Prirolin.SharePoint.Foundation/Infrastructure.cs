using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;
using System;
using System.CodeDom;
using System.Security.Permissions;
using System.Web;
using System.Web.Compilation;
using System.Web.UI;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines methods to provision or deprovision infrastructure requirements
    /// </summary>
    internal static class Infrastructure
    {
        /// <summary>
        /// URM owner of web.config modifications
        /// </summary>
        public const string Owner = "SOLLAZA.Infrastructure";

        /// <summary>
        /// Provisions the infrastructure
        /// </summary>
        /// <param name="app">SPWebApplication instance</param>
        public static void ProvisionInfrastructure(this SPWebApplication app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            WebConfigModifications modifications = new WebConfigModifications(app, Owner);
            // This prefix must match the ExpressionPrefix attribute on ResourceExpressionBuilder,
            // or pages that use SOLLAZAResources expressions cannot be compiled.
            modifications.AddExpressionBuilder("SOLLAZAResources", typeof(ResourceExpressionBuilder));
            // WebTemplatePicker must be registered as a safe control before SharePoint pages can
            // host it.
            modifications.AddSafeControl(typeof(WebControls.WebTemplatePicker));
            modifications.Commit();

            // The job is created only when none with that name exists, so repeated provisioning
            // leaves a single job.
            if (app.JobDefinitions.GetValue<SiteManagementJob>(SiteManagementJob.JobName) == null)
            {
                var job = new SiteManagementJob(app);
                job.Update();
            }
        }

        /// <summary>
        /// Deprovisions the infrastructure
        /// </summary>
        /// <param name="app">SPWebApplication instance</param>
        public static void DeprovisionInfrastructure(this SPWebApplication app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            // A missing job is ignored, so deprovisioning can run more than once.
            SPJobDefinition job = app.JobDefinitions.GetValue<SiteManagementJob>(SiteManagementJob.JobName);
            if (job != null)
            {
                job.Delete();
            }
        }
    }
}

namespace Prirolin.SharePoint
{
    /// <summary>
    /// Defines methods and properties that are necessary to parse an expression, generate code, and build an object.
    /// </summary>
    /// <remarks>
    /// <see cref="ResourceExpressionBuilder"/> lacks of parsing order arguments. This implmentation uses a coma char to split arguments.
    /// <see cref="ResourceExpressionBuilder"/> works on files under Resources folder directly (Resources at Web.Config). This implmentation resolves resources from GAC.
    /// </remarks>
    [ExpressionEditor("System.Web.UI.Design.ResourceExpressionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    [ExpressionPrefix("SOLLAZAResources")]
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class ResourceExpressionBuilder : System.Web.Compilation.ResourceExpressionBuilder
    {
        /// <summary>
        /// Returns a value that indicates the type of the expression.
        /// </summary>
        /// <returns>
        /// A string that indicates the type of the expression.
        /// </returns>
        /// <param name="expression">the expression containing the resource file and key, separated by a comma</param>
        /// <param name="propertyType">Type of the property against which this <see cref="System.Web.Compilation.ExpressionBuilder"/> is evaluated.</param>
        /// <param name="context">Expression builder request-specific data.</param>
        public override object ParseExpression(string expression, Type propertyType, ExpressionBuilderContext context)
        {
            if (string.IsNullOrEmpty(expression))
            {
                throw new ArgumentNullException("expression");
            }

            // The expression takes the form "file, key", e.g. "core, Yes" gives Pair("core",
            // "Yes"). A key that contains a comma splits into three parts and is rejected.
            string[] parts = expression.Split(",".ToCharArray());
            if (parts.Length != 2)
            {
                throw new InvalidOperationException(expression + " is not a legal expression");
            }

            return new Pair(parts[0].Trim(), parts[1].Trim());
        }

        /// <summary>
        /// When overridden in a derived class, returns a Microsoft Intermediate Language (MSIL) expression that has the same behavior as the expression represented by the specified expression parameters.
        /// </summary>
        /// <returns>A <see cref="CodeExpression"/> object that is used to generate the MSIL.</returns>
        /// <param name="parsedData">the specified object</param>
        /// <param name="entry">Property-related data.</param>
        /// <param name="context">Expression builder request-specific data.</param>
        public override CodeExpression GetCodeExpression(BoundPropertyEntry entry, object parsedData, ExpressionBuilderContext context)
        {
            // Emits a call to ResolveResource instead of a constant, so the lookup happens at run
            // time in the request's UI culture and not when the page is compiled.
            var pair = (Pair)parsedData;
            return new CodeMethodInvokeExpression(
                new CodeTypeReferenceExpression(GetType()),
                "ResolveResource",
                new CodePrimitiveExpression(pair.First),
                new CodePrimitiveExpression(pair.Second));
        }

        /// <summary>
        /// Resolves a resource
        /// </summary>
        /// <param name="key">resource key</param>
        /// <param name="file">a resource file (in resource folder) that contains the key</param>
        /// <returns>a resource</returns>
        public static string ResolveResource(string file, string key)
        {
            // Builds "$Resources:file,key", e.g. "$Resources:core,Yes", and also passes file as
            // the default resource file.
            string localized = string.Format(null, "$Resources:{0},{1}", file, key);
            return SPUtility.GetLocalizedString(localized, file, (uint)System.Threading.Thread.CurrentThread.CurrentUICulture.LCID);
        }
    }
}
