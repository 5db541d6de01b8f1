/*
 * Runs per-frame video analytics that several dependent analysts share. Initialize merges the
 * options those analysts request, loads only the networks those options need on one compute
 * device, and creates the trajectory builders. Process runs a time-throttled detector and splits
 * its boxes into people, vehicles and other labels. People get skeletons, colors and embeddings;
 * vehicles are filtered and get attributes and embeddings. All boxes, plus the motion-map objects,
 * feed the trajectory builders, and the results are packed with per-box dictionaries keyed by the
 * same box objects that appear in the object list. Status failures accumulate and, once set, make
 * Process return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using AnalyseTools;
using AnalyseTools.DetectedObjects;
using AnalyseTools.Entities;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.HumanEmbedding;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.MultiBox5Detector;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.Skeleton;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleAttrib;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleEmbedding;
using AnalyseTools.NeuralNetworks.Invokers.DetectionTracking.VehicleFilter;
using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;
using AnalyseTools.Tracking;
using AnalyseTools.Utils;
using Gardalor;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Services;
using CommonTools.Algorithms.Tracking;
using CommonTools.DetectionAndTracking;
using DetectionTrackingBaseAnalyst.Utils;
using NeuralInference;
using MotionMap = Gardalor.Common.FrameMetadata;
using MotionObject = Gardalor.Common.MotionObject;
using IDetectionAndTrackingSettings = ColorTools.IDetectionOptionsProvider;
using MDZone = Gardalor.Config.MDZoneDef;

namespace DetectionTrackingBaseAnalyst {
    [Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3")]
    [PluginGUINameAttribute("DetectionAndTrackingBaseAnalyst")]
    internal sealed class DetectionAndTrackingAnalyst : BaseVideoAnalyst, IDetectionAndTrackingAnalyst {
        /// <summary>
        /// Only one of the YOLO detector and the legacy detector is created, in
        /// LoadNnsFromParameters; YOLO is chosen when both detector flags are set.
        /// </summary>
        private Detector5Network _yoloDetector;
        private LegacyHumanDetector _legacyHumanDetector;
        private VehicleAttribNetwork _vehicleAttribExtractor;
        private VehicleEmbeddingNetwork _vehicleIndexer;
        private HumanEmbeddingNetwork _humanIndexer;
        private SkeletonNetwork _skeletonExtractor;
        /// <summary>
        /// Created only together with the YOLO detector; PrepareVehicleDetectionDataBatch uses it
        /// to drop crops it rejects before attributes and embeddings are computed.
        /// </summary>
        private VehicleFilterNetwork _vehicleFilter;
        private KMeanColorExtractor _kMeanColorExtractor;
        private IImageResizer _imageResizer;
        /// <summary>
        /// Status bits are only ever added with |= and nothing in this class clears them, so a
        /// failure lasts for the life of the analyst.
        /// </summary>
        private AnalystStatusCodes _status;
        /// <summary>
        /// Union of the options from all dependent analysts. It stays zero when Initialize returns
        /// early, and then Process returns data with empty collections.
        /// </summary>
        private DetectionAndTrackingOptions _enabledOptions;
        private MosseTrajectoryBuilder _detectedObjTrajectoryBuilder;
        private bool _trackingEnabled;
        /// <summary>
        /// Set from TrackingMotionObjects alone; the motion builder is created only if
        /// MotionObjects is also requested.
        /// </summary>
        private bool _motionObjectTrackingEnabled;
        private MosseTrajectoryBuilder _motionObjTrajectoryBuilder;
        private bool _humanColorIndexingEnabled;
        private bool _vehicleColorIndexingEnabled;
        private bool _humanEmbeddingIndexingEnabled;
        private bool _vehicleEmbeddingIndexingEnabled;
        private bool _skeletonExtractorEnabled;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first frame always passes the detection throttle in
        /// GetDetectedObjects. DetectObjects does not update it.
        /// </summary>
        private DateTime _lastDetectionTimeStamp;

        public DetectionAndTrackingOptions Options => _enabledOptions;

        /// <summary>
        /// Reading this property can set InitializeFailed permanently when any loaded
        /// network reports a failed initialisation. Once set, Process returns null for every later frame.
        /// </summary>
        private AnalystStatusCodes Status {
            get {
                // Statuses of the loaded networks are OR-combined, so one network reporting
                // InitializeFail marks the whole analyst failed.
                var networkStatus = default(ModelInvokers.StatusCodes);

                if (_yoloDetector != null) {
                    networkStatus = _yoloDetector.Status;
                }

                if (_humanIndexer != null) {
                    networkStatus |= _humanIndexer.Status;
                }

                if (_vehicleIndexer != null) {
                    networkStatus |= _vehicleIndexer.Status;
                }

                if (_vehicleAttribExtractor != null) {
                    networkStatus |= _vehicleAttribExtractor.Status;
                }

                if (_skeletonExtractor != null) {
                    networkStatus |= _skeletonExtractor.Status;
                }

                if (_vehicleFilter != null) {
                    networkStatus |= _vehicleFilter.Status;
                }

                if (networkStatus.HasFlag(ModelInvokers.StatusCodes.InitializeFail)) {
                    _status |= AnalystStatusCodes.InitializeFailed;
                }

                return _status;
            }
        }

        /// <summary>
        /// Sets the fields that Process reads. Any exception, including one rethrown by
        /// LoadNnsFromParameters, is caught below and becomes InitializeFailed, after which Process
        /// returns null.
        /// </summary>
        public override void Initialize(Guid channelId, IPluginAnalystToolSet analystToolSet, PluginEnvironment pluginEnvironment) {
            try {
                // On a DetectionTracking-role server nothing is loaded and the options stay zero.
                if (pluginEnvironment.channelSettings.ServerRole == Gardalor.Config.ServerRole.DetectionTracking) {
                    return;
                }


                // Each element of the list is expected to be a dependent analyst's settings object
                // or null.
                if (!(pluginEnvironment.pluginSettings.channelSpecificSettings is List<object> settingsList)) {
                    throw new ArgumentException($"Dependent analysts settings not set", nameof(pluginEnvironment));
                }

                // Cast is lazy, so an element that does not implement the interface throws only
                // when CombineOptionsFromAllAnalysts enumerates it, and that exception lands in
                // the catch below. A null element casts to null and contributes the default
                // options.
                IEnumerable<IDetectionAndTrackingSettings> dependentAnalystsSettings = settingsList.Cast<IDetectionAndTrackingSettings>();
                if (dependentAnalystsSettings == null) {
                    throw new ArgumentException("Failed to parse dependent analysts settings", nameof(pluginEnvironment));
                }

                var requiredOptions = CombineOptionsFromAllAnalysts(dependentAnalystsSettings);
                // No analyst asked for anything, so the resizer, the networks and the builders all
                // stay unset.
                if (requiredOptions == default) {
                    return;
                }

                _imageResizer = analystToolSet.ImageResizer;

                // Must be assigned before LoadNnsFromParameters, which picks the detector from
                // this field rather than from its argument.
                _enabledOptions = requiredOptions;
                LoadNnsFromParameters(requiredOptions, _imageResizer);

                List<MDZone> mdZones = pluginEnvironment.channelSettings.mdZones;
                // The smallest limits across all zones go to both trajectory builders; for
                // example, zones with widths 0.05 and 0.02 give 0.02. Min throws on an empty zone
                // list, and the catch turns that into InitializeFailed.
                float minObjWidth = mdZones.Select(zone => zone.MinObjWidth).Min();
                float minObjHeight = mdZones.Select(zone => zone.MinObjHeight).Min();

                _trackingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.Tracking);
                if (_trackingEnabled) {
                    if (_enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo) ||
                        _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingHumanOpenCv)) {
                        // Built only when a detector is requested, because GetDetectedObjects
                        // returns no boxes without one.
                        _detectedObjTrajectoryBuilder = new TrajectoryBuilder(true, _imageResizer, minObjWidth, minObjHeight);
                    }
                }

                _motionObjectTrackingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.TrackingMotionObjects);
                // Motion tracking needs both flags. In Process it also runs only when Tracking
                // is set.
                if (_motionObjectTrackingEnabled && _enabledOptions.HasFlag(DetectionAndTrackingOptions.MotionObjects)) {
                    _motionObjTrajectoryBuilder = new TrajectoryBuilder(false, _imageResizer, minObjWidth, minObjHeight);
                }

            } catch (Exception e) {
                DetectionTrackingBaseAnalystCommon.Logger?.LogException(e, $"DetectionTrackingBaseAnalyst: Failed to initialize analyst.");
                _status |= AnalystStatusCodes.InitializeFailed;
            }
        }

        /// <summary>
        /// Per frame: check status, detect, enrich people and vehicles, then track. Each dictionary
        /// is filled only for boxes whose extra data was computed.
        /// </summary>
        public override IVideoAnalystBaseData Process(ImageData image, MotionMap motionMap, double fps) {
            // Every read of Status re-queries the networks. The check comes first, so a failed or
            // uninstalled module yields null instead of a result.
            if (Status.HasFlag(AnalystStatusCodes.InitializeFailed) || Status.HasFlag(AnalystStatusCodes.NotInstalled) || Status.HasFlag(AnalystStatusCodes.LoadResourceFailed)) {
                // disable analytics module
                return null;
            }

            // Created outside the try so the catch can return whatever was filled before an
            // exception.
            var resultedObjects = new List<BoundingBox>();
            var regularTrajectories = new List<Trajectory>();

            var personIndices = new Dictionary<BoundingBox, float[]>();
            var vehicleIndices = new Dictionary<BoundingBox, float[]>();

            var personColors = new Dictionary<BoundingBox, IReadOnlyList<ObjectColor>>();
            var vehicleAttribs = new Dictionary<BoundingBox, Tuple<ObjectColor, VehicleCategories>>();
            var skeletons = new Dictionary<BoundingBox, Skeleton>();

            // A null motion map is treated as a frame with no motion objects.
            List<MotionObject> motionObjects = motionMap?.Objects ?? new List<MotionObject>();
            var motionTrajectories = new List<Trajectory>();

            try {
                // On throttled frames this list is empty, so no objects are reported, but the
                // detection tracker is still updated with zero boxes.
                var detectedObjs = GetDetectedObjects(image, motionMap);
                // The label decides the pipeline: "person" goes to the human batch, labels in
                // VehicleLabels go to the vehicle batch, and every other label is passed through
                // unchanged further down.
                var croppedPeople = detectedObjs.Where(box => box.Label == "person").ToList();
                var croppedVehicles = detectedObjs.Where(box => ClassMapping.VehicleLabels.Contains(box.Label)).ToList();

                // calc indices + colors
                var humans = PrepareHumanDetectionDataBatch(image, croppedPeople);
                // The vehicle batch removes rejected boxes from croppedVehicles in place, so only
                // kept vehicles reach the results.
                var vehicles = PrepareVehicleDetectionDataBatch(image, croppedVehicles);

                // Human boxes here may be skeleton-adjusted replacements of the detector boxes.
                // With skeleton extraction on, people without a full-body skeleton are absent. The
                // dictionaries use these same box objects as keys, so TrackDetectedObjects can
                // find each box's extras.
                foreach (HumanDetectionData human in humans) {
                    if (human.Skeleton != null) {
                        skeletons.Add(human.ObjectBox, human.Skeleton);
                    }

                    if (human.Colors != null) {
                        personColors.Add(human.ObjectBox, human.Colors);
                    }

                    if (human.Embeddings != null) {
                        personIndices.Add(human.ObjectBox, human.Embeddings);
                    }

                    resultedObjects.Add(human.ObjectBox);
                }

                foreach (VehicleDetectionData vehicle in vehicles) {
                    if (vehicle.Attribs != null) {
                        vehicleAttribs.Add(vehicle.ObjectBox, vehicle.Attribs);
                    }

                    if (vehicle.VehicleEmbeddings != null) {
                        vehicleIndices.Add(vehicle.ObjectBox, vehicle.VehicleEmbeddings);
                    }

                    resultedObjects.Add(vehicle.ObjectBox);
                }

                // Resulting order in the list: people, then vehicles, then all remaining labels.
                resultedObjects.AddRange(detectedObjs.Where(box => box.Label != "person" && !ClassMapping.VehicleLabels.Contains(box.Label)));

                // Both trackers depend on the Tracking option; each also needs its builder, which
                // Initialize creates only for the matching options.
                if (_trackingEnabled) {
                    if (_detectedObjTrajectoryBuilder != null) {
                        regularTrajectories = TrackDetectedObjects(image, resultedObjects, personColors, personIndices, vehicleAttribs, vehicleIndices);
                    }

                    if (_motionObjTrajectoryBuilder != null) {
                        motionTrajectories = TrackMotionObjects(image, motionObjects);
                    }
                }

                return new DetectionAndTrackingBaseData(resultedObjects, regularTrajectories, personColors, personIndices, vehicleAttribs, vehicleIndices, skeletons, motionObjects,
                    motionTrajectories, fps, Status);
            }
            catch (Exception e) {
                // Returns the partial result instead of null, so one failing frame does not
                // disable the analyst; Status is not changed by this exception.
                DetectionTrackingBaseAnalystCommon.Logger?.LogException(e, "Failed to process DetectionAndTracking analyst");
                return new DetectionAndTrackingBaseData(resultedObjects, regularTrajectories, personColors, personIndices, vehicleAttribs, vehicleIndices, skeletons, motionObjects,
                    motionTrajectories, fps, Status);
            }
        }

        /// <summary>
        /// Any of these fields may be null, because only the networks the options requested were
        /// created. The resizer comes from the tool set and is not disposed here.
        /// </summary>
        public override void Dispose() {
            _legacyHumanDetector?.Dispose();
            _kMeanColorExtractor?.Dispose();
            _skeletonExtractor?.Dispose();
            _yoloDetector?.Dispose();
            _vehicleAttribExtractor?.Dispose();
            _vehicleIndexer?.Dispose();
            _humanIndexer?.Dispose();
            _vehicleFilter?.Dispose();
        }

        public override void LogProfileInfo(string logInfo) {
            DetectionTrackingBaseAnalystCommon.ProfileLogger?.LogInfo(logInfo);
        }

        /// <summary>
        /// Each single-image helper wraps the image in a one-element list and takes the first
        /// result. It requires the matching network to have been created by its option.
        /// </summary>
        public float[] GetPersonIndex(ImageData image) {
            var images = new List<ImageData> {image};
            return _humanIndexer.GetRecall(images).ToList()[0];
        }

        public float[] GetVehicleIndex(ImageData image) {
            var images = new List<ImageData> {image};
            return _vehicleIndexer.GetRecall(images).ToList()[0];
        }

        public IReadOnlyList<ObjectColor> GetPersonColors(ImageData image) {
            var images = new List<ImageData> {image};
            // Colors use the skeleton before the full-body adjustment, as the batch path does, so
            // single-image colors match batch colors.
            Skeleton skeleton = _skeletonExtractor.GetSkeleton(images)[0];
            return _kMeanColorExtractor.GetHumanColors(image, skeleton);
        }

        /// <summary>
        /// Only the color comes from the network; the category is returned exactly as passed in.
        /// </summary>
        public Tuple<ObjectColor, VehicleCategories> GetVehicleAttribs(ImageData image, VehicleCategories initialCategoryGuess) {
            var images = new List<ImageData> {image};
            return new Tuple<ObjectColor, VehicleCategories>(_vehicleAttribExtractor.GetAttribs(images)[0], initialCategoryGuess);
        }

        /// <summary>
        /// Runs detection at once with explicit arguments, bypassing the time throttle and leaving
        /// _lastDetectionTimeStamp unchanged. The legacy path gets no motion map here.
        /// </summary>
        public IReadOnlyList<BoundingBox> DetectObjects(ImageData fullFrame) {
            if (_yoloDetector != null) {
                return _yoloDetector.GetBoxes(fullFrame, 0.2f, false);
            }

            return _legacyHumanDetector.GetBoxesOpenCv(fullFrame, null);
        }

        /// <summary>
        /// Networks load only when a detector is requested; without one, the indexing flags stay
        /// false even if requested, and Process computes no extras.
        /// </summary>
        private void LoadNnsFromParameters(DetectionAndTrackingOptions requiredOptions, IImageResizer resizer) {
            try {
                if (_enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo) ||
                    _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingHumanOpenCv)) {
                    // Same GUID as the class attribute; it is used both to check the installation
                    // and to seed the device pool.
                    var moduleGuid = Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");

                    if (!FrameworkLocator.IsAvailable(moduleGuid)) {
                        DetectionTrackingBaseAnalystCommon.Logger?.LogError("DetectionTrackingBaseAnalyst: Folder with module not found. The module might not have been installed.");
                        // With the module missing, nothing is loaded and Process returns null for
                        // every frame.
                        _status |= AnalystStatusCodes.NotInstalled;
                    }
                    else {
                        // One device is taken from the pool and shared by every network created
                        // below.
                        ComputeDevice deviceProperties = new DevicePool(moduleGuid, DebugUtils.IsSingleGpuMode()).NextDevice();

                        // This is an else-if, so when both detector flags are set only YOLO and
                        // the vehicle filter are created.
                        if (_enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo)) {
                            _yoloDetector = new Detector5Network(deviceProperties, 0.45f);
                            _vehicleFilter = new VehicleFilterNetwork(deviceProperties, resizer);
                        }
                        else if (_enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingHumanOpenCv)) {
                            _legacyHumanDetector = new LegacyHumanDetector(resizer);
                        }

                        // These flags mirror the options and decide which work the batch methods
                        // do per frame.
                        _humanColorIndexingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.HumanColorIndexing);
                        if (_humanColorIndexingEnabled) {
                            // In the batch path colors are computed only inside the skeleton
                            // branch, so color indexing without SkeletonDetectAndFilter yields no
                            // colors.
                            _kMeanColorExtractor = new KMeanColorExtractor();
                        }

                        _humanEmbeddingIndexingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.HumanEmbeddingIndexing);
                        if (_humanEmbeddingIndexingEnabled) {
                            _humanIndexer = new HumanEmbeddingNetwork(deviceProperties, resizer);
                        }

                        _vehicleColorIndexingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.VehicleAttribIndexing);
                        if (_vehicleColorIndexingEnabled) {
                            _vehicleAttribExtractor = new VehicleAttribNetwork(deviceProperties, resizer);
                        }

                        _vehicleEmbeddingIndexingEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.VehicleEmbeddingIndexing);
                        if (_vehicleEmbeddingIndexingEnabled) {
                            _vehicleIndexer = new VehicleEmbeddingNetwork(deviceProperties, resizer);
                        }

                        _skeletonExtractorEnabled = requiredOptions.HasFlag(DetectionAndTrackingOptions.SkeletonDetectAndFilter);
                        if (_skeletonExtractorEnabled) {
                            _skeletonExtractor = new SkeletonNetwork(deviceProperties);
                        }
                    }
                }
            }
            catch (Exception e) {
                DetectionTrackingBaseAnalystCommon.Logger?.LogException(e, $"DetectionTrackingBaseAnalyst: Failed to read neural networks. Check version of neural networks package.");
                // Rethrown so that Initialize's catch also sets InitializeFailed; both bits end up
                // set.
                _status |= AnalystStatusCodes.LoadResourceFailed;
                throw;
            }
        }

        private IReadOnlyList<BoundingBox> GetDetectedObjects(ImageData image, MotionMap motionMap) {
            var detectedObjects = new List<BoundingBox>();

            if (_enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo) || _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingHumanOpenCv)) {
                var timeOffset = image.Timestamp - _lastDetectionTimeStamp;

                // Minimum gap between detections, in seconds: 0.65 for YOLO, 0.25 for the legacy
                // detector. For example, with YOLO and the last detection at 10.00 s, a frame at
                // 10.50 s gives 0.50 < 0.65 and returns empty; a frame at 10.70 s runs and becomes
                // the new reference.
                var frequency = _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo) ? 0.65f : 0.25f;
                if (timeOffset < TimeSpan.FromSeconds(frequency)) {
                    return detectedObjects;
                }

                // Updated before detection runs, so a detector that throws still uses up the slot.
                _lastDetectionTimeStamp = image.Timestamp;

                var boxes = _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo)
                    ? _yoloDetector.GetBoxes(image)
                    : _legacyHumanDetector.GetBoxesOpenCv(image, motionMap);
                detectedObjects.AddRange(boxes);
            }

            return detectedObjects;
        }

        /// <summary>
        /// With skeleton extraction on, only boxes whose skeleton IsFullBody survive, each replaced
        /// by a tighter box derived from the skeleton; with it off, the boxes pass through
        /// unchanged. extractedSkeletons, skeletonAdjustedBoxes and humanColorsList grow together,
        /// so index i means the same person in each.
        /// </summary>
        private List<HumanDetectionData> PrepareHumanDetectionDataBatch(ImageData image, List<BoundingBox> boxes) {
            if (boxes.Count <= 0) {
                return new List<HumanDetectionData>();
            }

            var extractedSkeletons = new List<Skeleton>();
            var skeletonAdjustedBoxes = new List<BoundingBox>();
            var humanColorsList = new List<IReadOnlyList<ObjectColor>>();

            if (_skeletonExtractorEnabled) {
                // YOLO boxes are enlarged before cropping; legacy-detector boxes are cropped as
                // they are.
                List<Rect> enlargedRects = boxes.Select(box => _enabledOptions.HasFlag(DetectionAndTrackingOptions.DetectingYolo) ? GeometryUtils.EnlargeRect(box, 1.1, 1.2) : box).ToList();
                List<ImageData> croppedImages = enlargedRects.Select(box => GetImageForSkeleton(image, box)).ToList();

                // skeletons[i] is paired with boxes[i] by index.
                List<Skeleton> skeletons = _skeletonExtractor.GetSkeleton(croppedImages);
                for (int i = 0; i < boxes.Count; i++) {
                    var skeleton = skeletons[i];
                    Rect enlargedRect = enlargedRects[i];
                    var croppedImage = croppedImages[i];
                    if (skeleton.IsFullBody()) {
                        // fullBodyRect is relative to the enlarged crop, not to the frame.
                        Rect fullBodyRect = skeleton.GetFullBodyRect();
                        skeletons[i] = Skeleton.AdjustSkeleton(skeletons[i], fullBodyRect);

                        // Maps the crop-relative rectangle back to frame-relative coordinates.
                        // Example: enlarged X 0.2 and width 0.3 with fullBodyRect X 0.1 and width
                        // 0.5 give x = 0.2 + 0.1 × 0.3 = 0.23 and width = 0.3 × 0.5 = 0.15. Label
                        // and score are copied from the detector box.
                        var x = (float) (enlargedRect.X + fullBodyRect.X * enlargedRect.Width);
                        var y = (float) (enlargedRect.Y + fullBodyRect.Y * enlargedRect.Height);
                        var width = (float) (enlargedRect.Width * fullBodyRect.Width);
                        var height = (float) (enlargedRect.Height * fullBodyRect.Height);

                        // for better indices + better color detection accuracy
                        skeletonAdjustedBoxes.Add(new BoundingBox(x, y, width, height, boxes[i].Label, boxes[i].Score));

                        extractedSkeletons.Add(skeletons[i]);

                        if (_humanColorIndexingEnabled) {
                            ImageData adjustedCrop = croppedImage;
                            var adjustedCropSize = new System.Drawing.Size(croppedImage.Width, croppedImage.Height);
                            // Crops taller than 100 px are scaled to height 100, keeping the
                            // aspect ratio: 60×250 becomes width 60 × 100 / 250 = 24, so 24×100.
                            // Shorter crops are used as they are.
                            if (adjustedCropSize.Height > 100) {
                                adjustedCropSize.Width = (int) (adjustedCropSize.Width * 100.0 / adjustedCropSize.Height);
                                adjustedCropSize.Height = 100;
                                adjustedCrop = _imageResizer.ScaleImage(croppedImage, adjustedCropSize, ScaleQuality.Medium);
                            }

                            // Colors come from the enlarged crop, not from the adjusted box.
                            IReadOnlyList<ObjectColor> humanColors = _kMeanColorExtractor.GetHumanColors(adjustedCrop, skeleton);
                            humanColorsList.Add(humanColors);
                        }
                    }
                }
            }

            // From here on, boxes is the adjusted list, so the indices below line up with
            // extractedSkeletons and humanColorsList.
            boxes = _skeletonExtractorEnabled ? skeletonAdjustedBoxes : boxes;

            // Embeddings use crops of the final boxes, so adjusted boxes give tighter crops.
            List<ImageData> roiImages = boxes.Select(box => ImageDataUtils.ExtractRoiReadOnly(image, box)).ToList();
            List<float[]> indices = null;
            if (_humanEmbeddingIndexingEnabled) {
                indices = _humanIndexer.GetRecall(roiImages).ToList();
            }

            var humans = new List<HumanDetectionData>();
            for (int i = 0; i < boxes.Count; i++) {
                Skeleton skeleton = _skeletonExtractorEnabled ? extractedSkeletons[i] : null;
                // Colors exist only when skeleton extraction is also enabled, since
                // humanColorsList is filled inside the skeleton branch.
                IReadOnlyList<ObjectColor> colors = _humanColorIndexingEnabled && _skeletonExtractorEnabled ? humanColorsList[i] : null;
                humans.Add(new HumanDetectionData(roiImages[i], boxes[i], skeleton, colors, indices?[i]));
            }

            return humans;
        }

        private List<VehicleDetectionData> PrepareVehicleDetectionDataBatch(ImageData image, List<BoundingBox> boxes) {
            if (boxes.Count <= 0) {
                return new List<VehicleDetectionData>();
            }

            var vehicles = new List<VehicleDetectionData>(boxes.Count);

            var allImages = boxes.Select(box => ImageDataUtils.ExtractRoiReadOnly(image, box)).ToList();
            // One result per crop, parallel to allImages and boxes.
            List<bool> notBadVehicle = _vehicleFilter.IsVehicle(allImages);
            // Iterates backwards so RemoveAt does not shift indices not yet visited. boxes is the
            // caller's list, so the removal also changes croppedVehicles in Process.
            for (int i = notBadVehicle.Count - 1; i >= 0; i--) {
                if (!notBadVehicle[i]) {
                    allImages.RemoveAt(i);
                    boxes.RemoveAt(i);
                }
            }

            List<VehicleCategories> vehicleCategories = null;
            List<ObjectColor> objectColors = null;
            List<float[]> indices = null;
            if (_vehicleColorIndexingEnabled) {
                // The category is derived from the detector label through ClassMapping; the color
                // comes from the attribute network.
                vehicleCategories = boxes.Select(box => ClassMapping.GetVehicleCategory(box.Label)).ToList();
                objectColors = _vehicleAttribExtractor.GetAttribs(allImages);
            }

            if (_vehicleEmbeddingIndexingEnabled) {
                indices = _vehicleIndexer.GetRecall(allImages).ToList();
            }

            for (int i = 0; i < boxes.Count; i++) {
                // attribs is null when attribute indexing is off, and Process then leaves the
                // vehicle out of vehicleAttribs.
                Tuple<ObjectColor, VehicleCategories> attribs = _vehicleColorIndexingEnabled ? new Tuple<ObjectColor, VehicleCategories>(objectColors?[i], vehicleCategories?[i] ?? VehicleCategories.None) : null;
                vehicles.Add(new VehicleDetectionData(allImages[i], boxes[i], attribs, indices?[i]));
            }

            return vehicles;
        }

        /// <summary>
        /// Converts a frame-relative rectangle to pixels, truncating toward zero; for example, X
        /// 0.25 on a 640 px wide frame gives 160.
        /// </summary>
        private ImageData GetImageForSkeleton(ImageData image, Rect rect) {
            var x = (int) (rect.X * image.Width);
            var y = (int) (rect.Y * image.Height);
            var width = (int) (rect.Width * image.Width);
            var height = (int) (rect.Height * image.Height);

            var cropRect = new System.Drawing.Rectangle(x, y, width, height);

            return ImageDataUtils.ExtractRoiReadOnly(image, cropRect);
        }

        /// <summary>
        /// Per-box extras are looked up by box reference, and the hash of the box's rectangle serves
        /// as the tracker object id (the safety-gear analyst finds a node's box by it).
        /// </summary>
        private List<Trajectory> TrackDetectedObjects(ImageData frame,
            IReadOnlyList<BoundingBox> detectedObjects,
            Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> humanColors,
            Dictionary<BoundingBox, float[]> humanEmbeddings,
            Dictionary<BoundingBox, Tuple<ObjectColor, VehicleCategories>> vehicleAttribs,
            Dictionary<BoundingBox, float[]> vehicleEmbeddings) {
            // Collects both the active and the finished trajectories after this frame's update.
            var trajectories = new List<Trajectory>();

            var trackerDatas = new List<TrackerObjectData>();
            foreach (BoundingBox box in detectedObjects) {
                // TryGetValue leaves null where a box has no entry; boxes with other labels get
                // null for all four values.
                humanColors.TryGetValue(box, out IReadOnlyList<ObjectColor> colorsData);
                humanEmbeddings.TryGetValue(box, out float[] personIndex);
                vehicleAttribs.TryGetValue(box, out Tuple<ObjectColor, VehicleCategories> attribs);
                vehicleEmbeddings.TryGetValue(box, out float[] vehicleIndex);

                trackerDatas.Add(new DetectionAndTrackingData(box.Label, ((Rect)box).GetHashCode(), colorsData, personIndex, attribs?.Item1, attribs?.Item2 ?? VehicleCategories.None, vehicleIndex));
            }

            // The builder keeps its state across frames; detectedObjects and trackerDatas are
            // parallel by index.
            _detectedObjTrajectoryBuilder.UpdateTrajectories(frame, detectedObjects, trackerDatas);
            IEnumerable<Trajectory> active = _detectedObjTrajectoryBuilder.GetActiveTrajectories();
            IEnumerable<Trajectory> finished = _detectedObjTrajectoryBuilder.GetFinishedTrajectories();

            trajectories.AddRange(active);
            trajectories.AddRange(finished);

            return trajectories;
        }

        private List<Trajectory> TrackMotionObjects(ImageData frame, IReadOnlyList<MotionObject> motionObjects) {
            var trajectories = new List<Trajectory>();

            var boxes = new List<BoundingBox>();
            var motionTrackerDatas = new List<TrackerObjectData>();
            foreach (MotionObject motionObject in motionObjects) {
                // Each motion object becomes a box with an empty label and score 1, built from its
                // relative response rectangle.
                Rect response = motionObject.GetRelativeResponse();
                var trajectoryObject = new BoundingBox((float) response.X, (float) response.Y, (float) response.Width, (float) response.Height, "", 1);
                boxes.Add(trajectoryObject);
                // The id here is the BoundingBox hash, whereas the detected-object path hashes the
                // box cast to Rect.
                motionTrackerDatas.Add(new DetectionAndTrackingData(trajectoryObject.Label, trajectoryObject.GetHashCode(),
                    null, null, null, VehicleCategories.None, null));
            }

            // A separate builder keeps motion tracks apart from detection tracks.
            _motionObjTrajectoryBuilder.UpdateTrajectories(frame, boxes, motionTrackerDatas);
            IEnumerable<Trajectory> active = _motionObjTrajectoryBuilder.GetActiveTrajectories();
            IEnumerable<Trajectory> finished = _motionObjTrajectoryBuilder.GetFinishedTrajectories();

            trajectories.AddRange(active);
            trajectories.AddRange(finished);

            return trajectories;
        }

        /// <summary>
        /// Example: settings {Yolo|Tracking, null} combine to
        /// Yolo|Tracking|DetectingHumanOpenCv|SkeletonDetectAndFilter. Because both detector flags
        /// are then set, LoadNnsFromParameters and GetDetectedObjects use YOLO.
        /// </summary>
        private static DetectionAndTrackingOptions CombineOptionsFromAllAnalysts(IEnumerable<IDetectionAndTrackingSettings> dependentAnalystsSettings) {
            // A zero result makes Initialize return without loading anything; an empty settings
            // list also gives zero.
            DetectionAndTrackingOptions combinedOptions = 0;
            foreach (IDetectionAndTrackingSettings analystSettings in dependentAnalystsSettings) {
                if (analystSettings != null) {
                    combinedOptions |= analystSettings.GetDetectionAndTrackingOptions;
                }
                else {
                    combinedOptions |= GetDefaultDetectionAndTrackingOptions();
                }
            }

            return combinedOptions;
        }

        /// <summary>
        /// Options given to a dependent analyst whose settings entry is null.
        /// </summary>
        private static DetectionAndTrackingOptions GetDefaultDetectionAndTrackingOptions() {
            return DetectionAndTrackingOptions.DetectingHumanOpenCv |
                   DetectionAndTrackingOptions.Tracking |
                   DetectionAndTrackingOptions.SkeletonDetectAndFilter;
        }
    }
}
