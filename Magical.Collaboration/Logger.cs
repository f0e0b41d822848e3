using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;
using System.Diagnostics.CodeAnalysis;
namespace Magical.Collaboration
{
    /// <summary>
    /// Magical Collaboration - Diagnostics Category
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// DEFAULT
        /// </summary>
        None = 0,

        /// <summary>
        /// Deployment - Level 100
        /// </summary>
        Deployment = 100,

        /// <summary>
        /// Administration - Level 200
        /// </summary>
        Administration = 200,

        /// <summary>
        /// Provisioning - Level 300
        /// </summary>
        Provisioning = 300,

        /// <summary>
        /// Configuration - Level 400
        /// </summary>
        Configuration = 400,

        /// <summary>
        /// WebPart Execution - Level 500
        /// </summary>
        WebPart = 500
    }

    /// <summary>
    /// Logs diagnostics information to the SharePoint Unified Logging System
    /// </summary>
    public class Logger : DiagnosticsService<Category>
    {
        /// <summary>
        /// Area Name
        /// </summary>
        public override string DiagnosticsAreaName
        {
            // Area under which every entry from this service is filed in the Unified Logging
            // System. Changing it moves all entries to a new area.
            get { return "Magical Collaboration"; }
        }

        /// <summary>
        /// Logger is registered as a DiagnosticsService and should only
        /// be constructed by the SPDiagnosticServiceBase. Developers
        /// should use the GetLocal&lt;Logger&gt;() Method.
        /// </summary>
        /// <seealso cref="SPDiagnosticsServiceBase.GetLocal&lt;Logger&gt;()"/>
        public Logger()
        {
        }

        /// <summary>
        /// Logger may be constructed for a specific farm. Name
        /// should be set to the class name
        /// </summary>
        /// <param name="name">Must be "Magical.Collaboration.Logger"</param>
        /// <param name="farm">Owning farm</param>
        public Logger(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        /// <summary>
        /// Logger
        /// </summary>
        static public Logger L
        {
            // The lookup runs again on every access and nothing is cached here. Callers such as
            // the farm feature use L.AddInitializeMessage() to bring the logger up.
            get { return SPDiagnosticsServiceBase.GetLocal<Logger>(); }
        }
    }


}
