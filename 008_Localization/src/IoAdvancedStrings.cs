/*
 * Returns localized text for four fixed keys under the "Configurator.IOAdvanced." prefix. Each
 * call fetches LocalizationStore.GetInstance() afresh, and nothing is cached.
 */
using System.Resources;
using System.Runtime;

namespace Localization
{
    public static partial class LocalizedStrings
    {
        /// <summary>
        /// The key prefix writes "IOAdvanced" with a capital O, while the class name uses "Io".
        /// </summary>
        public static class IoAdvancedStrings
        {
            public static string AddInputs()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.IOAdvanced.AddInputs");
            }
            public static string AddOutputs()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.IOAdvanced.AddOutputs");
            }
            public static string InputActivated()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.IOAdvanced.InputActivated");
            }
            public static string InputDeactivated()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.IOAdvanced.InputDeactivated");
            }
        }
    }
}
