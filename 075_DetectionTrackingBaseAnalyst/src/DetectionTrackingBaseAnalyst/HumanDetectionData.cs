/*
 * Holds a detected person's image and box, plus an optional skeleton, color list and embedding
 * vector. The two-argument constructor leaves those three null; the five-argument one chains to it
 * and then fills them, so consumers must allow for null extras.
 */
using System.Collections.Generic;
using Gardalor;
using AnalyseTools.Entities;
using Gardalor.Analysis;

namespace DetectionTrackingBaseAnalyst
{
    public sealed class HumanDetectionData
    {
        public HumanDetectionData(ImageData objectImage, BoundingBox objectBox)
        {
            ObjectImage = objectImage;
            ObjectBox = objectBox;
        }
        public HumanDetectionData(ImageData objectImage, BoundingBox objectBox, Skeleton skeleton, IReadOnlyList<ObjectColor> colors, float[] embeddings) : this(objectImage, objectBox)
        {
            Skeleton = skeleton;
            Colors = colors;
            Embeddings = embeddings;
        }

        public ImageData ObjectImage { get; }
        public BoundingBox ObjectBox { get; }
        public Skeleton Skeleton { get; }
        public IReadOnlyList<ObjectColor> Colors { get; }

        public float[] Embeddings { get; }
    }
}
