/*
 * Builds and caches the list of countries whose plate templates the plugin may use. A static
 * constructor loads the plugin feature document and the flat feature list once. LoadCountries then
 * reads country and template nodes from the plate template tree and keeps only the countries whose
 * ISO code appears among features that carry a country app feature. It loads each kept template's
 * image as PNG bytes. CreateCountry turns a tree node into a country with its templates and stamps
 * the feature id and library name from the first feature series. Read errors are logged per node
 * and skipped, so one bad folder does not stop the rest.
 */
using PlateRecognition.Server.Calvara;
using PlateRecognition.Server.Calvara.Features.FeatureXml;
using PlateRecognition.Server.Calvara.Features.PlateImageXml;
using AutoVPRSPlugin;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace AutoVprPlugin.Countries
{
    internal static class CountryCatalog
    {
        /// <summary>
        /// Read once in the static constructor; ApplyCountryFeature only ever looks at the first
        /// entry of its KeysDictionary.
        /// </summary>
        private static readonly CalvaraXmlPluginFeaturesDocument pluginFeatures;
        /// <summary>
        /// When this is null, LoadCountries returns null on every call.
        /// </summary>
        private static readonly IReadOnlyList<CalvaraXmlFeature> features;
        /// <summary>
        /// Filled by the first LoadCountries call that gets past the null check; later calls return
        /// this same list whatever pluginPath they pass.
        /// </summary>
        private static List<CalvaraCountry> countries;
        /// <summary>
        /// Returns null when no features were loaded, otherwise the cached list or a newly built
        /// one. For example, if the template tree yields countries with codes A and B but only A
        /// has a country app feature, only A is kept, gets its images loaded, and is cached.
        /// </summary>
        public static List<CalvaraCountry> LoadCountries(string pluginPath)
        {
            if (features == null)
            {
                return null;
            }
            if (countries != null)
            {
                return countries;
            }
            var templateCountries = ReadTemplatesFromFolders();
            // This query is deferred, so it is evaluated again for each Contains call below, once
            // per template country.
            var isoCodes = from feature in features where FeatureExtensions.HasCountryAppFeature(feature) select FeatureExtensions.GetCountryIsoCode(feature);
            var allowedCountries = (from calvaraCountry in templateCountries where isoCodes.Contains(calvaraCountry.IsoCode) select calvaraCountry).ToList();
            countries = new List<CalvaraCountry>(allowedCountries.Count);
            foreach (var country in allowedCountries)
            {
                // Image failures are logged inside LoadTemplateImages, so a country is still added
                // even when some or all of its templates end up without image bytes.
                LoadTemplateImages(country, pluginPath);
                countries.Add(country);
            }
            return countries;
        }

        /// <summary>
        /// Runs once before the class is first used, so both fields are set before any
        /// LoadCountries call checks them.
        /// </summary>
        static CountryCatalog()
        {
            pluginFeatures = PluginFeaturesLoader.GetPluginFeatures();
            features = FeatureCatalog.GetFeatures();
        }

        /// <summary>
        /// Finds the feature in the first series whose country ISO code equals the country's, then
        /// sets FeatureId and DllName from it. With no series, an empty series or no match, both
        /// are left unset.
        /// </summary>
        private static void ApplyCountryFeature(CalvaraCountry country)
        {
            var serie = pluginFeatures.KeysDictionary.FirstOrDefault();
            if (serie == null)
            {
                return;
            }
            var serieFeatures = serie.Features;
            if (!serieFeatures.Any())
            {
                return;
            }
            var feature = serieFeatures.FirstOrDefault(item => FeatureExtensions.HasCountryAppFeature(item) && FeatureExtensions.GetCountryIsoCode(item) == country.IsoCode);
            if (feature == null)
            {
                return;
            }
            // int.Parse throws on a non-numeric id; the exception reaches the node-level catch in
            // ReadTemplatesFromFolders, which logs it and drops that country.
            country.FeatureId = int.Parse(feature.Id);
            var dllName = FeatureExtensions.FindAppLibraryNameByDescription(feature, country.CountryName);
            country.DllName = dllName;
        }

        /// <summary>
        /// Walks the top-level country nodes. A node with at least one usable child is treated as a
        /// group: each usable child becomes its own country and the parent is not added. A node
        /// without usable children becomes one country itself. Nested catches scope the failures: a
        /// failing child drops only that child, and a failing node drops only that node. A failure
        /// getting the template tree returns an empty list.
        /// </summary>
        private static IReadOnlyList<CalvaraCountry> ReadTemplatesFromFolders()
        {
            var result = new List<CalvaraCountry>();
            try
            {
                var countryNodes = PlateTemplateLoader.GetTemplate().CountryNodes;
                foreach (var countryNode in countryNodes)
                {
                    var hasChildCountries = false;
                    try
                    {
                        var childNodes = countryNode.ChildNodes;
                        if (childNodes.Any())
                        {
                            foreach (var childNode in childNodes)
                            {
                                try
                                {
                                    // Children with an empty title or Ignorable set to 1 are
                                    // skipped and do not count as child countries.
                                    if (childNode.Title == "" || childNode.Ignorable == 1)
                                    {
                                        continue;
                                    }
                                    // Set before CreateCountry, so a child whose creation throws
                                    // still keeps its parent from being added as a country.
                                    hasChildCountries = true;
                                    var childCountry = CreateCountry(childNode);
                                    result.Add(childCountry);
                                }
                                catch (Exception childException)
                                {
                                    Logging.Logger childLogger;
                                    string childMessage;
                                    childLogger = Diagnostics.Log.Default;
                                    childMessage = "Could not read the country's folder for the autonomer module";
                                    Exception childError;
                                    childError = childException;
                                    string childDetails;
                                    // With a null exception the message is logged on its own,
                                    // because concatenating a null string adds nothing.
                                    if (childException == null)
                                    {
                                        childDetails = null;
                                    }
                                    else
                                    {
                                        childDetails = childError.ToString();
                                    }
                                    childLogger.Error(childMessage + childDetails);
                                }
                            }
                        }
                        if (!hasChildCountries)
                        {
                            var country = CreateCountry(countryNode);
                            result.Add(country);
                        }
                    }
                    catch (Exception countryException)
                    {
                        Logging.Logger countryLogger;
                        string countryMessage;
                        countryLogger = Diagnostics.Log.Default;
                        countryMessage = "Could not read the country's folder for the autonomer module";
                        Exception countryError;
                        countryError = countryException;
                        string countryDetails;
                        if (countryException == null)
                        {
                            countryDetails = null;
                        }
                        else
                        {
                            countryDetails = countryError.ToString();
                        }
                        countryLogger.Error(countryMessage + countryDetails);
                    }
                }
            }
            catch (Exception foldersException)
            {
                Logging.Logger foldersLogger;
                string foldersMessage;
                foldersLogger = Diagnostics.Log.Default;
                foldersMessage = "Failed to read the folder with countries for autonomyners";
                Exception foldersError;
                foldersError = foldersException;
                string foldersDetails;
                if (foldersException == null)
                {
                    foldersDetails = null;
                }
                else
                {
                    foldersDetails = foldersError.ToString();
                }
                foldersLogger.Error(foldersMessage + foldersDetails);
            }
            return result;
        }
        /// <summary>
        /// Collects templates from the node's children. A child with Ignorable set to 1 acts as a
        /// grouping node: its own children are read as templates one level down, and deeper nesting
        /// is not followed. The title becomes the country name and the node id becomes the ISO
        /// code.
        /// </summary>
        private static CalvaraCountry CreateCountry(CalvaraPlateImageTreeNode node)
        {
            var templates = new List<CalvaraAutoTemplate>();
            foreach (var childNode in node.ChildNodes)
            {
                if (childNode.Ignorable == 1)
                {
                    foreach (var groupedNode in childNode.ChildNodes)
                    {
                        if (TryCreateTemplate(groupedNode, out CalvaraAutoTemplate groupedTemplate))
                        {
                            templates.Add(groupedTemplate);
                        }
                    }
                    continue;
                }
                if (TryCreateTemplate(childNode, out CalvaraAutoTemplate template))
                {
                    templates.Add(template);
                }
            }
            var country = new CalvaraCountry
            {
                CountryName = node.Title,
                IsoCode = node.Id,
                Templates = templates,
            };
            // Requires IsoCode to be set already, since the feature lookup matches on it.
            ApplyCountryFeature(country);
            return country;
        }
        /// <summary>
        /// For each template, opens the file at pluginPath combined with the template's relative
        /// path, re-encodes it as PNG, and stores the bytes. A failing template is logged and keeps
        /// its previous TemplateImage, and the loop moves on to the next one.
        /// </summary>
        private static void LoadTemplateImages(CalvaraCountry country, string pluginPath)
        {
            try
            {
                var templates = country.Templates;
                foreach (var template in templates)
                {
                    try
                    {
                        var bitmap = new Bitmap(Path.Combine(pluginPath, template.TemplateImagePath));
                        byte[] imageBytes;
                        using (var stream = new MemoryStream())
                        {
                            bitmap.Save(stream, ImageFormat.Png);
                            imageBytes = stream.ToArray();
                        }
                        template.TemplateImage = imageBytes;
                    }
                    catch (Exception imageException)
                    {
                        Diagnostics.Log.Default.Error(imageException, "Failed to load template image " + template.TemplateImagePath);
                    }
                }
            }
            catch (Exception templatesException)
            {
                Logging.Logger logger;
                string message;
                logger = Diagnostics.Log.Default;
                message = "Could not read the autonomer template";
                Exception error;
                error = templatesException;
                string details;
                if (templatesException == null)
                {
                    details = null;
                }
                else
                {
                    details = error.ToString();
                }
                logger.Error(message + details);
            }
        }
        /// <summary>
        /// Accepts a node only when its file name without extension parses as an integer, which
        /// becomes TemplateNumber. For example, "templates/17.png" yields 17, while
        /// "templates/a.png" logs an error and returns false. Paths containing "countryflags" are
        /// rejected with a warning before any parsing.
        /// </summary>
        private static bool TryCreateTemplate(CalvaraPlateImageTreeNode node, out CalvaraAutoTemplate template)
        {
            if (node.ImagePath.Contains("countryflags"))
            {
                template = null;
                Diagnostics.Log.Default.Warn("Found obsolete country image: " + node.ImagePath);
                return false;
            }
            var parsed = int.TryParse(Path.GetFileNameWithoutExtension(node.ImagePath), out int templateNumber);
            if (parsed)
            {
                template = new CalvaraAutoTemplate
                {
                    TemplateNumber = templateNumber,
                    TemplateImagePath = node.ImagePath,
                };
                return parsed;
            }
            template = null;
            Diagnostics.Log.Default.Error("Failed to parse template with path " + node.ImagePath);
            return parsed;
        }
    }
}
