/*
 * Keeps one camera's streams keyed by stream type. EnsureStream looks up the class registered for
 * a type and either reuses a running stream or builds one through CreateStream and starts it. A
 * stream is reused from another key of this channel, or, for FrameProviderBase subclasses, from a
 * static reference-counted map shared by all channels. Frames and notices from those streams come
 * back through OnStreamFrame and OnStreamNotified, are filtered by channel or area index, and are
 * raised again as this object's FrameReceived and StatusChanged events. StopStream clears a key
 * and calls BreakConnection only once no other key holds the same stream instance.
 */
#pragma warning disable RCS1046

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Gardalor;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Basic.Exceptions;

namespace Mp4Boxes
{
    public class StreamingChannel : ArchiveReadContext.IFrameChannel, ArchiveReadContext.IAsyncCapabilityQuery
    {
        #region Private Fields

        /// <summary>
        /// Tested against the stream type's integer value in CreateStream; any shared bit selects
        /// the constructor overloads that take the fragment provider's sub-stream parameters
        /// instead of the plain ones.
        /// </summary>
        private const int AnalystStreamTypesMask = 384;

        /// <summary>
        /// Static, so it is shared by every StreamingChannel in the process. It maps a connection
        /// string from GetConnectionString to a reference-counted stream, so channels that resolve
        /// to the same string reuse one FrameProviderBase stream. All access locks on the
        /// dictionary itself, not on _lock.
        /// </summary>
        private static readonly Dictionary<string, SharedStream<CameraStreamBase>> s_ownFlows
            = new Dictionary<string, SharedStream<CameraStreamBase>>();

        protected readonly ConnectionParameters ConnectionSettings;

        protected readonly SubStreamParameters[] SubStreams;

        /// <summary>
        /// One slot per stream type, where null means not running. Several keys may hold the same
        /// CameraStreamBase instance when one stream serves several types, which is why StopStream
        /// checks the other slots before releasing anything. Guarded by _lock.
        /// </summary>
        private readonly Dictionary<ChannelStreamTypes, CameraStreamBase> _channels
            = new Dictionary<ChannelStreamTypes, CameraStreamBase>();

        private readonly object _lock = new object();

        /// <summary>
        /// Keyed by the analyst class's Type.GUID, not by the registration id used in AnalystTypes,
        /// so two ids registered with the same class share one stream and one counter.
        /// </summary>
        private readonly Dictionary<Guid, SharedStream<CameraStreamBase>>
            _cameraAnalysts = new Dictionary<Guid, SharedStream<CameraStreamBase>>();

        /// <summary>
        /// Registration ids started through StartCameraBuiltInAnalyst; makes a repeated start a
        /// no-op and lets stop refuse ids that were never started.
        /// </summary>
        private readonly List<Guid> _runningAnalysts = new List<Guid>();

        /// <summary>
        /// Created lazily by GetSoundFeature or by CreateStream, whichever runs first, and then
        /// reused by both.
        /// </summary>
        private FragmentProvider _fragmentProvider;

        #endregion Private Fields

        #region Public Fields

        public ArchiveReadContext.IPtzExtended PtzFeature;

        public ArchiveReadContext.CameraDeviceContract IoFeature;

        public IDiscoveryOperation DeviceQuery;

        public IArchiveQuery ChannelExtension;

        /// <summary>
        /// A null value means no class is registered for that type; EnsureStream then leaves the
        /// slot empty and returns.
        /// </summary>
        public Dictionary<ChannelStreamTypes, Type> ChannelTypeMap = new Dictionary<ChannelStreamTypes, Type>();

        /// <summary>
        /// An entry whose value is null is handled the same as a missing entry by the start and
        /// stop methods.
        /// </summary>
        public readonly Dictionary<Guid, Type> AnalystTypes = new Dictionary<Guid, Type>();

        #endregion Public Fields

        #region Constructor

