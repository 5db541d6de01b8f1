/*
 * Diagnostic helpers driven by marker files in the working directory. One reads an output folder
 * from a file, two draw head keypoints or labelled head crops onto frame bitmaps and save them as
 * images, and one reports whether a single-GPU marker file exists. Crop file names come from a
 * counter that all calls share.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using HardHatDetection.Common;

namespace AlertZoneRules
{
    internal static class DebugHelper
    {
        /// <summary>
        /// Running counter for crop file names, shared by every SaveHeadCrops call for the life of
        /// the process, so names keep increasing across frames, e.g. 0000.png then 0001.png.
        /// </summary>
        private static int _index;
        public static Tuple<bool, string> ReadDebugConfig()
        {
            // Without the marker file the result is (false, empty). With it, the first line is the
            // output folder, which is created if needed; an empty file gives (true, null).
            if (!File.Exists(@"HHDEBUG"))
                return new Tuple<bool, string>(false, string.Empty);
            var path = File.ReadAllLines("HHDEBUG").FirstOrDefault();
            if (path != null)
                Directory.CreateDirectory(path);
            return new Tuple<bool, string>(true, path);
        }
        public static void SaveHeadPoints(VideoFrame frame, HeadInfo skeleton, string path_)
        {
            var activeBrush = new SolidBrush(Color.Chartreuse);
            var notActiveBrush = new SolidBrush(Color.Crimson);
            var bitmap = FrameBitmapConverter.ConvertToBitmap(frame);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                foreach (var point in skeleton.KeyPoints())
                {
                    // Keypoint positions are normalized, so they are scaled by the frame size,
                    // e.g. X 0.5 on a 640-wide frame marks x 320.
                    var markX = point.Position().X * frame.Width();
                    var markY = point.Position().Y * frame.Height();
                    // Points with confidence above 0.4 are drawn in the first colour and the rest
                    // in the second.
                    var brush = point.Confidence() > 0.4f ? activeBrush : notActiveBrush;
                    graphics.FillEllipse(brush, markX + 1, markY + 1, 3, 3);
                }
            }
            bitmap.Save(path_);
        }

        public static void SaveHeadCrops(VideoFrame frameImage,
            IReadOnlyList<FrameDetection> bb, string path)
        {
            foreach (var box in bb)
            {
                Bitmap pic = FrameBitmapConverter.ConvertToBitmap(
                    FrameCropper.CropNormalized(frameImage, (System.Windows.Rect) box.Data));
                Graphics g = Graphics.FromImage(pic);
                // Paints a white band over the bottom 20 pixels as the background for the label,
                // which is drawn 15 pixels above the bottom.
                g.FillRectangle(new SolidBrush(Color.White), new System.Drawing.Rectangle(0, pic.Height - 20, pic.Width, pic.Height));
                var ffDraw = new Font("Lucida Console", 10f);
                var textBrush = new SolidBrush(Color.Black);
                string label;
                Pen pen;
                switch (box.HeadDetectionResult)
                {
                    case HeadDetectionResultType.Undefined:
                        label = "Undefined";
                        pen = new Pen(Color.Black, 2f);
                        break;
                    case HeadDetectionResultType.HumanNoHead:
                        label = "HumanNoHead";
                        pen = new Pen(Color.Yellow, 2f);
                        break;
                    case HeadDetectionResultType.HumanWrongHead:
                        label = "HumanWrongHead";
                        pen = new Pen(Color.DarkViolet, 2f);
                        break;
                    case HeadDetectionResultType.HumanInHardHat:
                        label = "HumanInHardHat";
                        pen = new Pen(Color.Green, 2f);
                        break;
                    case HeadDetectionResultType.HumanWithoutHardHat:
                        label = "HumanWithoutHardHat";
                        pen = new Pen(Color.Red, 2f);
                        break;
                    default:
                        // A result value outside these five cases throws and stops saving the
                        // remaining boxes.
                        throw new ArgumentOutOfRangeException();
                }

                var headRect = box.FaceInfo.Region;
                g.DrawRectangle(pen, headRect);
                g.DrawString(label, ffDraw, textBrush, 0f, pic.Height - 15);
                pic.Save(path + $"\\{_index++:D4}.png");
            }
        }

        public static bool IsSingleGpu()
        {
            return File.Exists(@"ISSINGLEGPU");
        }
    }
}
