using System;
using System.IO;
using System.Runtime.InteropServices;
using AutoVPRSPlugin;
using AutoVPRSPlugin.Core.Settings;
using Gardalor.Analysis;
using Gardalor.Config;
using PlateRecognition;
using PlateRecognition.Commands;
using PlateRecognition.Events;
using PlateRecognition.Settings.Calvara.Settings;
using Logging;
using AppHost;
using Gardalor.RealTimeFrameProviding;
using ModuleApi;
using Transport;
using PlateRecognition.Server.Calvara.Features.FeatureXml;


namespace AutoVprPlugin.Countries
{
    /// <summary>
    /// This class processes frames that are incoming to the 3rd party analysis module (assigned via settings)
    /// Based on analysis of frames, data settings, it processes the data before saving it to the database.
    /// </summary>
    [GuidAttribute("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [InterfaceName("AutoVPRSPlugin.CalvaraFullPluginName")]
    internal class AutoPlateModule : AnalysisModuleBase
    {
        private readonly object recognitionLock;

        private readonly PlateRecognizer recognizer;

        private double minPlateWidth = 200;

        private DateTime lastFrameTime;

        private PlateEventProcessor eventProcessor;

        private uint frameCounter;

        private bool recognitionOpened;

        /// <summary>
        /// This is volatile because Dispose can run on a different thread from frame processing,
        /// which reads it when passing it to Recognize.
        /// </summary>
        private volatile bool disposed;

        private bool licenseValid;

        private readonly string sdkPath;

        public AutoPlateModule()
        {
            recognitionLock = new object();
            recognizer = new PlateRecognizer();
            minPlateWidth = 200;
            lastFrameTime = DateTime.MinValue;
            frameCounter = 0;
            Guid sdkGuid = Guid.Parse("B102C212-4E53-3BA0-83A3-E761274BCBA9");
            // This may be null or empty when the SDK plugin is not installed. Start checks for
            // that only outside the Gardalor plugin-API role.
            sdkPath = PluginLocator.GetPluginPath(sdkGuid);
        }

        protected override void ImportSettings(ImportSettingsCommand command)
        {
            ChannelSettingsLoader.SaveServerSettingsFile(command.FileContent);
        }

        /// <summary>
        /// Initialization of the parameters of the analysis module
        /// </summary>
        /// <param name="channelGuid">Channel ID (GUID) for auto numbers</param>
        /// <param name="initParams">Parameters for initializing the analysis module</param>
        /// <param name="progressCounter">Counter of the degree to which an operation is performed</param>
        public override void Start(Guid channelGuid, ModuleInitParams initParams, ProgressCounter progressCounter)
        {
            base.Start(channelGuid, initParams, progressCounter);

            try
            {
                // The flags are reset so that a restarted module reopens recognition on its first
                // frame.
                disposed = false;
                recognitionOpened = false;
                // check if the local module is working not from Gardalor VideoOffice
                // in the latter case, the license check is not needed, as has already been done in Gardalor VideoOffice
                if (GetServerRole() != ServerRole.ServerWithGardalorPluginApi)
                {
                    if (string.IsNullOrEmpty(sdkPath))
                        throw new DirectoryNotFoundException("Search path: " +
                                                              PluginLocator.GetSearchPath());

                    // Read and apply the channel settings
                    ChannelSettingsLoader.SetChannelSettings(CurrentSettings);

                    // An empty feature list means no usable HASP feature, so processing stops
                    // before an event processor is created.
                    if (CurrentSettings.AvailableFeatures.Count <= 0)
                    {
                        PluginContext.Logger.Warning(
                            "No valid HASP features found. Perhaps all features expired.");

                        StopProcessing();
                        return;
                    }

                    licenseValid = true;
                }

                eventProcessor = new PlateEventProcessor(CurrentSettings, recognizer);
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Fatal(ex, "Error init auto plate module");
                // Errors are logged and then rethrown wrapped, so the host sees that start failed.
                throw new CarException("Error init auto plate module", ex);
            }
        }

        /// <summary>
        /// Method for processing task frames
        /// </summary>
        /// <param name="stream">Video stream</param>
        /// <param name="frame">Video frame</param>
        /// <param name="context">Context</param>
        public override void ProcessFrame(VideoStream stream, VideoFrame frame, FrameContext context)
        {
            try
            {
                if (licenseValid == false)
                {
                    // Every frame is rejected while the license is invalid, and each rejection
                    // raises a license error event.
                    EventCallback.Invoke(new LicenseErrorEvent(), false);
                    return;
                }
                // The first frame is used only once it has data. Empty frames before that are
                // dropped.
                if (lastFrameTime == DateTime.MinValue)
                {
                    if ((frame?.Data) == null) return;
                    lastFrameTime = DateTime.UtcNow;
                    RecognizeFrame(stream, frame);
                }
                else
                {
                    if ((frame?.Data) == null)
                    {
                        // After the first frame, empty frames are still passed on for up to 2
                        // seconds after the last frame with data. Beyond that they are dropped.
                        if ((DateTime.UtcNow - lastFrameTime).TotalSeconds > 2.0)
                            return;
                    }
                    else
                    {
                        lastFrameTime = DateTime.UtcNow;
                    }
                    RecognizeFrame(stream, frame);
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "Error trying to process a frame");
            }
        }

        /// <summary>
        /// Freeing resources occupied during initialization
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Repeated calls skip freeing the recognizer, but base.Dispose still runs each
                // time.
                if (disposed)
                    return;
                recognizer?.Dispose();

                disposed = true;
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "Error trying to free the resources of the auto module");
            }
            base.Dispose();
        }