        /// <summary>
        /// Keeps a as the connection settings and b as the sub-stream list that CreateStream and
        /// AddCameraAnalyst pass to stream constructors.
        /// </summary>
        public StreamingChannel(ConnectionParameters a, SubStreamParameters[] b)
        {
            ConnectionSettings = a;
            SubStreams = b;

            // Every enum value gets a null slot in both maps, so lookups by any stream type never
            // throw KeyNotFoundException. Names that share a value share the slot.
            foreach (ChannelStreamTypes streamType in Enum.GetValues(typeof(ChannelStreamTypes)))
            {
                _channels[streamType] = null;
                ChannelTypeMap[streamType] = null;
            }
        }

        #endregion Constructor

        /// <summary>The codec the camera's speaker takes (its output sound stream); null when it has none.</summary>
        public Gardalor.IpDevices.OutputSoundCodecs.OutputSoundCodec OutputSoundCodec { get; set; }

        #region Implemented Interfaces

        #region IFrameChannel

        /// <summary>
        /// The output sound stream is started lazily by the first frame sent. If no class is
        /// registered for OutputSound, the slot stays null and the frame is dropped. Both steps run
        /// under _lock, so a StopStream on another thread cannot clear the slot between creation
        /// and publishing.
        /// </summary>
        public override void SendSound(RawSoundFrame frame)
        {
            lock (_lock)
            {
                EnsureStream(ChannelStreamTypes.OutputSound);
                if (_channels[ChannelStreamTypes.OutputSound] != null)
                    _channels[ChannelStreamTypes.OutputSound].PublishSoundFrame(frame);
            }
        }

        /// <summary>
        /// An assigned PtzFeature takes precedence. Otherwise a new PtzController is built on every
        /// call and nothing is cached; null is returned when the settings say the camera has no
        /// PTZ.
        /// </summary>
        public override ArchiveReadContext.IPtzExtended GetPtzFeature()
        {
            if (!ConnectionSettings.IsPTZ)
                return null;
            if (PtzFeature != null)
                return PtzFeature;
            return new PtzController(this);
        }

        /// <summary>
        /// Same order as GetPtzFeature: the settings flag first, then an assigned IoFeature, then a
        /// fresh controller on each call.
        /// </summary>
        public override ArchiveReadContext.CameraDeviceContract GetIoFeature()
        {
            if (!ConnectionSettings.IsIOProcessingOn)
                return null;
            if (IoFeature != null)
                return IoFeature;

            return new DigitalOutputController(this);
        }

        /// <summary>
        /// Returns the same FragmentProvider instance that CreateStream uses for analyst-mask
        /// stream types.
        /// </summary>
        public override ArchiveReadContext.FragmentProviderBase GetSoundFeature()
        {
            return _fragmentProvider ?? (_fragmentProvider = new FragmentProvider(this));
        }

        /// <summary>
        /// Событие получения фрейма. Притом не важно по какому flow
        /// </summary>
        private void OnFrame(ChannelStreamTypes type, RawFrame frame)
        {
            // The delegate is copied to a local, so an unsubscribe on another thread between the
            // null check and the call cannot cause a NullReferenceException.
            ArchiveReadContext.FrameEventHandler handler = FrameReceived;

            if (handler == null)
                return;

            // The frame is wrapped with the key it is reported under, so one frame from a shared
            // video stream can be raised several times, once per key.
            handler(this, new ArchiveReadContext.ChannelFrameBase(type, frame));
        }

        /// <summary>
        ///     Событие состояния канала. Притом не важно по какому flow
        /// </summary>
        private void OnChannelState(object sender)
        {
            ArchiveReadContext.ChannelEventHandler handler = StatusChanged;

            if (handler == null)
                return;

            handler(this, new ArchiveReadContext.MessageBase(sender));
        }

        /// <summary>
        /// Delegates to DeviceQuery and must be paired with EndQueryCapabilities; both throw
        /// NotSupportedException while DeviceQuery is unassigned.
        /// </summary>
        public IAsyncResult BeginQueryCapabilities(AsyncCallback a, object b)
        {
            if (DeviceQuery == null)
                throw new NotSupportedException();

            return DeviceQuery.BeginDiscover(a, b);
        }

        public DeviceCapabilities EndQueryCapabilities(IAsyncResult ar)
        {
            if (DeviceQuery == null)
                throw new NotSupportedException();

            return DeviceQuery.EndDiscover(ar);
        }

