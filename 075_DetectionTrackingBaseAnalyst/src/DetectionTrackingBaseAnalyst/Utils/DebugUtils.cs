/*
 * Debug helpers: a single-GPU switch read from whether a flag file exists, and a routine that
 * draws skeleton keypoints onto a bitmap of the image and writes it under a tick-based name.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Gardalor;
using AnalyseTools.Entities;
using CommonTools.Imaging;

namespace DetectionTrackingBaseAnalyst.Utils
{
    public class DebugUtils
    {
        public static string Key12 = "KEY12_PLACEHOLDER";
        public static string Iv11 = "IV11_PLACEHOLDER";
        private const string SingleGpuFileFlag = "FRSINGLEGPU";
        public static bool IsSingleGpuMode()
        {
            // The relative name is resolved against the process's current directory.
            return File.Exists(SingleGpuFileFlag);
        }

        public static void DrawAndSaveSkeleton(ImageData image, Skeleton skeleton, string saveDir)
        {
            using var resultImage = BitmapUtils.BGRVectorToBitmap(image);
            using var gAnnotedImage = Graphics.FromImage(resultImage);
            
            var greenPen = new Pen(Color.Chartreuse);
            var redPen = new Pen(Color.Crimson);
            foreach (var skeletonNode in skeleton.Nodes)
            {
                // Relative coordinates become pixels, shifted by 1.5 so the 3x3 circle centres on
                // the point; (0.5, 0.25) on a 640x480 image draws from (318.5, 118.5).
                float x = skeletonNode.RelPoint.X * resultImage.Width - 1.5f;
                float y = skeletonNode.RelPoint.Y * resultImage.Height - 1.5f;
                // A confidence of exactly 0.4 counts as low and is drawn red.
                var pen = skeletonNode.Confidence > 0.4 ? greenPen : redPen;
                gAnnotedImage.DrawEllipse(pen, x, y, 3, 3);
            }
            string path = Path.Combine(saveDir, $"{DateTime.Now.Ticks}.jpg");
            resultImage.Save(path);
        }
    }
}
