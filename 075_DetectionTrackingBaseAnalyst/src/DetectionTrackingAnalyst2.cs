/*
 * Runs neural detection on video frames, enriches the detections with per-object data, and
 * optionally tracks them across frames. Initialize ORs the options of every dependent analyst into
 * one flag set, and that set decides which networks, extractors and trackers are created;
 * components that are not selected stay null. Analyze then throttles detection in time and splits
 * the boxes by label into persons, vehicles and others. Persons and vehicles are enriched by
 * ComputeDataForFacesAndPersons and ComputeDataForVehicles, and everything is fed to the trackers.
 * The sticky statusCodes field gates all work: once an error flag is set, Analyze returns null for
 * every later frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Gardalor.Analysis.VideoAnalysts;
using Analysis.Bricks;
using Gardalor.Services;
using Gardalor.Analysis;
using Gardalor;
using Gardalor.Config;
using CommonTools.DetectionAndTracking;
using System.Drawing;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using ModelInvokers;

[Macroscop("DetectionAndTrackingBaseAnalyst")]
[Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3")]
internal sealed class DetectionTrackingAnalyst2 : AnalystBase, IDetectionTrackingModule
{
    /// <summary>
    /// Created only when the Vehicles flag is set. It takes priority over personTracker, so at most
    /// one of the two detectors exists.
    /// </summary>
    private DetectionNetwork detectionNetwork;
    private PersonTracker personTracker;
    private ColorClassifier colorClassifier;
    private AppearanceFeatureExtractor appearanceFeatureExtractor;
    private EmbeddingExtractor embeddingExtractor;
    private ObjectAligner objectAligner;
    private OcclusionFilter occlusionFilter;
    private ObjectColorExtractor objectColorExtractor;
    private ImageProcessor imageProcessor;
    /// <summary>
    /// Accumulated status flags. Bits are only ever ORed in, never cleared, so an error set during
    /// initialization or by the Status getter persists for the analyst's lifetime.
    /// </summary>
    private AnalystStatusCodes statusCodes;
    /// <summary>
    /// Combined option flags chosen in Initialize. It stays at its default when Initialize returns
    /// early, and then DetectNeuralBoxes finds no detection flags and yields nothing.
    /// </summary>
    private DetectionAndTrackingOptions options;
    /// <summary>
    /// Tracks the regular detections; it exists only when Tracking is set together with Vehicles or
    /// FacesAndPersons.
    /// </summary>
    private TrackerNetwork objectTracker;
    private bool isTrackingEnabled;
    private bool isPeopleFlowTrackingEnabled;
    /// <summary>
    /// Tracks zone bounding boxes rather than detections; see TrackPeopleFlow.
    /// </summary>
    private TrackerNetwork peopleFlowTracker;
    private bool isObjectColorsEnabled;
    private bool isVehicleAttributesEnabled;
    private bool isEmbeddingsEnabled;
    private bool isAppearanceFeaturesEnabled;
    private bool isAlignmentEnabled;
    /// <summary>
    /// Timestamp of the last frame that actually ran detection, used by DetectNeuralBoxes for
    /// throttling. It starts at the default DateTime, so the first frame is always far enough from
    /// it to run detection.
    /// </summary>
    private DateTime lastDetectionTime;

    public DetectionAndTrackingOptions Options { get { return options; } }

    private AnalystStatusCodes Status
    {
        get
        {
            // Child component flags are merged here; a null component contributes nothing, and the
            // first assignment starts the merge because codes begins at zero.
            StatusCodes codes = 0;
            if (detectionNetwork != null) codes = detectionNetwork.GetStatus();
            if (embeddingExtractor != null) codes |= embeddingExtractor.GetStatus();
            if (appearanceFeatureExtractor != null) codes |= appearanceFeatureExtractor.GetStatus();
            if (colorClassifier != null) codes |= colorClassifier.GetStatus();
            if (objectAligner != null) codes |= objectAligner.GetStatus();
            if (occlusionFilter != null) codes |= occlusionFilter.GetStatus();

            // This getter has a side effect: when any component reports this flag, AnalysisError
            // is ORed into the persistent field. Every read of Status can therefore permanently
            // disable Analyze.
            if (codes.HasFlag(StatusCodes.RobustBlobDetectionFailed/*В процессе работы аналитика были обнаружены ошибки.*/))
            {
                statusCodes |= AnalystStatusCodes.AnalysisError;
            }

            return statusCodes;
        }
    }

    public override void Initialize(Guid eventId, AnalystStartupArgs eventArgs, PluginEnvironment pluginEnvironment)
    {
        try
        {
            // On an integrative adapter nothing is created and options stays unset, so Analyze
            // produces empty results rather than null.
            if (pluginEnvironment.ServerSettings.Role == ServerRole.IntegrativeAdapter)
                return;

            List<object> dependentAnalystsSettings = pluginEnvironment.AnalystSettings.DependentAnalystsSettings as List<object>;

            if (dependentAnalystsSettings == null)
                throw new ArgumentException("Dependent analysts settings not set", nameof(pluginEnvironment));

            // Cast is lazy, so an element of the wrong type only throws while
            // GetSelectedDetectionAndTrackingMode enumerates it; the catch below turns that into
            // AnalysisError.
            IEnumerable<DependentAnalystSettings> parsedSettings = dependentAnalystsSettings.Cast<DependentAnalystSettings>();

            if (parsedSettings == null)
                throw new ArgumentException("Failed to parse dependent analysts settings", nameof(pluginEnvironment));

            DetectionAndTrackingOptions selectedDetectionAndTrackingMode = GetSelectedDetectionAndTrackingMode(parsedSettings);

            // No dependent analyst asked for anything, so no networks are loaded and
            // imageProcessor stays null.
            if (selectedDetectionAndTrackingMode == DetectionAndTrackingOptions.None)
            {
                return;
            }

            imageProcessor = eventArgs.GetImageProcessor();

            options = selectedDetectionAndTrackingMode;

            // This call must come after options is assigned, because InitializeNeuralNetworks
            // reads the field rather than its parameter for the Vehicles/FacesAndPersons check. It
            // rethrows on failure, so the lines after it are skipped.
            InitializeNeuralNetworks(selectedDetectionAndTrackingMode, imageProcessor);

            var extendedObjectsMinimumSize = pluginEnvironment.ServerSettings.ObjectMinimumSizes;

            // The smallest relative width and smallest height are taken independently across all
            // configured sizes, and the trackers get these two minimums. Min throws on an empty
            // sequence, which ends up as AnalysisError.
            float mininumObjectWidthRelativeToFrame = extendedObjectsMinimumSize.Select(z => z.GetRelativeWidth()).Min();
            float mininumObjectHeightRelativeToFrame = extendedObjectsMinimumSize.Select(z => z.GetRelativeHeight()).Min();

            isTrackingEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.Tracking);

            if (isTrackingEnabled && (options.HasFlag(DetectionAndTrackingOptions.Vehicles) || options.HasFlag(DetectionAndTrackingOptions.FacesAndPersons)))
            {
                // The object tracker is built with the first argument true, while the people-flow
                // tracker below uses false; both share the same minimum-size limits.
                objectTracker = new LabelMismatchCostMatcher(true, imageProcessor, mininumObjectWidthRelativeToFrame, mininumObjectHeightRelativeToFrame);
            }

            isPeopleFlowTrackingEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.PeopleFlowTracking);

            if (isPeopleFlowTrackingEnabled && options.HasFlag(DetectionAndTrackingOptions.PeopleFlow))
            {
                peopleFlowTracker = new LabelMismatchCostMatcher(false, imageProcessor, mininumObjectWidthRelativeToFrame, mininumObjectHeightRelativeToFrame);
            }
        }
        catch (Exception ex)
        {
            LoggingSetup.Logger?.Error(ex, "DetectionTrackingBaseAnalyst: Failed to initialize analyst.");
            statusCodes |= AnalystStatusCodes.AnalysisError;
        }
    }

    public override AnalysisResultBase Analyze(VideoFrame frame, AnalysisContext context, double frameSeqNum)
    {
        // Status is recomputed on each of these three reads. Any of the three error flags means
        // the analyst produces no result at all for this frame.
        if (Status.HasFlag(AnalystStatusCodes.AnalysisError) || Status.HasFlag(AnalystStatusCodes.ErrorOfIncorrectVersion) || Status.HasFlag(AnalystStatusCodes.AnalystInitError))
        {
            return null;
        }

        List<DetectedObject> boxes = new List<DetectedObject>();
        List<Trajectory> trajectories = new List<Trajectory>();
        Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> objectsColor = new Dictionary<DetectedObject, IReadOnlyList<ObjectColor>>();
        Dictionary<DetectedObject, float[]> objectsColorVector = new Dictionary<DetectedObject, float[]>();
        Dictionary<DetectedObject, Tuple<ObjectColor, VehicleCategories>> vecticleColorsType = new Dictionary<DetectedObject, Tuple<ObjectColor, VehicleCategories>>();
        Dictionary<DetectedObject, float[]> vectiblesTypesVectors = new Dictionary<DetectedObject, float[]>();
        Dictionary<DetectedObject, DetectionFrame> recognizedLicensePLates = new Dictionary<DetectedObject, DetectionFrame>();

        // A null context or null zone list becomes an empty list, so people-flow tracking and the
        // result never see null zones.
        List<Zone> activitiyZones = (context != null ? context.Zones : null) ?? new List<Zone>();

        var peopleFlowTrajectories = new List<Trajectory>();

        try
        {
            IReadOnlyList<DetectedObject> neuralDetectedBoxes = DetectNeuralBoxes(frame, context);

            // Boxes are routed by label: "person" goes to face/person enrichment, labels in
            // VehicleLabels.All go to vehicle enrichment, and everything else is added unchanged
            // further down.
            var facesAndPersons = neuralDetectedBoxes.Where(box => box.GetLabel() == "person").ToList();
            var vehicles = neuralDetectedBoxes.Where(box => VehicleLabels.All.Contains(box.GetLabel())).ToList();

            // Both helpers may drop objects: persons without an alignment hit and vehicles
            // rejected by the occlusion filter. Dropped objects do not reach boxes, because only
            // the returned DetectedObject values are added below.
            var facesAndPersonsData = ComputeDataForFacesAndPersons(frame, facesAndPersons);
            var vehiclesData = ComputeDataForVehicles(frame, vehicles);

            // Each optional result is stored under the same DetectedObject key in its own
            // dictionary, so TrackObjects can look the data up per box; missing entries just mean
            // that feature was off or not produced.
            foreach (var faceAndPersonData in facesAndPersonsData)
            {
                if (faceAndPersonData.FrameDetections != null)
                {
                    recognizedLicensePLates.Add(faceAndPersonData.DetectedObject, faceAndPersonData.FrameDetections);
                }

                if (faceAndPersonData.Colors != null)
                {
                    objectsColor.Add(faceAndPersonData.DetectedObject, faceAndPersonData.Colors);
                }

                if (faceAndPersonData.Embedding != null)
                {
                    objectsColorVector.Add(faceAndPersonData.DetectedObject, faceAndPersonData.Embedding);
                }

                boxes.Add(faceAndPersonData.DetectedObject);
            }

            foreach (var vehicleData in vehiclesData)
            {
                if (vehicleData.ColorCategory != null)
                {
                    vecticleColorsType.Add(vehicleData.DetectedObject, vehicleData.ColorCategory);
                }

                if (vehicleData.Embedding != null)
                {
                    vectiblesTypesVectors.Add(vehicleData.DetectedObject, vehicleData.Embedding);
                }

                boxes.Add(vehicleData.DetectedObject);
            }

            // Objects that are neither persons nor vehicles pass through without any enrichment.
            boxes.AddRange(neuralDetectedBoxes.Where(box => box.GetLabel() != "person" && !VehicleLabels.All.Contains(box.GetLabel())));

            // Tracking also runs on throttled frames where detection was skipped; the tracker then
            // receives an empty box list.
            if (isTrackingEnabled)
            {
                if (objectTracker != null)
                {
                    trajectories = TrackObjects(frame, boxes, objectsColor, objectsColorVector, vecticleColorsType, vectiblesTypesVectors);
                }

                if (peopleFlowTracker != null)
                {
                    peopleFlowTrajectories = TrackPeopleFlow(frame, activitiyZones);
                }
            }

            var frameEventArgs = new AnalysisResult(boxes, trajectories, objectsColor, objectsColorVector, vecticleColorsType, vectiblesTypesVectors, recognizedLicensePLates, activitiyZones, peopleFlowTrajectories, frameSeqNum, Status);

            return frameEventArgs;
        }
        catch (Exception ex)
        {
            LoggingSetup.Logger?.Error(ex, "Failed to process DetectionAndTracking analyst");

            var frameEventArgs = new AnalysisResult(boxes, trajectories, objectsColor, objectsColorVector, vecticleColorsType, vectiblesTypesVectors, recognizedLicensePLates, activitiyZones, peopleFlowTrajectories, frameSeqNum, Status);

            return frameEventArgs;
        }
    }

    public override void Dispose()
    {
        // Every component is disposed with a null-conditional call because only the ones selected
        // by the options were ever created.
        personTracker?.Dispose();

        objectColorExtractor?.Dispose();
        objectAligner?.Dispose();

        detectionNetwork?.Dispose();
        colorClassifier?.Dispose();
        appearanceFeatureExtractor?.Dispose();
        embeddingExtractor?.Dispose();

        occlusionFilter?.Dispose();
    }

    public override void ReceiveMessage(string version)
    {
        // The received string is only forwarded to the performance logger.
        LoggingSetup.PerformanceLogger?.Log(version);
    }

    /// <summary>
    /// gets l2-normalized features vector of face
    /// </summary>
    public float[] ExtractEmbedding(VideoFrame eventArgs)
    {
        // The single frame is wrapped in a one-element list to use the batch API, and the first
        // output is returned. This needs embeddingExtractor, which exists only when
        // FacesAndPersonsFeatures was selected.
        var eventArgsList = new List<VideoFrame> { eventArgs };

        return embeddingExtractor.ExtractEmbeddings(eventArgsList).ToList()[0];
    }

    /// <summary>
    /// gets features vector of object
    /// </summary>
    public float[] ExtractAppearance(VideoFrame eventArgs)
    {
        // Same single-item batching as ExtractEmbedding; it needs appearanceFeatureExtractor,
        // which is created only for the VehiclesFeatures flag.
        var eventArgsList = new List<VideoFrame> { eventArgs };

        return appearanceFeatureExtractor.ExtractFeatures(eventArgsList).ToList()[0];
    }

    public IReadOnlyList<ObjectColor> GetObjectColors(VideoFrame eventArgs)
    {
        var eventArgsList = new List<VideoFrame> { eventArgs };

        // This needs both objectAligner (LicensePlates flag) and objectColorExtractor
        // (VehicleFeatures flag) to exist.
        var license = objectAligner.Align(eventArgsList)[0];

        // When alignment finds something, the detection is rebuilt with its own box before color
        // extraction. Otherwise the undetected alignment result is passed to the extractor as is.
        if (license.IsDetected())
        {
            Rect upscaledBox = license.GetBox();
            license = DetectionFrame.WithBox(license, upscaledBox);

            return objectColorExtractor.ExtractColors(eventArgs, license);
        }

        return objectColorExtractor.ExtractColors(eventArgs, license);
    }

    public Tuple<ObjectColor, VehicleCategories> GetVehicleColorAndCategory(VideoFrame eventArgs, VehicleCategories vehicleCategory)
    {
        var eventArgsList = new List<VideoFrame> { eventArgs };

        // Only the color comes from the classifier; the category is the caller's value paired with
        // it unchanged.
        return new Tuple<ObjectColor, VehicleCategories>(colorClassifier.Classify(eventArgsList)[0], vehicleCategory);
    }

    public IReadOnlyList<DetectedObject> DetectObjects(VideoFrame eventArgs)
    {
        // Unlike DetectNeuralBoxes, this path ignores the detection period and calls the network's
        // Detect with a 0.2 threshold. Without a detection network it falls back to the person
        // tracker with no context.
        if (detectionNetwork != null)
            return detectionNetwork.Detect(eventArgs, 0.2f, false);
        else
            return personTracker.DetectPersons(eventArgs, null);
    }

    private void InitializeNeuralNetworks(DetectionAndTrackingOptions selectedDetectionAndTrackingMode, ImageProcessor pluginHostInterface)
    {
        try
        {
            // Nothing is loaded unless Vehicles or FacesAndPersons is set. The other feature flags
            // alone create no components, so the is...Enabled fields stay false.
            if (options.HasFlag(DetectionAndTrackingOptions.Vehicles) || options.HasFlag(DetectionAndTrackingOptions.FacesAndPersons))
            {
                // This is the same value as the class's own Guid attribute; it is used to locate
                // the installed model files.
                Guid moduleId = Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");

                if (ModuleLocator.IsInstalled(moduleId))
                {
                    ModelPackage modelPackage = new ModelPackageLoader(moduleId, VisualizationHelper.HasGpuFlag).Load();

                    // Vehicles wins when both flags are set. Only the vehicle path creates the
                    // occlusion filter that ComputeDataForVehicles relies on.
                    if (options.HasFlag(DetectionAndTrackingOptions.Vehicles))
                    {
                        detectionNetwork = new DetectionNetwork(modelPackage, 0.45f/*выход этой нейросети должен иметь высокий recall из-за специфики реализации последующих нейросетей*/);
                        occlusionFilter = new OcclusionFilter(modelPackage, pluginHostInterface);
                    }
                    else if (options.HasFlag(DetectionAndTrackingOptions.FacesAndPersons))
                    {
                        personTracker = new PersonTracker(pluginHostInterface);
                    }

                    // Each flag below creates its component and also records an enabled field. The
                    // Compute... helpers check these fields before touching the matching
                    // component.
                    isObjectColorsEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.VehicleFeatures);

                    if (isObjectColorsEnabled) objectColorExtractor = new ObjectColorExtractor();

                    isEmbeddingsEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.FacesAndPersonsFeatures);

                    if (isEmbeddingsEnabled) embeddingExtractor = new EmbeddingExtractor(modelPackage, pluginHostInterface);

                    isVehicleAttributesEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.VehicleAttributes);

                    if (isVehicleAttributesEnabled) colorClassifier = new ColorClassifier(modelPackage, pluginHostInterface);

                    isAppearanceFeaturesEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.VehiclesFeatures);

                    if (isAppearanceFeaturesEnabled) appearanceFeatureExtractor = new AppearanceFeatureExtractor(modelPackage, pluginHostInterface);

                    isAlignmentEnabled = selectedDetectionAndTrackingMode.HasFlag(DetectionAndTrackingOptions.LicensePlates);

                    if (isAlignmentEnabled) objectAligner = new ObjectAligner(modelPackage);
                }
                else
                {
                    // A missing module is not thrown. It only sets ErrorOfIncorrectVersion, which
                    // makes Analyze return null for every frame.
                    LoggingSetup.Logger?.Warn("DetectionTrackingBaseAnalyst: Folder with module not found. The module might not have been installed.");
                    statusCodes |= AnalystStatusCodes.ErrorOfIncorrectVersion;
                }
            }
        }
        catch (Exception ex)
        {
            LoggingSetup.Logger?.Error(ex, "DetectionTrackingBaseAnalyst: Failed to read neural networks. Check version of neural networks package.");
            // AnalystInitError is set before rethrowing, so Initialize's own catch adds
            // AnalysisError on top of it.
            statusCodes |= AnalystStatusCodes.AnalystInitError;
            throw;
        }
    }

    private IReadOnlyList<DetectedObject> DetectNeuralBoxes(VideoFrame frame, AnalysisContext context)
    {
        List<DetectedObject> neuralDetectedBoxes = new List<DetectedObject>();

        if (options.HasFlag(DetectionAndTrackingOptions.Vehicles) || options.HasFlag(DetectionAndTrackingOptions.FacesAndPersons))
        {
            TimeSpan dtFromLastSuccessDetection = frame.GetTimestamp() - lastDetectionTime;

            // The minimum interval between detections is 0.65 s for vehicles and 0.25 s otherwise.
            // For example, in vehicle mode with the last detection at 10.00 s, a frame at 10.30 s
            // is skipped (0.30 < 0.65) and one at 10.70 s runs.
            float detectionPeriod = options.HasFlag(DetectionAndTrackingOptions.Vehicles) ? 0.65f : 0.25f;

            if (dtFromLastSuccessDetection < TimeSpan.FromSeconds(detectionPeriod))
            {
                return neuralDetectedBoxes;
            }

            // The time is stamped before detection runs, so a detection that throws still starts a
            // new waiting period.
            lastDetectionTime = frame.GetTimestamp();

            IReadOnlyList<DetectedObject> detectedBoxes = options.HasFlag(DetectionAndTrackingOptions.Vehicles) ? detectionNetwork.DetectObjects(frame) : personTracker.DetectPersons(frame, context);
            neuralDetectedBoxes.AddRange(detectedBoxes);
        }

        return neuralDetectedBoxes;
    }

    private Rect ExpandBox(DetectedObject box)
    {
        if (!options.HasFlag(DetectionAndTrackingOptions.Vehicles))
        {
            return (Rect)box;
        }

        // Only in vehicle mode is the box enlarged before cropping for alignment, using factors
        // 1.1 and 1.2; in other modes the detection box is used unchanged.
        return RectHelper.Expand((Rect)box, 1.1, 1.2);
    }

    private List<FrameDetectionContext> ComputeDataForFacesAndPersons(VideoFrame frame, List<DetectedObject> facesAndPersons)
    {
        if (facesAndPersons.Count <= 0)
        {
            return new List<FrameDetectionContext>();
        }

        List<DetectionFrame> recognizedLicenses = new List<DetectionFrame>();
        List<DetectedObject> faces = new List<DetectedObject>();
        List<IReadOnlyList<ObjectColor>> colorsOfObjects = new List<IReadOnlyList<ObjectColor>>();

        // With alignment on, only objects where the aligner detects something survive. The
        // surviving objects are replaced by the aligned box, so recognizedLicenses, faces and
        // colorsOfObjects grow in step and stay index-aligned.
        if (isAlignmentEnabled)
        {
            var upscaledSubframes = facesAndPersons.Select(p => ExpandBox(p)).ToList();
            // The crops are taken from the expanded, frame-relative rectangles, so the aligner's
            // boxes are relative to these crops and not to the whole frame.
            var frames = upscaledSubframes.Select(z => CropFrame(frame, z)).ToList();

            var recognizedLicensePlates = objectAligner.Align(frames);

            for (int i = 0; i < facesAndPersons.Count; i++)
            {
                var recognizedLicenseInFrame = recognizedLicensePlates[i];
                var upscaledSubframe = upscaledSubframes[i];
                var frameOfUpscaled = frames[i];

                if (recognizedLicenseInFrame.IsDetected())
                {
                    Rect originalLicenseBox = recognizedLicenseInFrame.GetBox();
                    // The detection is rebuilt around its own box so that the stored
                    // DetectionFrame carries that box explicitly.
                    recognizedLicensePlates[i] = DetectionFrame.WithBox(recognizedLicensePlates[i], originalLicenseBox);

                    // This maps the crop-relative box back to frame-relative coordinates. For
                    // example, a crop at X=0.2 with Width=0.4 and a box at X=0.5 with Width=0.25
                    // gives x = 0.2 + 0.5*0.4 = 0.4 and width = 0.4*0.25 = 0.1.
                    float xInFaceSubframe = (float)(upscaledSubframe.X + originalLicenseBox.X * upscaledSubframe.Width);
                    float yInFaceSubframe = (float)(upscaledSubframe.Y + originalLicenseBox.Y * upscaledSubframe.Height);
                    float licenseWidth = (float)(upscaledSubframe.Width * originalLicenseBox.Width);
                    float licenseHeight = (float)(upscaledSubframe.Height * originalLicenseBox.Height);

                    // The new object keeps the original detection's label and confidence; only the
                    // geometry comes from the alignment.
                    faces.Add(new DetectedObject(xInFaceSubframe, yInFaceSubframe, licenseWidth, licenseHeight, facesAndPersons[i].GetLabel(), facesAndPersons[i].GetConfidence()));
                    recognizedLicenses.Add(recognizedLicensePlates[i]);

                    if (isObjectColorsEnabled)
                    {
                        var scaledFrame = frameOfUpscaled;

                        System.Drawing.Size frameSize = new System.Drawing.Size(frameOfUpscaled.GetWidth(), frameOfUpscaled.GetHeight());

                        // Tall crops are shrunk to a height of 100 while keeping the aspect ratio.
                        // For example, 60x150 becomes 40x100, because 60*100/150 = 40. The colors
                        // are then read with the alignment result computed on the unscaled crop.
                        if (frameSize.Height > 100)
                        {
                            frameSize.Width = (int)(frameSize.Width * 100.0 / frameSize.Height);
                            frameSize.Height = 100;
                            scaledFrame = imageProcessor.Resize(frameOfUpscaled, frameSize, ScaleQuality.Fast);
                        }

                        var currentObjectColors = objectColorExtractor.ExtractColors(scaledFrame, recognizedLicenseInFrame);
                        colorsOfObjects.Add(currentObjectColors);
                    }
                }
            }
        }

        // Without alignment, every person detection goes on unchanged, and license and colors stay
        // null for all of them.
        faces = isAlignmentEnabled ? faces : facesAndPersons;

        // Embeddings are computed on crops of the final boxes: the aligned boxes when alignment is
        // on, otherwise the raw detections.
        var facesFrames = faces.Select(face => FrameCropper.CropRelative(frame, (Rect)face)).ToList();

        List<float[]> facesVectors = null;

        if (isEmbeddingsEnabled)
        {
            facesVectors = embeddingExtractor.ExtractEmbeddings(facesFrames).ToList();
        }

        List<FrameDetectionContext> result = new List<FrameDetectionContext>();

        for (int i = 0; i < faces.Count; i++)
        {
            var license = isAlignmentEnabled ? recognizedLicenses[i] : null;
            // Colors are indexed only when alignment is also on, because colorsOfObjects is filled
            // only inside the alignment branch.
            var colorsOfObject = isObjectColorsEnabled && isAlignmentEnabled ? colorsOfObjects[i] : null;

            result.Add(new FrameDetectionContext(facesFrames[i], faces[i], license, colorsOfObject, facesVectors?[i]));
        }

        return result;
    }

    private List<TrackedObjectInfo> ComputeDataForVehicles(VideoFrame frame, List<DetectedObject> vehicles)
    {
        if (vehicles.Count <= 0)
        {
            return new List<TrackedObjectInfo>();
        }

        List<TrackedObjectInfo> vehiclesData = new List<TrackedObjectInfo>(vehicles.Count);
        // The crops use the exact detection boxes, with no expansion.
        List<VideoFrame> subframes = vehicles.Select(box => FrameCropper.CropRelative(frame, (Rect)box)).ToList();

        List<bool> areCorrectSubFramesAndNeedNoRoiring = occlusionFilter.Filter(subframes);

        // The list is walked backwards so that RemoveAt does not shift indices that are still to
        // be checked. This also mutates the caller's vehicles list, so rejected vehicles vanish
        // from the frame's results.
        for (int i = areCorrectSubFramesAndNeedNoRoiring.Count - 1; i >= 0; i--)
        {
            if (!areCorrectSubFramesAndNeedNoRoiring[i])
            {
                subframes.RemoveAt(i);
                vehicles.RemoveAt(i);
            }
        }

        List<VehicleCategories> vehicleTypes = null;
        List<ObjectColor> vehicleColors = null;
        List<float[]> vehiclesTypesFeatures = null;

        if (isVehicleAttributesEnabled)
        {
            // The category is derived from each remaining vehicle's label, index-aligned with the
            // classifier's colors for the same subframes.
            vehicleTypes = vehicles.Select(box => VehicleLabels.ToVehicleCategory(box.GetLabel())).ToList();
            vehicleColors = colorClassifier.Classify(subframes);
        }
        if (isAppearanceFeaturesEnabled)
        {
            vehiclesTypesFeatures = appearanceFeatureExtractor.ExtractFeatures(subframes).ToList();
        }

        for (int i = 0; i < vehicles.Count; i++)
        {
            // When attributes are off, the tuple is null and Analyze stores nothing in its
            // color/type dictionary for that vehicle.
            var vehicleColorType = isVehicleAttributesEnabled ? new Tuple<ObjectColor, VehicleCategories>(vehicleColors?[i], vehicleTypes?[i] ?? VehicleCategories.Undefined) : null;

            vehiclesData.Add(new TrackedObjectInfo(subframes[i], vehicles[i], vehicleColorType, vehiclesTypesFeatures?[i]));
        }

        return vehiclesData;
    }

    private VideoFrame CropFrame(VideoFrame frame, Rect region)
    {
        // Relative coordinates are converted to pixels, truncating toward zero. For example, on a
        // 1920x1080 frame, X=0.25 with Width=0.1 gives x=480 and width=192.
        int xFrameCoord = (int)(region.X * frame.GetWidth());
        int yFrameCoord = (int)(region.Y * frame.GetHeight());
        int width = (int)(region.Width * frame.GetWidth());
        int height = (int)(region.Height * frame.GetHeight());

        Rectangle rect = new Rectangle(xFrameCoord, yFrameCoord, width, height);

        return FrameCropper.Crop(frame, rect);
    }

    private List<Trajectory> TrackObjects(
        VideoFrame frame,
        IReadOnlyList<DetectedObject> boxes,
        Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> objectColors,
        Dictionary<DetectedObject, float[]> objectColorVectors,
        Dictionary<DetectedObject, Tuple<ObjectColor, VehicleCategories>> vehicleColorsTypes,
        Dictionary<DetectedObject, float[]> vehicleTypesVectors)
    {
        var trajectories = new List<Trajectory>();

        var trackedObjectsData = new List<TrackerObjectData>();

        // Each box gets a tracker record built from whatever the four dictionaries hold for it.
        // Absent keys leave TryGetValue's default null, so unenriched boxes still get tracked with
        // label and hash only.
        foreach (var box in boxes)
        {
            IReadOnlyList<ObjectColor> objectColor;
            objectColors.TryGetValue(box, out objectColor);

            float[] objectFeatures;
            objectColorVectors.TryGetValue(box, out objectFeatures);

            Tuple<ObjectColor, VehicleCategories> vehicleColorType;
            vehicleColorsTypes.TryGetValue(box, out vehicleColorType);

            float[] vehicleFeatures;
            vehicleTypesVectors.TryGetValue(box, out vehicleFeatures);

            // The box's hash code serves as the per-frame object identifier passed to the tracker.
            trackedObjectsData.Add(new DetectionAndTrackingData(box.GetLabel(), box.GetHashCode(), objectColor, objectFeatures, vehicleColorType?.Item1, vehicleColorType?.Item2 ?? VehicleCategories.Undefined, vehicleFeatures));
        }

        // Update must run before the trajectory queries, so both lists reflect this frame. Active
        // and inactive trajectories are then returned together, active first.
        objectTracker.Update(frame, boxes, trackedObjectsData);

        var trajectoriesOfObjectsTrackingActiveNow = objectTracker.GetActiveTrajectories();
        var trajectoriesOfObjectsTrackingInactiveNow = objectTracker.GetInactiveTrajectories();

        trajectories.AddRange(trajectoriesOfObjectsTrackingActiveNow);
        trajectories.AddRange(trajectoriesOfObjectsTrackingInactiveNow);

        return trajectories;
    }

    private List<Trajectory> TrackPeopleFlow(VideoFrame frame, IReadOnlyList<Zone> crossingLines)
    {
        var boxes = new List<DetectedObject>();
        var trajectories = new List<Trajectory>();

        var peopleFlowData = new List<TrackerObjectData>();

        // Each zone's bounding rectangle becomes a synthetic detection with an empty label and
        // confidence 1.0. The people-flow tracker thus tracks zone boxes, and with no zones it is
        // updated with an empty list.
        foreach (var crossingLine in crossingLines)
        {
            Rect crossingLineBoundingBox = crossingLine.GetBoundingRect();

            var boundingBox = new DetectedObject((float)crossingLineBoundingBox.X, (float)crossingLineBoundingBox.Y, (float)crossingLineBoundingBox.Width, (float)crossingLineBoundingBox.Height, "", 1.0f);

            boxes.Add(boundingBox);

            peopleFlowData.Add(new DetectionAndTrackingData(boundingBox.GetLabel(), boundingBox.GetHashCode(), null, null, null, VehicleCategories.Undefined, null));
        }

        peopleFlowTracker.Update(frame, boxes, peopleFlowData);

        var trajectoriesOfObjectsTrackingActiveNow = peopleFlowTracker.GetActiveTrajectories();
        var trajectoriesOfObjectsTrackingInactiveNow = peopleFlowTracker.GetInactiveTrajectories();

        trajectories.AddRange(trajectoriesOfObjectsTrackingActiveNow);
        trajectories.AddRange(trajectoriesOfObjectsTrackingInactiveNow);

        return trajectories;
    }

    private static DetectionAndTrackingOptions GetSelectedDetectionAndTrackingMode(IEnumerable<DependentAnalystSettings> dependentAnalystsSettings)
    {
        DetectionAndTrackingOptions selectedDetectionAndTrackingMode = 0;

        // The options of all dependent analysts are ORed together, so the analyst serves the union
        // of their needs. A null entry contributes the default mode, and an empty sequence yields
        // zero.
        foreach (var dependentAnalystsSetting in dependentAnalystsSettings)
        {
            if (dependentAnalystsSetting != null)
                selectedDetectionAndTrackingMode |= dependentAnalystsSetting.GetDetectionAndTrackingOptions;
            else
                selectedDetectionAndTrackingMode |= GetDefaultMode();
        }

        return selectedDetectionAndTrackingMode;
    }

    private static DetectionAndTrackingOptions GetDefaultMode()
    {
        // This is the mode used for a null settings entry: person detection with tracking and
        // license-plate alignment, without any feature extractors.
        return DetectionAndTrackingOptions.FacesAndPersons | DetectionAndTrackingOptions.Tracking | DetectionAndTrackingOptions.LicensePlates;
    }

}
