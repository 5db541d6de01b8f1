/*
 * Holds a detected vehicle's image and box, with an optional attribute pair (Item1 color, Item2
 * category) and an embedding vector. The two-argument constructor leaves both extras null; the
 * four-argument one chains to it, so consumers must handle a missing pair or vector.
 */
using System;
using Gardalor;
using AnalyseTools.Entities;
using Gardalor.Analysis;

namespace DetectionTrackingBaseAnalyst
{
    public sealed class VehicleDetectionData
    {
        public VehicleDetectionData(ImageData objectImage, BoundingBox objectBox)
        {
            ObjectImage = objectImage;
            ObjectBox = objectBox;
        }

        public VehicleDetectionData(ImageData objectImage, BoundingBox objectBox,
            Tuple<ObjectColor, VehicleCategories> attribs, float[] vehicleEmbeddings) : this(objectImage, objectBox)
        {
            Attribs = attribs;
            VehicleEmbeddings = vehicleEmbeddings;
        }

        public ImageData ObjectImage { get; }
        public BoundingBox ObjectBox { get; }

        public Tuple<ObjectColor, VehicleCategories> Attribs { get; }
        public float[] VehicleEmbeddings { get; }
    }
}
