/*
 * Routes one channel's video, sound and info data from the incoming feed to subscriber queues.
 * There are two separate paths: real time, with many subscribers keyed by Guid, and archive, with
 * a single subscriber. Video goes either straight to DistributeFrame or through a lazily created
 * FrameBuffer per path, whose OnFrameBuffered event calls DistributeFrame in turn. Sound is parked
 * in internal queues, and a background thread releases each sound frame only once it is older than
 * the last distributed video frame minus a fixed offset. GetQueriedChannels turns the current
 * subscriptions into request parameter lists, minting fresh query ids as it goes. Most shared
 * state is guarded by locking _realTimeSubscribers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using CydaTra.ConfigObjects;
using Gardalor.Config;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;

namespace CydaTra
{
    public class FrameChannel
    {
        /// <summary>
        /// Stop flag owned by one sound thread. Each new thread gets its own instance, so an old
        /// thread told to stop is not revived when AttachSoundQueue later starts a new thread;
        /// volatile makes a change from another thread visible to the worker loop.
        /// </summary>
        private class SoundThreadState
        {
            private volatile bool _isAlive = true;

            public bool IsAlive
            {
                get { return _isAlive; }
                set { _isAlive = value; }
            }
        }

        #region Private fields

        /// <summary>
        /// Both buffers are created on the first frame of their path in AddFrameToBuffer, then
        /// stopped and set to null in FullDetachFromQueue when that path loses its subscribers.
        /// </summary>
        private FrameBuffer _rtFrameBuffer;
        private FrameBuffer _archiveFrameBuffer;
        /// <summary>
        /// Buffer length in milliseconds handed to every FrameBuffer this channel creates.
        /// </summary>
        private readonly int _bufferSize;
        /// <summary>
        /// Query ids are replaced whenever the requested parameters change, so the next
        /// GetQueriedChannels call carries a new id.
        /// </summary>
        private Guid _realTimeQueryId = Guid.NewGuid();
        private Guid _archiveQueryId = Guid.NewGuid();
        private Guid _infoQueryId = Guid.NewGuid();
        /// <summary>
        /// Identifies the one-frame advanced request; frames carrying it are treated specially in
        /// SetVideoFrame and DistributeFrame.
        /// </summary>
        private Guid _advancedQueryId = Guid.NewGuid();
        /// <summary>
        /// Also serves as the lock object for subscriber changes, fan-out and the teardown of
        /// buffers and the sound thread.
        /// </summary>
        private readonly Dictionary<Guid, FrameSubscriber> _realTimeSubscribers = new Dictionary<Guid, FrameSubscriber>();
        /// <summary>
        /// Sound frames wait in these queues until DistributeSoundWorkFunc decides the matching
        /// video has already been distributed.
        /// </summary>
        private readonly FrameQueue<SoundFrameInfo> _rtSoundQueue = new FrameQueue<SoundFrameInfo>(1000);
        private readonly FrameQueue<SoundFrameInfo> _archiveSoundQueue = new FrameQueue<SoundFrameInfo>(1000);
        /// <summary>
        /// Only one archive subscriber exists at a time; attaching a new one replaces the previous
        /// one.
        /// </summary>
        private ArchiveFrameSubscriber _archiveSubscriber;
        /// <summary>
        /// Set by GetQueriedChannels and cleared by the first accepted frame from a non-advanced
        /// query; while it is set, SetVideoFrame drops dependent frames and checks the resolution
        /// of H264 i-frames.
        /// </summary>
        private bool _videoJustRequested;
        /// <summary>
        /// Cleared by CheckResolution, main first and alternative second; FillRtQueryChannels then
        /// stops asking for raw H264 from a stream whose flag is cleared.
        /// </summary>
        private bool _mainStreamVideoSupported = true;
        private bool _altStreamVideoSupported = true;
        #endregion

        #region Constructors

        public FrameChannel(ChannelDescription description, int bufferSizeMs = 700)
        {
            ChannelId = description.Id;
            IsBufferingOn = true;
            Description = description;
            // PTZ channels get a 100 ms buffer no matter what the argument is; any other channel
            // uses bufferSizeMs, 700 by default.
            _bufferSize = Description.IsPtzOn ? 100 : bufferSizeMs;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Registers a real-time video subscriber. Dictionary.Add throws ArgumentException if the
        /// id is already attached.
        /// </summary>
        public void AttachVideoQueue(Guid id, FrameQueue<FrameInfo> queue, FrameQueue<string> infoQueue = null,
            int width = 0, int height = 0, bool isFullScreen = false, int fps = 0)
        {
            FrameSubscriber subscriber = new FrameSubscriber
            {
                VideoFrameQueue = queue,
                InfoQueue = infoQueue,
                DesiredHeight = height,
                DesiredWidth = width,
                IsFullScreen = isFullScreen,
                Fps = fps
            };
            lock (_realTimeSubscribers)
            {
                // A new real-time query id is made only for the first subscriber or a full-screen
                // one; any other subscriber joins under the existing id.
                if (isFullScreen || _realTimeSubscribers.Count < 1)
                    _realTimeQueryId = Guid.NewGuid();
                _realTimeSubscribers.Add(id, subscriber);
            }
        }

        /// <summary>
        /// Replaces the archive subscriber with new playback settings; the id argument is not
        /// stored, so any later id not found among real-time subscribers is treated as the archive
        /// one.
        /// </summary>
        public void AttachVideoArchiveQueue(Guid id, FrameQueue<FrameInfo> queue, DateTime startTime, double speed = 1.0,
            bool isForward = true, bool oneFrameOnly = false, int width = 0, int height = 0, bool isFullScreen = false,
            int fps = 0)
        {
            _archiveSubscriber = new ArchiveFrameSubscriber
            {
                VideoFrameQueue = queue,
                DesiredHeight = height,
                DesiredWidth = width,
                IsFullScreen = isFullScreen,
                Fps = fps,
                IsForward = isForward,
                Speed = speed,
                StartTime = startTime,
                OneFrameOnly = oneFrameOnly
            };
            // Drops frames buffered from the previous archive position so they are not delivered
            // to the new subscriber.
            if (_archiveFrameBuffer != null)
            {
                _archiveFrameBuffer.Clear();
            }
        }

        private Thread _soundDistributeThread;
        private SoundThreadState _soundThreadState;

        /// <summary>
        /// Starts the shared sound thread on the first call after construction or after a full
        /// detach, then attaches the queue to the real-time subscriber with this id, or else to the
        /// archive subscriber; if neither exists, the queue is dropped.
        /// </summary>
        public void AttachSoundQueue(Guid id, FrameQueue<SoundFrameInfo> queue)
        {
            // This check runs outside the lock.
            if (_soundDistributeThread == null)
            {
                _soundThreadState = new SoundThreadState() {IsAlive = true};
                _soundDistributeThread = new Thread(DistributeSoundWorkFunc) {IsBackground = true};
                _soundDistributeThread.Start(_soundThreadState);
            }

            lock (_realTimeSubscribers)
            {
                if (_realTimeSubscribers.ContainsKey(id))
                {
                    FrameSubscriber subscriber = _realTimeSubscribers[id];
                    subscriber.SoundFrameQueue = queue;
                    return;
                }
            }
            if (_archiveSubscriber != null)
                _archiveSubscriber.SoundFrameQueue = queue;
        }

        /// <summary>
        /// Unknown ids are ignored; for a known id, a new real-time query id is minted so the next
        /// request carries the new size.
        /// </summary>
        public void UpdateVideoResolution(Guid id, int width = 0, int height = 0)
        {
            lock (_realTimeSubscribers)
            {
                FrameSubscriber subscriber;
                if (_realTimeSubscribers.TryGetValue(id, out subscriber))
                {
                    subscriber.DesiredHeight = height;
                    subscriber.DesiredWidth = width;
                    _realTimeQueryId = Guid.NewGuid();
                }
            }
        }

        /// <summary>
        /// Ids not in the real-time table are treated as the archive subscriber, so any unknown id
        /// clears the archive path.
        /// </summary>
        public void FullDetachFromQueue(Guid id)
        {
            lock (_realTimeSubscribers)
            {
                if (_realTimeSubscribers.ContainsKey(id))
                {
                    if (_realTimeSubscribers[id].IsFullScreen)
                        _realTimeQueryId = Guid.NewGuid();
                    _realTimeSubscribers.Remove(id);
                    // When the last real-time subscriber leaves, pending real-time sound is
                    // discarded and the buffer is stopped; a later frame creates a fresh buffer.
                    if (_realTimeSubscribers.Count == 0 && _rtFrameBuffer != null)
                    {
                        _rtSoundQueue.Clear();
                        _rtFrameBuffer.Stop();
                        _rtFrameBuffer = null;
                    }
                }
                else
                {
                    _archiveSubscriber = null;
                    if (_archiveFrameBuffer != null)
                    {
                        _archiveSoundQueue.Clear();
                        _archiveFrameBuffer.Stop();
                        _archiveFrameBuffer = null;
                    }
                }

                // With no subscribers left at all, the sound thread is told to stop through its
                // own state object; it exits after its current loop pass.
                if (_realTimeSubscribers.Count == 0 && _archiveSubscriber == null)
                {
                    _soundDistributeThread = null;
                    if(_soundThreadState != null)
                        _soundThreadState.IsAlive = false;
                }
            }
        }

        /// <summary>
        /// Removes sound from one real-time subscriber. All() is true on an empty table, so pending
        /// real-time sound is also cleared when no subscribers remain.
        /// </summary>
        public void DetachSoundQueue(Guid id)
        {
            lock (_realTimeSubscribers)
            {
                FrameSubscriber subscriber;
                if (_realTimeSubscribers.TryGetValue(id, out subscriber))
                {
                    subscriber.SoundFrameQueue = null;
                }

                if (_realTimeSubscribers.All(s => s.Value.SoundFrameQueue == null))
                {
                    _rtSoundQueue.Clear();
                }
            }
        }

        /// <summary>
        /// Entry point for incoming video frames.
        /// </summary>
        public void SetVideoFrame(FrameInfo videoFrame)
        {
            // Right after a request, frames are discarded until an independent frame arrives, so
            // subscribers start on a decodable frame.
            if (_videoJustRequested && !videoFrame.IsIndependantFrame()) return;
            // The first H264 i-frame after a request is checked for resolution. On failure, both
            // query ids are renewed and DisableH264 makes the next FillRtQueryChannels choose the
            // alternative stream; the frame is dropped and VideoNotSupported is raised.
            if (_videoJustRequested && videoFrame.ContentType.ToLower().Contains("i-frame")) //H264
            {
                if (!CheckResolution(videoFrame))
                {
                    _realTimeQueryId = Guid.NewGuid();
                    _archiveQueryId = Guid.NewGuid();
                    Description.DisableH264 = true;
                    OnVideoNotSupported();
                    return;
                }
            }
            // Frames from the advanced one-frame query leave the flag set, so the main stream
            // still gets its own check.
            if (_videoJustRequested && videoFrame.QueryId != _advancedQueryId) _videoJustRequested = false;
            if (IsBufferingOn)
            {
                AddFrameToBuffer(videoFrame);
            }
            else
            {
                DistributeFrame(videoFrame);
            }
        }

        /// <summary>
        /// Reads the H264 SPS from the frame bytes and rejects anything above 1920*1080 = 2,073,600
        /// pixels. For example, 2560x1440 = 3,686,400 fails. The first failure clears the
        /// main-stream flag, the second clears the alternative one, and later failures change no
        /// flag but still return false.
        /// </summary>
        private bool CheckResolution(FrameInfo frame)
        {
            H264SpsHelper spsHelper = H264SpsHelper.Read(frame.Frame);

            if (spsHelper.Width*spsHelper.Height > 1920*1080)
            {
                if (_mainStreamVideoSupported)
                    _mainStreamVideoSupported = false;
                else if (_altStreamVideoSupported)
                    _altStreamVideoSupported = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The archive buffer is started once, when it is created. The real-time buffer has Start
        /// called on every frame while subscribers exist and buffering is on.
        /// </summary>
        private void AddFrameToBuffer(FrameInfo videoFrame)
        {
            if (videoFrame.IsArchive)
            {
                if (_archiveFrameBuffer == null)
                {
                    _archiveFrameBuffer = new FrameBuffer(_bufferSize);
                    // Buffered frames come back through DistributeFrame, the same method used when
                    // buffering is off.
                    _archiveFrameBuffer.OnFrameBuffered += DistributeFrame;
                    if (IsBufferingOn)
                        _archiveFrameBuffer.Start(Description.Name);
                }
                _archiveFrameBuffer.Add(videoFrame);
            }
            else
            {
                if (_rtFrameBuffer == null)
                {
                    _rtFrameBuffer = new FrameBuffer(_bufferSize);
                    _rtFrameBuffer.OnFrameBuffered += DistributeFrame;
                }
                if (_realTimeSubscribers.Count > 0 && IsBufferingOn)
                    _rtFrameBuffer.Start(Description.Name);
                _rtFrameBuffer.Add(videoFrame);
            }
        }

        /// <summary>
        /// Receive times and MJPEG flags of the last distributed video per path, written by
        /// DistributeFrame and read by the sound thread to decide when sound may be released.
        /// </summary>
        private DateTime _lastVideoFrameTime;
        private DateTime _lastarchiveVideoFrameTime;
        private volatile bool _receivingMjpegInRt;
        private volatile bool _receivingMjpegInArchive;

        /// <summary>
        /// Real-time frames are copied to every real-time subscriber's video queue; archive frames
        /// go to the archive subscriber only if one exists, and are otherwise dropped.
        /// </summary>
        private void DistributeFrame(FrameInfo videoFrame)
        {
            if (!videoFrame.IsArchive)
            {
                _lastVideoFrameTime = videoFrame.Received;
                _receivingMjpegInRt = videoFrame.IsMjpegFrame();
                lock (_realTimeSubscribers)
                {
                    foreach (KeyValuePair<Guid, FrameSubscriber> s in _realTimeSubscribers)
                    {
                        s.Value.VideoFrameQueue.Enqueue(videoFrame);
                    }
                }
            }
            else if (_archiveSubscriber != null)
            {
                _lastarchiveVideoFrameTime = videoFrame.Received;
                _receivingMjpegInArchive = videoFrame.IsMjpegFrame();
                _archiveSubscriber.VideoFrameQueue.Enqueue(videoFrame);
                // A frame from the advanced query moves the archive start time to that frame's
                // timestamp, so the next archive request starts from it.
                if (videoFrame.QueryId == _advancedQueryId)
                    _archiveSubscriber.StartTime = videoFrame.TimeStamp;
            }
        }

        /// <summary>
        /// Sound thread loop: on each pass it releases at most one real-time frame and one archive
        /// frame; exceptions are logged and the loop carries on until IsAlive is false.
        /// </summary>
        private void DistributeSoundWorkFunc(object state)
        {
            SoundThreadState threadState = (SoundThreadState)state;


            while (threadState.IsAlive)
            {
                try
                {
                    // Sound must trail the last video receive time by 0.2 s for MJPEG and 0.6 s
                    // otherwise. For example, if the last video arrived at 10:00:05.000 and is not
                    // MJPEG, the threshold is 10:00:04.400: sound received at 10:00:04.300 passes,
                    // while sound received at 10:00:04.500 waits.
                    double diff = _receivingMjpegInRt ? -.2 : -0.6;
                    DistributeRealtimeSound(diff);

                    double archiveDiff = _receivingMjpegInArchive ? -.2 : -0.6;
                    SoundFrameInfo frame;
                    if (!_archiveSoundQueue.TryDequeue(f => f.Received < _lastarchiveVideoFrameTime.AddSeconds(archiveDiff),
                        out frame))
                    {
                        continue;
                    }
                    if (_archiveSubscriber.SoundFrameQueue == null)
                    {
                        continue;
                    }
                    _archiveSubscriber.SoundFrameQueue.Enqueue(frame);
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Takes one real-time sound frame that meets the timing predicate and copies it to every
        /// subscriber that has a sound queue.
        /// </summary>
        private void DistributeRealtimeSound(double soundVideoDiff)
        {
            SoundFrameInfo frame;
            if (!_rtSoundQueue.TryDequeue(f => f.Received < _lastVideoFrameTime.AddSeconds(soundVideoDiff),
                out frame))
                return;
            lock (_realTimeSubscribers)
            {
                foreach (KeyValuePair<Guid, FrameSubscriber> s in _realTimeSubscribers)
                {
                    if (s.Value.SoundFrameQueue != null)
                        s.Value.SoundFrameQueue.Enqueue(frame);
                }
            }
        }

        /// <summary>
        /// Real-time sound is always queued; archive sound is queued only while an archive
        /// subscriber wants sound. The field is read once into a local so both checks see the same
        /// subscriber.
        /// </summary>
        public void SetSoundFrame(SoundFrameInfo soundFrame)
        {
            if (!soundFrame.IsArchive)
            {
                _rtSoundQueue.Enqueue(soundFrame);
            }
            else
            {
                ArchiveFrameSubscriber archiveSubscriber = _archiveSubscriber;
                if (archiveSubscriber != null && archiveSubscriber.SoundFrameQueue != null)
                {
                    _archiveSoundQueue.Enqueue(soundFrame);
                }
            }
        }

        /// <summary>
        /// Sends the info message to every real-time subscriber that supplied an info queue.
        /// </summary>
        public void SetInfoMessage(string xmlInfo)
        {
            lock (_realTimeSubscribers)
            {
                foreach (KeyValuePair<Guid, FrameSubscriber> s in _realTimeSubscribers)
                {

                    if (s.Value.InfoQueue != null)
                        s.Value.InfoQueue.Enqueue(xmlInfo);
                }
            }
        }

        /// <summary>
        /// Builds the full request list, in this order: real-time video, info channel, archive.
        /// Calling it arms _videoJustRequested, so the frames that follow go through the
        /// independent-frame and resolution checks.
        /// </summary>
        public List<DataQueryChannelParams> GetQueriedChannels()
        {
            _videoJustRequested = true;
            List<DataQueryChannelParams> queriedChannels = new List<DataQueryChannelParams>();
            FillRtQueryChannels(queriedChannels);
            if (_realTimeSubscribers.Count > 0)
            {
                // The info channel gets a new id on every request, and only while real-time
                // subscribers exist.
                _infoQueryId = Guid.NewGuid();
                DataQueryChannelParams infoChannel = new DataQueryChannelParams
                {
                    ChannelId = ChannelId,
                    QueryId = InfoQueryId,
                    isinfochannel = "true"
                };
                queriedChannels.Add(infoChannel);
            }
            FillArchiveQueryChannels(queriedChannels);
            return queriedChannels;
        }

        /// <summary>
        /// Merges all real-time subscribers into one request. Width and height are the largest
        /// values requested, and full screen is on if any subscriber is. For example, subscribers
        /// at 640x480 and 1280x720 give 1280x720. The fps value comes from whichever subscriber is
        /// enumerated last.
        /// </summary>
        private void FillRtQueryChannels(List<DataQueryChannelParams> queriedChannels)
        {
            if (_realTimeSubscribers.Count == 0) return;
            Guid id = _realTimeQueryId;
            DataQueryChannelParams queriedChannel = new DataQueryChannelParams
            {
                ChannelId = ChannelId,
                QueryId = id,
                IsArchive = false
            };
            int maxHeight = 0;
            int maxWidth = 0;
            bool isFullScreen = false;
            lock (_realTimeSubscribers)
            {
                foreach (var s in _realTimeSubscribers)
                {
                    FrameSubscriber subscriber = s.Value;
                    if (subscriber.IsFullScreen)
                    {
                        queriedChannel.fullscreen = "on";
                        isFullScreen = true;
                    }
                    if (subscriber.DesiredHeight > maxHeight)
                        maxHeight = subscriber.DesiredHeight;
                    if (subscriber.DesiredWidth > maxWidth)
                        maxWidth = subscriber.DesiredWidth;
                    queriedChannel.fps = subscriber.Fps.ToString(CultureInfo.InvariantCulture);

                    if (subscriber.SoundFrameQueue != null)
                    {
                        queriedChannel.sound = "on";
                        queriedChannel.soundformat = "g711u";
                        // Each subscriber that wants sound mints another query id and puts it on
                        // the request.
                        _realTimeQueryId = Guid.NewGuid();
                        queriedChannel.QueryId = _realTimeQueryId;
                    }
                }
            }
            queriedChannel.resolutionx = maxWidth.ToString(CultureInfo.InvariantCulture);
            queriedChannel.resolutiony = maxHeight.ToString(CultureInfo.InvariantCulture);

            bool isRawH264 = false;

            // The stream is chosen in this order: alternative if H264 was disabled; main H264 for
            // full screen; alternative whenever its format is non-zero; main H264 otherwise. If
            // none of these applies, streamtype is left unset and rawh264 is false.
            if (Description.DisableH264)
            {
                queriedChannel.streamtype = "alternative";
            }
            else if (Description.RequestH264() && _mainStreamVideoSupported &&
                     Description.MainStreamFormat == VideoStreamFormats.H264 &&
                     isFullScreen)
            {
                queriedChannel.streamtype = "main";
                isRawH264 = true;
            } else if (Description.AlternativetreamFormat != 0)
            {
                queriedChannel.streamtype = "alternative";
                isRawH264 = _altStreamVideoSupported &&
                            Description.AlternativetreamFormat == VideoStreamFormats.H264;
            }
            else if (Description.RequestH264() &&
                     _mainStreamVideoSupported && Description.MainStreamFormat == VideoStreamFormats.H264)
                {
                queriedChannel.streamtype = "main";
                isRawH264 = true;
            }

            queriedChannel.rawh264 = isRawH264.ToString().ToLower();
            
            queriedChannels.Add(queriedChannel);


            
            // Adds a one-frame request alongside the main stream whenever H264 is requested.
            if (Description.RequestH264())
                AddAdvancedFrameRequest(queriedChannels);
        }

        /// <summary>
        /// Builds a one-frame request at 4 fps: real time when startTime is null, with an empty
        /// starttime, and archive otherwise. Each call replaces _advancedQueryId, so only frames
        /// from the latest advanced request are recognised as advanced.
        /// </summary>
        private void AddAdvancedFrameRequest(List<DataQueryChannelParams> queriedChannels, DateTime? startTime = null,
            int width = 0, int height = 0)
        {
            _advancedQueryId = Guid.NewGuid();
            DataQueryChannelParams advancedChannel = new DataQueryChannelParams
            {
                ChannelId = ChannelId,
                IsArchive = startTime.HasValue,
                isforward = "true",
                fps = "4",
                QueryId = _advancedQueryId,
                starttime = startTime.HasValue ? startTime.Value.ToString("dd.MM.yyyy H:mm:ss.fff", CultureInfo.InvariantCulture) : "",
                speed = "1",
                oneframeonly = "true",
                fullscreen = "off",
                rawh264 = "false",
                resolutionx = width.ToString(CultureInfo.InvariantCulture),
                resolutiony = height.ToString(CultureInfo.InvariantCulture)
            };
            queriedChannels.Add(advancedChannel);
        }

        /// <summary>
        /// Archive requests always ask for full screen; raw H264 is requested only for forward
        /// playback at speed 1.0 when the channel requests H264.
        /// </summary>
        private void FillArchiveQueryChannels(List<DataQueryChannelParams> queriedChannels)
        {
            if (_archiveSubscriber == null) return;
            _archiveQueryId = Guid.NewGuid();
            DataQueryChannelParams queriedChannel = new DataQueryChannelParams
            {
                ChannelId = ChannelId,
                QueryId = _archiveQueryId,
                isforward = _archiveSubscriber.IsForward.ToString(CultureInfo.InvariantCulture).ToLower(),
                IsArchive = true,
                starttime = _archiveSubscriber.StartTime.ToString("dd.MM.yyyy H:mm:ss.fff", CultureInfo.InvariantCulture),
                speed = _archiveSubscriber.Speed.ToString(CultureInfo.InvariantCulture),
                oneframeonly = _archiveSubscriber.OneFrameOnly ? "true" : string.Empty,
                fullscreen = "on",
                rawh264 =
                    (_archiveSubscriber.IsForward && Description.RequestH264() &&
                     _archiveSubscriber.Speed.IsEqual(1.0)).ToString().ToLower(),
                resolutionx = _archiveSubscriber.DesiredWidth.ToString(CultureInfo.InvariantCulture),
                resolutiony = _archiveSubscriber.DesiredHeight.ToString(CultureInfo.InvariantCulture),
                fps = _archiveSubscriber.Fps.ToString(CultureInfo.InvariantCulture)
            };
            if (_archiveSubscriber.SoundFrameQueue != null)
            {
                queriedChannel.sound = "on";
                queriedChannel.soundformat = "g711u";
                // Asking for sound renews the archive query id again, after the one minted above.
                _archiveQueryId = Guid.NewGuid();
                queriedChannel.QueryId = _archiveQueryId;
            }
            // With H264 and one-frame-only together, the regular archive request is left out and
            // the advanced request supplies the frame at StartTime.
            if (!Description.RequestH264() || !_archiveSubscriber.OneFrameOnly)
                queriedChannels.Add(queriedChannel);
            if (Description.RequestH264())
                AddAdvancedFrameRequest(queriedChannels, _archiveSubscriber.StartTime, _archiveSubscriber.DesiredWidth,
                    _archiveSubscriber.DesiredHeight);
        }

        #endregion

        public void ChangeId()
        {
            _realTimeQueryId = Guid.NewGuid();
            
        }

        /// <summary>
        /// Renews both query ids so the next request carries the new frame rate, then applies it to
        /// every subscriber.
        /// </summary>
        public void UpdateFps(int fps)
        {
            _realTimeQueryId = Guid.NewGuid();
            _archiveQueryId = Guid.NewGuid();
            lock (_realTimeSubscribers)
            {
                foreach (var subscriber in _realTimeSubscribers)
                {
                    subscriber.Value.Fps = fps;
                }
            }
            if (_archiveSubscriber != null)
            {
                _archiveSubscriber.Fps = fps;
            }
        }

        #region Properties

        /// <summary>
        /// This read is made without taking the subscriber lock.
        /// </summary>
        public bool IsActive()
        {
            return _realTimeSubscribers.Count > 0 || _archiveSubscriber != null;
        }

        /// <summary>
        /// Ids that are not real-time subscribers get the archive buffer; either buffer may be null
        /// before the first frame or after a full detach.
        /// </summary>
        public FrameBuffer GetBuffer(Guid id)
        {
            bool isRt;
            lock (_realTimeSubscribers)
            {
                isRt = _realTimeSubscribers.ContainsKey(id);
            }
            if (isRt) return _rtFrameBuffer;
            else return _archiveFrameBuffer;
        }

        public Guid ChannelId { get; private set; }

        public ChannelDescription Description { get; private set; }

        public Guid RealTimeQueryId
        {
            get { return _realTimeQueryId; }
        }

        public Guid ArchiveQueryId
        {
            get { return _archiveQueryId; }
        }

        public Guid InfoQueryId { get { return _infoQueryId; } }

        public Guid AdvancedQuertid { get { return _advancedQueryId; } }

        #endregion

        #region Events

        public event EventHandler VideoNotSupported;

        /// <summary>
        /// Set to true by the constructor and read for every frame, both to choose the path and
        /// before starting a buffer.
        /// </summary>
        public bool IsBufferingOn { get; set; }

        protected virtual void OnVideoNotSupported()
        {
            // The handler is copied to a local first, so a handler removed between the null check
            // and the call does not cause a null dereference.
            EventHandler handler = VideoNotSupported;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion

        #region Nested Subscriber Classes

        /// <summary>
        /// Per-subscriber delivery queues and desired stream settings, which FillRtQueryChannels
        /// merges into a request.
        /// </summary>
        private class FrameSubscriber
        {
            public FrameQueue<FrameInfo> VideoFrameQueue { get; set; }

            public FrameQueue<SoundFrameInfo> SoundFrameQueue { get; set; }

            public FrameQueue<string> InfoQueue;

            public int DesiredWidth;
            public int DesiredHeight;

            public bool IsFullScreen;

            public int Fps;
            public bool OneFrameOnly;
        }

        /// <summary>
        /// Adds archive playback position, speed and direction; the start time defaults to one
        /// minute before its creation, in UTC.
        /// </summary>
        private class ArchiveFrameSubscriber : FrameSubscriber
        {
            public DateTime StartTime = DateTime.UtcNow.AddMinutes(-1);

            public double Speed = 1.0;

            public bool IsForward = true;
        }

        #endregion
    }
}
