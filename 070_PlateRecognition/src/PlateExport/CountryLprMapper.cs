/*
 * Maps lowercase country codes to LPR template names through one static dictionary, in which
 * several codes share a name. Callers can take the set of supported codes, ask whether a code is
 * supported, or try to fetch its name. The last two both rest on a single lookup in that
 * dictionary.
 */
using System.Collections.Generic;

namespace PlateExport
{
    public static class CountryLprMapper
    {
        public static HashSet<string> GetSupportedCountryCodes()
        {
            // Returns a new set built from the keys, so changing it leaves the table untouched.
            return new HashSet<string>(CountryLprNames.Keys);
        }

        public static bool IsSupportedCountry(string countryCode)
        {
            string lprName;
            return TryGetLprName(countryCode, out lprName);
        }

        public static bool TryGetLprName(string countryCode, out string lprName)
        {
            // An unknown code gives an empty name and false. Dictionary lookups throw
            // ArgumentNullException for a null code.
            if (CountryLprNames.ContainsKey(countryCode))
            {
                lprName = CountryLprNames[countryCode];
                return true;
            }

            lprName = string.Empty;
            return false;
        }

        /// <summary>
        /// Eight of the thirteen codes share the LPR_CIS name.
        /// </summary>
        private static readonly Dictionary<string, string> CountryLprNames = new Dictionary<string, string>
        {
            { "hk", "LPR_HONKONG" },
            { "ru", "LPR_RU" },
            { "kz", "LPR_KZ" },
            { "mar", "LPR_MAROCCO" },
            { "az", "LPR_CIS" },
            { "am", "LPR_CIS" },
            { "by", "LPR_CIS" },
            { "kg", "LPR_CIS" },
            { "md", "LPR_CIS" },
            { "tj", "LPR_CIS" },
            { "tm", "LPR_CIS" },
            { "uz", "LPR_CIS" },
            { "th", "LPR_TH" }
        };
    }
}
