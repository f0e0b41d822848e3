/*
 * Exposes a SharePoint diagnostics logging service named "Magical My Site", with its categories
 * drawn from Category, reached through the static L accessor.
 */
using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;

namespace Magical.MySite {
	public class Logger : DiagnosticsService<Category> {
		public override string DiagnosticsAreaName { get { return "Magical My Site"; } }

		public Logger() {
		}

		public Logger( string name, SPFarm farm ) : base( name, farm ) {
		}

		public static Logger L { get { return SPDiagnosticsServiceBase.GetLocal<Logger>(); } }
	}
}
