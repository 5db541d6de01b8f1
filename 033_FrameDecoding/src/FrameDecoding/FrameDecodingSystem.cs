/*
 * Decodes incoming frame chains for one channel stream and hands the results to a changing set of
 * subscribers, each with its own fps limit and required video type. Subscribers join through
 * GetSubscriberInfo or GetSubscriberStatus and leave when their distributor is disposed. Each
 * change merges their parameters into aggregatedSettings, which is copied into activeSettings at
 * independent frames and, in a few cases, directly on the subscription change. Each frame given to
 * ProcessFrame passes through PrepareSequence, CheckPermittedSubscribers, DecodeFrames and
 * DistributeFrame in that order. subscribersLock guards the subscriber list and decodingLock
 * guards settings, buffers and sequence state; where both are held, subscribersLock is taken
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.RealTimeFrameProviding;
using Contracts;
using BufferContracts;
using Gardalor;
using Gardalor.Config;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.DecodingSystem;
using Gardalor.IpDevices;
using Gardalor.Sound;
using CommonTools;

namespace FrameDecoding
{
    public abstract class FrameDecodingSystem : IDisposable, IFrameQueue
    {
		/// <summary>
		/// Created lazily by DecodingLogger on first use.
		/// </summary>
		private Logger logger;
		protected Logger DecodingLogger
		{
			get { return logger ?? (logger = ErrorReporter.GetLogger("DecodingSystem")); }
		}
        /// <summary>
        /// Copy of subscribers.Count written under decodingLock in UpdateSubscriptions, so
        /// ProcessFrame can check for zero subscribers without taking subscribersLock.
        /// </summary>
        private int subscribersCount;
        private readonly ChannelStreamTypes streamType;//Тип потока.
        private readonly IChannelsConfigReader channelsConfigReader;
        private FrameId prevFrameId;//Id предыдущего кадра для определения разрыва.
        private FrameId lastDecodedFrameId;//Индекс декодированного кадра для определения направления декодирования.
        /// <summary>
        /// True when the last frame seen by PrepareSequence had no dependencies.
        /// NeedsReinitialization uses it to decide between the continuity check and the direction
        /// check.
        /// </summary>
        private bool isLastFrameIndependent;
        private FramesSequenceDecodingDirection sequenceDirection;//Направление последовательности.
        private readonly DecoderPool decoderPool;
		/// <summary>
		/// Derived types supply how frames arrive; the decoding work itself is done by
		/// ProcessFrame.
		/// </summary>
		public abstract void Write(FrameRef frameRef);
        public event SubscriberStreamChangedHandler ChannelStreamChanged;
        private readonly List<SubscriberEntry> subscribers = new List<SubscriberEntry>(1);
        private readonly object subscribersLock = new object();
        private volatile bool reinitRequested;//Флаг переинициализации декодера из-за изменений списка подписчиков.
        private bool forcedPassAtLowFps;
        private bool forcedPassAtLowFpsCheck;
        /// <summary>
        /// Merged parameters of all current subscribers, rewritten on each subscribe or unsubscribe
        /// under decodingLock.
        /// </summary>
        private readonly SubscriberSettings aggregatedSettings = new SubscriberSettings();
        /// <summary>
        /// Settings actually used while decoding. They are copied from aggregatedSettings at
        /// independent frames, so a subscription change takes effect at the start of a new frame
        /// chain rather than in the middle of one.
        /// </summary>
        private readonly SubscriberSettings activeSettings = new SubscriberSettings();
        /// <summary>
        /// These five buffer pools are created and resized together in UpdateSubscriptions and
        /// attached to every converted video frame in ConvertRawFrame.
        /// </summary>
        private DataBuffers<object> objectBuffers;
        private BytesBuffers firstBytesBuffers;
        private BytesBuffers secondBytesBuffers;
        private BytesBuffers thirdBytesBuffers;
        private BytesBuffers fourthBytesBuffers;
        private int buffersCount;
        /// <summary>
        /// Merges subscriber parameters and keeps the timing statistics used by ShouldDecode to
        /// skip frames.
        /// </summary>
        private readonly DecodingCoordinator coordinator = new DecodingCoordinator();
        private readonly object decodingLock = new object();
        private readonly SubscriberRegistry registry = new SubscriberRegistry();
        /// <summary>
        /// Set once an independent frame has refreshed activeSettings and cleared when the last
        /// subscriber leaves. While it is false, UpdateSubscriptions copies settings into
        /// activeSettings immediately.
        /// </summary>
        private bool decoderInitialized;
        protected FrameDecodingSystem(ChannelStreamTypes streamType, IDecoderFactory decodersFactory, IChannelsConfigReader channelsConfigReader)
        {
            if (decodersFactory == null)
            {
                throw new ArgumentNullException("decodersFactory");
            }
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException("channelsConfigReader");
            }
            this.streamType = streamType;
            this.channelsConfigReader = channelsConfigReader;
            decoderPool = new DecoderPool(decodersFactory);
        }
        /// <summary>
        /// Detaches all ChannelStreamChanged handlers before disposing the registry, so the
        /// registry's disposal cannot raise that event through this object.
        /// </summary>
        public virtual void Dispose()
        {
            ChannelStreamChanged = null;
            registry.Dispose();
        }
        /// <summary>
        /// Returns the number of registered subscriber entries, read under subscribersLock.
        /// </summary>
        public int GetPendingCount()
        {
            lock (subscribersLock)
            {
                return subscribers.Count;
            }
        }
        /// <summary>
        /// Registers the subscriber with an asynchronous distributor. GetSubscriberStatus below
        /// does the same with a synchronous one.
        /// </summary>
        public Contracts.DecodedAsyncDistributor GetSubscriberInfo(DecoderSubscriber subscriber)
        {
            return AddSubscriber(subscriber, false) as Contracts.DecodedAsyncDistributor;
        }
        public FrameChannel GetSubscriberStatus(DecoderSubscriber subscriber)
        {
            return AddSubscriber(subscriber, true) as FrameChannel;
        }
        /// <summary>
        /// Creates the per-subscriber distributor, fps limiter and entry, then re-merges the
        /// settings of all subscribers. The whole method runs under subscribersLock, so the
        /// duplicate check and the Add form one step. A decoder reinit is scheduled for the next
        /// independent frame.
        /// </summary>
        private DisposableEventHost AddSubscriber(DecoderSubscriber p, bool synchronous)
        {
            lock (subscribersLock)
            {
                reinitRequested = true;//Планирование переинициализации.
                Guid j = p.ConsumerId;
                // A duplicate ConsumerId throws ArgumentException. By this point reinitRequested
                // has already been set.
                if (subscribers.FirstOrDefault(entry => entry.Subscriber.ConsumerId == j) != null)
                {
                    throw new ArgumentException("Dublicate decodingSystemConsumerParams.ConsumerId");
                }
                DisposableEventHost decodingForSubscriber;
                if (!synchronous)
                {
                    decodingForSubscriber = new DecodedAsyncDistributor(p.Parameters.MaxConcurrentUsedDecodedFrame);
                }
                else
                {
                    decodingForSubscriber = new DecodedSyncDistributor(p.Parameters.MaxConcurrentUsedDecodedFrame);
                }
                // Disposing the returned distributor is how a subscriber unsubscribes. The
                // callback removes the entry and raises ChannelStreamChanged with this stream type
                // and the consumer id.
                decodingForSubscriber.AddDisposeCallback(() =>
                {
                    RemoveSubscriber(j);
                    ChannelStreamChanged?.Invoke(streamType, j);
                });
                // When the subscriber asks for accurate decoding fps it gets a BurstRateLimiter,
                // otherwise a plain FrameRateLimiter; both use the subscriber's DecodingFps.
                FrameRateLimiter proxyForManagedFramesCounter = p.Parameters.UseAccurateDecodingFps ? new BurstRateLimiter(p.Parameters.DecodingFps) : new FrameRateLimiter(p.Parameters.DecodingFps);
                var subscriber = new SubscriberEntry(p, (IFrameConsumer)decodingForSubscriber, proxyForManagedFramesCounter);
                subscribers.Add(subscriber);
                // Runs after the Add, so the merged settings and buffer sizes include the new
                // subscriber. Passing true lets the first subscriber arm the wait for an
                // independent frame.
                UpdateSubscriptions(true);
                registry.RegisterSubscriber(subscriber, subscribers);
                return decodingForSubscriber;
            }
        }
        /// <summary>
        /// Removal by ConsumerId is idempotent: an id that is already gone returns without changing
        /// anything.
        /// </summary>
        private void RemoveSubscriber(Guid p)
        {
            lock (subscribersLock)
            {
                SubscriberEntry subscriber = subscribers.FirstOrDefault(p2 => p2.Subscriber.ConsumerId == p);
                if (subscriber == null)//Синхронный случай мог уже все очистить.
                {
                    return;
                }
                if (subscribers.Any(subscriber1 => subscriber1.Subscriber.Parameters.PostDecodingParameters != null))
                {
                    reinitRequested = true;//Если отключался постобработчик требующий инициализации видео для всех остальных подписчиков нужно его переинициализировать.
                }
                subscribers.Remove(subscriber);
                UpdateSubscriptions(false);
            }
        }
        /// <summary>
        /// Entry point for one frame chain. It returns at once when there are no subscribers. The
        /// decoded wrapper is disposed in the finally block, even if distribution throws.
        /// </summary>
        protected void ProcessFrame(FrameRef p)
        {
            if (p == null)
            {
                throw new ArgumentNullException("frameRef");
            }
            lock (decodingLock)
            {
                if (subscribersCount < 1)
                {
                    return;
                }
            }
            // Must run before decoding: it refreshes activeSettings and frees the decoders when
            // needed, and DecodeFrames and ShouldDecode then read those settings.
            PrepareSequence(p);
            DecodedFrame actions = null;
            try
            {
                Dictionary<Guid, bool> subscribersWithPassingType;
                // The map records, for each subscriber, whether this frame passes its fps limit.
                // Only FirstFrameAdvanced subscribers can get true. The result tells DecodeFrames
                // whether any subscriber will take the frame.
                bool FrameIsPassedWith = CheckPermittedSubscribers(p, out subscribersWithPassingType);

                DecodedFrameStatus frameStatus = DecodeFrames(p, FrameIsPassedWith, out actions);
                // A Skip status means nothing was produced or the frame was deliberately not
                // decoded, so no subscriber is notified. Fail statuses are still distributed, with
                // a null frame.
                if (frameStatus != DecodedFrameStatus.Skip)
                {
                    DistributeFrame(frameStatus, actions, subscribersWithPassingType);
                }
            }
            finally
            {
                actions?.Dispose();
            }
        }
        /// <summary>
        /// Drops every subscriber and clears the buffer pools, then disposes all decoders. It does
        /// not raise ChannelStreamChanged.
        /// </summary>
        protected void ResetState()
        {
            lock (subscribersLock)
            {
                subscribers?.Clear();
            }
            lock (decodingLock)
            {
                objectBuffers?.ClearBuffers();
                firstBytesBuffers?.ClearBuffers();
                secondBytesBuffers?.ClearBuffers();
                thirdBytesBuffers?.ClearBuffers();
                fourthBytesBuffers?.ClearBuffers();
            }
            decoderPool.DisposeAllDecoders();
        }
        /// <summary>
        /// Called only for independent frames, and the checks run in a fixed order. For example, if
        /// the last frame was dependent with (SeqId 5, NumInSeq 10), a frame at 5/11 passes the
        /// continuity check. Its direction is ForwardDefault and the sequence is the same, so it
        /// returns false. If the last frame was independent, sequenceDirection is ForwardDefault
        /// and the new frame is 5/9, the direction becomes Reverse and it returns true.
        /// </summary>
        private bool NeedsReinitialization(FrameId p, bool hasDependends, SubscriberSettings subscribtions)
        {
            if (subscribtions.DecodingParams.DisableReinitializeDecoder)
            {
                return false;
            }
            // A chain with dependencies restarts decoding from its key frame, so the direction is
            // reset to forward and a reinit is always requested.
            if (hasDependends)
            {
                sequenceDirection = FramesSequenceDecodingDirection.ForwardDefault;
                return true;
            }
            // After a dependent frame, any frame other than the very next number breaks the
            // reference chain.
            if (!isLastFrameIndependent && lastDecodedFrameId.NumInSeq + 1 != p.NumInSeq)
            {
                return true;
            }
            var direction = GetDirection(p);
            bool needReinitForHasNeedReverse = isLastFrameIndependent && direction != FramesSequenceDecodingDirection.Unspecified && sequenceDirection != FramesSequenceDecodingDirection.Unspecified && sequenceDirection != direction;
            if (needReinitForHasNeedReverse)
            {
                return true;
            }
            if (lastDecodedFrameId.SeqId != p.SeqId)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Compares against the last frame PrepareSequence recorded. A different SeqId gives
        /// Unspecified, a lower NumInSeq gives Reverse, and an equal or higher number gives
        /// ForwardDefault.
        /// </summary>
        private FramesSequenceDecodingDirection GetDirection(FrameId p)
        {
            if (lastDecodedFrameId.SeqId != p.SeqId)
            {
                return FramesSequenceDecodingDirection.Unspecified;
            }
            if (lastDecodedFrameId.NumInSeq > p.NumInSeq)
            {
                return FramesSequenceDecodingDirection.Reverse;
            }
            return FramesSequenceDecodingDirection.ForwardDefault;
        }
        /// <summary>
        /// Runs under decodingLock for every frame. Only an independent first frame can swap in new
        /// settings or free the decoders; dependent frames keep the settings of their chain.
        /// </summary>
        private void PrepareSequence(FrameRef p)
        {
            lock (decodingLock)
            {
                //Проверка параметров последовательности и инициализация декодера.
                RawFrameWrapper frameWrapper = p.FrameWithDepends[0];
                bool hasDependecFrames = p.FrameWithDepends.Length > 1;
                FrameId frameId = frameWrapper.Id;
                bool hasPrevFrameInHot = !frameWrapper.IsDependentFrame();
                if (hasPrevFrameInHot)
                {
                    activeSettings.CopyFrom(aggregatedSettings);
                    // A pending subscription change forces the reinit even when the sequence
                    // itself does not need one.
                    if (reinitRequested || NeedsReinitialization(frameId, hasDependecFrames, activeSettings))
                    {
                        reinitRequested = false;
                        decoderPool.FreeUpAllDecoders();
                    }
                    coordinator.SetFrameRateLimit(activeSettings.DecodingParams.DecodingFps, activeSettings.DecodingParams.UseAccurateDecodingFps);
                    decoderInitialized = true;
                }
                VideoRequiredTypes aggregatedRequiredType = aggregatedSettings.DecodingParams.VideoRequiredType;
                // When FullHollStreamForPlayback is combined with other flags in the merged type,
                // it is dropped from the type used for decoding. For example,
                // FullHollStreamForPlayback|PermittedOnly becomes PermittedOnly. It is kept only
                // when it is the sole flag.
                if (aggregatedRequiredType.HasFlag(VideoRequiredTypes.FullHollStreamForPlayback) && aggregatedRequiredType != VideoRequiredTypes.FullHollStreamForPlayback)
                {
                    aggregatedRequiredType &= ~VideoRequiredTypes.FullHollStreamForPlayback;
                    activeSettings.DecodingParams.VideoRequiredType = aggregatedRequiredType;
                }
                FramesSequenceDecodingDirection newCurDirection = GetDirection(frameId);
                // An Unspecified result, for example a new SeqId, leaves the previous direction in
                // place.
                if (newCurDirection != FramesSequenceDecodingDirection.Unspecified)
                {
                    sequenceDirection = newCurDirection;
                }
                lastDecodedFrameId = frameId;
                isLastFrameIndependent = hasPrevFrameInHot;
            }
        }
        /// <summary>
        /// Works on a snapshot of the list so the lock is not held while subscribers run their
        /// frame handlers. Each entry is rechecked under the lock because it may be removed in the
        /// meantime. Exceptions are reported rather than passed to ProcessFrame.
        /// </summary>
        protected void DistributeFrame(DecodedFrameStatus newFrameStatus, DecodedFrame actions, Dictionary<Guid, bool> subscribersWithOldPassedType)
        {
            SubscriberEntry[] subscribersArr;
            lock (subscribersLock)
            {
                subscribersArr = subscribers.ToArray();
            }
            try
            {
                foreach (SubscriberEntry subscriber in subscribersArr)
                {
                    lock (subscribersLock)
                    {//Необходимо для перезапуска и редких состояний, так как при рестарте этой функции в другом потоке последующие действия над subscriber, которые выше, уже сработают -> исключение.
                        if(!subscribers.Contains(subscriber))
                        {
                            continue;
                        }
                        bool p;
                        subscribersWithOldPassedType.TryGetValue(subscriber.Subscriber.ConsumerId, out p);
                        if (!ShouldPassToSubscriber(actions, subscriber, p))
                        {
                            continue;
                        }
                        // Subscribers still known to the registry do not get a decoded frame
                        // through their counter here; the registry delivers to them in
                        // DispatchPendingFrames.
                        if (actions != null && registry.Contains(subscriber.Subscriber.ConsumerId))
                        {
                            continue;
                        }
                    }
                    // Called outside subscribersLock, so a handler that disposes its distributor
                    // can take the lock in RemoveSubscriber.
                    subscriber.FrameCounter.OnFrameReceived(newFrameStatus, actions);
                }
                DispatchPendingFrames();
            }
            catch (Exception ex)
            {
                ErrorReporter.HandleException(ex, "figkgmglfgdl");
            }
        }
        /// <summary>
        /// Does nothing while the registry is empty. Otherwise it updates the registry against the
        /// current subscriber list under the lock, then dispatches outside the lock.
        /// </summary>
        private void DispatchPendingFrames()
        {
            if (registry.SubscriberCount() == 0)
            {
                return;
            }
            lock (subscribersLock)
            {
                registry.RemoveSubscribers(subscribers);
            }
            registry.DispatchFrames();//Необходимо чтобы выдача параметров видео не задерживала остальных.
        }
        /// <summary>
        /// Converts and decodes each frame of the chain in order; only the last one can produce the
        /// returned frame. The result starts at Fail, becomes FailOnFrameConvertion, and ends as
        /// Success only when the last frame decodes. A break or an exception returns whatever value
        /// was reached. Reference counting: ConvertRawFrame sets the count to 1. On success it is
        /// raised to 2 and the finally block lowers it to 1, which the wrapper then holds. With no
        /// wrapper, it drops to 0.
        /// </summary>
        private DecodedFrameStatus DecodeFrames(FrameRef p, bool hasPassedSubscribers, out DecodedFrame decodedFrame)
        {
            decodedFrame = null;
            DecodedFrameStatus result = DecodedFrameStatus.Fail;
            try
            {
                result = DecodedFrameStatus.FailOnFrameConvertion;
                // The first result decides whether the frame is decoded; the second decides
                // whether the chain is converted at all. Converting without decoding keeps the
                // chain state in ConvertRawFrame current.
                bool isContinue = ShouldDecode(p, out var needConvert);
                if (needConvert)
                {
                    for (int i = 0; i < p.FrameWithDepends.Length; i++)
                    {
                        RawFrameWrapper curRawFrame = p.FrameWithDepends[i];
                        FrameDecoderCore newFrame = ConvertRawFrame(curRawFrame, p.SrcId, activeSettings);
                        // A failed conversion, such as an uninitialised decoder or a broken chain,
                        // stops the loop and leaves the result at its current value.
                        if (newFrame == null)
                        {
                            DecodingLogger.LogMessage(string.Format("ConvertRawFrameToFrame: SeqId={0}, ", curRawFrame.Id.SeqId) +
                                                      string.Format("NumInSeq={0}, Time={1:o}, SrcId={2}",
                                                          curRawFrame.Id.NumInSeq, curRawFrame.TimeStamp, p.SrcId));
                            break; //Детально: декодер не проинициализировался.
                        }
                        if (isContinue)
                        {
                            try
                            {
                                FrameDecodings frameDecodings = FrameDecodings.Full;
                                bool itH264 = curRawFrame.IsH264();
                                bool needFirstFrameAdvancedForH264 = false;
                                var videoFrame = newFrame as DecodedFrameBase;
                                if (videoFrame != null)
                                {
                                    VideoRequiredTypes videoRequiredType = activeSettings.DecodingParams.VideoRequiredType;
                                    bool needDecodeI = !activeSettings.DecodingParams.DisablePartlyDecodeForH264AndMpeg4 && curRawFrame.IsVideoCodecWithDependencies();
                                    bool needDecodeRequired = curRawFrame.IsMjpeg() || needDecodeI;
                                    // When the required type is exactly FirstFrameAdvanced, only
                                    // partial decoding is requested for MJPEG, and for codecs with
                                    // dependencies unless that is disabled.
                                    if (videoRequiredType == VideoRequiredTypes.FirstFrameAdvanced)
                                    {
                                        if (needDecodeRequired)
                                        {
                                            frameDecodings = FrameDecodings.Partly; //Для ускорения.
                                        }
                                    }
                                    // If no FirstFrameAdvanced subscriber takes this frame and the
                                    // type includes PermittedOnly, the FirstFrameAdvanced part is
                                    // removed for this decode. needFirstFrameAdvancedForH264
                                    // restores it afterwards.
                                    if (!hasPassedSubscribers && videoRequiredType.HasFlag(VideoRequiredTypes.PermittedOnly))
                                    {
                                        if (videoRequiredType.HasFlag(VideoRequiredTypes.FirstFrameAdvanced))
                                        {
                                            needFirstFrameAdvancedForH264 = true;
                                        }
                                        videoRequiredType &= ~VideoRequiredTypes.FirstFrameAdvanced;
                                    }
                                    VideoConvertorParameters subscribtionPostProc = activeSettings.DecodingParams.PostDecodingParameters;
                                    if (subscribtionPostProc != null)
                                    {
                                        // The subscribers' post-decoding scale size is passed to
                                        // the frame as its target size.
                                        videoFrame.State = new FrameSize(subscribtionPostProc.ScaledWidth,
                                            subscribtionPostProc.ScaledHeight);
                                    }
                                    videoFrame.PrimaryVideoType = videoRequiredType;
                                }
                                DecodeStatus decodeStatus = newFrame.DecodeFrame(frameDecodings);
                                // A frame still waiting for references makes the result Skip. The
                                // loop moves on to the next frame, and the finally block still
                                // releases this frame's reference.
                                if (decodeStatus == DecodeStatus.WaitingForDependencies)
                                {
                                    result = DecodedFrameStatus.Skip;
                                    continue;
                                }
                                if (videoFrame != null)
                                {
                                    if (needFirstFrameAdvancedForH264)
                                    {
                                        videoFrame.PrimaryVideoType |= VideoRequiredTypes.FirstFrameAdvanced;
                                    }
                                    // For H264 the primary type is set back to the full required
                                    // type from activeSettings, overriding the adjustment made
                                    // before decoding.
                                    if (itH264)
                                    {
                                        videoFrame.PrimaryVideoType = activeSettings.DecodingParams.VideoRequiredType;
                                    }
                                }
                                if (decodeStatus == DecodeStatus.Fail)
                                {
                                    DecodingLogger.LogMessage(string.Format("newFrame.Decode: SeqId={0}, NumInSeq={1}, Time={2:o}, SrcId={3}", curRawFrame.Id.SeqId,
                                        curRawFrame.Id.NumInSeq, curRawFrame.TimeStamp, p.SrcId));
                                    break; //Детально: проблема декодирования, closed gop и т.п..
                                }
                                // Only the last frame of the chain is wrapped for subscribers; the
                                // earlier ones were decoded for their reference data.
                                if (i == p.FrameWithDepends.Length - 1) //Последний кадр требуемый для отображения.
                                {
                                    result = DecodedFrameStatus.Success;
                                    newFrame.IncrementPendingCount(1);
                                    if (videoFrame != null)
                                    {
                                        // The wrapper is chosen from the frame's secondary type.
                                        // H264 with FullHollStreamForPlayback gives a
                                        // SharedMemoryFrame, exactly FirstFrameAdvanced gives a
                                        // VideoFrameReference, exactly PermittedOnly gives a
                                        // VideoFrameView, and both of those flags give a
                                        // ReferencedFrame. Any other type gives no wrapper.
                                        VideoRequiredTypes type = videoFrame.SecondaryVideoType;
                                        if (itH264 && type.HasFlag(VideoRequiredTypes.FullHollStreamForPlayback))
                                        {
                                            decodedFrame = new SharedMemoryFrame(videoFrame);
                                        }
                                        else if (type == VideoRequiredTypes.FirstFrameAdvanced)
                                        {
                                            decodedFrame = new VideoFrameReference(videoFrame);
                                        }
                                        else if (type == VideoRequiredTypes.PermittedOnly)
                                        {
                                            decodedFrame = new VideoFrameView(videoFrame);
                                        }
                                        else if (type.HasFlag(VideoRequiredTypes.PermittedOnly) && type.HasFlag(VideoRequiredTypes.FirstFrameAdvanced))
                                        {
                                            decodedFrame = new ReferencedFrame(videoFrame);
                                        }
                                        if (decodedFrame is DecodedVideoFrame decodedVideoFrame)
                                        {
                                            registry.SetCurrentFrame(decodedVideoFrame);
                                        }
                                    }
                                    else
                                    {
                                        if (newFrame is SoundFrame sound)
                                        {
                                            decodedFrame = new SoundFrameReference(sound);
                                        }
                                    }
                                    // Without a wrapper nobody holds the extra reference taken
                                    // above, so it is released here. Together with the finally
                                    // block, the count goes back to 0.
                                    if (decodedFrame == null)
                                    {
                                        newFrame.DecrementPendingCount(1);
                                    }
                                }
                            }
                            finally
                            {
                                newFrame.DecrementPendingCount(1);
                            }
                        }
                        else
                        {
                            // A converted frame that is not decoded releases the reference
                            // ConvertRawFrame set.
                            newFrame.DecrementPendingCount(1);
                        }
                    }
                }
                if (!isContinue)
                {
                    result = DecodedFrameStatus.Skip;
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the frame's id and time when a frame wrapper
                // exists, and is always passed to ErrorReporter.
                if (p.FrameWrapper != null)
                {
                    DecodingLogger.LogException(ex,
                        string.Format("Unknown error: SeqId={0}, ", p.FrameWrapper.Id.SeqId) +
                        string.Format("NumInSeq={0}, Time={1:o}, SrcId={2}", p.FrameWrapper.Id.NumInSeq,
                            p.FrameWrapper.TimeStamp, p.SrcId)); //Детально: ошибка декодера или другая.
                }
                ErrorReporter.HandleException(ex, "fidkfdmgdllll");
                return result;
            }
            return result;
        }
        /// <summary>
        /// Returns whether to decode, and reports in full whether to convert at all. The timing
        /// statistics are updated for every frame before any branch runs. The checks run in order:
        /// H264 with fps skipping and exactly FirstFrameAdvanced, then DecodingFps of 25 or more
        /// (always decode), then an MJPEG-only limit on a non-MJPEG frame (always decode), then
        /// dynamic skipping, and finally dependency codecs or the coordinator's time check.
        /// </summary>
        private bool ShouldDecode(FrameRef p, out bool full)
        {
            DecodingSubscriberParams combinedSubscribtion = activeSettings.DecodingParams;
            bool fpsActive = combinedSubscribtion.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps || combinedSubscribtion.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.OnLowFps;
            coordinator.UpdateFrameStatistics(p.FrameWrapper, combinedSubscribtion.VideoRequiredFramesSkippingMode);
            if (p.FrameWrapper.IsH264() && fpsActive && combinedSubscribtion.VideoRequiredType == VideoRequiredTypes.FirstFrameAdvanced)
            {
                if (combinedSubscribtion.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps && coordinator.IsDecodingEnabled())
                {
                    // In dynamic mode only independent frames that the coordinator accepts at this
                    // timestamp are converted and decoded. Dependent frames are dropped entirely.
                    full = !p.FrameWrapper.IsDependentFrame() && coordinator.ShouldDecodeAt(p.FrameWrapper.TimeStamp);
                    return full;
                }
                // Outside dynamic mode the H264 chain is always converted, but decoded only within
                // the coordinator's limit.
                full = true;
                return coordinator.IsWithinLimit(p.FrameWrapper.TimeStamp, !p.FrameWrapper.IsDependentFrame());
            }
            if (combinedSubscribtion.DecodingFps >= 25)
            {
                full = true;
                return true;
            }
            if (combinedSubscribtion.DecodingFpsLimitOnlyForMjpeg && !p.FrameWrapper.IsMjpeg())
            {
                full = true;
                return true;
            }
            if (combinedSubscribtion.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps && coordinator.IsDecodingEnabled())
            {
                if (!p.FrameWrapper.IsDependentFrame() && coordinator.ShouldDecodeAt(p.FrameWrapper.TimeStamp))
                {
                    full = true;
                    return true;
                }
                full = false;
                return false;
            }
            // Codecs with dependencies are always decoded here, because skipping a frame would
            // break the frames that reference it. Other codecs are decoded only when the
            // coordinator accepts the timestamp.
            if (p.FrameWrapper.IsVideoCodecWithDependencies() || coordinator.ShouldDecodeAt(p.FrameWrapper.TimeStamp))
            {
                full = true;
                return true;
            }
            full = false;
            return false;
        }
        /// <summary>
        /// Returns null to stop the chain in three cases: while waiting for the first independent
        /// frame, when a dependent frame does not follow the last converted one, and when the frame
        /// cannot be created or filled. Only a successful conversion updates prevFrameId.
        /// </summary>
        private FrameDecoderCore ConvertRawFrame(RawFrameWrapper p, Guid sourceId, SubscriberSettings settings)
        {
            bool hasDependecFrames = p.IsDependentFrame();
            // IsEnabled is set when the first subscriber joins. Dependent frames are then refused
            // until an independent one arrives, which clears the flag in both the active and the
            // aggregated settings.
            if (settings.IsEnabled)
            {
                if (hasDependecFrames)
                {
                    return null;
                }
                settings.IsEnabled = false;
                lock (decodingLock)
                {
                    aggregatedSettings.IsEnabled = false;
                }
            }
            // A dependent frame is accepted only if its PrevFrameId equals the id of the last
            // frame converted here.
            if (hasDependecFrames && (p.PrevFrameId == null || p.PrevFrameId != prevFrameId))
            {
                return null;
            }
            DateTime dt = p.TimeStamp;
            FrameDecoderCore raw = DecoderPool.CreateFrame(p, sourceId, dt);
            if (raw == null)
            {
                ErrorReporter.LogError("The frame is zero.");
                return null;
            }
            var ctx = new DecodingInfoProvider(channelsConfigReader);
            bool? result = decoderPool.TryDecodeFrame(streamType, raw, sourceId, activeSettings.DecodingParams, ctx);
            // The pool returns a nullable result: false is logged as a fill failure, while null is
            // refused without a log entry.
            if (result != true)
            {
                if (result == false)
                {
                    ErrorReporter.LogError(
                        "Failed to correctly fill the frame.");
                }
                return null;
            }
            if (streamType.IsVideo())
            {
                // Only video frames receive the shared buffer pools.
                raw.SetBuffers(objectBuffers, firstBytesBuffers, secondBytesBuffers, thirdBytesBuffers, fourthBytesBuffers);
            }
            raw.SetPendingCount(1);
            prevFrameId = p.Id;
            return raw;
        }
        /// <summary>
        /// Called under subscribersLock from AddSubscriber and RemoveSubscriber. p is true only for
        /// an addition. It re-merges all subscriber parameters and, under decodingLock, updates the
        /// aggregated settings, the subscriber count and the buffer pools.
        /// </summary>
        private void UpdateSubscriptions(bool p)
        {
            SubscriberSettings newAggSnb = coordinator.MergeSubscribers(subscribers);
            lock (decodingLock)
            {
                aggregatedSettings.DecodingParams.FillValuesFrom(newAggSnb.DecodingParams);
                if (p && subscribers.Count == 1)
                {
                    aggregatedSettings.IsEnabled = true;
                }
                subscribersCount = subscribers.Count;
                // Each pool holds one more buffer than the merged MaxConcurrentUsedDecodedFrame; a
                // maximum of 3 gives 4. The pools are created on the first change and resized on
                // later ones, and nothing happens while the size stays the same.
                int newHotDeepBufferCount = aggregatedSettings.DecodingParams.MaxConcurrentUsedDecodedFrame + 1;
                if (buffersCount != newHotDeepBufferCount)
                {
                    if (objectBuffers == null)
                    {
                        objectBuffers = new DataBuffers<object>(newHotDeepBufferCount);
                    }
                    objectBuffers.ChangeBuffersCount(newHotDeepBufferCount);
                    if (firstBytesBuffers == null)
                    {
                        firstBytesBuffers = new BytesBuffers(newHotDeepBufferCount);
                    }
                    firstBytesBuffers.ChangeBuffersCount(newHotDeepBufferCount);
                    if (secondBytesBuffers == null)
                    {
                        secondBytesBuffers = new BytesBuffers(newHotDeepBufferCount);
                    }
                    secondBytesBuffers.ChangeBuffersCount(newHotDeepBufferCount);
                    if (thirdBytesBuffers == null)
                    {
                        thirdBytesBuffers = new BytesBuffers(newHotDeepBufferCount);
                    }
                    thirdBytesBuffers.ChangeBuffersCount(newHotDeepBufferCount);
                    if (fourthBytesBuffers == null)
                    {
                        fourthBytesBuffers = new BytesBuffers(newHotDeepBufferCount);
                    }
                    fourthBytesBuffers.ChangeBuffersCount(newHotDeepBufferCount);
                    buffersCount = newHotDeepBufferCount;
                }
                // activeSettings is refreshed immediately before the first independent frame. It
                // is also refreshed when both the aggregated and the active settings carry
                // post-decoding parameters. Otherwise it waits for PrepareSequence.
                bool subscribersPostReinitNeed = aggregatedSettings.DecodingParams.PostDecodingParameters != null && activeSettings.DecodingParams.PostDecodingParameters != null;
                if (!decoderInitialized | subscribersPostReinitNeed)
                {//Явная инициализация при добавлении первого, для устройств, где это убирает задержку принятия первого кадра.
                    activeSettings.CopyFrom(aggregatedSettings);
                }
                if (subscribers.Count == 0)
                {
                    decoderInitialized = false; //Только отметка, что при добавлении придется инициализировать декодер, принудительно не инициализируем.
                }
            }
        }
        /// <summary>
        /// Decides, in a fixed order, whether one subscriber gets the decoded frame. First, a
        /// Yuv444P frame is refused to a PermittedOnly subscriber without post-decoding.
        /// FirstFrameAdvanced subscribers then reuse the answer from CheckPermittedSubscribers, so
        /// their limiter is checked only once per frame. A frame with FullHollStreamForPlayback
        /// always passes, and a required type above the active one is refused. Finally the
        /// dynamic-skip and fps-limit rules apply.
        /// </summary>
        private bool ShouldPassToSubscriber(DecodedFrame acts, SubscriberEntry p, bool lastSubscribersFramePassedWithList)
        {
            lock (decodingLock)
            {
                DecodingSubscriberParams pi = p.Subscriber.Parameters;
                bool fpsActive = pi.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps || pi.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.OnLowFps;
                var videoInfo = acts as DecodedVideoFrameInfo;
                if (pi.PostDecodingParameters == null && pi.VideoRequiredType.HasFlag(VideoRequiredTypes.PermittedOnly) && videoInfo != null && videoInfo.PixelFormat() == McPixelFormats.Yuv444P)
                {
                    return false;
                }
                if (pi.VideoRequiredType.HasFlag(VideoRequiredTypes.FirstFrameAdvanced))
                {
                    // This is the value recorded in CheckPermittedSubscribers before decoding.
                    return lastSubscribersFramePassedWithList;
                }
                if (videoInfo != null && videoInfo.RequiredTypes().HasFlag(VideoRequiredTypes.FullHollStreamForPlayback))
                {
                    return true;
                }
                if (!pi.VideoRequiredType.HasFlag(VideoRequiredTypes.FullHollStreamForPlayback)
                    && pi.VideoRequiredType > activeSettings.DecodingParams.VideoRequiredType)
                {
                    return false;
                }
                if (acts != null)
                {
                    if (pi.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps && coordinator.IsDecodingEnabled() && acts.IsEncoded())
                    {
                        return false;
                    }
                    // When the limiter refuses a frame with dependencies under an fps-skipping
                    // mode, one frame is still let through and marked as passed. After that,
                    // frames are refused until the limiter allows one again, which clears the
                    // flag. A subscriber whose limit applies only to MJPEG is never refused for a
                    // non-MJPEG frame. forcedPassAtLowFps is a single field shared by all
                    // subscribers.
                    if (pi.DecodingFps < 25 && !p.Limiter.CanPass(acts.Timestamp()))
                    {
                        if (fpsActive && EncodingFormatHelper.IsVideoWithDependencies(acts.EncodingFormat()) && !forcedPassAtLowFps)
                        {
                            forcedPassAtLowFps = true;
                            p.Limiter.MarkPassed(acts.Timestamp());
                            return true;
                        }
                        if (!(pi.DecodingFpsLimitOnlyForMjpeg && !EncodingFormatHelper.IsMjpeg(acts.EncodingFormat())))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        forcedPassAtLowFps = false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Snapshots the list and rechecks each entry under the lock, as in DistributeFrame.
        /// Exceptions are reported and the map built so far is still used. Returns true when at
        /// least one subscriber will take the frame.
        /// </summary>
        private bool CheckPermittedSubscribers(FrameRef p, out Dictionary<Guid, bool> dictionary)
        {
            SubscriberEntry[] subscribersArr;
            lock (subscribersLock)
            {
                subscribersArr = subscribers.ToArray();
            }
            dictionary = new Dictionary<Guid, bool>(subscribersArr.Length);
            try
            {
                foreach (SubscriberEntry subscriber in subscribersArr)
                {
                    lock (subscribersLock)
                    {//Необходимо для перезапуска и редких состояний, так как при рестарте этой функции в другом потоке последующие действия над subscriber, которые выше, уже сработают -> исключение.
                        if (!subscribers.Contains(subscriber))
                        {
                            continue;
                        }
                        bool tp = subscriber.Subscriber.Parameters.VideoRequiredType.HasFlag(VideoRequiredTypes.FirstFrameAdvanced) && IsFrameAllowedForSubscriber(p, subscriber);
                        dictionary[subscriber.Subscriber.ConsumerId] = tp;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter.HandleException(ex, "figkgmglfgdl");
            }
            return dictionary.Any(pair => pair.Value);
        }
        /// <summary>
        /// Uses the same limiter rules as ShouldPassToSubscriber, but on the raw frame's timestamp
        /// and format and with its own forced-pass flag, forcedPassAtLowFpsCheck. A null frame is
        /// refused.
        /// </summary>
        private bool IsFrameAllowedForSubscriber(FrameRef p, SubscriberEntry subscriber)
        {
            lock (decodingLock)
            {
                bool fpsActive = subscriber.Subscriber.Parameters.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.DynamicallyOnLowFps || subscriber.Subscriber.Parameters.VideoRequiredFramesSkippingMode == VideoRequiredFramesSkippingModes.OnLowFps;
                DecodingSubscriberParams pi = subscriber.Subscriber.Parameters;
                if (p == null)
                {
                    return false;
                }
                RawFrameWrapper lastFrame = p.FrameWrapper;
                if (pi.DecodingFps < 25 && !subscriber.Limiter.CanPass(lastFrame.TimeStamp))
                {
                    if (fpsActive && EncodingFormatHelper.IsVideoWithDependencies(lastFrame.EncodingFormat) && !forcedPassAtLowFpsCheck)
                    {
                        forcedPassAtLowFpsCheck = true;
                        subscriber.Limiter.MarkPassed(lastFrame.TimeStamp);
                        return true;
                    }
                    if (!(pi.DecodingFpsLimitOnlyForMjpeg && !EncodingFormatHelper.IsMjpeg(lastFrame.EncodingFormat)))
                    {
                        return false;
                    }
                }
                else
                {
                    forcedPassAtLowFpsCheck = false;
                }
            }
            return true;
        }
    }
}
