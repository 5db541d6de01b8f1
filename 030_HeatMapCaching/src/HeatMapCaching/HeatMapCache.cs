/*
 * Builds, caches and serves per-channel heat map images, activity masks, motion activity and
 * camera availability flags. StartRender creates the ArchiveHeatMapProvider and saves the base
 * criteria, and RefreshAll does nothing until StartRender has run. For each channel,
 * ComposeHeatMap builds or reuses a linked chain of report layers kept in layers. ComposeActivity
 * then composes that same chain again and takes the motion map's activity. Results are gathered in
 * new dictionaries and copied into the cached ones only after every channel succeeded, and the
 * getters read those cached dictionaries by channel id.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using HeatMaps.Common;
using HeatMaps.GUI.ReportGenerator;

namespace HeatMapCaching
{
    public class HeatMapCache : IHeatMapCache
    {
        private readonly Gardalor.Common.IArchiveService archiveClient;
        private readonly Gardalor.Common.ISystemConfiguration bitmapRenderer;
        /// <summary>
        /// Head (outermost layer) of each channel's layer chain; each layer links inward through
        /// GetNext, and the chain is kept between refreshes so existing layers can be reused.
        /// </summary>
        private readonly Dictionary<Guid, ReportLayer> layers;
        private readonly Dictionary<Guid, Bitmap> bitmaps;
        private readonly Dictionary<Guid, Bitmap> masks;
        /// <summary>
        /// Camera availability per channel id, replaced wholesale by every RefreshAll.
        /// </summary>
        private readonly Dictionary<Guid, bool> flags;
        private readonly Dictionary<Guid, MotionActivity<double>> activities;
        private readonly Dictionary<Guid, HeatMapStatus> statuses;
        /// <summary>
        /// Null until StartRender has run; RefreshAll returns early while it is null.
        /// </summary>
        private ArchiveHeatMapProvider provider;
        /// <summary>
        /// Base criteria without a per-channel id, copied for each channel in RefreshAll.
        /// </summary>
        private QueryCriteria criteria;
        private readonly m7PtxAxH3O98Jrwsbct.ArchiveIntervalReader intervalReader;

        public HeatMapCache(Gardalor.Common.IArchiveService archiveClient, m7PtxAxH3O98Jrwsbct.ArchiveIntervalReader intervalReader,
                                   Gardalor.Common.ISystemConfiguration bitmapRenderer)
        {

            this.archiveClient = archiveClient;
            this.intervalReader = intervalReader;
            this.bitmapRenderer = bitmapRenderer;

            layers = new Dictionary<Guid, ReportLayer>();

            bitmaps = new Dictionary<Guid, Bitmap>();
            activities = new Dictionary<Guid, MotionActivity<double>>();

            masks = new Dictionary<Guid, Bitmap>();

            flags = new Dictionary<Guid, bool>();

            statuses = new Dictionary<Guid, HeatMapStatus>();
        }

        public Bitmap GetBitmap(Guid channelId)
            {
                return bitmaps.ContainsKey(channelId) ? bitmaps[channelId] : null;
            }

        public MotionActivity<double> GetActivity(Guid channelId)
        {
                // Safe to index activities after checking bitmaps because RefreshAll fills both
                // with the same channel keys.
                return bitmaps.ContainsKey(channelId) ? activities[channelId] : null;
            }

        /// <summary>
        /// When the requested channel is missing, substitutes the first cached entries in
        /// enumeration order and writes that channel id back through the ref parameter; with
        /// nothing cached it returns null and leaves the id unchanged.
        /// </summary>
        public MotionActivity<double> GetActivityFallback(ref Guid channelId)
        {
            var activity = GetActivity(channelId);

            if ((activity == null) && (bitmaps != null) && (activities != null) && (activities.Count > 0))
            {
                channelId = bitmaps.FirstOrDefault().Key;
                return activities.FirstOrDefault().Value;
            }

            return activity;
        }

        public HeatMapStatus GetStatus(Guid channelId)
        {
                // Channels with no entry report NoArchive rather than throwing.
                return statuses.ContainsKey(channelId) ? statuses[channelId] : HeatMapStatus.NoArchive;
            }

        public Bitmap GetMask(Guid channelId)
        {
                return masks.ContainsKey(channelId) ? masks[channelId] : null;
            }
        /// <summary>
        /// Walks from the outermost layer inward and composes the first layer that sits directly
        /// below a ChannelInfoImage or HeatCardWidget, i.e. the image without its overlays. For
        /// info -&gt; card -&gt; motion map -&gt; archive frame it composes from the motion map;
        /// when the head is already a motion map, no layer follows an overlay and null is returned.
        /// </summary>
        public Bitmap GetBoundaryBitmap(Guid channelId)
        {
            var layer = layers.ContainsKey(channelId) ? layers[channelId] : null;
            ReportLayer found = null;
            ReportLayer previous = null;
            while (layer != null)
            {
                var previousIsInfo = (previous is ChannelInfoImage);
                var previousIsCard = (previous is HeatCardWidget);
                var currentIsInfo = (layer is ChannelInfoImage);
                var currentIsCard = (layer is HeatCardWidget);
                if ((previousIsCard || previousIsInfo) && !(currentIsCard || currentIsInfo))
                {
                    found = layer;
                    break;
                }
                else
                {
                    previous = layer;
                    layer = layer.GetNext();
                }
            }
                return found?.Compose(true);
            
            }

        /// <summary>
        /// Returns the live dictionary, so callers see it cleared and refilled by later refreshes.
        /// </summary>
        public Dictionary<Guid, bool> GetFlags()
            {
                return flags;
            }

        /// <summary>
        /// Same fallback as GetActivityFallback: a missing id is replaced by the first cached
        /// channel and written back through ref.
        /// </summary>
        public Bitmap GetFirstBitmap(ref Guid channelId)
        {
            var bitmap = GetBitmap(channelId);

            if ((bitmap == null) && (bitmaps != null) && (bitmaps.Count > 0))
            {
                channelId = bitmaps.FirstOrDefault().Key;
                return bitmaps.FirstOrDefault().Value;
            }

            return bitmap;
        }

        public void StartRender(HeatMapConfig config)
        {
            // A null config is ignored, so any earlier provider and criteria stay in effect.
            if (config == null)
            {
                return;
            }
            provider = new ArchiveHeatMapProvider(archiveClient, config.Criteria(), config.NormalizationMode());
            criteria = config.Criteria();
            RefreshAll(config);
        }

        public void RefreshAll(HeatMapConfig config)
        {
            if (provider == null)
            {
                return;
            }

            if (config == null)
            {
                return;
            }
            // Copies the criteria saved by StartRender back onto the config. The loop below
            // gives each channel's layers their own copy of it with that channel's ChannelId.
            config.Criteria(criteria);
            // Flags are cleared and refilled before the channel loop, so they are already updated
            // even if a channel below throws.
            var availability = provider.GetCameraAvailability();
            flags.Clear();
            foreach (var item in availability)
            {
                flags.Add(item.Key, item.Value);
            }

            // Building into fresh dictionaries means an exception for any channel leaves the
            // cached bitmaps, activities and masks from the previous refresh untouched.
            var newBitmaps = new Dictionary<Guid, Bitmap>();
            var newActivities = new Dictionary<Guid, MotionActivity<double>>();
            var newMasks = new Dictionary<Guid, Bitmap>();
            // A channel id listed twice makes Add throw.
            foreach (var item in config.ChannelIds())
            {
                config.Criteria(new QueryCriteria(criteria) { ChannelId = item });
                var bitmap = ComposeHeatMap(config, provider);
                newBitmaps.Add(item, bitmap);
                MotionActivity<double> activity;
                var mask = ComposeActivity(item, out activity);
                newMasks.Add(item, mask);
                newActivities.Add(item, activity);
            }

            bitmaps.Clear();
            foreach (var item in newBitmaps)
            {
                bitmaps.Add(item.Key, item.Value);
            }

            activities.Clear();
            foreach (var item in newActivities)
            {
                activities.Add(item.Key, item.Value);
            }

            masks.Clear();
            foreach (var item in newMasks)
            {
                masks.Add(item.Key, item.Value);
            }
        }

        public void Dispose()
        {
                foreach (var item in bitmaps.Values)
                {
                    item.Dispose();
                }
                foreach (var item in masks.Values)
                {
                    item.Dispose();
                }
                foreach (var item in layers.Values)
                {
                    item.Dispose();
                }
            }

        /// <summary>
        /// Builds the chain from the inside out: a black background of ImageSize, then the archive
        /// frame, then the motion map, then the card widget when ShowGrid is set and the info image
        /// when ShowLabels is set. Existing motion and info layers from the channel's previous
        /// chain are reused and relinked onto the fresh inner layers. The new head replaces the
        /// stored chain before it is composed.
        /// </summary>
        private Bitmap ComposeHeatMap(HeatMapConfig config, IActivitySource source)
        {
            if (config == null)
            {
                return null;
            }

            var channelId = config.Criteria().ChannelId;
            MotionMapLayer motionLayer = null;
            HeatCardWidget cardLayer = null;
            ChannelInfoImage infoLayer = null;
            // Scans the previous chain so its motion map and info layers can be reused; if a type
            // appears more than once, the innermost one wins.
            var layer = layers.ContainsKey(channelId) ? layers[channelId] : null;
            while (layer != null)
            {
                MotionMapLayer motionMap = layer as MotionMapLayer;
                if (motionMap != null)
                {
                    motionLayer = motionMap;
                }
                ChannelInfoImage info = layer as ChannelInfoImage;
                if (info != null)
                {
                    infoLayer = info;
                }
                layer = layer.GetNext();
            }

            ReportLayer result = new SolidColorLayer(config.ImageSize(), Color.Black);
            result = new ArchiveFrameLayer(archiveClient, intervalReader, bitmapRenderer, result, config.Criteria());
            // Appearance is configured before the motion layer is created or reused, so both cases
            // render with the current scheme, scale, opacity and radius.
            config.Appearance().Configure(config.ColorScheme(), config.Scale(), OpacityHelper.GetOpacity(config.Opacity()), config.Radius());
            if (motionLayer == null)
            {
                result = new MotionMapLayer(bitmapRenderer, result, config.Criteria(), config.Appearance(), source);
            }
            else
            {
                // A reused motion layer only gets the new criteria and source when ShowScale is
                // set, and the new frame renderer when ShowTitle is set; otherwise it keeps its
                // earlier settings.
                if (config.ShowScale())
                { motionLayer.SetRequest(config.Criteria()); motionLayer.SetMotionSource(source); }
                if (config.ShowTitle())
                { motionLayer.SetFrameRenderer(config.Appearance()); }
                motionLayer.SetNext(result);
                result = motionLayer;
            }

            if (config.ShowGrid())
            {
                var renderer = new ColorSchemeHeatMapRenderer(config.Appearance().GetPalette(), config.Appearance().GetScale());
                if (cardLayer == null)
                {
                    result = new HeatCardWidget(result, config.Criteria(), renderer);
                }
                else
                {
                    if (config.ShowTitle())
                    { cardLayer.SetRenderer(renderer); }
                    cardLayer.SetNext(result);
                    result = cardLayer;
                }
            }

            if (config.ShowLabels())
            {
                if (infoLayer == null)
                {
                    result = new ChannelInfoImage(bitmapRenderer, result, config.Criteria());
                }
                else
                {
                    if (config.ShowScale())
                    { infoLayer.SetCriteria(config.Criteria()); }
                    infoLayer.SetNext(result);
                    result = infoLayer;
                }
            }

            // Replaces the channel's previous chain head so the next refresh and GetBoundaryBitmap
            // see this chain.
            if (layers.ContainsKey(channelId))
            {
                layers[channelId] = result;
            }
            else
            {
                layers.Add(channelId, result);
            }

            return layers[channelId].Compose(false);
        }

        /// <summary>
        /// Composes the whole stored chain with true as the mask, then walks the chain for its
        /// innermost motion map layer and returns that layer's motion map as the activity. Without
        /// a motion layer both the mask and the activity come back null.
        /// </summary>
        private Bitmap ComposeActivity(Guid channelId, out MotionActivity<double> activity)
        {
            MotionMapLayer motionLayer = null;
            var layer = layers.ContainsKey(channelId) ? layers[channelId] : null;
            activity = null;
            var bitmap = layer.Compose(true);
            while (layer != null)
            {
                MotionMapLayer motionMap = layer as MotionMapLayer;
                if (motionMap != null)
                {
                    motionLayer = motionMap;
                }
                layer = layer.GetNext();
            }
            if (motionLayer != null)
            {
                activity = motionLayer.GetMotionMap();
                return bitmap;
            }
            return null;
        }
    }
}
