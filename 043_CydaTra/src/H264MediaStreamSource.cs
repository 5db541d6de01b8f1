/*
 * Feeds H.264 frames queued by the caller to the media pipeline as a single video stream. The
 * caller calls SetResolution, which releases the open-media report, and then pushes frames with
 * SetFrame. Each sample request from the pipeline starts a worker that waits for a queued frame
 * and reports it as one sample with a computed timestamp. The timestamps of sent frames are also
 * kept in _timeStampQueue for DequeueTimeStamp, under the same lock as the frame dequeue. Stop and
 * CloseMedia only set _stopped, which ends the sample workers still waiting for a frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Media;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;
using System.ComponentModel;

namespace CydaTra
{
    public class H264MediaStreamSource : MediaStreamSource
    {
        private MediaStreamDescription _videoDesc;
        private readonly ManualResetEvent _resolutionSet = new ManualResetEvent(false);
        private readonly VideoSoundQueue _frameQueue = new VideoSoundQueue();
        private readonly Queue<DateTime> _timeStampQueue = new Queue<DateTime>();
        private volatile bool _stopped;
        /// <summary>
        /// Before SetVideoStarted every sent timestamp is kept; after it the timestamp queue keeps
        /// a fixed length, with the oldest removed for each one added.
        /// </summary>
        private volatile bool _videoStarted;
        private int _width;
        private int _height;
        private readonly TimestampCalculator _timestampCalculator;

        public EventHandler OnWaitTimeout;
        public EventHandler OnFrameSent;
        public EventHandler OnFrameRequested;
        public H264MediaStreamSource(bool useSimpleTimestamps)
        {
            _stopped = false;
            AudioBufferLength = 15;
            _timestampCalculator = TimestampCalculator.Create(useSimpleTimestamps);
        }

        public void SetVideoStarted()
        {
            _videoStarted = true;
        }

        public void SetResolution(int width, int height)
        {
            this._width = width;
            this._height = height;
            _resolutionSet.Set();
        }

        /// <summary>
        /// WaitOne(0) only tests whether SetResolution has been called, without blocking.
        /// </summary>
        public bool IsResolutionSet()
        {
            return _resolutionSet.WaitOne(0);
        }

        protected override void OpenMediaAsync()
        {
            try
            {
                new Thread(p => ReportOpenMedia()) { IsBackground = true }.Start();
            }
            catch(Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// Waits up to 5 s for SetResolution; if it has not been called by then, the video is
        /// described with width and height 0.
        /// </summary>
        private void ReportOpenMedia()
        {
            _resolutionSet.WaitOne(5000);
            var mediaStreamAttributes = new Dictionary<MediaSourceAttributesKeys, string>();
            var mediaStreamDescriptions = new List<MediaStreamDescription>();

            PrepareVideo();
            mediaStreamDescriptions.Add(_videoDesc);

            // The stream is reported with zero duration and as not seekable; SeekAsync below only
            // acknowledges a seek.
            mediaStreamAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromSeconds(0).Ticks.ToString(CultureInfo.InvariantCulture);
            mediaStreamAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            ReportOpenMediaCompleted(mediaStreamAttributes, mediaStreamDescriptions);
        }

        private void PrepareVideo()
        {
            var streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
            streamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "H264";
            streamAttributes[MediaStreamAttributeKeys.Width] = _width.ToString(CultureInfo.InvariantCulture);
            streamAttributes[MediaStreamAttributeKeys.Height] = _height.ToString(CultureInfo.InvariantCulture);
            var r = new MediaStreamDescription(MediaStreamType.Video, streamAttributes);
            _videoDesc = r;
        }

        public void SetFrame(FrameInfo frame)
        {
            _frameQueue.Enqueue(frame);
        }

        /// <summary>
        /// Only video requests are answered; a request for any other stream type gets no reported
        /// sample.
        /// </summary>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            if (mediaStreamType != MediaStreamType.Video)
                return;
            try
            {
                if (OnFrameRequested != null)
                    OnFrameRequested(this, new EventArgs()); 
                var worker = new BackgroundWorker();
                worker.DoWork += (o, a) => GetVideoSample();
                worker.RunWorkerAsync();
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }
        
        private void GetVideoSample()
        {
            try
            {
                // Waits in 10 s slices so that _stopped is noticed; once it is set, the request is
                // left without a sample.
                while (!_frameQueue.GetWaitHandle().WaitOne(10000))
                {
                    if (_stopped)
                        return;
                }
                
                var stream = new MemoryStream();
                byte[] frame;
                FrameInfo frameInfo;
                lock (_frameQueue)
                {
                    frameInfo = _frameQueue.Dequeue();
                    frame = frameInfo.Frame;
                    // For example, if three timestamps were queued before SetVideoStarted, each
                    // later frame drops the oldest and adds its own, so the queue keeps the last
                    // three.
                    if (_videoStarted && _timeStampQueue.Count > 0)
                        _timeStampQueue.Dequeue();
                    _timeStampQueue.Enqueue(frameInfo.TimeStamp);
                }
                stream.Write(frame, 0, frame.Length);
                // The sample time comes from the TimestampCalculator chosen by useSimpleTimestamps
                // in the constructor, which works from the frame's TimeStamp.
                var timeStamp = _timestampCalculator.CalcTimestamp(frameInfo.TimeStamp);
                var s = new MediaStreamSample(_videoDesc, stream, 0, stream.Length, timeStamp,
                                              EmptySampleDict);
                if (OnFrameSent != null)
                    OnFrameSent(this, new EventArgs());
                ReportGetSampleCompleted(s);
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// Returns the oldest kept timestamp without removing it, or null when none is kept.
        /// </summary>
        public DateTime? DequeueTimeStamp()
        {
            lock (_frameQueue)
            {
                if (_timeStampQueue.Count > 0)
                {
                    return _timeStampQueue.Peek();
                }
            }
            return null;
        }

        protected override void CloseMedia()
        {
            _stopped = true;
        }

        public void Stop()
        {
            _stopped = true;
        }

        private static readonly Dictionary<MediaSampleAttributeKeys, string> EmptySampleDict =
            new Dictionary<MediaSampleAttributeKeys, string>();
        
        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }

        /// <summary>
        /// Acknowledges a seek at the requested position without touching the frame queue.
        /// </summary>
        protected override void SeekAsync(long seekToTime)
        {
            ReportSeekCompleted(seekToTime);
        }
    }
}
