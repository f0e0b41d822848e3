/*
 * Looks up resource keys as localized text from the Magical.MySite resource file, in the calling
 * thread's UI culture, using SharePoint's "$Resources:" expression form.
 */
using System.Resources;
using System.Threading;
using Microsoft.SharePoint.Utilities;

namespace Magical.MySite {
	public class Magical_MySite_Resources {
		public static string GetString( string key ) {
			uint lcid = (uint)Thread.CurrentThread.CurrentUICulture.LCID;
			string sl = string.Format( "$Resources:{0}", key );
			return SPUtility.GetLocalizedString( sl, "Magical.MySite", lcid );
		}
	}

	internal class Resources : Magical_MySite_Resources { }
}
