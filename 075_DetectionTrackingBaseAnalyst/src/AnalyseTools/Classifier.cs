using System;
using System.Collections.Generic;
using System.Windows;
using Analysis.Bricks;
using AnalyseTools.DetectedObjects;
using AnalyseTools.Entities;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace AnalyseTools.DetectedObjects
{
    /// <summary>
    /// An object a classifier found, in picture units.
    /// </summary>
    public class DetectedObject
    {
        public DetectedObject(System.Drawing.RectangleF objectRect)
        {
            ObjectRect = objectRect;
        }

        public System.Drawing.RectangleF ObjectRect { get; }
    }
}

namespace AnalyseTools.Classifier
{
    /// <summary>
    /// Size limits of the objects to look for, relative to the picture; DetectionZone limits the search to a part of it.
    /// </summary>
    public class IndexatorParameters
    {
        public float MaxIxObjHeight;
        public float MinIxObjHeight;
        public float MaxIxObjWidth;
        public float MinIxObjWidth;
        public Rect? DetectionZone;
    }

    public class IndexatorClassifierParameters
    {
        public IndexatorClassifierParameters(IndexatorParameters parameters)
        {
            Parameters = parameters;
        }

        public IndexatorParameters Parameters { get; }
    }
}

namespace AnalyseTools.Classifier.HumanClassifier
{
    /// <summary>
    /// Person detector over the HOG+SVM block of the vision library (066 CVHogSvmHumanClassifier).
    /// </summary>
    public sealed class HogSvmClassifier : IDisposable
    {
        private readonly IImageResizer resizer;
        private readonly CVHogSvmHumanClassifier classifier = new CVHogSvmHumanClassifier();
        private IndexatorParameters parameters;

        public HogSvmClassifier(IImageResizer resizer)
        {
            this.resizer = resizer;
        }

        public unsafe void Initialize(IndexatorClassifierParameters classifierParameters)
        {
            parameters = classifierParameters.Parameters;
            classifier.Initialize(new ClassificationOptions
            {
                MinHeightRel = parameters.MinIxObjHeight,
                MaxHeightRel = parameters.MaxIxObjHeight,
                ClassifierPreset = (int)ClassificationPreset.Default,
                ClassifierPath = null
            });
        }

        /// <summary>
        /// Persons in the picture, within the detection zone when one is set; the motion map is not used to narrow the search.
        /// </summary>
        public IEnumerable<DetectedObject> Classify(ImageData image, MotionMap motionMap)
        {
            var zone = parameters?.DetectionZone;
            var area = zone.HasValue
                ? new[] { new RelRect { Pos = new RelPoint { X = (float)zone.Value.X, Y = (float)zone.Value.Y }, Size = new RelSize { Width = (float)zone.Value.Width, Height = (float)zone.Value.Height } } }
                : new RelRect[0];
            var found = new List<DetectedObject>();
            using (var safeImage = new SafeImage(image.Data, image.Width, image.Height, image.Stride))
            using (var data = new SafeClassificationData(safeImage, area))
            {
                var result = (SafeClassificationResult)classifier.Process(data);
                for (int i = 0; i < result.ResponsesCount; i++)
                {
                    var rect = result[i].Rect;
                    var objectRect = new Rect(rect.Pos.X, rect.Pos.Y, rect.Size.Width, rect.Size.Height);
                    if (objectRect.Height >= parameters.MinIxObjHeight && objectRect.Height <= parameters.MaxIxObjHeight &&
                        objectRect.Width >= parameters.MinIxObjWidth && objectRect.Width <= parameters.MaxIxObjWidth)
                        found.Add(new DetectedObject(new System.Drawing.RectangleF((float)objectRect.X, (float)objectRect.Y, (float)objectRect.Width, (float)objectRect.Height)));
                }
                classifier.DisposeResult(result);
            }
            return found;
        }

        public void Dispose() => classifier.Dispose();
    }
}
