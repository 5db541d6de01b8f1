/*
 * Turns each frame's detected object boxes into a zoom window in normalized 0..1 picture
 * coordinates, emitted as an AutoZoomEvent. StartSession must run first, since it sets the size
 * limits GetRectsFromFrame filters by. Kept boxes are unioned, and CalcZoomRect centers a scaled
 * copy of the whole picture on them, then shifts it back inside. Zoom state, the last zoom and the
 * time objects were last seen persist across frames. After more than 1.5 seconds without objects
 * the full picture is emitted once, and output stops until objects return.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using MelteRo.Providing;
using AutoZoom;

namespace AutoZoomPlugins
{
    [Guid("87206A47-7423-4060-B4EC-A9EFC518EA78")]
    [MacroscopSdk.LocalizedName("Plugins.AutoZoom.AutoZoomPluginName")]
    public class AutoZoomPlugin : RealTimeFrameProviderPlugin
    {
        // Private fields
        private static readonly Rect DefaultRect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Objects must be missing for longer than this (1.5 s) before the zoom resets to the full
        /// picture.
        /// </summary>
        private static readonly TimeSpan ResetSpan = new TimeSpan(0, 0, 0, 1, 500);
        private DateTime lastObjectsTime;
        private Rect currentZoom;
        private bool zoomActive;
        private AutoZoom.AutoZoomSettings settings;
        private double minObjectWidth;
        private double minObjectHeight;
        private double maxObjectWidth;
        private double maxObjectHeight;
        private Guid providerId;

        // work with ServerSettings and parameters
        public override bool IsAsynchronous() => false;

        /// <summary>
        /// A missing parameter object, or one of another type, falls back to default settings; the
        /// size limits are cached as fields for per-frame filtering.
        /// </summary>
        public override void StartSession(Guid provider, EventsDeclaration e, DataProvidingStartingParameters p)
        {
            AutoZoom.AutoZoomSettings startSettings = p.Parameters.Settings as AutoZoom.AutoZoomSettings;
            settings = startSettings == null
                             ? AutoZoom.AutoZoomSettings.DefaultSettings()
                             : new AutoZoom.AutoZoomSettings(startSettings);
            providerId = provider;
            minObjectWidth = settings.MinObjectWidth;
            minObjectHeight = settings.MinObjectHeight;
            maxObjectWidth = settings.MaxObjectWidth;
            maxObjectHeight = settings.MaxObjectHeight;
        }

        // work with frames
        public override void ProcessFrame(FrameEvent frameEvent, FrameData frame, ProducedEvents producedEvents)
        {
            List<Rect> rects = GetRectsFromFrame(frame);
            DateTime frameTime = frameEvent.GetTime();

            // With no objects, the zoom resets only once the timeout since the last frame with
            // objects has passed, so brief detection gaps keep the current zoom.
            if (rects.Count == 0)
            {
                if (IsResetTimeoutExpired(frameTime, lastObjectsTime))
                {
                    zoomActive = false;
                    AutoZoomEvent resetEvent = new AutoZoomEvent(DefaultRect);
                    EventProduced.Invoke(resetEvent, false);
                }
            }
            else
            {
                zoomActive = true;
                lastObjectsTime = frameTime;
            }

            // While active without objects, CalcAutoZoomCurrentZoom hands back the stored zoom, so
            // it is repeated each frame until the timeout.
            if (!zoomActive)
            {
                return;
            }

            AutoZoomEvent autoZoom = new AutoZoomEvent(CalcAutoZoomCurrentZoom(rects));
            EventProduced.Invoke(autoZoom, false);
        }

        private Rect CalcAutoZoomCurrentZoom(List<Rect> rects)
        {
            Rect zoom = currentZoom;
            if (rects.Count > 0)
            {
                zoom = UnionRects(rects);

                zoom.Intersect(DefaultRect);

                zoom = CalcZoomRect(zoom);
                currentZoom = zoom;
            }

            return zoom;
        }

        private List<Rect> GetRectsFromFrame(FrameData frame)
        {
            if (frame == null)
            {
                return new List<Rect>();
            }

            List<Rect> rects = new List<Rect>(frame.Items.Count);

            foreach (IFrameDataItem frameDataItem in frame.Items)
            {
                Rect rect = frameDataItem.CalcFinalBoundingRect();
                // Each box is clipped to the normalized 0..1 picture; a box wholly outside becomes
                // Rect.Empty, whose size no setting allows. Boxes outside the settings' min/max
                // object size are left out.
                rect.Intersect(DefaultRect);
                if (IsObjectSizeAllowed(rect))
                {
                    rects.Add(rect);
                }
            }

            return rects;
        }

        /// <summary>
        /// All four bounds are inclusive, so a box exactly at a limit is kept.
        /// </summary>
        private bool IsObjectSizeAllowed(Rect rect)
        {
            return
                rect.Width >= minObjectWidth
                && rect.Width <= maxObjectWidth
                && rect.Height >= minObjectHeight
                && rect.Height <= maxObjectHeight;
        }

        /// <summary>
        /// The comparison is strictly greater, so a gap of exactly 1.5 seconds does not reset, and
        /// nothing resets while zoom is already inactive.
        /// </summary>
        private bool IsResetTimeoutExpired(DateTime currentTime, DateTime lastTime) =>
            zoomActive && currentTime - lastTime > ResetSpan;

        /// <summary>
        /// Grows the first box to cover each further one; rects[0] would throw on an empty list,
        /// which the caller's Count check rules out.
        /// </summary>
        private static Rect UnionRects(List<Rect> rects)
        {
            Rect union = rects[0];
            for (int i = 1; i < rects.Count; i++)
            {
                union.Union(rects[i]);
            }
            return union;
        }

        /// <summary>
        /// Example: objects (0.85, 0.1, 0.1, 0.1) give center (0.9, 0.15) and scale 0.25, so the
        /// window is 0.25 by 0.25 at X 0.775; its right edge 1.025 passes 1, so X becomes 0.75.
        /// </summary>
        private Rect CalcZoomRect(Rect objectsRect)
        {
            GetCenterScaleOfRect(objectsRect, out Point center, out double scale);
            Rect zoom = DefaultRect;
            zoom.Scale(scale, scale);

            zoom.Location = new Point(center.X - zoom.Width * 0.5,
                                      center.Y - zoom.Height * 0.5);
            if (zoom.X < 0)
            {
                zoom.X = 0;
            }

            if (zoom.Y < 0)
            {
                zoom.Y = 0;
            }

            if (zoom.X + zoom.Width > 1)
            {
                zoom.X = 1 - zoom.Width;
            }

            if (zoom.Y + zoom.Height > 1)
            {
                zoom.Y = 1 - zoom.Height;
            }

            return zoom;
        }

        private void GetCenterScaleOfRect(Rect rect, out Point center, out double scale)
        {
            center = new Point(rect.X + rect.Width * 0.5, rect.Y + rect.Height * 0.5);
            // The window side is 2.5 times the longer side of the objects' union, e.g. width 0.2
            // gives 0.5, capped at 1 so the window never outgrows the picture.
            if (rect.Width > rect.Height)
            {
                scale = rect.Width * 2.5;
            }
            else
            {
                scale = rect.Height * 2.5;
            }

            if (scale > 1)
            {
                scale = 1;
            }
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Output is returned unchanged; this class adds only its zoom events.
        /// </summary>
        public override OutputData PassThroughOutput(Guid frameProvider, DataObtainingParameters data, OutputData outputData)
        {
            return outputData;
        }
    }
}