        public override VAPixelFormat GetPixelFormat()
        {
            return VAPixelFormat.VA_PIXEL_FORMAT_RGB24;
        }

        public override TimeSpan GetFrameInterval()
        {
            // 80 ms asks the host for about 12.5 frames per second.
            return TimeSpan.FromMilliseconds(80);
        }
        public override ParameterSet ProcessRequest(Guid channelGuid, RequestContext context, ParameterSet value)
        {
            return value;
        }

        /// <inheritdoc />
        protected override Guid GetPluginGuid()
        {
            return GetType().GUID;
        }

        /// <summary>
        /// Automatic number recognition function
        /// </summary>
        /// <param name="stream">Video stream the frame belongs to</param>
        /// <param name="frame">Frame to be recognized</param>
        private void RecognizeFrame(VideoStream stream, VideoFrame frame)
        {
            if (CurrentSettings == null)
                return;
            try
            {
                ImageFrame frFrame = new ImageFrame(stream.GetChannelId(), stream.GetWidth(), stream.GetHeight(), stream.GetStride(),
                    stream.GetTimestamp(), frame);

                PlateResult[] array = RecognizePlates(frFrame, CurrentSettings);
                if (array == null || array.Length == 0)
                    return;
                // Plates wider than PlateMaxSize times the frame width are discarded. For example,
                // with a width of 1920 and 0.5, anything over 960 px is dropped.
                double num2 = stream.GetWidth() * CurrentSettings.PlateMaxSize;
                foreach (PlateResult plate in array)
                {
                    long num3 = plate.Right - plate.Left;
                    if (num3 <= num2)
                    {
                        // Cache the minimum plate size, used for auto scaling
                        if (CurrentSettings.ModuleEnableAutoScale &&
                            num3 < minPlateWidth)
                        {
                            // minPlateWidth only ever shrinks from its starting 200, so the
                            // auto-scale factor never grows back.
                            minPlateWidth = num3;
                        }
                        eventProcessor.ProcessDetection(plate, ref OutputQueue, frFrame);
                    }
                }
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Error(ex, "Process one frame");
            }
        }

        /// <summary>
        /// Receive settings from the plugin.
        /// </summary>
        private object BuildSettingsOutput()
        {
            // Check health
            bool initDone = false;
            try {
                // A key selection that succeeds only marks init as done. Any exception is
                // swallowed so the settings can still be returned.
                HaspKeySelector.GetSelectedKey();
                initDone = true;
            }
            catch { }

            // Check that the templates config, the templates map and the plugin features can be loaded
            bool predeterminedOk = PluginTemplatesReader.LoadConfig() != null &&
                                    TemplateMapRegistry.GetTemplatesMap() != null &&
                                    PluginFeaturesLoader.GetPluginFeatures() != null;

