using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Localization
{
    /// <summary>
    /// The text store: each key's text in the current UI language, read from Languages/&lt;culture&gt;.xml
    /// beside this assembly. A key with no text in that language falls back to en-US, then to the key itself.
    /// </summary>
    public sealed class LocalizationStore : ILocalizationProvider
    {
        public const string DefaultLanguage = "en-US";

        private static readonly LocalizationStore Store = new LocalizationStore(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages"));

        private readonly string _folder;
        private readonly Dictionary<string, IDictionary<string, string>> _maps = new Dictionary<string, IDictionary<string, string>>();

        public LocalizationStore(string folder)
        {
            _folder = folder;
        }

        public static LocalizationStore GetInstance() => Store;
        public static LocalizationStore Instance() => Store;
        public static LocalizationStore GetCurrent() => Store;
        public static LocalizationStore getManager() => Store;
        public static LocalizationStore CurrentLanguage => Store;

        public string GetString(string key)
        {
            if (GetLanguageLocalizationMap(CultureInfo.CurrentUICulture).TryGetValue(key, out var text)
                || GetLanguageLocalizationMap(CultureInfo.GetCultureInfo(DefaultLanguage)).TryGetValue(key, out text))
                return text;
            return key;
        }

        public string GetText(string key) => GetString(key);
        public string GetTranslation(string key) => GetString(key);
        public string Get(string key) => GetString(key);
        public string TryGetTranslation(string key) => GetString(key);
        public string Localize(string key) => GetString(key);
        public string getString(string key) => GetString(key);
        public string Translate(string phrase) => GetString(phrase);

        public IEnumerable<CultureInfo> AvailableLanguages => Directory.Exists(_folder)
            ? Directory.GetFiles(_folder, "*.xml").Select(f => CultureInfo.GetCultureInfo(Path.GetFileNameWithoutExtension(f))).ToList()
            : new List<CultureInfo>();

        CultureInfo ILocalizationProvider.CurrentLanguage => CultureInfo.CurrentUICulture;

        public bool IsCurrentLanguageRussian => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru";

        /// <summary>
        /// The texts of one language file, &lt;Language&gt;&lt;Text Key="…"&gt;…&lt;/Text&gt;&lt;/Language&gt;; empty when there is none.
        /// </summary>
        public IDictionary<string, string> GetLanguageLocalizationMap(CultureInfo language)
        {
            lock (_maps)
            {
                if (!_maps.TryGetValue(language.Name, out var map))
                {
                    var file = Path.Combine(_folder, language.Name + ".xml");
                    map = File.Exists(file)
                        ? XDocument.Load(file).Root.Elements("Text").ToDictionary(e => (string)e.Attribute("Key"), e => e.Value)
                        : new Dictionary<string, string>();
                    _maps[language.Name] = map;
                }
                return map;
            }
        }
    }
}
