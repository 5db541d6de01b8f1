using Localization;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Plug-ins' texts from the server's language files.
    /// </summary>
    public class PluginLocalization : ILocalizationService
    {
        public ILocalizationContext CreateContext(string name) => new Context(name);

        private sealed class Context : ILocalizationContext
        {
            public Context(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public string GetString(string key) => LocalizationStore.GetInstance().GetString(key);
        }
    }
}