        private event ArchiveReadContext.FrameEventHandler FrameReceived;

        private event ArchiveReadContext.ChannelEventHandler StatusChanged;

        /// <summary>
        ///     Добавляет обработчик на новый фрейм.
        /// </summary>
        public override void AddFrameReceived(ArchiveReadContext.FrameEventHandler handler)
        {
            FrameReceived += handler;
        }

        public override void RemoveFrameReceived(ArchiveReadContext.FrameEventHandler handler)
        {
            FrameReceived -= handler;
        }

        /// <summary>
        ///     Добавляет обработчик на смену состояния потока.
        ///     В общем состоянии присылается объект, проверяя его типо можно получить конкретный тип изменения
        /// </summary>
        public override void AddStatusChanged(ArchiveReadContext.ChannelEventHandler handler)
        {
            StatusChanged += handler;
        }

        public override void RemoveStatusChanged(ArchiveReadContext.ChannelEventHandler handler)
        {
            StatusChanged -= handler;
        }

        #endregion IFrameChannel

        #endregion Implemented Interfaces

        #region Public Methods

        /// <summary>
        /// Проверяет создан ли flow
        /// </summary>
        /// <param name="streamTypes"></param>
        public bool IsStreamActive(ChannelStreamTypes streamTypes)
        {
            lock (_lock)
            {
                return _channels[streamTypes] != null;
            }
        }

        /// <summary>
        /// Возвращает flow с данной типизацией, null если не создан
        /// </summary>
        public CameraStreamBase GetStream(ChannelStreamTypes streamTypes)
        {
            lock (_lock)
            {
                return _channels[streamTypes];
            }
        }

