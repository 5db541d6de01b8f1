/*
 * Shared base for the counting strategies that the plugin runs on each frame. Each subclass
 * returns one count per zone, reports whether it is enabled for averaging and how often it should
 * be calibrated, and receives calibration totals.
 */
using CrowdCounter.Common;
using System.Collections.Generic;
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using System.Drawing;

namespace CrowdCounterPlugins
{
    public abstract class CrowdCountMethod
    {
        /// <summary>
        /// Subclasses set this; the plugin averages counts only from enabled methods and calibrates
        /// only disabled ones.
        /// </summary>
        protected bool enabled;

        public abstract int[] CountZones(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones,
            PluginTools.PerspectiveMapper mapper, CrowdCounterMode mode, CrowdCounterSettings settings);

        public bool IsEnabled()
        {
            return enabled;
        }

        public abstract int GetInterval();

        public abstract void Calibrate(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PluginTools.PerspectiveMapper mapper, int totalCount, CrowdCounterMode mode);

        public abstract void Prepare(ImageFrame frame, FrameProcessor processor, List<DetectZoneDef> zones, PluginTools.PerspectiveMapper mapper);

        /// <summary>
        /// Treats the rect as fractions of the frame and truncates; for example, X 0.25 on a
        /// 640-wide frame becomes 160.
        /// </summary>
        protected Rectangle ToPixelRect(System.Windows.Rect rect, Size frameSize)
        {
            return new Rectangle((int)(rect.X * frameSize.Width), (int)(rect.Y * frameSize.Height), (int)(rect.Width * frameSize.Width), (int)(rect.Height * frameSize.Height));
        }
    }
}
