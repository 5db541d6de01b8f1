using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Timing;
#if MacroscopSDKCore||MacroscopSDK
#pragma warning disable 0109
using MacroscopSDK;
#pragma warning restore 0109
#endif

namespace CrossCameraGrouping
{
    /// <summary>
    /// Класс-сервис интерактивного поиска
    /// </summary>
    public abstract class InteractiveSearchSession
        : SearchSessionBase
    {
        #region [.fields.]
        private InteractiveSearchCoordinator coordinator;
        private readonly IEnumerable<Plan> plans;
        private IDetectionFactory detectionFactory;
        private readonly IAnalyseSystemFactory analyseSystemFactory;
        /// <summary>
        /// Время начала
        /// </summary>
        private System.DateTime fromTime;
        /// <summary>
        /// Время конца
        /// </summary>
        private System.DateTime toTime;
        private Action<IFrame> frameArrived;
        private SearchCompletedHandler finished;
        private readonly Dictionary<Guid, List<Guid>> inheritedChannelsCache;
        #endregion

        #region [.ctor().]
        /// <summary>
        /// Конструктор
        /// </summary>
        protected InteractiveSearchSession(
            IEnumerable<Plan> plans,
            IAnalyseSystemFactory analyseSystemFabric,
            ISearchSettings settings)
        {
            if (plans == null)
            {
                throw new ArgumentNullException("plans");
            }
            if (analyseSystemFabric == null)
            {
                throw new ArgumentNullException("analyseSystemFabric");
            }
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            this.plans = plans;
            this.analyseSystemFactory = analyseSystemFabric;
            this.inheritedChannelsCache = settings.GetInheritedChannels();
            this.InitDetectionFactory();
        }
        #endregion

        #region [.public methods.]
        public IFrame GetFrame()
        {
            return new FramePartMotionObject(this.GetTrackedFramePart());
        }
        public DateTime GetFromTime()
        {
            return this.fromTime;
        }
        public void SetFromTime(DateTime value)
        {
            this.fromTime = value;
        }
        public DateTime GetToTime()
        {
            return this.toTime;
        }
        public void SetToTime(DateTime value)
        {
            this.toTime = value;
        }
        public void AddFrameArrived(Action<IFrame> handler)
        {
            Action<IFrame> seen = this.frameArrived;
            Action<IFrame> expected;
            do
            {
                expected = seen;
                var updated = (Action<IFrame>)Delegate.Combine(expected, handler);
                seen = Interlocked.CompareExchange(ref this.frameArrived, updated, expected);
            }
            while (!ReferenceEquals(seen, expected));
        }
        public void RemoveFrameArrived(Action<IFrame> handler)
        {
            Action<IFrame> seen = this.frameArrived;
            Action<IFrame> expected;
            do
            {
                expected = seen;
                var updated = (Action<IFrame>)Delegate.Remove(expected, handler);
                seen = Interlocked.CompareExchange(ref this.frameArrived, updated, expected);
            }
            while (!ReferenceEquals(seen, expected));
        }
        public void AddFinished(SearchCompletedHandler handler)
        {
            SearchCompletedHandler seen = this.finished;
            SearchCompletedHandler expected;
            do
            {
                expected = seen;
                var updated = (SearchCompletedHandler)Delegate.Combine(expected, handler);
                seen = Interlocked.CompareExchange(ref this.finished, updated, expected);
            }
            while (!ReferenceEquals(seen, expected));
        }
        public void RemoveFinished(SearchCompletedHandler handler)
        {
            SearchCompletedHandler seen = this.finished;
            SearchCompletedHandler expected;
            do
            {
                expected = seen;
                var updated = (SearchCompletedHandler)Delegate.Remove(expected, handler);
                seen = Interlocked.CompareExchange(ref this.finished, updated, expected);
            }
            while (!ReferenceEquals(seen, expected));
        }
        public IFrameSource CreateFrameSource(IFrame frame)
        {
            if (!FeatureGate.IsEnabled())
            {
                return null;
            }
            return new MotionObjectInfo(
                FramePartMotionObject.ExtractFramePart(frame));
        }
        public List<Guid> GetAllChannelIds()
        {
            var channelIds = new List<Guid>();
            foreach (var pair in this.inheritedChannelsCache)
            {
                channelIds.AddRange(pair.Value);
            }
            return channelIds;
        }
        public virtual bool Search(
            DateTime startTime,
            DateTime endTime,
            List<IFrame> trackingFrames,
            List<Guid> excludedChannels)
        {
            var interactiveSearchParams = this.CreateSearchParams(
                trackingFrames.Select(FramePartMotionObject.ExtractFramePart).ToList(),
                excludedChannels,
                startTime,
                endTime);
            return this.RunSearch(
                interactiveSearchParams,
                trackingFrames);
        }
        private bool RunSearch(InteractiveSearchParams @params, List<IFrame> trackingFrames)
        {
            this.StopSearch();
            this.SetFromTime(@params.fromTime);
            this.SetToTime(@params.toTime);
            this.coordinator = this.StartSearch(@params, this.OnFrameReceived, this.finished, this.inheritedChannelsCache);
            this.coordinator.StartSearches();
            return true;
        }
        public void StopSearch()
        {
            if (this.coordinator != null)
            {
                this.coordinator.ReleaseResources();
                this.coordinator = null;
            }
        }
        #endregion

        #region [.protected methods.]
        protected void OnFrameReceived(FramePartWithReqId frame)
        {
            var handler = this.frameArrived;
            if (handler != null)
            {
                handler(new FramePartMotionObject(frame));
            }
        }
        #endregion

        #region [.private methods.]
        private static InteractiveSearchParams CreateDefaultSearchParams(DateTime dateTimeRangeStart, DateTime dateTimeRangeEnd)
        {
            System.Windows.Rect rect = new System.Windows.Rect(0, 0, 1, 1);
            return new InteractiveSearchParams(default(FramePartType), dateTimeRangeStart, dateTimeRangeEnd, rect,
                0, 1, 0, 1, 10000, null, null, true, true, null, null);
        }
        protected abstract FramePartWithReqId GetTrackedFramePart();
        private List<InteractiveSearchChannelParams> BuildChannelParams(DateTime fromTime, DateTime toTime, List<FramePartWithReqId> objectiveTrackedFrames, List<Guid> excludedChannels)
        {
            var channelsParams = excludedChannels
                .Select(channelId => new InteractiveSearchChannelParams
                {
                    Channel = channelId,
                    FromTime = fromTime,
                    ToTime = toTime,
                })
                .ToList();
            var fromTime1 = fromTime - SearchTimeTolerance.Value;
            var toTime1 = toTime - SearchTimeTolerance.Value;
            var sortedFramesInInterval = this.SelectFramesInInterval(objectiveTrackedFrames, fromTime1, toTime1);
            var toChannelId = sortedFramesInInterval.Count == 0
                ? objectiveTrackedFrames.First().Link.srcid
                : sortedFramesInInterval.Last().Link.srcid;
            for (var i = 0; i < channelsParams.Count; i++)
            {
                var param = channelsParams[i];
                if (param.Channel.Equals(toChannelId))
                {
                    channelsParams.RemoveAt(i);
                    channelsParams.Insert(0, new InteractiveSearchChannelParams
                    {
                        Channel = toChannelId,
                        FromTime = fromTime,
                        ToTime = toTime,
                    });
                    break;
                }
            }
            return channelsParams;
        }
        private List<FramePartWithReqId> SelectFramesInInterval(List<FramePartWithReqId> frames, DateTime startTime, DateTime endTime)
        {
            var sortedFramesInInterval = new List<FramePartWithReqId>();
            for (var i = 0; i < frames.Count; i++)
            {
                var frame = frames[i];
                if (frame.Link.timestmp > startTime && frame.Link.timestmp < endTime)
                {
                    sortedFramesInInterval.Add(frame);
                }
            }
            return sortedFramesInInterval;
        }
        private InteractiveSearchParams CreateSearchParams(List<FramePartWithReqId> trackingFrames, List<Guid> excludedChannels, DateTime startTime, DateTime endTime)
        {
            var interactiveSearchParams = CreateDefaultSearchParams(startTime, endTime);
            interactiveSearchParams.IndexatorParams = this.CreateIndexatorParams(trackingFrames);
            interactiveSearchParams.IndexatorParams.IsInterCameraSearch = true;
            var channelsParams = this.BuildChannelParams(startTime, endTime, trackingFrames, excludedChannels);
            this.AdjustChannelIntervals(startTime, endTime, channelsParams, trackingFrames);
            interactiveSearchParams.ChannelParams = channelsParams;
            return interactiveSearchParams;
        }
        protected abstract InteractiveSearchCoordinator StartSearch(
            InteractiveSearchParams @params,
            Action<FramePartWithReqId> handler,
            SearchCompletedHandler findingPissed,
            Dictionary<Guid, List<Guid>> inheritedChannelsCache);
        protected abstract IndexatorSearchParams CreateIndexatorParams(List<FramePartWithReqId> trackingFrames);
        private void InitDetectionFactory()
        {
            detectionFactory = null;
            if (this.plans == null)
            {
                return;
            }
            detectionFactory = this.analyseSystemFactory.CreateDetectionFactory();
            detectionFactory.LoadPlans(plans.ToList());
        }
        private void AdjustChannelIntervals(
            DateTime startTime,
            DateTime finishTime,
            List<InteractiveSearchChannelParams> channelParams,
            List<FramePartWithReqId> trackingFrames)
        {
            if (detectionFactory == null)
            {
                return;
            }
            if (channelParams == null || channelParams.Count == 0 ||
                trackingFrames == null || trackingFrames.Count == 0)
            {
                return;
            }
            Guid previousChleId;
            DateTime previousChleIdTimestemp;
            Guid actualChlId;
            DateTime actualChlIdTimestemp;
            FindBoundaryFrames(startTime, finishTime,
                trackingFrames, out previousChleIdTimestemp,
                out actualChlIdTimestemp, out previousChleId, out actualChlId);
            this.AdjustFromTimes(startTime, actualChlIdTimestemp, channelParams, actualChlId);
            this.AdjustToTimes(finishTime, previousChleIdTimestemp, channelParams, previousChleId);
            if (channelParams.Count > 0)
            {
                channelParams.Sort((first, second) => first.FromTime.CompareTo(second.FromTime));
            }
        }
        private static void FindBoundaryFrames(
            DateTime startTime,
            DateTime finishTime,
            List<FramePartWithReqId> trackingFrames,
            out DateTime previousChleIdTimestemp,
            out DateTime actualChlIdTimestemp,
            out Guid previousChleId,
            out Guid actualChlId)
        {
            actualChlId = trackingFrames[0].Link.srcid;
            actualChlIdTimestemp = DateTime.MinValue;
            foreach (var frame in trackingFrames)
            {
                var timestamp = frame.Link.timestmp;
                if (timestamp > actualChlIdTimestemp && timestamp <= startTime)
                {
                    actualChlIdTimestemp = timestamp;
                    actualChlId = frame.Link.srcid;
                }
            }
            previousChleId = trackingFrames[0].Link.srcid;
            previousChleIdTimestemp = DateTime.MaxValue;
            foreach (var frame in trackingFrames)
            {
                var timestamp = frame.Link.timestmp;
                if (timestamp < previousChleIdTimestemp && timestamp >= finishTime)
                {
                    previousChleIdTimestemp = timestamp;
                    previousChleId = frame.Link.srcid;
                }
            }
        }
        private void AdjustFromTimes(
            DateTime startTime,
            DateTime actualChlIdTimestemp,
            List<InteractiveSearchChannelParams> channelParams,
            Guid actualChlId)
        {
            var actualCameraCollection = detectionFactory.GetNeighborDelays(actualChlId, actualChlIdTimestemp);
            for (var index = 0; index < channelParams.Count; index++)
            {
                var param = channelParams[index];
                var channelId = param.Channel;
                TimeSpan delay;
                if (!actualCameraCollection.TryGetValue(channelId, out delay))
                {
                    continue;
                }
                if (startTime > actualChlIdTimestemp + delay)
                {
                    param.FromTime = startTime;
                }
                else
                {
                    param.FromTime = actualChlIdTimestemp + delay;
                }
                channelParams[index] = param;
            }
        }
        private void AdjustToTimes(
            DateTime finishTime,
            DateTime previousChleIdTimestemp,
            List<InteractiveSearchChannelParams> channelParams,
            Guid previousChleId)
        {
            var previousCameraCollection = detectionFactory.GetNeighborDelays(previousChleId, previousChleIdTimestemp);
            for (var index = 0; index < channelParams.Count; index++)
            {
                var param = channelParams[index];
                var channelId = param.Channel;
                TimeSpan delay;
                if (!previousCameraCollection.TryGetValue(channelId, out delay))
                {
                    continue;
                }
                if (previousChleIdTimestemp - delay > finishTime)
                {
                    param.ToTime = finishTime;
                }
                else
                {
                    param.ToTime = previousChleIdTimestemp - delay;
                }
                channelParams[index] = param;
            }
        }
        #endregion
    }
}
