/*
 * Supplies the diagnostics logger for the server code, which logs by the Category enum under one
 * fixed area name; the static L property obtains an instance through the base GetLocal call.
 */
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;

namespace Prirolin.SharePoint.Server
{
    public class Logger : DiagnosticsService<Category>
    {
        public override string DiagnosticsAreaName
        {
            get { return "The Prirolin Foundation Server"; }
        }

        public Logger()
        {

        }

        public Logger(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        #region Helper
        public static Logger L
        {
            get { return Logger.GetLocal<Logger>(); }
        }
        #endregion
    }
}
