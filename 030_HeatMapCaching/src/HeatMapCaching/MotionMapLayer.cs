/*
 * Renders a heat map of motion activity for the request's channel and time window, rotated to
 * match the channel. Activity is read from the source only when the request changes, but it is
 * rendered again on each UpdateImage, so a new renderer only needs a redraw. Compose reads
 * GetMotionMap and GetRequest to choose its missing-data and out-of-schedule messages.
 */
using System.Drawing;
using CommonTools;
using PluginContracts;

namespace HeatMapCaching
{
    public class MotionMapLayer : ReportLayer
    {
        private readonly Gardalor.Common.ISystemConfiguration bitmapRenderer;

        private IHeatMapRenderer frameRenderer;

        private IActivitySource motionSource;

        private QueryCriteria request;

        private HeatMaps.Common.MotionActivity<double> motionMap;

        private bool needsReload;

        /// <summary>
        /// A null configuration throws at once; the renderer and activity source are stored as
        /// given.
        /// </summary>
        public MotionMapLayer(Gardalor.Common.ISystemConfiguration renderer, ReportLayer next,
            QueryCriteria criteria, IHeatMapRenderer heatMapRenderer, IActivitySource activitySource)
        {
            if (renderer == null)
            {
                throw new System.ArgumentNullException("pluginsConfigReader");
            }

            bitmapRenderer = renderer;
            frameRenderer = heatMapRenderer;
            motionSource = activitySource;
            nextLayer = next;
            request = criteria;
            needsReload = true;
        }

        public HeatMaps.Common.MotionActivity<double> GetMotionMap()
        {
            return motionMap;
        }

        public void SetRequest(QueryCriteria criteria)
        {
            if (criteria != null)
            {
                if (criteria != request)
                {
                    request = criteria;
                    isDirty = true;
                    needsReload = true;
                }
            }
        }

        public QueryCriteria GetRequest()
        {
            return request;
        }

        public void SetFrameRenderer(IHeatMapRenderer heatMapRenderer)
        {
            frameRenderer = heatMapRenderer;
            isDirty = true;
        }

        protected override void UpdateImage()
        {
            if (needsReload)
            {
                // A null result is kept and still rendered; Compose then reports a missing motion
                // map.
                motionMap = motionSource.GetActivity(request);
            }

            Image = frameRenderer.RenderActivity(motionMap, true);
            var rotationMode = GetRotationMode(bitmapRenderer, request.ChannelId);
            Image = ApplyRotation(Image, rotationMode);
            isDirty = false;
            needsReload = false;
        }

        /// <summary>
        /// needsReload is not set here, so the new source is first queried on a changed request or
        /// a load still pending.
        /// </summary>
        public void SetMotionSource(IActivitySource activitySource)
        {
            motionSource = activitySource;
        }
    }
}
