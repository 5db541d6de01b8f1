/*
 * A per-channel heat map cache. StartRender and RefreshAll fill it from a config, and the getters
 * read the results by channel id. The ref getters may replace a missing id with a cached one, and
 * disposing the cache frees its images.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using HeatMaps.Common;
using HeatMaps.GUI.ReportGenerator;

namespace HeatMapCaching
{
    public interface IHeatMapCache : IDisposable
    {
        Bitmap GetBitmap(Guid channelId);
        Bitmap GetFirstBitmap(ref Guid channelId);
        Bitmap GetMask(Guid channelId);
        Bitmap GetBoundaryBitmap(Guid channelId);
        Dictionary<Guid, bool> GetFlags();
        void StartRender(HeatMapConfig config);
        void RefreshAll(HeatMapConfig config);
        MotionActivity<double> GetActivity(Guid channelId);
        MotionActivity<double> GetActivityFallback(ref Guid channelId);
        HeatMapStatus GetStatus(Guid channelId);
    }
}
