/*
 * Keeps one decoder pair per channel stream, a full decoder and a partial one, and attaches them
 * to each incoming frame. For sound frames only the main slot is used. TryDecodeFrame looks up the
 * cached decoders under one lock and picks the sound or video path. When the cached decoder no
 * longer fits the frame, it builds new ones through the factory and swaps them into the cache.
 * Decoders that are replaced or cleared leave the cache while that lock is held. They are then
 * released on a thread-pool thread, where each one is guarded by its IsFreeUp flag and
 * freeUpEvent, so releases of the same decoder never overlap.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.DecodingProviding;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using Contracts;

namespace FrameDecoding
{
    /// <summary>
    ///     Кеш декодеров по потокам канала
    /// </summary>
    internal class DecoderPool
    {
        #region Поля и свойства

        /// <summary>
        /// Sole source of new and updated decoders; the constructor rejects null, so every later
        /// call can use it without a check.
        /// </summary>
        private readonly IDecoderFactory _decodersFactory;
        /// <summary>
        /// Holds the full video decoder, or the sound decoder, per stream. This dictionary object
        /// is also the one lock that guards both dictionaries.
        /// </summary>
        private readonly Dictionary<ChannelStreamTypes, DecoderBase> _subscribersMainChannelStreamDecoders = new Dictionary<ChannelStreamTypes, DecoderBase>();
        /// <summary>
        /// Holds the partial decoder per video stream. It is always filled and emptied together
        /// with the main dictionary for the same key, so the two stay paired.
        /// </summary>
        private readonly Dictionary<ChannelStreamTypes, DecoderBase> _subscribersSecondChannelStreamDecoders = new Dictionary<ChannelStreamTypes, DecoderBase>();

        #endregion Поля и свойства

        #region Конструкторы и обработчики событий

        public DecoderPool(IDecoderFactory decodersFactory)
        {
            if (decodersFactory == null)
                throw new ArgumentNullException("decodersFactory");
            _decodersFactory = decodersFactory;
        }

        #endregion Конструкторы и обработчики событий

        #region Методы очистки

        /// <summary>
        ///     Освободить память, занимаемую кеш, асинхронно
        /// </summary>
        public void FreeUpAllDecoders()
        {
            try
            {
                // The cache is emptied under the lock, but the release runs on the thread pool, so
                // the caller never waits up to 30 s for a decoder that is still in use.
                List<DecoderBase> decodersForFreeUp = TakeAllDecoders();
                // An empty cache queues no work item.
                if (decodersForFreeUp.Count > 0)
                    ThreadPool.QueueUserWorkItem(FreeUpDecoders, decodersForFreeUp);
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "dxmlf,2222lsdflklsdfolsdfksdfkosdfklsdfkdfsldfs");
            }
        }

        /// <summary>
        ///     Освободить память, занимаемую кеш, асинхронно
        /// </summary>
        public void DisposeAllDecoders()
        {
            try
            {
                // Same as FreeUpAllDecoders, except the work item passes disposeManaged = true, so
                // IDisposable decoders get Dispose instead of FreeUnmanaged.
                List<DecoderBase> decodersForFreeUp = TakeAllDecoders();
                if (decodersForFreeUp.Count > 0)
                    ThreadPool.QueueUserWorkItem(DisposeDecoders, decodersForFreeUp);
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "fkfdldfg;lgfd;;dfg;gfd;;.dgf.;dgf;dfg");
            }
        }

        /// <summary>
        ///     Очистить кеш декодеров и вернуть их списком
        /// </summary>
        private List<DecoderBase> TakeAllDecoders()
        {
            List<DecoderBase> decodersForFreeUp;
            // Locks the main dictionary to guard both caches; TryDecodeFrame and
            // FreeUpChannelDecoders use the same lock, so they never see one cache cleared and the
            // other not.
            lock (_subscribersMainChannelStreamDecoders)
            {
                // The values are copied into a new list before Clear, because Clear would
                // otherwise empty what is returned.
                decodersForFreeUp = new List<DecoderBase>(_subscribersMainChannelStreamDecoders.Values);
                _subscribersMainChannelStreamDecoders.Clear();
                decodersForFreeUp.AddRange(_subscribersSecondChannelStreamDecoders.Values);
                _subscribersSecondChannelStreamDecoders.Clear();
            }

            return decodersForFreeUp;
        }

        /// <summary>
        ///     Освободить память, занимаемую кеш, асинхронно
        /// </summary>
        private void FreeUpDecoders(object decodersForFreeUpObject)
        {
            try
            {
                // The state object is always the List<DecoderBase> queued by this class; false
                // means only FreeUnmanaged is called.
                FreeUpDecoders((List<DecoderBase>)decodersForFreeUpObject, false);
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "dxtghjgmlf,lsdflklsdfolsdfksdfkosdfklsdfkdfsldfs");
            }
        }

        /// <summary>
        ///     Освободить память, занимаемую кеш, асинхронно
        /// </summary>
        private void DisposeDecoders(object decodersForFreeUpObject)
        {
            try
            {
                // true makes decoders that implement IDisposable get a full Dispose.
                FreeUpDecoders((List<DecoderBase>)decodersForFreeUpObject, true);
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "dxtghjgmlf,lsdflklsdfolsdfksdfkosdfklsdfkdfsldfs");
            }
        }

        /// <summary>
        ///     Освободить память, занимаемую декодер
        /// </summary>
        /// <param name="decodersForFreeUp">Декодер</param>
        /// <param name="disposeManaged">Очистить managed память</param>
        private static void FreeUpDecoders(IEnumerable<DecoderBase> decodersForFreeUp, bool disposeManaged = false)
        {
            // Each decoder is handled alone: an exception is reported and the loop moves on to the
            // next one.
            foreach (DecoderBase decoderForFreeUp in decodersForFreeUp)
            {
                bool lockSucessfull = true;
                try
                {
                    // Decoders with NeedLock may be in use elsewhere, so the exclusive IsFreeUp
                    // flag must be taken first under the decoder's monitor.
                    if (decoderForFreeUp.NeedLock)
                    {
                        bool isLocked = false;
                        while (!isLocked)
                        {
                            lock (decoderForFreeUp)
                            {
                                // Flag is free: take it and Reset the event, so other threads that
                                // find the flag set will block until the finally block Sets it.
                                if (!decoderForFreeUp.IsFreeUp)
                                {
                                    decoderForFreeUp.IsFreeUp = true;
                                    isLocked = true;
                                    if (decoderForFreeUp.freeUpEvent != null)
                                        decoderForFreeUp.freeUpEvent.Reset();
                                }
                                else if (decoderForFreeUp.freeUpEvent == null)
                                {
                                    // Flag is held by someone else: the event is created lazily
                                    // and unsignalled, so the holder's Set in finally is what
                                    // wakes this thread.
                                    decoderForFreeUp.freeUpEvent = new ManualResetEvent(false);
                                }
                            }

                            if (!isLocked)
                                lockSucessfull = decoderForFreeUp.freeUpEvent.WaitOne(TimeSpan.FromMilliseconds(30000));
                        }
                    }

                    // IsFreeUpCompleted makes a second release a no-op. An Mjpeg decoder sits
                    // under the same key in both caches, so TakeAllDecoders returns that one
                    // instance twice, and only the first pass frees it.
                    if (lockSucessfull && !decoderForFreeUp.IsFreeUpCompleted)
                    {
                        decoderForFreeUp.IsFreeUpCompleted = true;
                        var disposableunmanagedDecoder = decoderForFreeUp as IDisposable;
                        // Dispose is used only when the caller asked for it and the decoder
                        // implements IDisposable; every other case falls through to FreeUnmanaged.
                        if (disposeManaged && disposableunmanagedDecoder != null)
                        {
                            // ReSharper disable once SuspiciousTypeConversion.Global
                            disposableunmanagedDecoder.Dispose();
                        }
                        else
                        {
                            decoderForFreeUp.FreeUnmanaged();
                        }
                    }
                }
                catch (Exception exception)
                {
                    ErrorReporter.Report(exception, "dxfdkgfdmdmfkdfdgddg");
                }
                finally
                {
                    // Runs even after an exception: it clears the flag and signals waiters, so a
                    // thread blocked on freeUpEvent goes on without waiting out its 30 s.
                    if (decoderForFreeUp.NeedLock)
                    {
                        lock (decoderForFreeUp)
                        {
                            decoderForFreeUp.IsFreeUp = false;
                            if (decoderForFreeUp.freeUpEvent != null)
                                decoderForFreeUp.freeUpEvent.Set();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Освободить кэшный декодер заданного подканала
        /// </summary>
        /// <param name="channel">Подканал</param>
        public void FreeUpChannelDecoders(ChannelStreamTypes channel)
        {
            try
            {
                var decodersForFreeUp = new List<DecoderBase>();
                // This lock is re-entrant: PrepareSoundDecoder and PrepareVideoDecoders call this
                // method while already holding it.
                lock (_subscribersMainChannelStreamDecoders)
                {
                    // Either cache may lack the key; a missing entry is skipped, so an unknown
                    // stream leaves the list empty and nothing is queued.
                    if (_subscribersMainChannelStreamDecoders.ContainsKey(channel))
                    {
                        decodersForFreeUp.Add(_subscribersMainChannelStreamDecoders[channel]);
                        _subscribersMainChannelStreamDecoders.Remove(channel);
                    }

                    if (_subscribersSecondChannelStreamDecoders.ContainsKey(channel))
                    {
                        decodersForFreeUp.Add(_subscribersSecondChannelStreamDecoders[channel]);
                        _subscribersSecondChannelStreamDecoders.Remove(channel);
                    }
                }

                // Removed decoders are released asynchronously with disposeManaged = false, so the
                // cache lock is not held while waiting on a busy decoder.
                if (decodersForFreeUp.Count > 0)
                    ThreadPool.QueueUserWorkItem(FreeUpDecoders, decodersForFreeUp);
            }
            catch (Exception exception)
            {
                ErrorReporter.Report(exception, "dfdfdxmlf,2222lsdflklsdfolsdfksdfkosdfklsdfkdfsldfs");
            }
        }

        #endregion Методы очистки

        #region Метод обработки

        /// <summary>
        /// Создать кадр для декодирования
        /// </summary>
        public static FrameDecoderCore CreateFrame(RawFrameWrapper rawFrame, Guid guid, DateTime nowTimeOfFrame)
        {
            // Frame creation is passed to SoundFrameFactory, whatever the frame type.
            return SoundFrameFactory.CreateFrame(rawFrame, guid, nowTimeOfFrame);
        }

        /// <summary>
        ///     Назначить кадру декодеры
        /// </summary>
        /// <param name="TheVideoStreamChannel">Поток, к которому относится кадр</param>
        /// <param name="frame">Кадр</param>
        /// <param name="guidSubscriberQuery">Guid запроса подписчика</param>
        /// <param name="decodingParameters">Параметры декодирования</param>
        /// <param name="decodingInfoProvider">Источник дополнительной информации для декодирования</param>
        /// <returns>Правда - если декодеры назначены, ложь - если кадр не обрабатывается, null - если декодеры не удалось создать</returns>
        public bool? TryDecodeFrame(ChannelStreamTypes TheVideoStreamChannel, FrameDecoderCore frame, Guid guidSubscriberQuery, DecodingSubscriberParams decodingParameters, DecodingInfoProvider decodingInfoProvider)
        {
            // A null frame counts as not handled (false), not as a failure (null).
            if (frame == null)
                return false;

            // One lock covers the lookup, the creation and the cache swap, so two frames of the
            // same stream never create two decoder pairs.
            lock (_subscribersMainChannelStreamDecoders)
            {
                if (frame.FrameType == FrameTypes.Sound)
                    return PrepareSoundDecoder(TheVideoStreamChannel, frame);

                if (frame.FrameType == FrameTypes.Video)
                    return PrepareVideoDecoders(TheVideoStreamChannel, frame, guidSubscriberQuery, decodingParameters, decodingInfoProvider);

                // Frame types other than sound and video get no decoder.
                return false;
            }
        }

        /// <summary>
        ///     Назначить звуковому кадру декодер
        /// </summary>
        private bool? PrepareSoundDecoder(ChannelStreamTypes TheVideoStreamChannel, FrameDecoderCore frame)
        {
            // The caller's FrameType check guarantees a SoundFrame here; any other type would
            // throw InvalidCastException.
            var soundFrame = (SoundFrame)frame;
            SoundDecoder soundDecoder;
            DecoderBase decorderInCache;
            // First sound frame for the stream: create a decoder and cache it in the main slot
            // only.
            if (!_subscribersMainChannelStreamDecoders.TryGetValue(TheVideoStreamChannel, out decorderInCache))
            {
                soundDecoder = _decodersFactory.CreateSoundDecoder(soundFrame);
                _subscribersMainChannelStreamDecoders.Add(TheVideoStreamChannel, soundDecoder);
                soundFrame.SetDecodeContext(ColorDecodingKeys.ColorDecoding, soundDecoder);
            }
            else
            {
                soundDecoder = (SoundDecoder)decorderInCache;
                // An encoding format change needs a new decoder, since the cached one was built
                // for the old format.
                if (soundDecoder.EncodingFormat != soundFrame.EncodingFormat)
                {
                    soundDecoder = _decodersFactory.CreateSoundDecoder(soundFrame);
                    // The old entries must be removed before Add, which would throw on the
                    // existing key; removal also queues the old decoder's release.
                    FreeUpChannelDecoders(TheVideoStreamChannel);
                    _subscribersMainChannelStreamDecoders.Add(TheVideoStreamChannel, soundDecoder);
                }
                else
                {
                    // UpdateSoundDecoder may return null, the same instance or a new one; only a
                    // new, non-null instance replaces the cached decoder.
                    SoundDecoder updatedDecoder = _decodersFactory.UpdateSoundDecoder(soundDecoder, soundFrame);
                    if (updatedDecoder != null && !ReferenceEquals(soundDecoder, updatedDecoder))
                    {
                        soundDecoder = updatedDecoder;
                        FreeUpChannelDecoders(TheVideoStreamChannel);
                        _subscribersMainChannelStreamDecoders.Add(TheVideoStreamChannel, soundDecoder);
                    }
                }

                soundFrame.SetDecodeContext(ColorDecodingKeys.ColorDecoding, soundDecoder);
            }

            // Every branch assigns a decoder, so the sound path never returns false or null.
            return true;
        }

        /// <summary>
        ///     Назначить видеокадру полный и частичный декодеры
        /// </summary>
        private bool? PrepareVideoDecoders(ChannelStreamTypes TheVideoStreamChannel, FrameDecoderCore frame, Guid guidSubscriberQuery, DecodingSubscriberParams decodingParameters, DecodingInfoProvider decodingInfoProvider)
        {
            //Получить из кеша или создать новые декодеры
            DecoderBase decorderInCache;
            bool isFrameDecoderAlreadyCached = _subscribersMainChannelStreamDecoders.TryGetValue(TheVideoStreamChannel, out decorderInCache);

            DecoderBase decorderInCacheSecond;
            bool isFrameDecoderAlreadyCachedSecond = _subscribersSecondChannelStreamDecoders.TryGetValue(TheVideoStreamChannel, out decorderInCacheSecond);

            // True when the cached full decoder's type does not fit the frame's codec family; null
            // when nothing is cached.
            bool decodingForNewSubscriberSolutionOne = CheckDecodingFrameDecodersCreatingForNewSubscriberMeetSolutionOne(frame, decorderInCache);
            if (!isFrameDecoderAlreadyCached || !isFrameDecoderAlreadyCachedSecond || decodingForNewSubscriberSolutionOne)
            {
                // If no decoders can be made for this frame, the cache is left as it is, and null
                // tells the caller that creation failed.
                if (!TryCreateDecodersForNewSubscriber(TheVideoStreamChannel, frame, guidSubscriberQuery, decodingParameters, decodingInfoProvider, ref decorderInCache, ref decorderInCacheSecond))
                    return null;
                // Removes and releases the previous pair before both Adds, which would otherwise
                // throw on duplicate keys.
                FreeUpChannelDecoders(TheVideoStreamChannel);
                _subscribersMainChannelStreamDecoders.Add(TheVideoStreamChannel, decorderInCache);
                _subscribersSecondChannelStreamDecoders.Add(TheVideoStreamChannel, decorderInCacheSecond);
            }

            // The full decoder goes under FrameDecodings.Full and the partial one under Partly;
            // for Mjpeg they are the same instance.
            frame.SetDecodeContext(FrameDecodings.Full, decorderInCache);
            frame.SetDecodeContext(FrameDecodings.Partly, decorderInCacheSecond);
            return true;
        }

        /// <summary>
        /// Проверка необходимости пересоздания декодеров: декодер в кэше не подходит для формата пришедшего кадра
        /// <param name="frame">Кадр</param>
        /// <param name="decorderInCache">Полный декодер в кэше</param>
        /// </summary>
        private static bool CheckDecodingFrameDecodersCreatingForNewSubscriberMeetSolutionOne(FrameDecoderCore frame, DecoderBase decorderInCache)
        {
            // Recreation is assumed until a check passes. Example: the cached decoder is
            // VideoDecoderBase3 and the frame is not BufferedFrameDecoder, so the outer if fails
            // and true is returned. A null cache passes every check and gives false.
            var needRecreate = true;
            //Декодер в кэше - Mpeg-4, а пришедший кадр не Mpeg-4
            if (!(decorderInCache is VideoDecoderBase3) || frame is BufferedFrameDecoder)
            {
                //Декодер в кэше - H.264, а пришедший кадр не H.264
                if (!(decorderInCache is VideoDecoderBase2) || frame is VideoFrameDecoder)
                {
                    //Декодер в кэше - Hevc, а пришедший кадр не Hevc
                    if (!(decorderInCache is HevcDecoder) || frame is FrameDecoderBase)
                    {
                        //Декодер в кэше - Mjpeg, а пришедший кадр не Mjpeg
                        if (!(decorderInCache is SimpleVideoDecoderBase) || frame is VideoFrameDecoder2)
                        {
                            //Декодер в кэше - MxPeg, а пришедший кадр не MxPeg
                            needRecreate = decorderInCache is FfmpegVideoDecoder && !(frame is SubFrameDecoderBase);
                        }
                    }
                }
            }
            return needRecreate;
        }

        /// <summary>
        /// Попробовать создать декодер для нового подписчика
        /// <param name="TheVideoStreamChannel">Поток, к которому относится кадр</param>
        /// <param name="frame">Кадр</param>
        /// <param name="guidSubscriberQuery">Guid запроса подписчика</param>
        /// <param name="decodingParameters">Параметры декодирвоания подписчика</param>
        /// <param name="decodingInfoProvider">Источник дополнительной информации для декодирования</param>
        /// <param name="newDecoderInCache">Полный декодер в кэше</param>
        /// <param name="newDecoderInCacheSecond">Частичный декодер в кэше</param>
        /// </summary>
        private bool TryCreateDecodersForNewSubscriber(ChannelStreamTypes TheVideoStreamChannel, FrameDecoderCore frame, Guid guidSubscriberQuery, DecodingSubscriberParams decodingParameters, DecodingInfoProvider decodingInfoProvider, ref DecoderBase newDecoderInCache, ref DecoderBase newDecoderInCacheSecond)
        {
            VideoRequiredTypes videoRequiredType = decodingParameters.VideoRequiredType;
            AdditionalDecodingInfo additionalDecodingInfo;
            // When the provider has no entry for this subscriber query,
            // AdditionalDecodingInfo.Empty is used, so the flags below always have a source.
            if (!decodingInfoProvider.TryGetDecodingInfo(guidSubscriberQuery, decodingParameters, out additionalDecodingInfo))
                additionalDecodingInfo = AdditionalDecodingInfo.Empty;

            var isUseFFmpegMpeg4 = additionalDecodingInfo.IsUseFFmpegMpeg4;
            var isUseIpp61H264 = additionalDecodingInfo.IsUseIpp61H264;
            var ippDeinterlacingMethod = additionalDecodingInfo.IppDeinterlacingMethod;
            var forceUseAltVideoDecoder = decodingParameters.ForceUseAltVideoDecoder;
            // FFmpeg is forced for thumbnails, or when both FFmpeg MPEG-4 and IPP H.264 are
            // requested. This only affects the Mjpeg branch.
            var forceUseFFmpegDecoder = (videoRequiredType.HasFlag(VideoRequiredTypes.Thumbnail) || (additionalDecodingInfo.IsUseFFmpegMpeg4 && additionalDecodingInfo.IsUseIpp61H264));

            //Mjpeg
            if (frame is VideoFrameDecoder2)
            {
                var frameDecoderType = forceUseFFmpegDecoder ? FrameDecoderTypes.FFmpegMjpegDecoder : FrameDecoderTypes.IntelMjpegDecoder;

                // Strict mode overrides both choices above and always selects NMjpegDecoder.
                if (((VideoFrameDecoder2)frame).IsStrictMode)
                {
                    frameDecoderType = FrameDecoderTypes.NMjpegDecoder;
                }

                newDecoderInCache = _decodersFactory.CreateDecoder(frameDecoderType, decodingParameters);
                // Mjpeg uses one decoder instance for both full and partial decoding.
                newDecoderInCacheSecond = newDecoderInCache;
            }

            //Мпег-4
            else if (frame is BufferedFrameDecoder)
            {
                // MixedFrameDecoder frames get no decoders here; false makes the caller return
                // null.
                if (frame is MixedFrameDecoder)
                {
                    return false;
                }

                // The alternative FFmpeg MPEG-4 decoder is chosen by either the additional info or
                // the subscriber's force flag.
                if (isUseFFmpegMpeg4 || forceUseAltVideoDecoder)
                {
                    newDecoderInCache = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegMpeg4Lav53, decodingParameters);
                    newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegMpeg4Lav53, decodingParameters);
                }
                else
                {
                    newDecoderInCache = _decodersFactory.CreateDecoder(FrameDecoderTypes.IntelMpeg4Ipp61, decodingParameters);
                    newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.IntelMpeg4Ipp61, decodingParameters);
                }
            }

            //H264
            else if (frame is VideoFrameDecoder)
            {
                // These frame subtypes get no decoders, so decoding cannot start from them.
                if (frame is PFrameDecoder2 || frame is BFrameDecoder)
                    return false;

                if (isUseIpp61H264 || forceUseAltVideoDecoder)
                {
                    newDecoderInCache = _decodersFactory.CreateDecoder(FrameDecoderTypes.IntelH264Ipp61, decodingParameters, ippDeinterlacingMethod);
                    newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.IntelH264Ipp61, decodingParameters, ippDeinterlacingMethod);
                }
                else if (decodingParameters.IsUseVideoCardDecoding && videoRequiredType.HasFlag(VideoRequiredTypes.Analytics))
                {
                    var theMicroStreamerStreamId = TheVideoStreamChannel.ToStreamType();
                    var frameKey = new StreamKey(guidSubscriberQuery, theMicroStreamerStreamId);
                    var videoCardDecodingInitParams = new ChannelResolution(frameKey, BufferContracts.FrameSize.HardwareAcceleratedDecodingSafeMode);
                    newDecoderInCache = _decodersFactory.CreateDecoderForFrame(videoCardDecodingInitParams, decodingParameters);
                    newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegH264Lav53, decodingParameters);
                }
                else
                {
                    FrameDecoderTypes type = FrameDecoderTypes.FFmpegH264Lav53;
                    newDecoderInCache = _decodersFactory.CreateDecoder(type, decodingParameters);
                    newDecoderInCacheSecond = _decodersFactory.CreateDecoder(type, decodingParameters);
                }
            }

            //Hevc
            else if (frame is FrameDecoderBase)
            {
                // These subtypes are refused here, as in the H.264 branch.
                if (frame is PFrameDecoder || frame is BFrameDecoder2)
                    return false;

                newDecoderInCache = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegHevc, decodingParameters);
                newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegHevc, decodingParameters);
            }

            //MxPeg
            else if (frame is SubFrameDecoderBase)
            {
                // PFrameDecoder3 frames cannot start decoding for this branch.
                if (frame is PFrameDecoder3)
                    return false;

                newDecoderInCache = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegMxPegDecoder, decodingParameters);
                newDecoderInCacheSecond = _decodersFactory.CreateDecoder(FrameDecoderTypes.FFmpegMxPegDecoder, decodingParameters);
            }

            // The branches are tested in order and the first match wins. If none matches, the ref
            // arguments keep their incoming values and true is returned.
            return true;
        }

        #endregion Метод обработки
    }
}
