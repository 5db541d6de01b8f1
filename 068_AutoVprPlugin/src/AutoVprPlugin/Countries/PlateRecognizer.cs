/*
 * Wraps a native plate-recognition library behind a managed class. Initialize loads the native
 * modules chosen from the feature catalog and the requested countries, creates a recognizer
 * handle, and hands the joined country templates to it. Every later call (ApplySettings,
 * SetDetectionRegions, the scale setters, Recognize) passes that stored handle to
 * RecognizerInterop, so Initialize must succeed first. Recognize pins the frame's pixel buffer for
 * one native call, then copies the returned structs into a managed array before asking the library
 * to free them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AutoVPRSPlugin;
using CommonTools;
using PlateRecognition;
using PlateRecognition.Server.Calvara.Features.FeatureXml;
namespace AutoVprPlugin.Countries
{
    internal partial class PlateRecognizer : IDisposable
    {
        /// <summary>
        /// Native recognizer handle, zero until CreateRecognizer succeeds in Initialize; every
        /// RecognizerInterop call below passes it.
        /// </summary>
        private nint _recognizerHandle;
        /// <summary>
        /// Set to true only after every module in the load list has loaded; Initialize checks it
        /// before creating the recognizer.
        /// </summary>
        private bool _modulesLoaded;
        private bool _isInitialized;
        /// <summary>
        /// Names of the modules loaded so far, in load order; if loading stops early, the slots
        /// after the failing one stay null.
        /// </summary>
        private string[] _loadedModuleNames;
        private bool _isDisposed;
        /// <summary>
        /// Returns true only when modules, recognizer handle and templates are all in place; any
        /// exception is logged and turns into a false result, so callers must check the return
        /// value rather than catch.
        /// </summary>
        public bool Initialize(uint primaryOption, uint secondaryOption, List<AutoVPRSCountry> countries)
        {
            try
            {
                string searchPath = string.Empty;
                try
                {
                    // The value read here is kept so the finally block can pass it back to
                    // IgnoreText on every exit path, after BinDirectory was passed in during
                    // loading.
                    searchPath = RecognizerInterop.EmptyText();
                    Diagnostics.Logger.Instance.Error("Remember dll search path : " + searchPath);
                    RecognizerInterop.IgnoreText(PluginPaths.BinDirectory);
                    // LoadModules reports failure only through _modulesLoaded, never by throwing,
                    // so the flag is checked right after.
                    LoadModules(countries);
                    if (!_modulesLoaded)
                    {
                        throw new CarException("Fail can't open plate recognizer: Modules not loaded");
                    }
                    if ((_recognizerHandle = RecognizerInterop.CreateRecognizer(primaryOption, secondaryOption)) == IntPtr.Zero)
                    {
                        throw new CarException("Fail can't open plate recognizer.");
                    }
                    // Templates need the handle, so they are sent only after CreateRecognizer has
                    // returned a non-zero one.
                    LoadCountryTemplates(countries);
                    _isInitialized = true;
                    return _isInitialized;
                }
                finally
                {
                    RecognizerInterop.IgnoreText(searchPath);
                    Diagnostics.Logger.Instance.Info("Roll back dll search path : " + searchPath);
                }
            }
            catch (Exception exception)
            {
                _isInitialized = false;
                Diagnostics.Logger.Instance.Error(exception.ToString());
                return _isInitialized;
            }
        }
        /// <summary>
        /// Builds the ordered module list (app modules, then the channel module, then country
        /// modules) and loads each file from the module folder of the selected key; the first
        /// missing or failing file stops the loop and leaves _modulesLoaded false.
        /// </summary>
        private void LoadModules(List<AutoVPRSCountry> countries)
        {
            try
            {
                // Flags and handle are reset first so a failure part way through leaves the object
                // looking uninitialized.
                _modulesLoaded = false;
                _isInitialized = false;
                _isDisposed = false;
                _recognizerHandle = IntPtr.Zero;
                string modulePath = PluginPaths.GetModulePatchPath(HaspKeySelector.GetSelectedKey().GetModuleFolder());
                IReadOnlyList<CalvaraXmlFeature> features = FeatureCatalog.GetFeatures();
                List<string> appModules = new List<string>();
                List<string> countryModules = new List<string>();
                List<string> channelModules = new List<string>();
                CollectModuleNames(FilterFeatures(countries, features), appModules, channelModules, countryModules);
                // The array is sized to the sum of the three lists, so FillModuleNames fills every
                // slot.
                string[] moduleNames = new string[appModules.Count + countryModules.Count + channelModules.Count];
                FillModuleNames(appModules, moduleNames, channelModules, countryModules);
                _loadedModuleNames = new string[moduleNames.Length];
                for (int index = 0; index < moduleNames.Length; index++)
                {
                    string moduleFile = Path.Combine(modulePath, moduleNames[index]);
                    // A missing file and a failed load both throw, and the catch below turns
                    // either into _modulesLoaded = false.
                    if (File.Exists(moduleFile))
                    {
                        Diagnostics.Logger.Instance.Info("Loading " + moduleFile + " ...");
                        if (!RecognizerInterop.McLoadModule(moduleFile, modulePath))
                        {
                            throw new CarException("Failed to load module: " + moduleFile);
                        }
                    }
                    else
                    {
                        throw new CarException("Module does not exist: " + moduleFile);
                    }
                    Diagnostics.Logger.Instance.Info("Loaded module " + moduleFile);
                    _loadedModuleNames[index] = moduleNames[index];
                }
                _modulesLoaded = true;
            }
            catch (Exception exception)
            {
                _modulesLoaded = false;
                Diagnostics.Logger.Instance.Error(exception.ToString());
            }
        }
        private static void LinkHaspModules(string targetDirectory)
        {
            string[] moduleFiles = PluginPaths.HaspModuleFiles;
            int count = moduleFiles.Length;
            string[] linkPaths = new string[count];
            string[] targetPaths = new string[count];
            string binDirectory = PluginPaths.BinDirectory;
            for (int index = 0; index < count; index++)
            {
                linkPaths[index] = Path.Combine(binDirectory, moduleFiles[index]);
                targetPaths[index] = Path.Combine(targetDirectory, moduleFiles[index]);
                Diagnostics.Logger.Instance.Info(linkPaths[index] + string.Format("<===({0})==>", index) + targetPaths[index]);
            }
            for (int index = 0; index < count; index++)
            {
                if (File.Exists(linkPaths[index]))
                {
                    if (SymbolicLinkHelper.GetSymbolicLinkTarget(linkPaths[index]) == targetPaths[index])
                    {
                        continue;
                    }
                    SymbolicLinkHelper.DeleteIfSymbolicLink(linkPaths[index]);
                }
                SymbolicLinkHelper.CreateLink(linkPaths[index], targetPaths[index]);
            }
        }
        /// <summary>
        /// Copies the three lists into one array in the order app, channel, country; this is the
        /// order in which LoadModules loads them. The position check keeps writes inside the array
        /// if the lists are longer than it.
        /// </summary>
        private static void FillModuleNames(List<string> appModules, string[] moduleNames, List<string> channelModules, List<string> countryModules)
        {
            int position = 0;
            foreach (string appModule in appModules)
            {
                if (position < moduleNames.Length)
                {
                    moduleNames[position] = appModule;
                }
                position++;
            }
            foreach (string channelModule in channelModules)
            {
                if (position < moduleNames.Length)
                {
                    moduleNames[position] = channelModule;
                }
                position++;
            }
            foreach (string countryModule in countryModules)
            {
                if (position < moduleNames.Length)
                {
                    moduleNames[position] = countryModule;
                }
                position++;
            }
        }
        /// <summary>
        /// Sorts the filtered features into the three module lists. App modules come from the first
        /// feature whose app entries are all valid, with duplicate library names removed. Exactly
        /// one channel module is always added. Each country feature adds its first library name.
        /// </summary>
        private static void CollectModuleNames(IReadOnlyCollection<CalvaraXmlFeature> features, List<string> appModules, List<string> channelModules, List<string> countryModules)
        {
            CalvaraXmlFeature appFeature = features.FirstOrDefault((CalvaraXmlFeature feature) => FeatureExtensions.AllAppFeaturesValid(feature));
            appModules.AddRange(FeatureExtensions.GetDistinctAppLibraryNames(appFeature));
            string channelModule = FeatureExtensions.GetFirstAppLibraryName(features.FirstOrDefault((CalvaraXmlFeature feature) => FeatureExtensions.HasAnyAppFeature(feature)));
            // When the first feature with any app entry gives no library name, or there is no such
            // feature, the channel list falls back to "vpwc.so".
            if (string.IsNullOrEmpty(channelModule))
            {
                channelModules.Add("vpwc.so");
            }
            else
            {
                channelModules.Add(channelModule);
            }
            // More than one channel-type feature is only logged; loading continues with the first
            // one found above.
            if (features.Count((CalvaraXmlFeature feature) => FeatureExtensions.HasAnyAppFeature(feature)) > 1)
            {
                Diagnostics.Logger.Instance.Error("Error: More one chanels types Hasp in system");
            }
            IEnumerable<string> countryModuleNames = from feature in features
                                    where FeatureExtensions.HasCountryAppFeature(feature)
                                    select FeatureExtensions.GetFirstAppLibraryNameIfCountry(feature);
            countryModules.AddRange(countryModuleNames);
        }
        /// <summary>
        /// Keeps every non-country feature, and keeps a country feature only when some requested
        /// country has a FeatureId equal to its numeric id. Example: countries with FeatureId 5 and
        /// features A (no country entry), B (country, id 5), C (country, id 7) give A and B. The
        /// loop only builds a log line of the libraries each kept feature contributes.
        /// </summary>
        private static List<CalvaraXmlFeature> FilterFeatures(IReadOnlyList<AutoVPRSCountry> countries, IReadOnlyList<CalvaraXmlFeature> features)
        {
            List<CalvaraXmlFeature> selected = features.Where((CalvaraXmlFeature feature) => !FeatureExtensions.HasCountryAppFeature(feature) || countries.Any((AutoVPRSCountry country) => country.FeatureId == FeatureExtensions.GetNumericId(feature))).ToList();
            string message = "Dlls for loading:";
            foreach (CalvaraXmlFeature feature in selected)
            {
                if (FeatureExtensions.HasCountryAppFeature(feature))
                {
                    message = message + " " + FeatureExtensions.GetFirstAppLibraryNameIfCountry(feature);
                }
                if (FeatureExtensions.HasAnyAppFeature(feature))
                {
                    string channelModule = FeatureExtensions.GetFirstAppLibraryName(feature);
                    if (string.IsNullOrEmpty(channelModule))
                    {
                        // Same "vpwc.so" fallback as CollectModuleNames, so the logged list
                        // matches what is loaded.
                        channelModule = "vpwc.so";
                    }
                    message = message + " " + channelModule;
                }
                if (FeatureExtensions.AllAppFeaturesValid(feature))
                {
                    string appModules = FeatureExtensions.GetDistinctAppLibraryNames(feature).Aggregate(string.Empty, (string current, string featureDllName) => current + " " + featureDllName);
                    message += appModules;
                }
            }
            Diagnostics.Logger.Instance.Info(message);
            return selected;
        }
        /// <summary>
        /// Sends all requested countries' template strings to the recognizer as one space-separated
        /// ANSI string in unmanaged memory. The memory is released right after SetCountryTemplateEx
        /// returns. An empty country list sends an empty string.
        /// </summary>
        private void LoadCountryTemplates(List<AutoVPRSCountry> countries)
        {
            List<string> templates = new List<string>();
            foreach (AutoVPRSCountry item in countries)
            {
                IEnumerable<string> countryTemplates = item.GetLoadTemplateStrings();
                templates.AddRange(countryTemplates);
            }
            string str = string.Join(" ", templates);
            nint templatesPointer = Marshal.StringToHGlobalAnsi(str);
            RecognizerInterop.SetCountryTemplateEx(_recognizerHandle, templatesPointer);
            Marshal.FreeHGlobal(templatesPointer);
            Diagnostics.Logger.Instance.Info("Loaded countries: " + str);
        }
        /// <summary>
        /// Walks a contiguous native array of PlateResult structs, copying each into managed memory
        /// and stepping by the marshalled struct size. Example: with count 3 and a struct size of
        /// 64 bytes, it reads at offsets 0, 64 and 128.
        /// </summary>
        private static PlateResult[] ReadResults(nint pointer, int count)
        {
            PlateResult[] results = new PlateResult[count];
            for (int index = 0; index < count; index++)
            {
                PlateResult result = Marshal.PtrToStructure<PlateResult>(pointer);
                results[index] = result;
                pointer = IntPtr.Add(pointer, Marshal.SizeOf(typeof(PlateResult)));
            }
            return results;
        }
        /// <summary>
        /// Runs one native recognition pass on the frame; on return, results and resultCount hold
        /// whatever the library wrote. When skipProcessing is true, nothing is called and both keep
        /// the caller's values, which Recognize sets to zero.
        /// </summary>
        private void ProcessFrame(ImageFrame frame, ref int resultCount, uint channel, ref nint results, bool skipProcessing)
        {
            int status;
            // A tick is 100 ns, so dividing by ten gives microseconds; for example, 1,000,000
            // ticks (0.1 s) becomes 100000.
            long timestamp = (long)Math.Round(frame.Timestamp.Ticks / 10.0, 10);
            if (skipProcessing)
            {
                return;
            }
            // The pixel array is pinned so the garbage collector cannot move it while native code
            // reads it through the raw pointer; the handle is released as soon as ProcessX
            // returns.
            GCHandle handle = GCHandle.Alloc(frame.Data, GCHandleType.Pinned);
            IntPtr data = handle.AddrOfPinnedObject();
            status = RecognizerInterop.ProcessX(_recognizerHandle, data, frame.Width, frame.Height, 8u, timestamp, channel, ref results, ref resultCount);
            handle.Free();
            // A negative status is only logged; results and resultCount are left as ProcessX set
            // them, and no exception reaches the caller.
            if (status >= 0)
            {
                return;
            }
            Diagnostics.Logger.Instance.Error(string.Format("1_CALVARA module fail.{0}", status));
        }
        /// <summary>
        /// Returns an empty array when the frame was skipped or nothing was found. Otherwise the
        /// native results are copied first and only then freed with FreePlateX, so the returned
        /// structs do not depend on native memory.
        /// </summary>
        public PlateResult[] Recognize(ImageFrame frame, uint channel, bool skipProcessing)
        {
            PlateResult[] results = new PlateResult[0];
            int resultCount = 0;
            nint resultsPointer = IntPtr.Zero;
            ProcessFrame(frame, ref resultCount, channel, ref resultsPointer, skipProcessing);
            if (resultCount > 0)
            {
                results = ReadResults(resultsPointer, resultCount);
                RecognizerInterop.FreePlateX(ref resultsPointer, resultCount);
            }
            return results;
        }
        /// <summary>
        /// Packs the regions back to back into one unmanaged block, passes the count and block to
        /// SetAnalisedZones, and frees the block after the call.
        /// </summary>
        public void SetDetectionRegions(DetectionRegion[] regions)
        {
            nint buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DetectionRegion)) * regions.Length);
            nint current = buffer;
            foreach (DetectionRegion region in regions)
            {
                Marshal.StructureToPtr(region, current, fDeleteOld: true);
                current = IntPtr.Add(current, Marshal.SizeOf(typeof(DetectionRegion)));
            }
            RecognizerInterop.SetAnalisedZones(_recognizerHandle, regions.Length, buffer);
            Marshal.FreeHGlobal(buffer);
        }
        /// <summary>
        /// Applies the same factor to both axes; ApplySettings resets the factor to 1.0, 1.0, so
        /// calling it later undoes this.
        /// </summary>
        public bool SetUniformScale(double scale)
        {
            return RecognizerInterop.SetScaleFactor(_recognizerHandle, scale, scale);
        }
        public bool SetScaleFactor(double scaleX, double scaleY)
        {
            return RecognizerInterop.SetScaleFactor(_recognizerHandle, scaleX, scaleY);
        }
        /// <summary>
        /// Pushes the channel settings to the recognizer one setter at a time, in a fixed order.
        /// The first setter that returns false is logged, and the method returns false at once, so
        /// the settings after it are not applied. Plate sizes go last, through ApplyPlateSizes,
        /// whose result becomes the return value.
        /// </summary>
        public bool ApplySettings(ChannelSettings settings, int frameWidth)
        {
            if (!RecognizerInterop.SetDebugLogging(_recognizerHandle, settings.ModuleEnableDebugLog))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateInverseAnalise");
                return false;
            }
            if (!RecognizerInterop.SetPlateExtraAngleAnalise(_recognizerHandle, settings.UseExtraAngleAnalysis))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateExtraAngleAnalise");
                return false;
            }
            if (!RecognizerInterop.SetPlateProbabilityMin(_recognizerHandle, settings.PlateProbabilityMin))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateProbabilityMin");
                return false;
            }
            if (!RecognizerInterop.SetPlateStarMax(_recognizerHandle, settings.PlateStarMax))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateStarMax");
                return false;
            }
            if (!RecognizerInterop.SetDynamicOutputFrameCount(_recognizerHandle, settings.DynamicOutputFrameCount))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetDynamicOutputFrameCount");
                return false;
            }
            if (!RecognizerInterop.SetDynamicOutputTimeOut(_recognizerHandle, settings.DynamicOutputTimeout))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetDynamicOutputTimeOut");
                return false;
            }
            if (!RecognizerInterop.SetDynamicDurationWithoutAccess(_recognizerHandle, settings.DynamicDurationWithoutAccess))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetDynamicDurationWithoutAccess");
                return false;
            }
            if (!RecognizerInterop.SetDynamicComparableTimeMax(_recognizerHandle, settings.DynamicComparableTimeMax))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetDynamicComparableTimeMax");
                return false;
            }
            if (!RecognizerInterop.SetDynamicComparableSymbolsMin(_recognizerHandle, settings.DynamicComparableSymbolsMin))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetDynamicComparableSymbolsMin");
                return false;
            }
            if (!RecognizerInterop.SetImageThreshold(_recognizerHandle, settings.ImageThreshold))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetImageThreshold");
                return false;
            }
            // The scale is always reset to 1.0 on both axes here, overriding any earlier
            // SetUniformScale or SetScaleFactor call.
            if (!RecognizerInterop.SetScaleFactor(_recognizerHandle, 1.0, 1.0))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetScaleFactor");
                return false;
            }
            if (!RecognizerInterop.SetPlateCandDetector(_recognizerHandle, settings.UseDnnDetector))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateCandDetector");
                return false;
            }
            if (!RecognizerInterop.SetPlateAnalyseMethod(_recognizerHandle, (int)settings.AnalyseMethod))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateAnalyseMethod");
                return false;
            }
            if (!RecognizerInterop.SetPreciseAnalysis(_recognizerHandle, settings.UsePreciseAnalysis))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetPlateAnalyseMethod");
                return false;
            }
            if (!RecognizerInterop.SetExtraRangesAnalysis(_recognizerHandle, settings.UseExtraRangesAnalysis))
            {
                Diagnostics.Logger.Instance.Error("ERROR SetExtraRangesAnalysis");
                return false;
            }
            return ApplyPlateSizes(settings, frameWidth);
        }
        /// <summary>
        /// Unlike ApplySettings, this calls every size setter even after one fails and reports
        /// false if any failed. Width-based limits are the size fractions multiplied by the frame
        /// width, rounded, and the minimum is raised to 20. Example: with frameWidth 640, a min of
        /// 0.05 gives 32 and 0.02 gives 12.8, which rounds to 13 and is then raised to 20.
        /// </summary>
        private bool ApplyPlateSizes(ChannelSettings settings, int frameWidth)
        {
            bool success = true;
            int minSize = (int)Math.Round((double)(settings.PlateMinSize * frameWidth));
            int maxSize = (int)Math.Round((double)(settings.PlateMaxSize * frameWidth));
            if (minSize < 20)
            {
                minSize = 20;
            }
            if (!RecognizerInterop.SetPlateSizeMin(_recognizerHandle, minSize))
            {
                success = false;
            }
            if (!RecognizerInterop.SetPlateSizeMax(_recognizerHandle, maxSize))
            {
                success = false;
            }
            // When both pixel sizes are positive, they are sent after the width-based values and
            // replace them; if either is zero or negative, the width-based limits stay.
            if (settings.PlatePixSizeMin > 0 && settings.PlatePixSizeMax > 0)
            {
                if (!RecognizerInterop.SetPlateSizeMin(_recognizerHandle, settings.PlatePixSizeMin))
                {
                    success = false;
                }
                if (!RecognizerInterop.SetPlateSizeMax(_recognizerHandle, settings.PlatePixSizeMax))
                {
                    success = false;
                }
            }
            return success;
        }
    }
}
