/*
 * Extension methods over CalvaraXmlFeature that classify a feature by the kinds of its app
 * sub-features and read ids, ISO codes, library names and frame rates from it. Gate checks such as
 * HasCountryAppFeature and HasAnyAppFeature decide whether a value is read at all. Library names
 * are rewritten from ".dll" to ".so". Missing data comes back as -1, 0, an empty string or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlateRecognition.Server.Calvara.Features.FeatureXml;

namespace AutoVprPlugin.Countries
{
    internal static class FeatureExtensions
    {
        public static int GetNumericId(this CalvaraXmlFeature feature)
        {
            // An Id such as "12" yields 12, while null or "A1" yields -1.
            if (!int.TryParse(feature.Id, out var id))
            {
                return -1;
            }

            return id;
        }

        public static CalvaraXmlFeature FindByNumericId(this IReadOnlyList<CalvaraXmlFeature> features, int id)
        {
            // Matches on the first app sub-feature's country ISO code rather than on Id, searches
            // only features with a templates app, and returns null when nothing matches.
            return features.FirstOrDefault(feature => feature.HasCountryAppFeature() && feature.GetCountryIsoCode() == id);
        }

        public static bool AllAppFeaturesValid(this CalvaraXmlFeature feature)
        {
            if (feature.AppFeatures == null)
            {
                return false;
            }
            
            // An empty sub-feature list counts as valid, because All is true on no elements.
            return feature.AppFeatures.All(subFeature => subFeature.IsGeneralApp());
        }

        public static bool HasAnyAppFeature(this CalvaraXmlFeature feature)
        {
            if (feature.AppFeatures == null)
            {
                return false;
            }
            
            return feature.AppFeatures.Any(subFeature => subFeature.IsChannelsApp());
        }

        public static bool HasCountryAppFeature(this CalvaraXmlFeature feature)
        {
            if (feature.AppFeatures == null)
            {
                return false;
            }
            
            return feature.AppFeatures.Any(subFeature => subFeature.IsTemplatesApp());
        }

        public static int GetCountryIsoCode(this CalvaraXmlFeature feature)
        {
            // Yields -1 when the list, its first element, the country or the code is missing.
            return feature.AppFeatures?.FirstOrDefault()?.CalvaraXmlFeatureCountry?.IsoCode ?? -1;
        }

        public static string FindAppLibraryNameByDescription(this CalvaraXmlFeature feature, string description)
        {
            if (!feature.HasCountryAppFeature())
            {
                return string.Empty;
            }

            return feature.ReadAppLibraryNameByDescription(description);
        }

        public static string GetFirstAppLibraryNameIfCountry(this CalvaraXmlFeature feature)
        {
            if (!feature.HasCountryAppFeature())
            {
                return string.Empty;
            }

            return feature.ReadFirstAppLibraryName();
        }

        public static string GetFirstAppLibraryName(this CalvaraXmlFeature feature)
        {
            if (!feature.HasAnyAppFeature())
            {
                return string.Empty;
            }
            
            return feature.ReadFirstAppLibraryName();
        }

        public static List<string> GetDistinctAppLibraryNames(this CalvaraXmlFeature feature)
        {
            var list = new List<string>();
            if (!feature.AllAppFeaturesValid())
            {
                return list;
            }
            
            var elevatedFeatures = feature.AppFeatures;
            if (elevatedFeatures == null)
            {
                return list;
            }
            
            // Empty names are skipped, and duplicates are removed after the extension swap, so
            // "a.dll" and "a.so" give one "a.so".
            list = elevatedFeatures.Where(subFeature => !string.IsNullOrEmpty(subFeature.Name)).Select(subFeature => subFeature.Name.Replace(".dll", ".so")).Distinct().ToList();
            return list;
        }

        public static int GetMaxAppValue(this CalvaraXmlFeature feature)
        {
            if (!feature.HasAnyAppFeature())
            {
                return 0;
            }

            // The maximum covers every sub-feature, not only channels apps; ApplyFeatures compares
            // this value with 25.
            return feature.AppFeatures.Max(subFeature => subFeature.GetFrameRate());
        }

        private static string ReadFirstAppLibraryName(this CalvaraXmlFeature feature)
        {
            if (feature.AppFeatures == null)
            {
                return string.Empty;
            }
            
            return feature.AppFeatures.FirstOrDefault()?.Name?.Replace(".dll", ".so") ?? string.Empty;
        }

        private static string ReadAppLibraryNameByDescription(this CalvaraXmlFeature feature, string description)
        {
            if (feature.AppFeatures == null)
            {
                return string.Empty;
            }
            
            // Matches the description as a case-insensitive substring and takes the first hit.
            return feature.AppFeatures.FirstOrDefault(x => x.Description != null && x.Description.IndexOf(description, StringComparison.InvariantCultureIgnoreCase) != -1)?.Name?.Replace(".dll", ".so") ?? string.Empty;
        }
    }
}
