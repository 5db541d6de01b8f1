/*
 * Describes the plugin to the host through a fixed id, a manufacturer string and a localized name.
 * Initialize stores the host context and registers CrowdCounterPlugin as an analyst type.
 */
using System.Runtime.InteropServices;
using PluginContracts;

namespace CrowdCounterPlugins {
  /// <summary>
  /// Matches the value returned by Id.
  /// </summary>
  [Guid("0D4F85D2-1859-490C-9644-66BAFCCB814C")]
  ///<summary>Представление плагина для регистрации в системе.</summary>
  internal class VideoAnalyticsPlugin : IPluginDescriptor {
    public System.Guid Id {
      get { return new System.Guid("0D4F85D2-1859-490C-9644-66BAFCCB814C"); }
    }

    public string Manufacturer {
      get { return "Brirarel"; }
    }

    public string Name {
      get { return LocalizedTexts.Plugins.CrowdCounterStrings.PluginName(); }
    }

    /// <summary>
    /// Stores the framework context in the host registry before registering the analyst type.
    /// </summary>
    public void Initialize(IPluginRegistrar frameworkContext) {
      x4EDJKZEnDsk6MU2wyLF.PluginHostRegistry.SetHost(frameworkContext);
      frameworkContext.RegisterAnalystType(typeof(CrowdCounterPlugin));
    }
  }
}
