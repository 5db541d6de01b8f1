/*
 * Turns a country's library file name and its template numbers into the filter strings that the
 * recognition module loads. GetLoadTemplateStrings checks the inputs and takes a prefix out of
 * DllName. CreateLoadTemplateStrings then folds the sorted numbers into runs, and
 * CreateLoadTemplateString writes each run. Failures are logged through SdkServices.Logger, which
 * CommonPluginDescriptor.Initialize assigns, and they give an empty sequence instead of an
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AutoVPRSPlugin.Util;
using Markers;
using PlateExport;

namespace AutoVPRSPlugin
{
    /// <summary>
    /// Настройки для фильтрации шаблонов. Страны по-умолчанию для каждого потока
    /// </summary>
    [Serializable]
    [EventMarker]
    public class AutoVPRSCountry
    {
        public int FeatureId;

        public string DllName;

        /// <summary>
        /// Template numbers, in any order; GetLoadTemplateStrings needs at least one of them.
        /// </summary>
        public List<int> AutoTemplates = new List<int>();

        /// <summary>
        /// Возвращает строковые представления фильтров, которые нужно будет передать
        /// в модуль распознавания для отображения номеров
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetLoadTemplateStrings()
        {
            if (!AutoTemplates.Any())
            {
                SdkServices.Logger.Error($"Error on GetLoadTemplateStrings. Country has not any templates. DllName: {DllName}");

                return Enumerable.Empty<string>();
            }

            // The pattern is not anchored, and the group captures the word characters and hyphens
            // after "vpwi-": for example, "vpwi-ab-cd.so" captures "ab-cd".
            var match = Regex.Match(DllName, @"vpwi-(?<rawPrefixTemplateName>[\w-]+).so");
            if (match.Success == false)
            {
                SdkServices.Logger.Error($"Error on GetLoadTemplateStrings. Country DllName don't match on regex. DllName: {DllName}");

                return Enumerable.Empty<string>();
            }

            var rawPrefixTemplateName = match.Groups["rawPrefixTemplateName"].Value;
            // Each hyphen becomes a dot, so "ab-cd" gives the prefix "ab.cd".
            var prefixTemplateName = rawPrefixTemplateName.Replace('-', '.');

            return CreateLoadTemplateStrings(prefixTemplateName);
        }

        /// <summary>
        /// Consecutive numbers in sorted order collapse into one range string. Example with prefix
        /// "ab.cd" and templates {5,1,2,3,7}: the sorted list is [1,2,3,5,7]. Reaching 5 ends the
        /// run 1..3 and emits "ab.cd.[1-3]". Reaching 7 emits "ab.cd.5". The final step emits
        /// "ab.cd.7". A repeated number also ends a run: [2,2,3] gives "ab.cd.2" and "ab.cd.[2-3]".
        /// </summary>
        private List<string> CreateLoadTemplateStrings(string prefixTemplateName)
        {
            // Sorts a copy so the stored order of AutoTemplates stays as it was. Reading element 0
            // depends on the caller's check that the list is not empty.
            var sortedTemplates = new List<int>(AutoTemplates);
            sortedTemplates.Sort();

            var loadTemplateStrings = new List<string>();
            var currentStartTemplate = sortedTemplates[0];
            var previousTemplate = sortedTemplates[0];

            for (int i = 1; i < sortedTemplates.Count; i++)
            {
                var template = sortedTemplates[i];

                if (previousTemplate != template - 1)
                {
                    var loadTemplateString = CreateLoadTemplateString(prefixTemplateName, currentStartTemplate, previousTemplate);
                    loadTemplateStrings.Add(loadTemplateString);

                    currentStartTemplate = template;
                }

                previousTemplate = template;
            }

            // The last run never meets a gap inside the loop, so it is emitted here.
            var endSequenceTemplate = sortedTemplates.Last();
            var lastLoadString = CreateLoadTemplateString(prefixTemplateName, currentStartTemplate, endSequenceTemplate);
            loadTemplateStrings.Add(lastLoadString);

            return loadTemplateStrings;
        }

        private string CreateLoadTemplateString(string prefixTemplateName, int currentStartTemplate, int previousTemplate)
        {
            // A run of a single number is written without brackets.
            if (currentStartTemplate != previousTemplate)
            {
                return $"{prefixTemplateName}.[{currentStartTemplate}-{previousTemplate}]";
            }

            return $"{prefixTemplateName}.{currentStartTemplate}";
        }
    }
}
