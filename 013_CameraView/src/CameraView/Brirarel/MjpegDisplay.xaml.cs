/*
 * Shows a camera stream made of JPEG frames by reloading one shared image with each frame. After
 * each frame, the stretch is chosen from the ratio setting, which is read when the control loads;
 * before that the stretch is left as it is. The last frame's bytes are kept so a screenshot
 * returns them unchanged. With debug info on, the image and container sizes are shown at most once
 * per second. Audio is played from a separate queued source, and the reported delay is always
 * zero.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CydaTra;
using CydaTra.BrirarelManagerFiles;
using CydaTra.Sound;
using CydaTra.Utils;

namespace CameraView.Brirarel
{
    public partial class MjpegDisplay : IFrameDisplayer
    {
        private ApplicationState.RatioSettings _ratio;
        /// <summary>
        /// A single instance is reused; each frame replaces its source.
        /// </summary>
        private readonly BitmapImage _imgage = new BitmapImage();
        /// <summary>
        /// Environment.TickCount of the last debug text update, which limits updates to one per
        /// second.
        /// </summary>
        private int _lastResolutionUpdateMs;
        private readonly BrirarelAudioMediaStreamSource _audioSource = new BrirarelAudioMediaStreamSource();
        private volatile bool _canShowTimestamp;
        private DateTime _lastVideoTimeStamp;
        /// <summary>
        /// Kept for TakeScreenshot; it is null until the first frame.
        /// </summary>
        private byte[] _lastFrame;

        public MjpegDisplay()
        {
            InitializeComponent();
            Image.Source = _imgage;
            if (ApplicationState.ShowDebugInfo)
                Resolution.Visibility = Visibility.Visible;
            _audioSource.BufferLength = 500;
            SoundPlayer.SetSource(_audioSource);
            SoundPlayer.BufferingTime = new TimeSpan(0);
        }

        public DateTime GetCurTimeStamp()
        {
            return _lastVideoTimeStamp;
        }

        public event EventHandler StreamNotSupported;

        public void SetRotationAngle(int angle)
        {
            
        }

        public FrameQueue<SoundFrameInfo> GetSoundQueue()
        {
            return _audioSource.GetQueue();
        }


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

        /// <summary>
        /// The timestamp and bytes are stored before decoding, so they change even if decoding
        /// throws. Any exception is logged rather than passed on.
        /// </summary>
        public void SetFrame(FrameInfo frame)
        {
            try
            {
                _canShowTimestamp = true;
                _lastVideoTimeStamp = frame.TimeStamp;
                byte[] bytes = frame.Frame;
                _lastFrame = frame.Frame;
                _imgage.SetSource(new MemoryStream(bytes, 0, bytes.Length));
                if (ApplicationState.ShowDebugInfo && Environment.TickCount - _lastResolutionUpdateMs > 1000)
                {
                    Resolution.Text =
                        "MJPEG\n" +
                        Localization.Localization.PictureResolutionString + " \n" +
                        _imgage.PixelWidth.ToString(CultureInfo.InvariantCulture) +
                        "x" +
                        _imgage.PixelHeight.ToString(CultureInfo.InvariantCulture) +
                        "\n" +
                        Localization.Localization.ContainerSizeString +
                        "\n" +
                        ActualWidth +
                        "x" +
                        ActualHeight;
                    _lastResolutionUpdateMs = Environment.TickCount;
                }
                // _ratio stays null until Loaded runs, and frames before that keep the default
                // stretch.
                if (_ratio == null)
                    return;
                if (_ratio.Ratio == ApplicationState.RatioValues.Fill)
                    Image.Stretch = Stretch.Fill;
                else if (_ratio.Ratio == ApplicationState.RatioValues.Uniform)
                    Image.Stretch = Stretch.Uniform;
                else
                {
                    SetAutoRatio();
                }
            }
            catch (Exception x)
            {
                SLogger.LogException(x);
            }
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
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public byte[] TakeScreenshot()
        {
            return _lastFrame;
        }

        public FrameworkElement GetVideoControl()
        {
            return Image;
        }


        /// <summary>
        /// Uses the same limits as the H.264 displayer. A 1600x900 grid with a 640x480 image gives
        /// 1.333, so the image fills.
        /// </summary>
        private void SetAutoRatio()
        {
            var imageprop = (double)_imgage.PixelWidth / _imgage.PixelHeight;
            double panelProp = (Imggrid.ActualWidth / Imggrid.ActualHeight) / imageprop;
            if ((panelProp < 1.6f) && (panelProp > 0.740740740740741f))
            {
                Image.Stretch = Stretch.Fill;
                return;
            }
            Image.Stretch = Stretch.Uniform;
        }

        /// <summary>
        /// The ratio setting is read only here, when the control loads.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            _ratio = ApplicationState.RatioValue;
        }


        public void Dispose()
        {
            SoundPlayer.Stop();
        }

        public bool CanShowTimestamp { get { return _canShowTimestamp; } }
        public TimeSpan GetDelayMs()
        {
            return TimeSpan.FromMilliseconds(0);
        }
    }
}
