/*
 * Provides SharePoint diagnostics logging under one fixed area name, with categories taken from
 * the Category enum, and a static accessor to the farm-local instance.
 */
using Prirolin.SharePoint;
using Microsoft.SharePoint.Administration;

namespace Magical.RecordCenter
{
    public class Logger : DiagnosticsService<Category>
    {
        public override string DiagnosticsAreaName
        {
            get
            {
                return "Magical Record Center";
            }
        }

        public Logger()
        {
        }

        public Logger(string name, SPFarm farm)
            : base(name, farm)
        {
        }

        public static Logger L
        {
            get
            {
                // Each read of L asks SharePoint for the local instance again, because nothing is
                // cached here.
                return Microsoft.SharePoint.Administration.SPDiagnosticsServiceBase.GetLocal<Logger>();
            }
        }
    }
}
