using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Gardalor.Common;
using Gardalor.Services;
using NeuralInference;
using Size = System.Drawing.Size;

namespace AnalyseTools.Entities
{
    /// <summary>
    /// A detected object in picture units (0..1) with its class label and score.
    /// </summary>
    public class BoundingBox
    {
        public BoundingBox(float x, float y, float width, float height, string label, float score)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Label = label;
            Score = score;
        }

        public float X { get; }
        public float Y { get; }
        public float Width { get; }
        public float Height { get; }
        public string Label { get; }
        public float Score { get; }

        public static implicit operator Rect(BoundingBox box) => new Rect(box.X, box.Y, box.Width, box.Height);

        public Detection ToDetection() => new Detection(X, Y, Width, Height, Label, Score);

        public static BoundingBox From(Detection detection)
        {
            var rect = (Rect)detection;
            return new BoundingBox((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, detection.GetLabel(), detection.GetScore());
        }
    }

    /// <summary>
    /// Body joints of a person (the pose network's 17 joints) relative to the crop they were found in.
    /// </summary>
    public class Skeleton
    {
        public Skeleton(PoseSkeleton pose)
        {
            Pose = pose;
            Nodes = pose.GetAllJoints().Select(joint => new SkeletonNode(joint)).ToArray();
        }

        public PoseSkeleton Pose { get; }

        public SkeletonNode[] Nodes { get; }

        public bool IsFullBody() => Pose.HasSufficientConfidence();

        public Rect GetFullBodyRect() => Pose.GetBoundingBox();

        public static Skeleton AdjustSkeleton(Skeleton skeleton, Rect region) => new Skeleton(PoseSkeleton.NormalizeToRegion(skeleton.Pose, region));
    }

    public class SkeletonNode
    {
        public SkeletonNode(Joint joint)
        {
            var position = joint.GetPosition();
            RelPoint = new PointF(position.X, position.Y);
            Confidence = joint.GetConfidence();
        }

        public PointF RelPoint { get; }

        public float Confidence { get; }
    }
}

namespace AnalyseTools.Utils
{
    using AnalyseTools.Entities;
    using ImageHelpers;

    public static class ImageDataUtils
    {
        /// <summary>
        /// Copy of the part of the picture under the relative rectangle.
        /// </summary>
        public static ImageData ExtractRoiReadOnly(ImageData image, Rect rect)
        {
            return ExtractRoiReadOnly(image, new Rectangle((int)(rect.X * image.Width), (int)(rect.Y * image.Height), (int)(rect.Width * image.Width), (int)(rect.Height * image.Height)));
        }

        public static ImageData ExtractRoiReadOnly(ImageData image, Rectangle rect)
        {
            return ImageData.From(image.CropRegion(rect));
        }
    }

    public static class GeometryUtils
    {
        /// <summary>
        /// The rectangle scaled about its centre.
        /// </summary>
        public static Rect EnlargeRect(Rect rect, double scaleX, double scaleY) => rect.ScaleAroundCenter(scaleX, scaleY);
    }

    public static class MotionObjectExtensions
    {
        /// <summary>
        /// Bounding box of the object's motion blocks, relative to the frame.
        /// </summary>
        public static Rect GetRelativeResponse(this MotionObject motionObject)
        {
            if (motionObject.XBlocks == null || motionObject.XBlocks.Length == 0)
                return Rect.Empty;
            double width = motionObject.GetFrameWidth(), height = motionObject.GetFrameHeight();
            int minX = motionObject.XBlocks.Min(), maxX = motionObject.XBlocks.Max();
            int minY = motionObject.YBlocks.Min(), maxY = motionObject.YBlocks.Max();
            return new Rect(minX / width, minY / height, (maxX - minX + 1) / width, (maxY - minY + 1) / height);
        }
    }
}

namespace AnalyseTools.Tracking
{
    using AnalyseTools.Entities;
    using CommonTools.Algorithms.Tracking;

    /// <summary>
    /// The tracker of the inference part (TrackManager) over the analyst's boxes and pictures.
    /// </summary>
    public class MosseTrajectoryBuilder : TrackManager
    {
        public MosseTrajectoryBuilder(bool useAdvancedTracking, IImageResizer imageResizer, float minWidth, float minHeight)
            : base(useAdvancedTracking, imageResizer, minWidth, minHeight)
        {
        }

        public void UpdateTrajectories(ImageData frame, IReadOnlyList<BoundingBox> boxes, IReadOnlyList<TrackerObjectData> objectData)
        {
            ProcessFrame(frame, boxes.Select(box => box.ToDetection()).ToList(), objectData);
        }

        protected virtual int CostFunction(Trajectory trajectory, BoundingBox box) => base.ComputeMatchCost(trajectory, box.ToDetection());

        protected override int ComputeMatchCost(Trajectory trajectory, Detection detection) => CostFunction(trajectory, BoundingBox.From(detection));
    }
}