            try
            {
                AutoVPRSPlugin.ChannelSettings channelSettings = ChannelSettingsLoader.SetChannelSettings(null);
                // This overwrites the key check result: init is reported done only when channel
                // settings have at least one feature.
                initDone = channelSettings.AvailableFeatures.Count > 0;
                if (!initDone)
                {
                    return new SettingsTranslationOutput(new SettingsWithAllowedCountries(), false, predeterminedOk);
                }

                bool implyGeneralSettings;
                GeneralSettings generalSettings = ChannelSettingsLoader.LoadGeneralSettings(out implyGeneralSettings);

                return new SettingsTranslationOutput(new SettingsWithAllowedCountries
                {
                    ChannelSettings = channelSettings,
                    GeneralSettings = generalSettings,
                    AllAllowedCountries = CountryCatalog.LoadCountries(sdkPath),
                    SettingsFileLines = ChannelSettingsLoader.ReadServerSettingsLines()
                }, true, predeterminedOk & implyGeneralSettings);
            }
            catch (Exception ex)
            {
                PluginContext.Logger.Fatal(ex, "Autonomer Complete.Error processing a request to receive settings on the server.");
                // Even after a failure a settings object is returned, carrying whatever init and
                // file status were known.
                return new SettingsTranslationOutput(new SettingsWithAllowedCountries(), initDone, predeterminedOk);
            }
        }
        /// <summary>
        /// Settings Request
        /// </summary>
        /// <returns>Returns auto number recognition settings</returns>
        public override object GetSettings()
        {
            // Get tasks settings
            return BuildSettingsOutput() as SettingsTranslationOutput;
        }
        public override void LoadSettings(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            {
                // The channel settings are applied globally first and then become the current
                // settings for this module.
                ChannelSettings chSettings = SettingsSerializer.Deserialize<ChannelSettings>(stream);
                ChannelSettingsLoader.SetChannelSettings(chSettings);
                CurrentSettings = chSettings;
            }
        }

        /// <summary>
        /// Configuration serialization for transportation
        /// </summary>
        public override byte[] SaveSettings()
        {
            using (var stream = new MemoryStream())
            {
                // With no current settings, they are loaded from the server files without
                // overrides.
                SettingsSerializer.Serialize(stream, CurrentSettings ?? ChannelSettingsLoader.SetChannelSettings(null));
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Execute plate recognition
        /// </summary>
        private PlateResult[] RecognizePlates(ImageFrame frame, ChannelSettings channelSettings)
        {
            if (recognitionOpened == false)
            {
                try
                {
                    // The SDK version is checked only on the first open. A mismatch stops
                    // processing and rethrows the exception to the caller.
                    EnsureSdkVersion();
                    // A false result leaves recognition closed, so the next frame tries to open it
                    // again.
                    if (eventProcessor.EnsureRecognitionOpen(ref recognitionOpened, AnalysisModuleBase.SyncRoot, frame) == false)
                        return new PlateResult[0];
                } catch (Exception)
                {
                    StopProcessing();
                    throw;
                }
            }
            else
            {
                eventProcessor.ApplyFrameSize(frame);
            }

            if (channelSettings.ModuleEnableAutoScale && recognizer.IsOpen())
            {
                // The scale is the smallest plate width seen divided by 150. A 90 px minimum gives
                // a uniform scale of 0.6.
                recognizer.SetUniformScale(minPlateWidth / 150);
            }
            // A manual scale factor is applied only when both dimensions are positive. It is
            // applied after auto-scale.
            if (channelSettings.PlateScaleFactorHeight > 0.0 && channelSettings.PlateScaleFactorWidth > 0.0 &&
                recognizer.IsOpen())
            {
                recognizer.SetScaleFactor(channelSettings.PlateScaleFactorWidth, channelSettings.PlateScaleFactorHeight);
            }
            // The frame counter is post-incremented and wraps at uint.MaxValue.
            return eventProcessor.RecognizeFrame(frame, disposed, frameCounter++, recognitionLock);
        }
        private static void EnsureSdkVersion()
        {
            if (PluginPaths.IsRequiredSdkVersionInstalled())
                return;
            throw new CarException("Fail required sdk version (2.14.0), installed (" + PluginPaths.ReadInstalledSdkVersion() + ")");
        }

        public override ParameterSet LoadFeature(string filePath, ParameterSet distortVpWrapper, CameraContext context)
        {
            CalvaraDistortionCorrector pluginDistortion = new CalvaraDistortionCorrector(context);
            return pluginDistortion.Load(filePath, distortVpWrapper);
        }

        public override string GetFeatureKey(ParameterSet vpCameraDistortionParameters, CameraContext context)
        {
            CalvaraDistortionCorrector pluginDistortion = new CalvaraDistortionCorrector(context);
            return pluginDistortion.GetKey(vpCameraDistortionParameters);
        }
    }
}
