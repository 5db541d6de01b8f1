/*
 * Turns detections into object descriptions that each carry an McIndex signature, from either one
 * analysis frame or a list of tracked trajectories. Both paths parse each raw label into a class
 * and an integer. They map the class to a DetectionClasses flag, drop classes not in the enabled
 * set, and build the signature through CreateIndex. Any exception inside either loop is logged and
 * ends that loop. The objects already built are still returned, so the result may be partial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using AnalysisTypes;
using CommonTools.Algorithms.Tracking;
using ChannelAnalysts;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Indexes;
using InteractiveSearchHost.ServiceHost;

namespace InteractiveSearchHost
{
    internal class ObjectIndexBuilder
    {
        /// <summary>
        /// Flag set of detection classes to index; tested with HasFlag for every object.
        /// </summary>
        private readonly DetectionClasses myUsedClasses;
        
        public ObjectIndexBuilder(DetectionClasses usedClasses)
        {
            myUsedClasses = usedClasses;
        }

        public IReadOnlyList<IMotionObjectDescription> BuildDescriptions(AnalysisFrame result, DateTime time)
        {
            var indexedObjs = new List<IMotionObjectDescription>();
            var objects = result.GetDetectedObjects();
            // No detections, null or empty, yields an empty list, never null.
            if (objects == null || objects.Count <= 0)
                return indexedObjs;

            try
            {
                foreach (var obj in objects)
                {
                    Tuple<PossibleClasses, int> parsedDetection = ClassMapper.ParseRawLabel(obj.GetRawLabel());
                    DetectionClasses detectionClass =  ClassMapper.GetDetectionClass(parsedDetection.Item1);
                    bool isEnabled = myUsedClasses.HasFlag(detectionClass);

                    if (!isEnabled)
                    {
                        // Объекты других классов не наша забота - пропускаем
                        continue;
                    }

                    // When the frame has no entry for this object, TryGetValue leaves the out
                    // value null. For a human, CreateIndex then calls ToList on null, which throws
                    // and the catch ends the whole loop.
                    result.GetHumanColors()
                        .TryGetValue(obj, out IReadOnlyList<ObjectColor> humanColors);
                    result.GetHumanIndex()
                        .TryGetValue(obj, out float[] humanIndex);

                    result.GetVehicleColor()
                        .TryGetValue(obj, out Tuple<ObjectColor, VehicleCategories> vehicleParams);
                    result.GetVehicleIndex()
                        .TryGetValue(obj, out float[] vehicleIndex);

                    var index = new McIndex(
                        CreateIndex(
                            parsedDetection.Item1,
                            parsedDetection.Item2,
                            humanColors,
                            humanIndex,
                            vehicleParams?.Item1,
                            vehicleParams?.Item2 ?? VehicleCategories.None,
                            vehicleIndex)
                    );

                    // Each description gets a fresh Guid, so the same object in different frames
                    // is not linked by id on this path.
                    var desc = new ObjectDescription(
                        (Rect)obj,
                        index,
                        time,
                        Guid.NewGuid()
                    );

                    indexedObjs.Add(desc);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Instance?.Error(ex, "Error occured while indexing objects");
            }

            return indexedObjs;
        }

        /// <summary>
        /// Unlike BuildDescriptions, the class attributes come from data stored on the trajectory
        /// node rather than from frame lookups.
        /// </summary>
        public IReadOnlyList<IMotionObjectDescription> BuildFromTrajectories(IReadOnlyList<Trajectory> objects)
        {
            var indexedObjs = new List<IMotionObjectDescription>();
            if (objects == null || objects.Count <= 0)
                return indexedObjs;

            try
            {
                foreach (var traj in objects)
                {
                    // Only finished trajectories produce a description.
                    if (!traj.IsFinished)
                        continue;

                    var trajNode = Trajectory.GetLastNodeCreatedFromDetection(traj);
                    var objRect = trajNode.ObjRect;
                    // The node data is cast to DetectionAndTrackingData; any other data type
                    // throws, and the catch ends the loop.
                    var detectionData = (DetectionAndTrackingData) trajNode.Data;
                    Tuple<PossibleClasses, int> parsedDetection = ClassMapper.ParseRawLabel(detectionData.RawLabel);
                    DetectionClasses detectionClass = ClassMapper.GetDetectionClass(parsedDetection.Item1);
                    bool isEnabled = myUsedClasses.HasFlag(detectionClass);

                    if (!isEnabled)
                    {
                        // Объекты других классов не наша забота - пропускаем
                        continue;
                    }

                    var index = new McIndex(
                        CreateIndex(
                            parsedDetection.Item1,
                            parsedDetection.Item2,
                            detectionData.HumanColors,
                            detectionData.HumanIndex,
                            detectionData.VehicleColor,
                            detectionData.VehicleCategory,
                            detectionData.VehicleIndex)
                    );

                    // The trajectory's own Id and the node's time are used, so the description
                    // refers back to the track.
                    var desc = new ObjectDescription(
                        objRect,
                        index,
                        trajNode.Time,
                        traj.Id
                    );

                    indexedObjs.Add(desc);
                }
            }
            catch (Exception ex)
            {
                AppLogger.Instance?.Error(ex, "Error occured while indexing objects");
            }

            return indexedObjs;
        }

        /// <summary>
        /// Builds a class-specific signature; the int parameter is the second value from the parsed
        /// label.
        /// </summary>
        private static CrossCameraGrouping.IMotionObjectSignature CreateIndex(
            PossibleClasses category,
            int speed,
            IReadOnlyList<ObjectColor> humanColors,
            float[] humanIndex,
            ObjectColor vehicleColor,
            VehicleCategories vehicleCategory,
            float[] vehicleIndex)
        {
            switch (category)
            {
                case PossibleClasses.NoClass: return new EmptyIndex();
                // humanColors must be non-null here, since ToList throws on null.
                case PossibleClasses.Human: return new PersonIndex(humanIndex, humanColors.ToList(), false);
                case PossibleClasses.Vehicle:
                    // UTurnVehicle is folded into Car before the value is used.
                    vehicleCategory = vehicleCategory == VehicleCategories.UTurnVehicle
                        ? VehicleCategories.Car
                        : vehicleCategory;
                    ObjectColor color;
                    int vehicleCategoryValue = speed;
                    // For 5, the color becomes three float.MinValue components and the category
                    // value stays 5. Otherwise the given color and (int)vehicleCategory are used;
                    // for example, 2 with UTurnVehicle gives the vehicle color and (int)Car.
                    if (speed == 5)
                    {
                        color = new ObjectColor(float.MinValue, float.MinValue, float.MinValue);
                    }
                    else
                    {
                        color = vehicleColor;
                        vehicleCategoryValue = (int) vehicleCategory;
                    }

                    return new VehicleIndex(vehicleIndex, color, vehicleCategoryValue, false);
                // Misc stores the parsed integer itself.
                case PossibleClasses.Misc: return new MiscIndex(speed);
                default:
                    // Any other class throws; both callers catch it, log it and stop their loop.
                    throw new ArgumentOutOfRangeException(nameof(category),
                        category,
                        "Failed to get index of unknown class");
            }
        }
    }
}
