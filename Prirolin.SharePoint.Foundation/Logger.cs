/*
 * ULS logging service whose diagnostics area is named "The Prirolin Foundation" and whose
 * categories come from the Category enumeration.
 */
using Microsoft.SharePoint.Administration;

namespace Prirolin.SharePoint
{
    /// <summary>
    /// ULS Tracing Service
    /// </summary>
    public class Logger : DiagnosticsService<Category>
    {
        public override string DiagnosticsAreaName
        {
            get
            {
                return "The Prirolin Foundation";
            }
        }

        public Logger() : base() { }
        
        public Logger(string name, SPFarm farm)
            :base(name, farm) { }

        /// <summary>
        /// Fetches the farm's registered instance through GetLocal on each read, and nothing is
        /// cached in this class.
        /// </summary>
        public static Logger L
        {
            get
            {
                return GetLocal<Logger>();
            }
        }
    }
}
