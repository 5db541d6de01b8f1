/*
 * Finds the license keys that a local service reports and picks one to load.
 * HaspKeyReader.ReadKeys fetches a page from a local HTTP endpoint on port 1947 and keeps only
 * keys whose vendor is in its allow list. ParseKeys cuts the text into brace-delimited records of
 * quoted key/value pairs and folds records that share a haspid into one HaspKeyInfo with its
 * features. HaspKeySelector reads the keys once through a Lazy, drops keys that have no usable
 * feature, sorts the rest by protection type and returns the first. HaspKeyFormatting.Describe
 * renders a key for the log lines the selector writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using AppHost;
using PlateRecognition;

namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// One feature record of a key. Unusable holds the parsed 'unusable' value, and
    /// GetUsableFeatureIds and the selector treat only 0 as usable.
    /// </summary>
    internal class HaspFeatureInfo
    {
        public string FeatureId;
        public int Unusable;
    }
    /// <summary>
    /// Plain holder filled by ParseKeys, which always sets Features to a new list. Keys built that
    /// way can therefore be enumerated without a null check.
    /// </summary>
    internal class HaspKeyInfo
    {
        private string vendor;
        public string GetVendor()
        {
            return vendor;
        }

        public void SetVendor(string value)
        {
            vendor = value;
        }

        private string id;
        public string GetId()
        {
            return id;
        }

        public void SetId(string value)
        {
            id = value;
        }

        private string protectionType;
        public string GetProtectionType()
        {
            return protectionType;
        }

        public void SetProtectionType(string value)
        {
            protectionType = value;
        }
        
        private string license;
        public string GetLicense()
        {
            return license;
        }

        public void SetLicense(string value)
        {
            license = value;
        }

        private List<HaspFeatureInfo> features;
        public List<HaspFeatureInfo> GetFeatures()
        {
            return features;
        }

        public void SetFeatures(List<HaspFeatureInfo> value)
        {
            features = value;
        }

        /// <summary>
        /// Keeps the features whose Unusable is exactly 0. For example, features ("10", 0) and
        /// ("20", 1) give ["10"]. FeatureId is already a string, so the formatting call returns its
        /// text as it is.
        /// </summary>
        public List<string> GetUsableFeatureIds()
        {
            return GetFeatures()
                .Where(haspFeatureInfo => haspFeatureInfo.Unusable == 0)
                .Select(haspFeatureInfo => haspFeatureInfo.FeatureId.ToString(CultureInfo.InvariantCulture)).ToList();
        }
    }
}

namespace AutoVprPlugin.Countries
{
    internal static class HaspKeyReader
    {
        /// <summary>
        /// ReadKeys drops any key whose 'ven' value does not exactly match one of these strings.
        /// </summary>
        private static readonly List<string> AllowedVendorIds = new List<string> { "107392"};
        /// <summary>
        /// Any failure, from the request through parsing, becomes a CarException with a fixed
        /// message, and the inner exception is not kept, so callers see a single error type.
        /// </summary>
        public static List<HaspKeyInfo> ReadKeys()
        {
            try
            {
                using (var webResponse = WebRequest.Create(
                    "http://127.0.0.1:1947/int/tab_feat.html?empty_parameter=param HTTP/1.1\r\nHost: localhost\r\nConnection: Close\r\n\r\n"
                    ).GetResponse())
                using (var responseStream = webResponse.GetResponseStream())
                {
                    // A null response stream yields an empty list, and SelectKey later turns that
                    // into its "No suitable keys" error.
                    return(responseStream == null
                        ? new List<HaspKeyInfo>()
                        : ParseKeys(responseStream)).Where(systemHaspKey => AllowedVendorIds.Contains(systemHaspKey.GetVendor())).ToList();
                }
            }
            catch (Exception)
            {
                throw new CarException("Fail try read hasp-keys info.");
            }
        }

        /// <summary>
        /// Works on the raw text with regular expressions. A record is the shortest text between a
        /// '{' and the next '}', so a record cannot hold nested braces.
        /// </summary>
        private static List<HaspKeyInfo> ParseKeys(Stream stream)
        {
            using (var streamReader = new StreamReader(stream))
            {
                var data = streamReader.ReadToEnd();
                // The lazy quantifier stops at the first '}', and (.|\n) lets a record span
                // several lines.
                var regexTabFeat = new Regex("\\{(.|\\n)*?\\}");
                // разбиваем на массив строк описания ключей
                var matches = regexTabFeat.Matches(data);
                var keyStrDescriptions = new List<Dictionary<string, string>>();
                foreach (var match in matches)
                {
                    var tabFeatOneString = match.ToString();
                    // Removes every newline and brace, leaving only the inside of the record for
                    // the pair splitting below.
                    var regexTabulate = new Regex(@"(\n|\}|\{)*");
                    // Удаляем в строке ключа все разделители, переносы и т.д.
                    var keyFeat = regexTabulate.Replace(tabFeatOneString, "");
                    var keyStrDescription = new Dictionary<string, string>();
                    // Splits on the three characters "," between quoted values. For example,
                    // "haspid":"5","isloc":"1" becomes "haspid":"5 and isloc":"1", which the ":"
                    // split and quote removal turn into haspid=5 and isloc=1.
                    var regexClearTabFeat = new Regex("\",\"");
                    // Выделяем описание ключей и заполняем словарь параметрами
                    foreach (var pair in regexClearTabFeat.Split(keyFeat))
                    {
                        var regexFindKeyValue = new Regex("\":\"");
                        var tpl = regexFindKeyValue.Split(pair);
                        // A piece with no ":" separator, such as a pair whose value is unquoted,
                        // is skipped.
                        if (tpl.Length > 1)
                        {
                            var key = tpl[0].Replace("\"", "");
                            var keyValue = tpl[1].Replace("\"", "");
                            // Dictionary.Add throws when a name repeats within one record, and
                            // ReadKeys reports that as a CarException.
                            keyStrDescription.Add(key, keyValue);
                        }
                    }
                    keyStrDescriptions.Add(keyStrDescription);
                }

                // Конвертация НК в описание ключей. Выбор только РК (isloc=1).
                // Добавление информацию о фичах ключа.
                var keys = new List<HaspKeyInfo>();
                foreach (var haspKeyDescription in keyStrDescriptions)
                {
                    // A record is used only if it has a haspid and its isloc is exactly "1". It
                    // must then also have ven, typ and lic, or it is skipped.
                    if (!haspKeyDescription.ContainsKey("haspid") || !haspKeyDescription.ContainsKey("isloc") ||
                        haspKeyDescription["isloc"] != "1") continue;
                    var haspKeyId = haspKeyDescription["haspid"];

                    if (!haspKeyDescription.ContainsKey("ven")) continue;
                    var haspKeyVendorId = haspKeyDescription["ven"];

                    if (!haspKeyDescription.ContainsKey("typ")) continue;
                    var haspKeyProtectionType = haspKeyDescription["typ"];

                    if (!haspKeyDescription.ContainsKey("lic")) continue;
                    var licenseType = haspKeyDescription["lic"];

                    // Ищем ключ в общем хранилище ключей
                    var isAddedKey = keys.Any(keyInfoNew => keyInfoNew.GetId() == haspKeyId);
                    // The first record seen for a haspid creates the key with that record's
                    // vendor, type and license. Later records with the same haspid only add
                    // features to it.
                    if (keys.Count <= 0 || !isAddedKey)
                    {
                        var newKeyInfo = new HaspKeyInfo();
                        newKeyInfo.SetId(haspKeyId);
                        newKeyInfo.SetVendor(haspKeyVendorId);
                        newKeyInfo.SetFeatures(new List<HaspFeatureInfo>());
                        newKeyInfo.SetProtectionType(haspKeyProtectionType);
                        newKeyInfo.SetLicense(licenseType);
                        keys.Add(newKeyInfo);
                    }

                    // Добавляем информацию о фичах
                    if (!keys.Any()) continue;
                    // Finds the key for this record, whether it was created just now or by an
                    // earlier record.
                    var haspKeyInfo = keys.First(keyInfo => keyInfo.GetId() == haspKeyId);
                    
                    if (!haspKeyDescription.ContainsKey("fid")) continue;
                    var featureId = haspKeyDescription["fid"];
                    
                    if (string.IsNullOrEmpty(featureId)) continue;
                    // The fid must parse as a positive integer, so "0", "-3" or "abc" add no
                    // feature.
                    if (!int.TryParse(featureId, out var haspFeatureId) || haspFeatureId <= 0) continue;
                    
                    // This runs before the 'unusable' check, so the license is replaced even when
                    // the record adds no feature.
                    if (haspFeatureId == 4000)//if 4000 - update license info from feature 4000
                    {
                        haspKeyInfo.SetLicense(licenseType);
                    }

                    if(!haspKeyDescription.ContainsKey("unusable")) continue;
                    var unusableData = haspKeyDescription["unusable"];

                    // int.Parse throws on a non-numeric 'unusable' value, which aborts the whole
                    // read. FeatureId keeps the raw text, so "010" stays "010".
                    var haspFeatureInfo = new HaspFeatureInfo
                    {
                        FeatureId = featureId,
                        Unusable = int.Parse(unusableData)
                    };
                    haspKeyInfo.GetFeatures().Add(haspFeatureInfo);
                }
                // Keys are in the order in which their haspid first appeared.
                return keys;
            }
        }
    }
}

namespace AutoVprPlugin.Countries
{
    using PlateRecognition.Server.Calvara.Features.Hasp;
    internal static class HaspKeySelector
    {
        /// <summary>
        /// With PublicationOnly, a LoadKey exception is not cached, so the next GetSelectedKey call
        /// queries the service again. Threads that race on the first call may each run LoadKey, but
        /// they all receive one stored key.
        /// </summary>
        private static readonly Lazy<HaspKeyInfo> SelectedKey =
            new Lazy<HaspKeyInfo>(LoadKey, System.Threading.LazyThreadSafetyMode.PublicationOnly);

        public static HaspKeyInfo GetSelectedKey()
        {
            return SelectedKey.Value;
        }

        private static HaspKeyInfo LoadKey()
        {
            return SelectKey(HaspKeyReader.ReadKeys());
        }
        
        private static HaspKeyInfo SelectKey(IReadOnlyList<HaspKeyInfo> keys)
        {
            if (!keys.Any())
            {
                throw new CarException("No suitable keys have been found");
            }
            // A key counts as not expired if at least one feature has Unusable 0. Keys with no
            // features are dropped here as well.
            var notExpiredKeys = keys.Where(k => k.GetFeatures().Any(ki => ki.Unusable == 0)).ToList();
            if (!notExpiredKeys.Any())
            {
                // This distinct subtype lets callers tell expired keys apart from finding no keys,
                // while it still derives from CarException.
                throw new AllKeysAreExpiredException("All located keys are expired");
            }

            var keysLocatedCount = notExpiredKeys.Count;
            if (keysLocatedCount > 1)
            {
                AppLogger.Instance.Warn($"{keysLocatedCount} suitable keys have been found. Attempting to load the first one");
            }

            // Reorder keys by load priority
            notExpiredKeys.Sort(CompareByLoadPriority);
                    
            // Joins each sorted key's Describe output into one log line. The only separator is the
            // "Hasp: " prefix that each description begins with.
            var loadPriority = notExpiredKeys.Aggregate("Key load priority:",
                (current, haspKeyInfo) => current + haspKeyInfo.Describe());
            AppLogger.Instance.Info(loadPriority);
            var usedKey = notExpiredKeys.First();
            AppLogger.Instance.Info("Used Key:" + usedKey.Describe());
            return usedKey;
        }

        /// <summary>
        /// Comparison for List.Sort, where a negative result puts the first key earlier. An HL type
        /// comes before an SL type, and between two SL types the one containing AdminMode comes
        /// first. Every other pair is equal, including types with neither marker. For example,
        /// "SL", "HL" and "SL AdminMode" sort to HL, SL AdminMode, SL. Matching is a case-sensitive
        /// substring test, and List.Sort is not stable, so ties may lose the reader's order.
        /// </summary>
        private static int CompareByLoadPriority(HaspKeyInfo first, HaspKeyInfo second)
        {
            var haspLicenseTypeKey1 = first.GetProtectionType();
            var haspLicenseTypeKey2 = second.GetProtectionType();
            if (haspLicenseTypeKey1.Contains("SL") && haspLicenseTypeKey2.Contains("HL"))
            {
                return 1;
            }

            if (haspLicenseTypeKey1.Contains("HL") && haspLicenseTypeKey2.Contains("SL"))
            {
                return -1;
            }

            if (haspLicenseTypeKey1.Contains("HL") && haspLicenseTypeKey2.Contains("HL"))
            {
                return 0;
            }

            if (haspLicenseTypeKey1.Contains("SL") && haspLicenseTypeKey2.Contains("SL"))
            {
                if (!haspLicenseTypeKey1.Contains("AdminMode") &&
                    haspLicenseTypeKey2.Contains("AdminMode")) return 1;
                if (haspLicenseTypeKey1.Contains("AdminMode") &&
                    !haspLicenseTypeKey2.Contains("AdminMode")) return -1;
            }
            return 0;
        }
    }
}

namespace AutoVprPlugin.Countries
{
    internal static class HaspKeyFormatting
    {
        /// <summary>
        /// Builds text such as "Hasp: Vendor (v); Id (i); ProtectionType (t); Features ( 10 20 )".
        /// It skips only features with Unusable equal to 1, so a value such as 2 is still listed,
        /// and the license is not shown.
        /// </summary>
        public static string Describe(this HaspKeyInfo keyInfo)
        {
            var info = "Hasp: ";
            info += $"Vendor ({keyInfo.GetVendor()})";
            info += $"; Id ({keyInfo.GetId()})";
            info += $"; ProtectionType ({keyInfo.GetProtectionType()})";
            info += "; Features ( ";
            foreach (var fieldFeature in keyInfo.GetFeatures())
            {
                if (fieldFeature.Unusable == 1) continue;
                info += fieldFeature.FeatureId + " ";
            }
            info += ")";
            return info;
        }
    }
}
