/*
 * Answers indexing commands for one channel by searching a single frame, or a colour query, for
 * objects and turning each hit into a searchable description. Handle dispatches on the command's
 * runtime type. Frame searches go through IndexFrame, which pads the frame to a 640 square, runs
 * the detector, keeps only the requested class and builds a class-specific index per object from a
 * crop. Colour searches skip detection and build one description straight from the requested
 * colours. Cross-camera searches also turn the descriptions into frame links.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ChannelAnalysts;
#pragma warning disable 0649
namespace InteractiveSearchHost
{
    internal class IndexingCommandHandler
    {
        /// <summary>
        /// Built from the perspective settings in the constructor; only the cross-camera search
        /// uses it.
        /// </summary>
        private readonly ServiceHost.FrameLinkWriter frameLinkWriter;
        private readonly Guid channelId;
        private readonly Gardalor.Analysis.VideoAnalysts.DetectionClasses detectionClasses;
        private readonly AnalysisTypes.AnalyticsSource analyticsSource;
        private readonly bool filtersEnabled;
        /// <summary>
        /// The enableFilters and classes arguments are used only to answer
        /// GetAvailableFiltersCommand.
        /// </summary>
        public IndexingCommandHandler(AnalysisTypes.AnalyticsSource source, Gardalor.Analysis.BasePerspectiveInitialiseSettings perspectiveSettings, bool enableFilters, Guid channel, Gardalor.Analysis.VideoAnalysts.DetectionClasses classes)
        {
            analyticsSource = source;
            frameLinkWriter = new ServiceHost.FrameLinkWriter(perspectiveSettings);
            channelId = channel;
            detectionClasses = classes;
            filtersEnabled = enableFilters;
        }
        /// <summary>
        /// A colour command can be passed to FindObjects, so it is also a FindObjectsCommand, and
        /// both branches reach the same method, which tells them apart again. Any other command
        /// type returns null.
        /// </summary>
        public object Handle(object command)
        {
            var colorCommand = command as CommonTools.Indexing.FindObjectByColorCommand;
            if (colorCommand != null)
            {
                return FindObjects(colorCommand);
            }
            var findCommand = command as CommonTools.Indexing.FindObjectsCommand;
            if (findCommand != null)
            {
                return FindObjects(findCommand);
            }
            var crossCameraCommand = command as CommonTools.Indexing.FindObjectsCrossCameraCommand;
            if (crossCameraCommand != null)
            {
                return FindObjectsCrossCamera(crossCameraCommand);
            }
            if (command as CommonTools.Indexing.GetAvailableFiltersCommand != null)
            {
                return GetAvailableFilters(detectionClasses, filtersEnabled);
            }
            if (command as CommonTools.Indexing.GetMotionTrackingEnabledCommand != null)
            {
                return analyticsSource.GetTrackingOptions().HasFlag(CommonTools.DetectionAndTracking.DetectionAndTrackingOptions.TrackingMotionObjects);
            }
            return null;
        }
        /// <summary>
        /// Maps each detection class flag to its search filter, so Person plus Vehicle gives
        /// {Humans, Vehicles}. When filters are disabled the set is empty whatever the classes are.
        /// </summary>
        private static HashSet<CommonTools.Indexing.SearchFilterType> GetAvailableFilters(Gardalor.Analysis.VideoAnalysts.DetectionClasses classes, bool enabled)
        {
            var filters = new HashSet<CommonTools.Indexing.SearchFilterType>();
            if (!enabled)
            {
                return filters;
            }
            if (classes.HasFlag(Gardalor.Analysis.VideoAnalysts.DetectionClasses.Misc))
            {
                filters.Add(CommonTools.Indexing.SearchFilterType.Misc);
            }
            if (classes.HasFlag(Gardalor.Analysis.VideoAnalysts.DetectionClasses.Person))
            {
                filters.Add(CommonTools.Indexing.SearchFilterType.Humans);
            }
            if (classes.HasFlag(Gardalor.Analysis.VideoAnalysts.DetectionClasses.Vehicle))
            {
                filters.Add(CommonTools.Indexing.SearchFilterType.Vehicles);
            }
            return filters;
        }

        private List<Gardalor.Archiving.FramePartLink> FindObjectsCrossCamera(CommonTools.Indexing.FindObjectsCrossCameraCommand command)
        {
            // Only humans are searched for here, and colour and pattern handling are both off.
            FrameBuffer frame = command.FullFrame;
            var descriptions = IndexFrame(frame, null, false, false, Gardalor.Analysis.PossibleClasses.Human);
            var links = frameLinkWriter.CreateFrameLinks(channelId, frame, descriptions);
            // The boxes are in units of the 640 square the frame was padded into, so they are
            // scaled back to the frame.
            if (frame.GetWidth() <= 640 && frame.GetHeight() <= 640)
            {
                // For a 320x240 frame the factors are 2.0 and about 2.67. A frame wider or taller
                // than 640 was not padded, so its links are not scaled.
                links.ForEach(link => link.place.Scale(640.0 / frame.GetWidth(), 640.0 / frame.GetHeight()));
            }
            return links;
        }

        private IReadOnlyList<Gardalor.Analysis.IMotionObjectDescription> FindObjects(CommonTools.Indexing.FindObjectsCommand command)
        {
            var byColor = false;
            // The block is read as a 24-bit image with the given stride and stamped with the
            // current local time, and that time is carried into every description.
            var frame = new FrameBuffer(command.BlockWidth, command.BlockHeight, command.BlockBytes,
                DateTime.Now, 24, command.BlockStride);
            Gardalor.Analysis.PossibleClasses objectClass = command.ObjectType;
            ICollection<Color> colors = null;
            var colorCommand = command as CommonTools.Indexing.FindObjectByColorCommand;
            if (colorCommand != null)
            {
                byColor = true;
                colors = colorCommand.Colors;
            }
            // A pattern search that detects nothing still yields one whole-frame object, as set up
            // in IndexFrame.
            var isPattern = command is CommonTools.Indexing.FindPatternObjectCommand;
            return IndexFrame(frame, colors, byColor, isPattern, objectClass);
        }

        /// <summary>
        /// The colour path never looks at the pixels: it returns one description over the unit
        /// rectangle, with subtype 0, built from the requested colours. If building it fails, the
        /// single list entry is null.
        /// </summary>
        private IReadOnlyList<Gardalor.Analysis.IMotionObjectDescription> IndexFrame(FrameBuffer frame, ICollection<Color> colors, bool byColor, bool isPattern, Gardalor.Analysis.PossibleClasses objectClass = Gardalor.Analysis.PossibleClasses.NoClass)
        {
            ClassFilter filter = new ClassFilter();
            filter.ObjectClass = objectClass;
            if (byColor)
            {
                var description = CreateColorDescription(new AnalysisTypes.DetectedObject(new System.Windows.Rect(0, 0, 1, 1), filter.ObjectClass, 0), colors, frame.GetTimestamp());
                return new List<Gardalor.Analysis.IMotionObjectDescription> {description};
            }
            var paddedFrame = PadFrame(frame, 640);
            // The detector sees the padded frame, so the rectangles and the later crops come from
            // the padded image. ClassFilter keeps only exact class matches, so asking for NoClass
            // keeps only NoClass detections.
            var objects = analyticsSource.Detect(paddedFrame).Select(ToDetectedObject).Where(filter.MatchesClass).ToList();
            if (isPattern && objects.Count == 0)
            {
                var subType = 0;
                // The fallback object covers the unit rectangle. It gets subtype 1 for vehicles
                // and 0 for any other class.
                if (filter.ObjectClass == Gardalor.Analysis.PossibleClasses.Vehicle)
                {
                    subType = 1;
                }
                var wholeFrameObject = new AnalysisTypes.DetectedObject(new System.Windows.Rect(0, 0, 1, 1), filter.ObjectClass, subType);
                objects.Add(wholeFrameObject);
            }
            return IndexObjects(paddedFrame, objects);
        }

        private static FrameBuffer PadFrame(
            FrameBuffer frame, int size)
        {
            // A frame larger than the target on either side is returned as it is, with no padding.
            if (frame.GetWidth() > size || frame.GetHeight() > size)
            {
                return frame;
            }
            // The frame's rows are copied into the top-left corner of a zero-filled 24-bit square,
            // and the rest stays black. For size 640 each row is 1920 bytes and the buffer is
            // 1,228,800 bytes. The new buffer is passed a stride of 0.
            var rowLength = size * 3;
            var data = new byte[rowLength * size];
            for (var row = 0; row < frame.GetHeight(); row++)
            {
                Buffer.BlockCopy(frame.GetData(), row * frame.GetStride(), data, row * rowLength, frame.GetStride());
            }
            return new FrameBuffer(size, size, data, frame.GetTimestamp(), 24, 0);
        }

        private static AnalysisTypes.DetectedObject ToDetectedObject(AnalysisTypes.DetectionItem item)
        {
            // Map returns a pair: the analysis class and a subtype, which become the object's
            // class and subtype.
            var mapped = AnalysisTypes.ClassMapper.Map(item.GetClassId());
            return new AnalysisTypes.DetectedObject((System.Windows.Rect) item, mapped.Item1, mapped.Item2);
        }

        private static Gardalor.Analysis.IMotionObjectDescription CreateColorDescription(AnalysisTypes.DetectedObject detectedObject,
            ICollection<Color> colors, DateTime timestamp)
        {
            // A null object gives a null description. Any exception while building the index is
            // logged and also gives null.
            if (detectedObject == null)
            {
                return null;
            }
            Gardalor.Analysis.ObjectDescription description = null;
            try
            {
                var index = new InteractiveSearch.Common.McIndex(CreateColorIndex(detectedObject, colors));
                description = new Gardalor.Analysis.ObjectDescription(detectedObject.GetRect(), index, timestamp, Guid.NewGuid());
            }
            catch (Exception ex)
            {
                ServiceHost.AppLogger.GetInstance()?.Error(ex,
                    "Error occured while trying to create color index");
            }
            return description;
        }

        private static CrossCameraGrouping.IMotionObjectSignature CreateColorIndex(
            AnalysisTypes.DetectedObject detectedObject,
            ICollection<Color> colors)
        {
            var objClass = detectedObject.GetObjectClass();
            // Colour queries have no appearance features, so a single zero feature is used, and
            // the final true flag marks the index as built from colours.
            var features = new float[1];
            switch (objClass)
            {
                case Gardalor.Analysis.PossibleClasses.NoClass:
                    return new InteractiveSearch.Common.Indexes.EmptyIndex();
                case Gardalor.Analysis.PossibleClasses.Human:
                    var personColors = ToObjectColors(colors);
                    return new InteractiveSearch.Common.Indexes.PersonIndex(features, personColors, true);
                case Gardalor.Analysis.PossibleClasses.Vehicle:
                    var category = detectedObject.GetSubType();
                    // Single throws unless exactly one colour was given, and
                    // CreateColorDescription turns that into a logged null description. A null
                    // colour collection fails the same way in ToObjectColors.
                    var vehicleColor = ToObjectColors(colors).Single();
                    return new InteractiveSearch.Common.Indexes.VehicleIndex(features, vehicleColor, category, true);
                case Gardalor.Analysis.PossibleClasses.Misc:
                    return new InteractiveSearch.Common.Indexes.MiscIndex(detectedObject.GetSubType());
                default:
                    throw new ArgumentOutOfRangeException(nameof(objClass), objClass,
                        "Failed to get index of unknown class");
            }
        }

        private static List<Gardalor.Analysis.ObjectColor> ToObjectColors(ICollection<Color> colors)
        {
            var result = new List<Gardalor.Analysis.ObjectColor>();
            foreach (Color color in colors)
            {
                // Colours with any alpha map to channels in 0..1, so (255, 128, 0) becomes (1,
                // about 0.502, 0). Fully transparent colours become (-1, -1, -1), which lies
                // outside that range.
                var objectColor = color.A > 0
                    ? new Gardalor.Analysis.ObjectColor((float) color.R / 255, (float) color.G / 255, (float) color.B / 255)
                    : new Gardalor.Analysis.ObjectColor(-1, -1, -1);
                result.Add(objectColor);
            }
            return result;
        }

        private IReadOnlyList<Gardalor.Analysis.IMotionObjectDescription> IndexObjects(
            FrameBuffer frame,
            IReadOnlyList<AnalysisTypes.DetectedObject> objects)
        {
            var descriptions = new List<Gardalor.Analysis.IMotionObjectDescription>();
            // Null or empty input gives an empty list, not null.
            if (objects == null || objects.Count <= 0)
            {
                return descriptions;
            }
            // The try wraps the whole loop, so an exception on one object is logged and stops the
            // loop, and the descriptions built before it are still returned.
            try
            {
                foreach (var detectedObject in objects)
                {
                    var rect = detectedObject.GetRect();
                    // The crop is cut from the frame passed in, which is the padded frame when
                    // called from IndexFrame. That keeps it in the same coordinates as the
                    // detector's rectangles.
                    var crop = FrameCropper.Crop(frame, rect);
                    var index = new InteractiveSearch.Common.McIndex(CreateIndex(crop, detectedObject));
                    // Each description gets a fresh Guid and the frame's timestamp. For padded
                    // frames that timestamp is copied from the original frame.
                    var description = new Gardalor.Analysis.ObjectDescription(detectedObject.GetRect(), index, frame.GetTimestamp(),
                        Guid.NewGuid());
                    descriptions.Add(description);
                }
            }
            catch (Exception ex)
            {
                ServiceHost.AppLogger.GetInstance()?.Error(ex,
                    "Error occured while indexing objects");
            }
            return descriptions;
        }

        private CrossCameraGrouping.IMotionObjectSignature CreateIndex(
            FrameBuffer crop, AnalysisTypes.DetectedObject detectedObject)
        {
            var objClass = detectedObject.GetObjectClass();
            switch (objClass)
            {
                case Gardalor.Analysis.PossibleClasses.NoClass:
                    return new InteractiveSearch.Common.Indexes.EmptyIndex();
                case Gardalor.Analysis.PossibleClasses.Human:
                    // Person and vehicle features come from the analytics source run on the crop,
                    // and the false flag marks them as measured, not taken from a query.
                    var personFeatures = analyticsSource.GetPersonFeatures(crop);
                    var personColors = analyticsSource.GetPersonColors(crop).ToList();
                    return new InteractiveSearch.Common.Indexes.PersonIndex(personFeatures, personColors, false);
                case Gardalor.Analysis.PossibleClasses.Vehicle:
                    var vehicleFeatures = analyticsSource.GetVehicleFeatures(crop);
                    var category = detectedObject.GetSubType();
                    Gardalor.Analysis.ObjectColor vehicleColor;
                    var vehicleCategory = (Gardalor.Analysis.VehicleCategories) category;
                    // An object with no vehicle category gets float.MinValue in every colour
                    // channel and keeps its detector subtype. Otherwise the analytics source
                    // returns both a colour and a category, and that category replaces the subtype
                    // stored in the index.
                    if (vehicleCategory == Gardalor.Analysis.VehicleCategories.None)
                    {
                        vehicleColor = new Gardalor.Analysis.ObjectColor(float.MinValue, float.MinValue, float.MinValue);
                    }
                    else
                    {
                        var colorAndCategory = analyticsSource.GetVehicleColorAndCategory(crop, vehicleCategory);
                        vehicleColor = colorAndCategory.Item1;
                        category = (int) colorAndCategory.Item2;
                    }
                    return new InteractiveSearch.Common.Indexes.VehicleIndex(vehicleFeatures, vehicleColor, category, false);
                case Gardalor.Analysis.PossibleClasses.Misc:
                    // Misc objects are indexed only by their subtype, and no features or colours
                    // are read from the crop.
                    return new InteractiveSearch.Common.Indexes.MiscIndex(detectedObject.GetSubType());
                default:
                    // A class outside these four cases throws, and IndexObjects catches it, which
                    // ends indexing of the remaining objects.
                    throw new ArgumentOutOfRangeException(nameof(objClass), objClass,
                        "Failed to get index of unknown class");
            }
        }

        private sealed class ClassFilter
        {
            public Gardalor.Analysis.PossibleClasses ObjectClass;

            public ClassFilter()
            {
            }

            /// <summary>
            /// An exact equality test, used as the Where predicate after detections are mapped in
            /// IndexFrame.
            /// </summary>
            internal bool MatchesClass(AnalysisTypes.DetectedObject obj) =>
                obj.GetObjectClass() == ObjectClass;
        }
    }

}
#pragma warning restore 0649