        /// <summary>
        /// Decides whether a type gets a stream that is not split by stream kind. Precondition: the
        /// map entry for streamType is not null, which EnsureStream checks first. A class with a
        /// SubStreamParameters[] constructor handles all sub-streams itself, so the answer is true
        /// at once.
        /// </summary>
        protected virtual bool ShouldCreateOwnStream(ChannelStreamTypes streamType)
        {
            //спросим код, поддерживает ли он новый механизм для создания широкоформатного потока
            if (ChannelTypeMap[streamType]
                .GetConstructors().Any(x =>
                    x.GetParameters().Any(y =>
                        y.ParameterType == typeof(SubStreamParameters[]))))
            {
                return true;
            }

            //алгоритм ълт для не широкоформатников
            if (!StreamTypeHelper.IsVideoData(streamType))
            {
                return false;
            }

            // Distinct includes nulls, so the count is 1 only when every video key maps to the
            // same value. Example: both video qualities mapped to A gives 1, so false.
            if (ChannelTypeMap
                    .Where(x => StreamTypeHelper.IsVideoData(x.Key))
                    .Select(x => x.Value)
                    .Distinct()
                    .Count() == 1)
            {
                return false;
            }

            // Example: high mapped to A and low to B reaches here and returns true. With high and
            // low both mapped to A and a third video key mapped to B, this check returns false.
            ChannelStreamTypes lowQuality = StreamTypeHelper.LowQuality(streamType);
            if (ChannelTypeMap[streamType] == ChannelTypeMap[lowQuality])
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ORs together every key mapped to the given class. Example: a class registered for two
        /// video types yields both flags. CreateStream stores the result as the stream's
        /// ActiveStreamTypes.
        /// </summary>
        protected ChannelStreamTypes GetStreamTypeFlags(Type a)
        {
            ChannelStreamTypes d = 0;

            foreach (KeyValuePair<ChannelStreamTypes, Type> pair in ChannelTypeMap)

                if (pair.Value == a)
                    d |= pair.Key;

            return d;
        }

        /// <summary>
        /// Picks a constructor by reflection from the stream type and from whether the class
        /// accepts SubStreamParameters[]. If the class lacks the overload chosen,
        /// Activator.CreateInstance throws MissingMethodException.
        /// </summary>
        public virtual CameraStreamBase CreateStream(Type type, ChannelStreamTypes streamType)
        {
            CameraStreamBase channel;

            if (((int)streamType & AnalystStreamTypesMask) != 0)
            {
                FragmentProvider fragmentProvider = _fragmentProvider ?? (_fragmentProvider = new FragmentProvider(this));
                //проверяем метод конструктора на наличае SubStreamParameters[]. если они есть, используем широкоформатный метод, если нет - старый
                if (!type.GetConstructors().Any(x =>
                    x.GetParameters().Any(y =>
                        y.ParameterType == typeof(SubStreamParameters[]))))
                {
                    channel = (CameraStreamBase)Activator.CreateInstance(type, ConnectionSettings, fragmentProvider.GetSubStreamParameters());
                }
                else
                {
                    channel = (CameraStreamBase)Activator.CreateInstance(type, ConnectionSettings, fragmentProvider.GetSubStreamParameters(),
                        SubStreams);
                }
            }
            else if (type.GetConstructors().Any(x =>
                x.GetParameters().Any(y =>
                    y.ParameterType == typeof(SubStreamParameters[]))))
            {
                channel = (CameraStreamBase)Activator.CreateInstance(type, ConnectionSettings, SubStreams);
            }
            else
            {
                // Without a multi-sub-stream constructor, the class needs the one
                // SubStreamParameters entry whose kind matches the requested type; if there is
                // none, a ConnectionException is thrown.
                SubStreamParameters subStream =
                    SubStreams.FirstOrDefault(x => x.StreamType == StreamTypeHelper.ToStreamType(streamType));
                if (subStream == null)
                {
                    throw new ConnectionException(string.Format("For flow {0} Not specified substreamparams", streamType));
                }
                channel = (CameraStreamBase)Activator.CreateInstance(type, ConnectionSettings, subStream);
            }

            // Done before the stream is returned, because EnsureStream calls Start only
            // afterwards.
            if (streamType == ChannelStreamTypes.OutputSound)
            {
                channel.UseAlternateRunner();
            }

            // Set to every type mapped to the class, not only the type requested, since the same
            // instance may be reused for the other keys.
            channel.ActiveStreamTypes = GetStreamTypeFlags(type);
            return channel;
        }

        /// <summary>
        /// Создает канал
        /// </summary>
        /// <param name="streamType">Тип потока</param>
        public void EnsureStream([SuppressMessage("ReSharper", "ObjectCreationAsStatement")] ChannelStreamTypes streamType)
        {
            // Idempotent: returns at once when the slot is filled or no class is registered, so
            // callers such as SendSound may call it on every use.
            lock (_lock)
            {
                if (_channels[streamType] != null)
                {
                    return;
                }
                Type flowType = ChannelTypeMap[streamType];

                if (flowType == null)
                {
                    return;
                }

                // True for types that accept video or JPEG pictures or carry video data; such
                // types are shared only with streams of the same kind.
                bool readHeaders = StreamTypeHelper.AcceptsVideoOrJpegPictureStreamType(streamType) ||
                                   StreamTypeHelper.IsVideoData(streamType);

                bool createWrappedFlow = ShouldCreateOwnStream(streamType);

                KeyValuePair<ChannelStreamTypes, CameraStreamBase> pair;

                // The non-short-circuit | is harmless, since both operands are already computed.
                // Non-picture types and own-stream types reuse any running stream of the same
                // class. Other types also need the same StreamTypes kind, so two picture types
                // with different kinds but one class get separate streams.
                if (!readHeaders | createWrappedFlow)
                {
                    pair =
                        _channels.FirstOrDefault(x => x.Value != null && ChannelTypeMap[x.Key] == flowType);

                    CameraStreamBase channel = pair.Value;

                    if (channel != null)
                    {
                        _channels[streamType] = channel;
                        return;
                    }
                }
                else
                {
                    StreamTypes playFlowKey = StreamTypeHelper.ToStreamType(streamType);

                    pair =
                        _channels.FirstOrDefault(x =>
                            x.Value != null && playFlowKey == StreamTypeHelper.ToStreamType(x.Key) &&
                            ChannelTypeMap[x.Key] == flowType);

                    CameraStreamBase channel = pair.Value;

                    if (channel != null)
                    {
                        _channels[streamType] = channel;
                        return;
                    }
                }

                bool createFlow = false;
                CameraStreamBase newChannel;

                // The first user of a connection string creates the stream, starts it and stores
                // it with a counter. Later users get the same instance and raise the counter
                // without starting it again.
                if (flowType.IsSubclassOf(typeof(FrameProviderBase)))
                {
                    lock (s_ownFlows)
                    {
                        string connectionString = GetConnectionString(streamType);
                        if (!s_ownFlows.TryGetValue(connectionString, out SharedStream<CameraStreamBase> counter))
                        {
                            newChannel = CreateStream(flowType, streamType);
                            createFlow = true;
                            s_ownFlows.Add(connectionString,
                                new SharedStream<CameraStreamBase>(newChannel));
                        }
                        else
                        {
                            newChannel = counter.GetValue();
                            counter.IncreaseCounter();
                        }
                    }

                }
                else
                {
                    newChannel = CreateStream(flowType, streamType);
                    createFlow = true;
                }

                // Handlers are attached whether the stream is new or shared, so every channel
                // using a shared stream receives its frames and notices.
                _channels[streamType] = newChannel;
                newChannel.FrameReceived += OnStreamFrame;
                newChannel.Notified += OnStreamNotified;

                // Only streams created in this call are started; reused ones are already running.
                if (createFlow)
                {
                    newChannel.Start();
                }
            }
        }

        /// <summary>
        /// Frames from the wrong channel or area are dropped first. A non-video frame is raised
        /// once under its own type, and only while that slot is filled. A video frame is raised
        /// once for every video key whose slot holds the sender; for example, a stream serving two
        /// video qualities is reported under both.
        /// </summary>
        private void OnStreamFrame(object sender, ArchiveReadContext.ChannelFrameBase e)
        {
            void BroadcastToAllChannelsForStreams()
            {
                // Keys are collected under _lock and the events are raised after it is released,
                // so subscriber code runs outside the lock.
                List<ChannelStreamTypes> flowKeys = new List<ChannelStreamTypes>();

                lock (_lock)
                {
                    IEnumerable<KeyValuePair<ChannelStreamTypes, CameraStreamBase>> keys =
                        _channels.Where(x => StreamTypeHelper.IsVideoData(x.Key) && sender == (object)x.Value);

                    foreach (KeyValuePair<ChannelStreamTypes, CameraStreamBase> pair in keys)
                    {
                        flowKeys.Add(pair.Key);
                    }
                }

                foreach (ChannelStreamTypes flowKey in flowKeys)
                {
                    OnFrame(flowKey, e.GetFrame());
                }
            }

            if (!IsValidInfo(e))
            {
                return;
            }

            if (!StreamTypeHelper.IsVideoData(e.GetStreamType()))
            {
                if (_channels[e.GetStreamType()] != null)
                    OnFrame(e.GetStreamType(), e.GetFrame());

                return;
            }

            BroadcastToAllChannelsForStreams();
        }

        /// <summary>
        /// Indexes are zero-based and the settings numbers are one-based. A plain single-channel
        /// camera accepts only index 0. A multi-channel server accepts only ChannelNum - 1, so
        /// ChannelNum 3 accepts 2. A numbered panoramic area accepts only AreaNumber - 1, and both
        /// checks apply when both are set.
        /// </summary>
        private bool VideoStreamAllowsCurrentChannel(int chanelId)
        {
            if (!ConnectionSettings.IsMultiChannelServer &&
                ConnectionSettings.PanoramicMode == null)
            {
                if (chanelId != 0)
                    return false;
            }
            else
            {
                if (ConnectionSettings.IsMultiChannelServer && chanelId != ConnectionSettings.ChannelNum - 1)
                    return false;

                if (ConnectionSettings.PanoramicMode is PanoramicModeAreaNumber panoramicModeAreaNumber)
                {
                    if (chanelId != panoramicModeAreaNumber.AreaNumber - 1)
                        return false;
                }
            }

            return true;
        }

        private bool IsValidInfo(ArchiveReadContext.ChannelFrameBase e)
        {
            // Only ChannelRawFrame carries an index; any other frame type passes unchecked.
            return !(e is ChannelRawFrame rawFrame) ||
                VideoStreamAllowsCurrentChannel(rawFrame.GetChannelIndex());
        }

        private bool IsValidState(ArchiveReadContext.MessageBase e)
        {
            // Camera stream and metadata info are dropped while IsCamMDEnabled is off, and IO info
            // while IO processing is off; then the channel index of a ChannelMessage is checked.
            if ((e.Content is ArchiveReadContext.CameraStreamInfo) || (e.Content is ArchiveReadContext.CameraMetadataInfo))
                if (!ConnectionSettings.IsCamMDEnabled)
                    return false;

            if ((e.Content is ArchiveReadContext.IoStreamInfo) && (!ConnectionSettings.IsIOProcessingOn))
                return false;

            return !(e is ChannelMessage channelMessage) ||
                   VideoStreamAllowsCurrentChannel(channelMessage.GetChannelIndex());
        }

        private void OnStreamNotified(object sender, ArchiveReadContext.MessageBase e)
        {
            if (!IsValidState(e))
                return;

            // A header with StreamType 0 is filled with the OR of every key whose slot holds the
            // sender. A sender in no slot, such as an analyst stream, leaves it 0.
            if (e.Content is ArchiveReadContext.ICommandHeader header && header.StreamType == 0)
            {
                ChannelStreamTypes key = 0;
                foreach (ChannelStreamTypes streamType in Enum.GetValues(typeof(ChannelStreamTypes)))
                    if ((object)_channels[streamType] == sender)
                        key |= streamType;

                header.StreamType = key;
            }

            OnChannelState(e.Content);
        }

        /// <summary>
        /// The key is the address alone for own streams, so all kinds from one address share one
        /// entry. Otherwise it is the address followed by the kind's name, giving one entry per
        /// kind.
        /// </summary>
        private string GetConnectionString(ChannelStreamTypes streamType)
        {
            string connectionString = ConnectionSettings.Address;

            if (!ShouldCreateOwnStream(streamType))
            {
                connectionString += StreamTypeHelper.ToStreamType(streamType).ToString();
            }

            return connectionString;
        }

        /// <summary>
        /// For a shared stream the counter is lowered: at zero the map entry is removed; otherwise
        /// this channel detaches its handlers from the stream that is still running. Any other
        /// stream is disposed. Precondition: the slot and its map entry are non-null, which
        /// StopStream ensures.
        /// </summary>
        private void BreakConnection(ChannelStreamTypes streamType)
        {
            if (ChannelTypeMap[streamType].IsSubclassOf(typeof(FrameProviderBase)))
            {
                lock (s_ownFlows)
                {
                    string connectionString = GetConnectionString(streamType);
                    if (s_ownFlows.TryGetValue(connectionString, out SharedStream<CameraStreamBase> counter))
                    {
                        if (counter.DecreaseCounter() == 0)
                        {
                            s_ownFlows.Remove(connectionString);
                        }
                        else
                        {
                            counter.GetValue().FrameReceived -= OnStreamFrame;
                            counter.GetValue().Notified -= OnStreamNotified;
                        }
                    }
                }
            }
            else
            {
                _channels[streamType].Dispose();
            }
        }

        /// <summary>
        /// Удаляет flow.
        /// </summary>
        /// <param name="streamType">Тип потока</param>
        public void StopStream(ChannelStreamTypes streamType)
        {
            // Example: high and low video share one instance. Stopping high only clears its slot;
            // stopping low afterwards finds no other holder and calls BreakConnection.
            lock (_lock)
            {
                CameraStreamBase item = _channels[streamType];

                if (item == null)
                {
                    return;
                }

                bool someIsAlive = false;
                foreach (ChannelStreamTypes otherType in Enum.GetValues(typeof(ChannelStreamTypes)))
                {
                    if ((otherType == streamType) || (_channels[otherType] == null))
                        continue;

                    if (_channels[otherType] != item)
                        continue;

                    someIsAlive = true;
                    break;
                }


                if (!someIsAlive)
                {
                    BreakConnection(streamType);
                }

                _channels[streamType] = null;
            }
        }

        /// <summary>
        ///     Удаляет все потоки
        /// </summary>
        public void StopAllStreams()
        {
            // The lock is reentrant for the same thread, so calling StopStream inside it is
            // allowed. Because StopStream checks the other slots, a stream shared by several keys
            // is broken exactly once, when its last slot is cleared.
            lock (_lock)
            {
                foreach (ChannelStreamTypes streamType in Enum.GetValues(typeof(ChannelStreamTypes)))

                    StopStream(streamType);

                // Registered analysts that were never started only produce a debug log line here.
                foreach (KeyValuePair<Guid, Type> analyst in AnalystTypes)

                    StopCameraBuiltInAnalyst(analyst.Key);
            }
        }

        /// <summary>
        /// A second start with the same id returns early, so the analyst's stream counter is raised
        /// once per id.
        /// </summary>
        public override void StartCameraBuiltInAnalyst(Guid analystTypeId)
        {
            if (!AnalystTypes.TryGetValue(analystTypeId, out Type analystType) || analystType == null)
            {
                LogHelper.LogTrace(
                  $"StartCameraBuiltInAnalyst. Analyst {analystTypeId} isn't registered, video metadata streams may be used.");
                return;
            }

            if (_runningAnalysts.Contains(analystTypeId))
                return;
            AddCameraAnalyst(analystType);
            _runningAnalysts.Add(analystTypeId);
            LogHelper.LogTrace(
                $"Started camera analyst. СameraAnalystId = {analystTypeId}; ChannelId = {ConnectionSettings.Id}");
        }

        public override void StopCameraBuiltInAnalyst(Guid analystTypeId)
        {
            if (!AnalystTypes.TryGetValue(analystTypeId, out Type analystType) || analystType == null)
            {
                LogHelper.LogTrace(
                    $"StopCameraBuiltInAnalyst. Analyst {analystTypeId} isn't registered, video metadata streams may be used.");
                return;
            }

            if (!_runningAnalysts.Contains(analystTypeId))
            {
                LogHelper.LogDebug($"Couldn't stop camera analyst {analystTypeId} - such analyst not started");
                return;
            }

            // Uses Type.GUID to match the key used by AddCameraAnalyst, not the registration id.
            RemoveCameraAnalyst(analystType.GUID);
            _runningAnalysts.Remove(analystTypeId);
            LogHelper.LogTrace(
                $"Stopped camera analyst. СameraAnalystId = {analystTypeId}; ChannelId = {ConnectionSettings.Id}");
        }

        /// <summary>
        /// Creates or uses existing (if was started) analytical stream for built-in analysts
        /// </summary>
        /// <param name="analystType">Type of launched analyist</param>
        private void AddCameraAnalyst(Type analystType)
        {
            // The first use creates the stream from the first sub-stream entry and starts it;
            // later uses only raise the counter. Only Notified is attached, so analyst streams
            // feed status events but no frames.
            Guid analystGuid = analystType.GUID;

            if (_cameraAnalysts.ContainsKey(analystGuid))
            {
                _cameraAnalysts[analystGuid].IncreaseCounter();
                return;
            }

            CameraStreamBase channel =
                (CameraStreamBase)Activator.CreateInstance(analystType, ConnectionSettings, SubStreams[0]);

            _cameraAnalysts.Add(analystGuid, new SharedStream<CameraStreamBase>(channel));
            channel.Notified += OnStreamNotified;
            channel.Start();
            LogHelper.LogTrace(
                $"Started camera analysts stream. StreamTypeId = {analystGuid}; ChannelId = {ConnectionSettings.Id}");
        }

        private void RemoveCameraAnalyst(Guid analystGuid)
        {
            // The indexer throws KeyNotFoundException for an unknown GUID;
            // StopCameraBuiltInAnalyst calls this only for ids it recorded as started. The entry
            // is removed only when the counter reaches zero.
            if (_cameraAnalysts[analystGuid].DecreaseCounter() != 0)
                return;

            //It's the last analyst
            _cameraAnalysts.Remove(analystGuid);
            LogHelper.LogTrace(
                $"Stopped camera analysts stream. StreamTypeId = {analystGuid}; ChannelId = {ConnectionSettings.Id}");
        }

        #endregion Public Methods
    }
}
