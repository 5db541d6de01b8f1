/*
 * Extracts a color list for a person image by passing its skeleton keypoints alongside the pixels
 * to a k-means color extractor. GetHumanColors wraps the image and points in disposable Safe*
 * objects and runs the extractor. It keeps every second returned color, raises each one's
 * saturation and value, and frees the extractor's result before returning.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using AnalyseTools.Entities;
using Gardalor.Analysis;
using Analysis.Bricks;

namespace DetectionTrackingBaseAnalyst.Utils
{
    class KMeanColorExtractor : IDisposable
    {
        private readonly CVKMeanColorExtractor _kMeanColorExtractor;

        public KMeanColorExtractor()
        {
            var options = default(KMeanOptions);
            _kMeanColorExtractor = new CVKMeanColorExtractor();
            _kMeanColorExtractor.Initialize(options);
        }

        public IReadOnlyList<ObjectColor> GetHumanColors(ImageData personImage, Skeleton skeleton)
        {
            RelPoint[] bodyRelPoints = SkeletonToRelPoints(skeleton);
            SafeKMeanResult colors;
            using (var safeImage = new SafeImage(personImage.Data, personImage.Width, personImage.Height, personImage.Stride))
            using (var safeRelPoints = new SafePointArray(bodyRelPoints))
            using (var dataToProcess = new SafeKMeanData(safeImage, safeRelPoints))
            {
                colors = (SafeKMeanResult)_kMeanColorExtractor.Process(dataToProcess);
                var objectColors = new List<ObjectColor>();
                // Stepping by 2 keeps indices 0, 2, 4 and so on, so a result of 5 colors yields 3.
                for (int i = 0; i < colors.ColorCount; i += 2)
                {
                    double h;
                    double s;
                    double v;
                    // Result components are 0 to 1 values, scaled to 0 to 255 for the HSV
                    // conversion and divided back by 255 for ObjectColor.
                    ColorTools.ColorMath.RgbToHsv(colors[i].R * 255, colors[i].G * 255, colors[i].B * 255, out h, out s, out v);
                    // Saturation and value are raised by 20% and capped at 1, so 0.5 becomes 0.6
                    // and 0.9 becomes 1.
                    s = Math.Min(s * 1.2, 1);
                    v = Math.Min(v * 1.2, 1);
                    byte r;
                    byte g;
                    byte b;
                    ColorTools.ColorMath.HsvToRgb(h, s, v, out r, out g, out b);
                    objectColors.Add(new ObjectColor(r / 255f, g / 255f, b / 255f));
                }
                
                // Freed only after every kept color has been copied into an ObjectColor.
                _kMeanColorExtractor.DisposeResult(colors);
                return objectColors;
            }
        }

        private static RelPoint[] SkeletonToRelPoints(Skeleton skeleton)
        {
            // The array always has 17 slots: a skeleton with fewer nodes leaves the rest at their
            // default value, and one with more than 17 throws IndexOutOfRangeException.
            var bodyRelPoints = new RelPoint[17];
            for (int i = 0; i < skeleton.Nodes.Length; i++)
            {
                bodyRelPoints[i] = new RelPoint { X = skeleton.Nodes[i].RelPoint.X, Y = skeleton.Nodes[i].RelPoint.Y };
            }

            return bodyRelPoints;
        }
        public void Dispose()
        {
            _kMeanColorExtractor.Dispose();
        }
    }
}
