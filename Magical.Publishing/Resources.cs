using System.Threading;
using Microsoft.SharePoint.Administration;
using Microsoft.SharePoint.Utilities;

namespace Magical.Publishing {
  /// <summary>
  /// Provides easy access to SharePoint resources for this project 
  /// assembly. Gets the current UI culture, constructs a resource string
  /// in this form: <code>$Resources:{Key}</code>, and calls the 
  /// method <see cref="SPUtility.GetLocalizedString"/> to return a loc
  /// string value.
  /// </summary>
  public class Magical_Publishing_Resources {

    /// <summary>
    /// Gets a string value from resources using the current UI culture. 
    /// Returns the invariant message if a localized string is not found.
    /// </summary>
    public static string GetString(string key) {

      // The LCID is cast because GetLocalizedString takes the language as an unsigned integer.
      uint lcid = (uint) Thread.CurrentThread
        .CurrentUICulture.LCID;

      // For a key of "Title" this builds "$Resources:Title".
      string resource = string.Format(
        "$Resources:{0}", key
      );

      // The second argument names the resource file and must match its deployed base name.
      return SPUtility.GetLocalizedString(
        resource, "Magical.Publishing", lcid
      );
    }
  }

  /// <summary>
  /// Provides easy access to SharePoint resources for this project 
  /// assembly. This class inherits from the project specific resources
  /// class (<see cref="Magical_Publishing_Resources"/>) to prevent name clashes with .NET and
  /// SharePoint resources.
  /// </summary>
  internal class Resources : Magical_Publishing_Resources {
    // This class has no members.
  }
}
