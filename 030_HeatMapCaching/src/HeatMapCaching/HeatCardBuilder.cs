/*
 * Projects per-camera heat-map bitmaps onto a floor-plan image. For each camera, the plan's stored
 * field-of-view quadrilateral is used to perspective-warp that camera's bitmap into plan
 * coordinates. The warped layers are then averaged pixel by pixel into one semi-transparent
 * overlay, which is drawn on top of the plan image. Cameras without a plan entry or field of view
 * are left out. A helper also narrows a list of channels to those placed on the plan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using PluginTools;
using PluginContracts;

namespace HeatMapCaching
{
    using AppPlan = System.Drawing.Bitmap;

    public static class HeatCardBuilder
    {
        /// <summary>
        /// Returns the loaded plan with the overlay drawn on it, or null if the plan cannot be
        /// loaded or no camera could be placed; the warped intermediates are disposed here, while
        /// the input camera bitmaps stay with the caller.
        /// </summary>
        public static AppPlan BuildPlanOverlay(Gardalor.Common.IFloorPlan planWidget, Dictionary<Guid, AppPlan> cameras)
        {
            if (planWidget == null) return null;
            var plan = LoadPlan(planWidget);
            if (plan == null)
            {
                ReportContext.GetLogger()?.GardalorError("Failed to upload an image of a plan for placing a thermal card");
                return null;
            }

            var planSquares = new List<AppPlan>();

            foreach (var camera in cameras)
            {
                var planSquare = GetPlanWithCameraFieldView(planWidget, plan, camera.Key, camera.Value);
                if (planSquare != null) planSquares.Add(planSquare);
            }


            // MergePlans draws onto this same plan bitmap and returns it.
            plan = MergePlans(plan, planSquares);

            DisposeBitmaps(planSquares);

            return plan;
        }

        public static void DisposeBitmaps(List<AppPlan> planSquares)
        {
            if (planSquares != null)
                foreach (var square in planSquares)
                    square.Dispose();
        }

        /// <summary>
        /// Each output pixel averages the RGB of the layers whose alpha there exceeds 10 and gets a
        /// fixed alpha of 102 (0.4 × 255), or stays fully transparent if no layer covers it. For
        /// example, red (200,0,0) and blue (0,0,100) average to (100,0,50) with integer division.
        /// Returns null when there are no layers or the largest layer exceeds the plan.
        /// </summary>
        private static AppPlan MergePlans(AppPlan plan, List<AppPlan> planSquares)
        {
            if (plan == null || planSquares == null || planSquares.Count == 0) return null;

            var maxWidth = 0;
            var maxHeight = 0;

            foreach (var planSquare in planSquares)
            {
                var w = planSquare.Size.Width;
                var h = planSquare.Size.Height;
                if (w > maxWidth)
                    maxWidth = w;
                if (h > maxHeight)
                    maxHeight = h;
            }

            if (maxWidth > plan.Size.Width || maxHeight > plan.Size.Height) return null;

            // The merged size is the largest layer extent, anchored at the plan's origin.
            var merged = new AppPlan(maxWidth, maxHeight);

            for (var y = 0; y < maxHeight; y++)
            {
                for (var x = 0; x < maxWidth; x++)
                {
                    var drawingColors = new List<Color>();
                    foreach (var planSquare in planSquares)
                    {
                        // A layer smaller than the current position contributes nothing there.
                        if (x < planSquare.Size.Width)
                            if (y < planSquare.Size.Height)
                            {
                                var color = planSquare.GetPixel(x, y);
                                if (color.A > 10) // т.е. если это не прозрачный пиксел
                                    drawingColors.Add(color);
                            }
                    }

                    // если попалась полностью прозрачная точка (в которой тепловая карта не проявилась)
                    var meanR = 0;
                    var meanG = 0;
                    var meanB = 0;

                    var meanA = 0;
                    if (drawingColors.Count > 0)
                    {
                        var countR = drawingColors.Count;

                        foreach (var color in drawingColors)
                        {
                            meanR += color.R;
                            meanG += color.G;
                            meanB += color.B;
                        }

                        meanR /= countR;
                        meanG /= countR;
                        meanB /= countR;
                        meanA = (int)(0.4 * 255); // какая-то непрозрачность
                    }

                    var color2 = Color.FromArgb(meanA, meanR, meanG, meanB);
                    merged.SetPixel(x, y, color2);
                }
            }

            var rect = new System.Drawing.Rectangle(0, 0, merged.Size.Width, merged.Size.Height);

            // Draws the merged layer at its own size at the top-left of the plan, changing the
            // plan bitmap in place.
            using (var gr = Graphics.FromImage(plan))
            {
                gr.DrawImage(merged, rect);
            }

            merged.Dispose();

            return plan;
        }

        private static AppPlan GetPlanWithCameraFieldView(Gardalor.Common.IFloorPlan planWidget, AppPlan plan, Guid cameraId, AppPlan camera)
        {
            if (planWidget == null) return null;
            // The source is cast to Plan; each missing link below returns null, so the camera is
            // left out of the overlay.
            var planCameras = ((Plan)planWidget.GetSource()).cameras;
            if (planCameras == null) return null;
            // Plan cameras are matched by channel id, and the first match wins.
            var planCamera = planCameras.Find(item => item.channel_id == cameraId);
            if (planCamera == null) return null;
            var fieldOfView = planCamera.CameraFieldOfView;
            if (fieldOfView == null) return null;

            return MapCameraViewToPlan(plan, camera, fieldOfView.TopLeftPoint, fieldOfView.TopRightPoint,
                fieldOfView.BottomRightPoint, fieldOfView.BottomLeftPoint);
        }

        private static AppPlan MapCameraViewToPlan(AppPlan plan, AppPlan camera, System.Windows.Point topLeftPoint, System.Windows.Point topRightPoint, System.Windows.Point bottomRightPoint, System.Windows.Point bottomLeftPoint)
        {
            if (plan == null || camera == null) return null;
            // Corner coordinates are truncated to whole pixels before warping.
            var topLeft = new System.Drawing.Point((int) topLeftPoint.X, (int) topLeftPoint.Y);
            var topRight = new System.Drawing.Point((int) topRightPoint.X, (int) topRightPoint.Y);
            var bottomRight = new System.Drawing.Point((int) bottomRightPoint.X, (int) bottomRightPoint.Y);
            var bottomLeft = new System.Drawing.Point((int) bottomLeftPoint.X, (int) bottomLeftPoint.Y);


            // WarpQuad receives the corners in top-left, top-right, bottom-left, bottom-right
            // order.
            var mapped = ColorTools.PerspectiveWarp.WarpQuad(camera, topLeft, topRight, bottomLeft, bottomRight);
            return mapped;
        }


        /// <summary>
        /// Tries the host's plan-image service first; if that throws or returns null, it falls back
        /// to the local image file, and returns null if that file does not exist.
        /// </summary>
        private static AppPlan LoadPlan(Gardalor.Common.IFloorPlan plan)
        {
            if (plan == null) return null;

            byte[] img = null;
            try
            {
                img = ReportContext.GetHostContext().Protected().ImagesForPlans()
                    .GetImageFromURI(plan.ImageId);
            }
            catch (Exception e)
            {
                ReportContext.GetLogger()?.GardalorError(e, "Heat cards.Could not consider a plan from the server.");
            }

            if (img != null)
                return new AppPlan(new System.IO.MemoryStream(img));

            var path = plan.GetFullPathToImage();

            if (System.IO.File.Exists(path))
                return new AppPlan(path);

            return null;
        }

        /// <summary>
        /// Returns the plan's camera ids that also appear in heatSourcesIds, in plan order, or null
        /// when the list is null or empty.
        /// </summary>
        public static List<Guid> FilterCameraChannels(Gardalor.Common.IFloorPlan planWidget, List<Guid> heatSourcesIds)
        {
            if (heatSourcesIds == null || heatSourcesIds.Count == 0) return null;

            return ((Plan)planWidget.GetSource()).cameras.Select(o => o.channel_id)
                .ToList().Where(heatSourcesIds.Contains).ToList();
        }
    }
}
