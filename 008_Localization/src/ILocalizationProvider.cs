/*
 * Declares what a localization source must supply: the available languages, the active one with a
 * Russian check, one language's phrase map, and a single-phrase translation.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Localization
{
    public interface ILocalizationProvider
    {
        IEnumerable<CultureInfo> AvailableLanguages { get; }
        CultureInfo CurrentLanguage { get; }
        bool IsCurrentLanguageRussian { get; }
        IDictionary<string, string> GetLanguageLocalizationMap(CultureInfo language);
        string Translate(string phrase);
    }
}
