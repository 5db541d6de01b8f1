/*
 * Implements IHeatMapCache by forwarding every call unchanged to a HeatMapCache that it creates
 * and owns, with no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using HeatMaps.Common;
using HeatMaps.GUI.ReportGenerator;

namespace HeatMapCaching
{
    public class HeatMapCacheFacade : IHeatMapCache
    {
        private readonly HeatMapCache cache;

        /// <summary>
        /// The interval reader is optional and defaults to null, and it is placed second when
        /// passed on, because HeatMapCache's constructor takes its arguments in a different order.
        /// </summary>
        public HeatMapCacheFacade(Gardalor.Common.IArchiveService archiveClient, Gardalor.Common.ISystemConfiguration bitmapRenderer, m7PtxAxH3O98Jrwsbct.ArchiveIntervalReader intervalReader = null)
        {

            cache = new HeatMapCache(archiveClient, intervalReader, bitmapRenderer);
        }

        /// <summary>
        /// Disposing the facade disposes the inner cache and with it the cached bitmaps, masks and
        /// layers.
        /// </summary>
        public void Dispose()
        {
            cache.Dispose();
        }

        public Bitmap GetBitmap(Guid channelId)
        {
            return cache.GetBitmap(channelId);
        }

        /// <summary>
        /// The ref id is passed through, so a fallback channel chosen by the cache reaches the
        /// caller.
        /// </summary>
        public Bitmap GetFirstBitmap(ref Guid channelId)
        {
            return cache.GetFirstBitmap(ref channelId);
        }

        public Bitmap GetMask(Guid channelId)
        {
            return cache.GetMask(channelId);
        }
        public Bitmap GetBoundaryBitmap(Guid channelId)
        {
            return cache.GetBoundaryBitmap(channelId);
        }

        public Dictionary<Guid, bool> GetFlags()
        {
            return cache.GetFlags();
        }

        public void StartRender(HeatMapConfig config)
        {
            cache.StartRender(config);
        }

        public void RefreshAll(HeatMapConfig config)
        {
            cache.RefreshAll(config);
        }

        public MotionActivity<double> GetActivity(Guid channelId)
        {
            return cache.GetActivity(channelId);
        }

        public MotionActivity<double> GetActivityFallback(ref Guid channelId)
        {
            return cache.GetActivityFallback(ref channelId);
        }

        public HeatMapStatus GetStatus(Guid channelId)
        {
            return cache.GetStatus(channelId);
        }
    }
}
