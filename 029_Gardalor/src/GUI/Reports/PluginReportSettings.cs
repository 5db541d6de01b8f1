/*
 * Stateless settings object, obtainable only through Empty, which builds a new instance on every
 * read.
 */
namespace Gardalor.GUI.Reports
{
    public class PluginReportSettings : IPluginReportSettings
    {
        public static PluginReportSettings Empty => new PluginReportSettings();

        private PluginReportSettings()
        {}
    }
}
