using Microsoft.SharePoint.Administration;
using Prirolin.SharePoint;

namespace Magical.Publishing {
  /// <summary>
  /// Provides access to diagnostics logging for this project.
  /// </summary>
  public class Logger : DiagnosticsService<Category> {
    /// <summary>
    /// Gets the diagnostics area name.
    /// </summary>
    public override string DiagnosticsAreaName {
      // This is the area name under which the categories below appear in diagnostic logging
      // settings, so renaming it moves them to a different area.
      get { return "Magical Publishing"; }
    }

    /// <summary>
    /// Creates a new instance of the logger
    /// </summary>
    public Logger() { }


    /// <summary>
    /// Creates a new instance of the logger.
    /// </summary>
    public Logger(string name, SPFarm farm) 
        : base(name, farm) { }


    /// <summary>
    /// Gets the local diagnostics instance.
    /// </summary>
    public static Logger L {
      // The logger is looked up in the local farm on every access rather than cached here, so
      // callers always get the currently registered instance.
      get { return SPDiagnosticsServiceBase.GetLocal<Logger>(); }
    }
  }

  /// <summary>
  /// Defines diagnostics categories for this project.
  /// </summary>
  public enum Category : int {

    /// <summary>
    /// A reserved category.
    /// </summary>
    None = 0,

    /// <summary>
    /// Category for deployment.
    /// </summary>
    Deployment = 100,

    /// <summary>
    /// Category for administration tasks.
    /// </summary>
    Administration = 200,

    /// <summary>
    /// Category for for site provisioning and customizations.
    /// </summary>
    Provisioning = 300,

    /// <summary>
    /// Category for configuration.
    /// </summary>
    Configuration = 400,

    /// <summary>
    /// Category for web part development tasks.
    /// </summary>
    WebPart = 500,

  }
}
