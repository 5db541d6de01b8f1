/*
 * Feeds mu-law-coded mono audio into the media pipeline as a live stream that cannot be seeked.
 * Producers put frames into the queue that GetQueue returns. Each sample request from the pipeline
 * starts a background thread, which waits on the queue's handle and takes a frame under a lock. It
 * trims the backlog if it has grown too long, decodes the bytes to 16-bit PCM and reports the
 * sample with a running timestamp. CloseMedia sets a flag that lets waiting threads give up.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Utils;

namespace CydaTra.Sound
{
    public class BrirarelAudioMediaStreamSource : MediaStreamSource
    {
        private readonly FrameQueue<SoundFrameInfo> _frameQueue = new FrameQueue<SoundFrameInfo>(10);
        
        private readonly WaveFormatEx _waveFormat;
        
        private MediaStreamDescription _audioDesc;

        /// <summary>
        /// Running total of the durations of all samples reported so far, used as each new sample's
        /// timestamp so that samples form a gap-free timeline.
        /// </summary>
        private long _currentTimeStamp;
        private readonly WaitHandle _waitHandle;
        /// <summary>
        /// Stays zero until the first non-null frame arrives; that frame's length is then used to
        /// set both queue limits once.
        /// </summary>
        private int _maxQueueSize;
        private int _minQueueSize = 1;

        /// <summary>
        /// Volatile because CloseMedia runs on a different thread from the workers that poll this
        /// flag.
        /// </summary>
        private volatile bool _stopped;
        private readonly Dictionary<MediaSampleAttributeKeys, string> _emptySampleDict = new Dictionary<MediaSampleAttributeKeys, string>();

        private const int SampleRate = 8000;
        private const int ChannelCount = 1;
        private const int BitsPerSample = 16;
        /// <summary>
        /// 8000 samples/s × 1 channel × 2 bytes = 16000; BlockAlign 2 is likewise one 2-byte sample
        /// per frame.
        /// </summary>
        private const int ByteRate = 16000;

        public BrirarelAudioMediaStreamSource()
        {
            _waveFormat = new WaveFormatEx
            {
                BitsPerSample = BitsPerSample,
                AvgBytesPerSec = ByteRate,
                Channels = ChannelCount,
                BlockAlign = 2,
                Ext = null,
                FormatTag = 1,
                SamplesPerSec = SampleRate,
                Size = 0,
            };
            _waveFormat.ValidateWaveFormat();
            // The pipeline's audio buffer length in milliseconds.
            AudioBufferLength = 700;
            _waitHandle = _frameQueue.GetWaitHandle();
        }

        //Предоставление информации о форматах данных, которые предлагает источник мультимедиа.
        protected override void OpenMediaAsync()
        {
            var mediaStreamDict = new Dictionary<MediaStreamAttributeKeys, string>();
            var mediaDict = new Dictionary<MediaSourceAttributesKeys, string>();
            var mediaStreamDecriptionList = new List<MediaStreamDescription>();

            // The codec private data carries the wave format, so the pipeline knows the layout of
            // the PCM samples.
            mediaStreamDict[MediaStreamAttributeKeys.CodecPrivateData] = _waveFormat.ToHexString();
            var audioDesc = new MediaStreamDescription(MediaStreamType.Audio, mediaStreamDict);
            _audioDesc = audioDesc;
            mediaStreamDecriptionList.Add(_audioDesc);

            // Zero duration together with CanSeek false describes a live stream; SeekAsync only
            // acknowledges the request.
            mediaDict[MediaSourceAttributesKeys.Duration] = TimeSpan.FromMinutes(0).Ticks.ToString(CultureInfo.InvariantCulture);
            mediaDict[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            
            ReportOpenMediaCompleted(mediaDict, mediaStreamDecriptionList);
        }

        protected override void CloseMedia()
        {
            _audioDesc = null;
            _stopped = true;
        }
        
        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }
        
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            try
            {
                if (mediaStreamType != MediaStreamType.Audio)
                    return;

                // A new thread per request keeps the pipeline thread from blocking while it waits
                // for audio; as a background thread it does not keep the process alive.
                new Thread(p => GetAudioSample()) {IsBackground = true}.Start();
            }
            catch(Exception e)
            {
                SLogger.LogException(e);
            }
        }
        
        private void GetAudioSample()
        {
            // Waits in one-second slices so that a stopped source is noticed within about a
            // second; returning at that point reports no sample.
            while (!_waitHandle.WaitOne(1000))
            {
                if (_stopped) return;
            }
            // ReSharper disable UseCollectionCountProperty
            byte[] uB;
            lock (_frameQueue)
            {
                var soundFrameInfo = _frameQueue.Dequeue();
                // Example: a 160-byte frame gives 8000/160 = 50 frames per second, so the minimum
                // becomes 25 and the maximum 25 + 25 = 50.
                if (_maxQueueSize == 0 && soundFrameInfo.Frame != null)
                {
                    var framesPerSecond = SampleRate/soundFrameInfo.Frame.Length;
                    _minQueueSize = framesPerSecond/2;
                    _maxQueueSize = _minQueueSize + framesPerSecond/2;
                }
                // Once the backlog exceeds the maximum, frames are discarded until Count is at
                // most min + 1 (26 in the example). The last frame dequeued is played, so latency
                // drops at the cost of skipped audio.
                if (_frameQueue.Count > _maxQueueSize)
                {
                    while (_frameQueue.Count > _minQueueSize + 1)
                    {
                        soundFrameInfo = _frameQueue.Dequeue();
                    }
                }
                uB = soundFrameInfo.Frame;
            }

            var memoryStream = new MemoryStream();
            // A null frame produces no sample; the method calls itself to wait for the next frame
            // on the same thread.
            if (uB == null)
            {
                GetAudioSample();
            }
            else
            {
                for (int i = 0; i < uB.Length; i++)
                {
                    // Each mu-law byte becomes one 16-bit sample, so the sample is twice the frame
                    // length: 160 bytes become 320.
                    var pcmData = MuLawDecoder.MuLawDecode(uB[i]);
                    memoryStream.Write(BitConverter.GetBytes(pcmData), 0, 2);
                }

                var audioStreamSample = new MediaStreamSample(_audioDesc, memoryStream, 0,
                                                              uB.Length*2, _currentTimeStamp, _emptySampleDict);
                // The timestamp advances by the duration that the wave format computes for the
                // bytes just reported.
                _currentTimeStamp += _waveFormat.AudioDurationFromBufferSize((uint) (uB.Length*2));
                ReportGetSampleCompleted(audioStreamSample);
            }
            // ReSharper restore UseCollectionCountProperty
        }
        
        protected override void SeekAsync(long seekToTime)
        {
            ReportSeekCompleted(seekToTime);
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }

        /// <summary>
        /// Reads and writes the base AudioBufferLength set to 700 in the constructor.
        /// </summary>
        public int BufferLength
        {
            get { return AudioBufferLength; }
            set { AudioBufferLength = value; }
        }

        public FrameQueue<SoundFrameInfo> GetQueue()
        {
            return _frameQueue;
        }
    }
}
