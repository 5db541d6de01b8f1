/*
 * Finds people in an image with a HOG/SVM classifier. GetBoxesOpenCv first rescales the image with
 * ScaleWithKeepRatio, passes the result and the motion map to the classifier, and turns every
 * detected rectangle into a box labelled "person" with confidence 1.0. The detector owns the
 * classifier, setting it up in the constructor and releasing it in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Gardalor;
using AnalyseTools.Classifier;
using AnalyseTools.Classifier.HumanClassifier;
using AnalyseTools.DetectedObjects;
using AnalyseTools.Entities;
using Gardalor.Analysis;
using Gardalor.Services;
using CommonTools.Indexing;
using MotionMap = Gardalor.Common.FrameMetadata;

namespace DetectionTrackingBaseAnalyst
{
    class LegacyHumanDetector : IDisposable
    {
        private readonly HogSvmClassifier _cascadeClassifier;
        private readonly IImageResizer _resizer;

        public LegacyHumanDetector(IImageResizer resizer)
        {
            var parameters = new IndexatorClassifierParameters(new IndexatorParameters
            {
                MaxIxObjHeight = 0.8f,
                MinIxObjHeight = 0.02f,
                MaxIxObjWidth = 0.8f,
                MinIxObjWidth = 0.02f,
                DetectionZone = null
            });

            _resizer = resizer;
            _cascadeClassifier = new HogSvmClassifier(resizer);
            _cascadeClassifier.Initialize(parameters);
        }

        public void Dispose()
        {
            _cascadeClassifier?.Dispose();
        }

        public IReadOnlyList<BoundingBox> GetBoxesOpenCv(ImageData imageFull, MotionMap motionMap)
        {
            var imageDataForHumanDetection = ScaleWithKeepRatio(imageFull, 550, 240, _resizer);
            IEnumerable<DetectedObject> detectedObjects = _cascadeClassifier.Classify(imageDataForHumanDetection, motionMap);
            // Every box gets the same label and a fixed confidence of 1.0, so the label is the
            // only class information that reaches later stages.
            var boxes = detectedObjects.Select(x =>
                new BoundingBox(x.ObjectRect.X, x.ObjectRect.Y, x.ObjectRect.Width, x.ObjectRect.Height, "person", 1.0f)).ToList();

            return boxes;
        }

        static ImageData ScaleWithKeepRatio(ImageData image, int width, int height, IImageResizer imageResizer)
        {
            // Dividing by the smaller of the two ratios keeps the aspect ratio and makes the
            // result at least width by height. For 1920x1080, 1920/550 ≈ 3.49 and 1080/240 = 4.5,
            // so the factor is 3.49 and the result is 550x309. A smaller image such as 275x120 has
            // a factor of 0.5 and is enlarged to 550x240.
            var xFactor = Math.Min(image.Width / (double)width, image.Height / (double)height);
            var newWidth = (int)Math.Round(image.Width / xFactor);
            var newHeight = (int)Math.Round(image.Height / xFactor);
            var inputImageSize = new Size(newWidth, newHeight);

            image = imageResizer.ScaleImage(image, inputImageSize, ScaleQuality.Medium);

            return image;
        }
    }
}
