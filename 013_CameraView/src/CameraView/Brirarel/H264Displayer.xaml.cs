/*
 * Plays a camera stream that may begin as JPEG frames and move to H.264. JPEG frames are drawn in
 * an image element until H.264 playback starts. H.264 frames are queued into a media stream source
 * that feeds the video element, but only after the first frame with NAL type 7 has been handled.
 * Changes to the video element's Position mark the moment playback starts, hide the JPEG image and
 * pull timestamps from the source. A 50 ms timer shows a buffering indicator and raises
 * StreamNotSupported if playback never starts; an oversized resolution raises it as well. Audio
 * runs through a separate source and player.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using ImageTools;
using ImageTools.IO.Jpeg;
using CydaTra;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Sound;
using CydaTra.Utils;

namespace CameraView.Brirarel
{
    public partial class H264Displayer : IFrameDisplayer
    {
        /// <summary>
        /// Its buffer length is set to 1000 in the constructor, against 500 in MjpegDisplay.
        /// </summary>
        private readonly BrirarelAudioMediaStreamSource _audioSource = new BrirarelAudioMediaStreamSource();
        private readonly H264MediaStreamSource _h264VideoSource;
        private readonly DispatcherTimer _displayStatusChecktimer = new DispatcherTimer();
        /// <summary>
        /// Set on the first Position change away from zero. After that, SetFrame no longer sends
        /// MJPEG frames to the image element, and the status timer stops.
        /// </summary>
        private volatile bool _startedDisplaying;
        private volatile bool _canShowTimestamp;
        private int _delay;
        private ApplicationState.RatioSettings _ratio;
        private BitmapImage _lastJpeg;
        /// <summary>
        /// Set by the first frame whose NAL type is 7, not by an actual I-frame. H.264 frames
        /// arriving before it are dropped.
        /// </summary>
        private volatile bool _receivedIFrame;
        /// <summary>
        /// Set when the parsed resolution exceeds MaxResolution; it stops the status timer without
        /// waiting for the timeout.
        /// </summary>
        private volatile bool _cantDecodeH264;
        /// <summary>
        /// Counts frames handed to the video source. It is capped at MaxMediaElementFrameBuffer, so
        /// it only tells whether that many frames were queued.
        /// </summary>
        private int _h264StartFrameCount;
        /// <summary>
        /// Environment.TickCount of the first type 7 frame; it is the base for both the start
        /// timeout and _delay.
        /// </summary>
        private int _firstInitInfoReceivedTick;
        /// <summary>
        /// Compared against width times height: 1920x1080 gives 2073600 and passes, while 2048x1080
        /// gives 2211840 and is rejected.
        /// </summary>
        private const double MaxResolution = 2202009.6;
        private const int MaxFrameDisplayTimeoutMs = 10000;
        private const int MaxMediaElementFrameBuffer = 100;
        private DateTime _timeStamp;
        private int _videoWidth;
        private int _videoHeight;

        private FrameInfo _lastFrame;

        public H264Displayer(bool useSimpleTimestamps)
        {
            InitializeComponent();
            _h264VideoSource = new H264MediaStreamSource(useSimpleTimestamps);
            VideoDisplay.Stop();

            // Position changes drive start detection and timestamp updates in
            // listener_ValueChanged.
            _listener = DependencyPropertyChangedListener.Create(VideoDisplay, "Position");
            _listener.ValueChanged += listener_ValueChanged;

            _displayStatusChecktimer.Interval = TimeSpan.FromMilliseconds(50);
            _displayStatusChecktimer.Tick += DisplayStatusChecktimerTick;
            _displayStatusChecktimer.Start();

            _audioSource.BufferLength = 1000;
            VideoDisplay.SetSource(_h264VideoSource);
            // Ten ticks is one microsecond, so the element begins playing with almost no buffer.
            VideoDisplay.BufferingTime = new TimeSpan(10);
            AdjustRatio();

            if (ApplicationState.ShowDebugInfo)
            {
                StateGrid.Visibility = Visibility.Visible;
                DebugGrid.Visibility = Visibility.Visible;
            }
            SoundPlayer.SetSource(_audioSource);
            SoundPlayer.BufferingTime = new TimeSpan(0);

        }

        public DateTime GetCurTimeStamp()
        {
            return _timeStamp;
        }

        public event EventHandler StreamNotSupported;

        private int _rotationAngle;

        public void SetRotationAngle(int angle)
        {
            _rotationAngle = angle;
        }


        /// <summary>
        /// Scales multiply on each call, so two calls with 2 give a scale of 4, while the center is
        /// replaced each time.
        /// </summary>
        public void Zoom(Point center, double scaleX, double scaleY)
        {
            ZoomScale.CenterX = center.X;
            ZoomScale.CenterY = center.Y;
            ZoomScale.ScaleX *= scaleX;
            ZoomScale.ScaleY *= scaleY;
        }

        public ScaleTransform GetScaleTransform()
        {
            return ZoomScale;
        }

        public void ResetZoom()
        {
            ZoomScale.ScaleX = 1;
            ZoomScale.ScaleY = 1;
            ZoomScale.CenterX = 0;
            ZoomScale.CenterY = 0;
        }

        public void SwitchSound(bool soundOn)
        {
            if (soundOn)
                SoundPlayer.Play();
            else
                SoundPlayer.Stop();
        }

        public void SetVolume(double volume)
        {
            SoundPlayer.Volume = volume;
        }

        /// <summary>
        /// An MJPEG frame is returned as its original bytes. Otherwise the video element is
        /// rendered into a bitmap and JPEG-encoded. Any failure returns null.
        /// </summary>
        public byte[] TakeScreenshot()
        {
            try
            {
                if ((_lastFrame != null) && (_lastFrame.IsMjpegFrame()))
                {
                    return _lastFrame.Frame;
                }
                var bitmap = new WriteableBitmap(VideoDisplay, new TranslateTransform());
                var jpgEncoder = new JpegEncoder();
                var image = bitmap.ToImage();
                using (var stream = new MemoryStream())
                {
                    jpgEncoder.Encode(image, stream);
                    return stream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FrameworkElement GetVideoControl()
        {
            return VideoDisplay;
        }

        public bool CanShowTimestamp { get { return _canShowTimestamp; } }

        private readonly DependencyPropertyChangedListener _listener;

        /// <summary>
        /// Nothing happens while the angle is 0 or the container size is below one pixel. For 180
        /// degrees only the rotation is applied. For other angles the scale compensates for the
        /// swapped axes. With Fill in an 800x600 container, v is 0.75, giving ScaleX 1.333 and
        /// ScaleY 0.75. Otherwise both scales take the video aspect, so a 1280x720 video gives
        /// 0.5625.
        /// </summary>
        private void SetRotation()
        {
            if (_rotationAngle == 0)
                return;

            double width = ChannelContainerManager.FindWidth(this);
            double height = ChannelContainerManager.FindHeight(this);

            if (width < 1 || height < 1)
            {
                return;
            }

            VideoRotate.CenterX = width/2;
            VideoRotate.CenterY = height/2;
            VideoRotate.Angle = _rotationAngle;

            if (_rotationAngle == 180) return;

            Stretch? stretch = GetStretch();
            if (stretch == null)
            {
                return;
            }
            double v;
            if (stretch.Value == Stretch.Fill)
            {
                v = height/(1.0*width);
                VideoScale.ScaleX = 1/v;
            }
            else
            {
                v = _videoHeight/(1.0*_videoWidth);
                VideoScale.ScaleX = v;
            }
            VideoScale.ScaleY = v;
            VideoScale.CenterX = width/2;
            VideoScale.CenterY = height/2;
        }

        /// <summary>
        /// The status text stays until playback starts or H.264 is given up. Fallback needs both 10
        /// s since the first type 7 frame and 100 queued frames. The dots grow from "Buffering" (9
        /// characters) to 21 characters, then the text resets, so one cycle takes 13 ticks.
        /// </summary>
        private void DisplayStatusChecktimerTick(object sender, EventArgs e)
        {
            if (_startedDisplaying || _cantDecodeH264)
            {
                State.Text = "";
                _displayStatusChecktimer.Stop();
                return;
            }

            if (!_receivedIFrame)
                return;

            if (Common.IsTimeOver(_firstInitInfoReceivedTick, MaxFrameDisplayTimeoutMs) &&
                _h264StartFrameCount >= MaxMediaElementFrameBuffer)
            {
                State.Text = "";
                _displayStatusChecktimer.Stop();
                StreamNotSupported(this, new EventArgs());
                DebugInfo.Text = "Could not start H264 \nrequested MJPEG";
                return;
            }

            if ((State.Text.Length > 20) || (State.Text.Length == 0))
                State.Text = "Buffering";
            else
            {
                State.Text += ".";
            }
        }

        /// <summary>
        /// Any change whose old value is zero counts as a start. The delay is then measured from
        /// the first type 7 frame. Every real change dequeues one timestamp, so GetCurTimeStamp
        /// follows what is on screen.
        /// </summary>
        private void listener_ValueChanged(object sender, DependencyPropertyValueChangedEventArgs e)
        {
            if (!e.OldValue.Equals(e.NewValue))
                if (e.OldValue.Equals( TimeSpan.FromSeconds(0)))
                {
                    _startedDisplaying = true;
                    _canShowTimestamp = true;
                    ImgJpegDisplayer.Visibility = Visibility.Collapsed;
                    _delay = Environment.TickCount - _firstInitInfoReceivedTick;
                    _h264VideoSource.SetVideoStarted();
                }

            if(!e.OldValue.Equals(e.NewValue))
            {
                var deq = _h264VideoSource.DequeueTimeStamp();
                if (deq != null)
                    _timeStamp = deq.Value;
            }
        }

        /// <summary>
        /// MJPEG frames are shown only until H.264 playback starts. Other frames must begin with a
        /// zero byte, as a start code does, and are otherwise ignored.
        /// </summary>
        public void SetFrame(FrameInfo frame)
        {
            _lastFrame = frame;
            if (frame.IsMjpegFrame() && !_startedDisplaying)
            {
                SetJpegFrame(frame);
            }
            else if (frame.Frame[0] == 0 && (_h264VideoSource != null))
                SetH264Frame(frame);
        }

        public FrameQueue<SoundFrameInfo> GetSoundQueue()
        {
            return _audioSource.GetQueue();
        }

        /// <summary>
        /// A new BitmapImage is built for every frame. AdjustRatio runs afterwards so the automatic
        /// ratio can use this image's size.
        /// </summary>
        private void SetJpegFrame(FrameInfo frame)
        {
            _canShowTimestamp = true;
            ImgJpegDisplayer.Visibility = Visibility.Visible;
            _lastJpeg = new BitmapImage();
            _lastJpeg.SetSource(new MemoryStream(frame.Frame, 0, frame.Frame.Length));
            ImgJpegDisplayer.Source = _lastJpeg;
            _timeStamp = frame.TimeStamp;
            AdjustRatio();
            DebugInfo.Text = "MJPEG";
        }

        /// <summary>
        /// A type 7 frame runs the resolution check first and is dropped if the check rejects it.
        /// Every accepted frame goes to the source once _receivedIFrame is set.
        /// </summary>
        private void SetH264Frame(FrameInfo frame)
        {
            AdjustRatio();
            SetRotation();
            if (GetNaLuType(frame.Frame, 4)==7)
            {
                if (!HandleFrameWithInitInfo(frame))
                    return;
            }
            if (!_receivedIFrame)
                return;
            DebugInfo.Text = "H264";
            _h264VideoSource.SetFrame(frame);

            if (_h264StartFrameCount < MaxMediaElementFrameBuffer)
                _h264StartFrameCount++;
        }

        /// <summary>
        /// The start tick is recorded only once. An exception while parsing is logged and the frame
        /// is still accepted, so only an explicit rejection returns false.
        /// </summary>
        private bool HandleFrameWithInitInfo(FrameInfo frame)
        {
            
            if (!_receivedIFrame)
            {
                _firstInitInfoReceivedTick = Environment.TickCount;
            }
            _receivedIFrame = true;
            try
            {
                if (!ParseResolution(frame))
                    return false;
            }
            catch(Exception e)
            {
                SLogger.LogException(e);
            }
            
            return true;
        }

        /// <summary>
        /// The source resolution is set only once. Later type 7 frames update the fields used for
        /// ratio and rotation but not the source.
        /// </summary>
        private bool ParseResolution(FrameInfo frame)
        {

            var res = H264SpsHelper.Read(frame.Frame);

            _videoWidth = res.Width;
            _videoHeight = res.Height;

            if(_videoWidth*_videoHeight> MaxResolution && StreamNotSupported!=null)
            {
                DebugInfo.Text = "H264 resolution:\n" + _videoWidth + "x" + _videoHeight + "\n too big - requesting MJPEG";
                StreamNotSupported(this, new EventArgs());
                _cantDecodeH264 = true;
                return false;
            }

            DebugInfo.Text = "H264 resolution:\n" + _videoWidth + "x" + _videoHeight;
            DebugInfo.Text += "\nDecodingOnGPU=" + VideoDisplay.IsDecodingOnGPU;
            if(!_h264VideoSource.IsResolutionSet())
                _h264VideoSource.SetResolution(_videoWidth, _videoHeight);

            return true;
        }


        private void AdjustRatio()
        {
            Stretch? stretch = GetStretch();
            if (stretch == null) return;
            ImgJpegDisplayer.Stretch = stretch.Value;
            VideoDisplay.Stretch = stretch.Value;
        }

        /// <summary>
        /// Fill and Uniform settings map directly. Otherwise the stretch is chosen automatically: a
        /// received JPEG's size takes precedence over the H.264 size. Null means neither is known,
        /// and callers then leave the stretch unchanged.
        /// </summary>
        private Stretch? GetStretch()
        {
            _ratio = ApplicationState.RatioValue;
            if(_ratio==null) return null;

            if (_ratio.Ratio == ApplicationState.RatioValues.Fill)
            {
                return Stretch.Fill;
            }

            if (_ratio.Ratio == ApplicationState.RatioValues.Uniform)
            {
                return Stretch.Uniform;
            }

            if (_lastJpeg != null)
            {
                double imageprop = (double)_lastJpeg.PixelWidth / _lastJpeg.PixelHeight;
                return StretchFromImageRatio(imageprop);
            }

            if (_receivedIFrame && _videoHeight>1 && _videoWidth>1)
            {
                double imageprop = (double)_videoWidth/_videoHeight;
                return StretchFromImageRatio(imageprop);
            }

            return null;
        }

        /// <summary>
        /// The value is the panel aspect divided by the image aspect. A panel of 1600x900 (1.778)
        /// with a 4:3 image (1.333) gives 1.333, so the image fills; a square image gives 1.778, so
        /// it is letterboxed.
        /// </summary>
        private Stretch StretchFromImageRatio(double imageprop)
        {
            double panelProp = (LayoutRoot.ActualWidth / LayoutRoot.ActualHeight) / imageprop;
            if (panelProp < 1.6f && panelProp > 0.740740740740741f)
            {
                return Stretch.Fill;
            }
            return Stretch.Uniform;
        }

        /// <summary>
        /// The low five bits of the NAL header byte hold the unit type, so 0x67 gives 7. Offset 4
        /// is the byte after a four-byte start code.
        /// </summary>
        protected int GetNaLuType(byte[] bytes5, int offset)
        {
            return bytes5[offset] & 0x1F;
        }

        public void Dispose()
        {
            if(_displayStatusChecktimer.IsEnabled)
                _displayStatusChecktimer.Stop();
            VideoDisplay.Stop();
            SoundPlayer.Stop();
        }

        /// <summary>
        /// Milliseconds from the first type 7 frame to the start of playback; it stays 0 until
        /// then.
        /// </summary>
        public TimeSpan GetDelayMs() { return TimeSpan.FromMilliseconds(_delay); }
    }
}
