/*
 * Serializable parameters of one video sub-stream, plus two small holders used beside it. For
 * frame rate, resolution, compression and profile, a flag chooses between the camera's own setting
 * and the value stored here. The stored defaults are 10, 640 by 480, 5 and an empty profile. After
 * deserialization, a hook rebuilds the compression range, which is not serialized, and turns the
 * obsolete resolution enum into a Resolution object for older data. It also fills in values that
 * are missing.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Gardalor.Config;
using Gardalor.IpDevices.Util;
using Gardalor.Common;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]
    [SerializationMarker]
    public class SubStreamParameters
    {
        private StreamTypes streamType;

        private VideoStreamFormats streamFormat;

        private bool isUsingCamFrameRateSetting = true;
        private int liveFrameRate = 10;

        private bool isUsingCamResolutionSetting = true;
        /// <summary>
        /// Marked optional so that data written without it still loads; it is then null until the
        /// deserialization hook fills it.
        /// </summary>
        [OptionalField]
        private Resolution _videoResoultion = new Resolution(640, 480);

        private bool isUsingCamCompressionSetting = true;
        private int compressionLevel = 5;

        /// <summary>
        /// Not serialized, and field initializers do not run during deserialization, so the
        /// deserialization hook creates it again; it holds the range 0 to 10.
        /// </summary>
        [NonSerialized]
        private CompressionRangeValues compressionRange = new CompressionRangeValues();

        /// <summary>
        /// Read only during deserialization, to recover a resolution from older data.
        /// </summary>
        [Obsolete("VideoResolutions is deprecated in 04.07.2014")]
        [OptionalField]
        private VideoResolutions videoResolution;

        private string additionalParams;

        private bool isUsingCamProfileSetting = true;
        private string profile = "";

        private OnvifSubParameters _onvifSubParameters;

        private SubStreamParameters()
        {
        }

        public SubStreamParameters(StreamTypes streamType)
        {
            this.streamType = streamType;
        }

        public StreamTypes StreamType
        {
            get { return streamType; }
            set { streamType = value; }
        }

        public VideoStreamFormats StreamFormat
        {
            get { return streamFormat; }
            set { streamFormat = value; }
        }

        public bool IsUsingCamFrameRateSetting
        {
            get { return isUsingCamFrameRateSetting; }
            set { isUsingCamFrameRateSetting = value; }
        }

        public int LiveFrameRate
        {
            get { return liveFrameRate; }
            set { liveFrameRate = value; }
        }

        public bool IsUsingCamResolutionSetting
        {
            get { return isUsingCamResolutionSetting; }
            set { isUsingCamResolutionSetting = value; }
        }

        public Resolution VideoResolution
        {
            get => _videoResoultion;
            set { _videoResoultion = value; }
        }

        public bool IsUsingCamProfileSetting
        {
            get => isUsingCamProfileSetting;
            set => isUsingCamProfileSetting = value;
        }

        public string Profile
        {
            get => profile;
            set => profile = value;
        }

        public bool IsUsingCamCompressionSetting
        {
            get { return isUsingCamCompressionSetting; }
            set { isUsingCamCompressionSetting = value; }
        }

        public int CompressionLevel
        {
            get { return compressionLevel; }
            set { compressionLevel = value; }
        }

        public CompressionRangeValues CompressionRange
        {
            get { return compressionRange; }
        }

        public string AdditionalParams
        {
            get => additionalParams;
            set => additionalParams = value;
        }

        public OnvifSubParameters OnvifSubParameters
        {
            get => _onvifSubParameters;
            set => _onvifSubParameters = value;
        }

        [OnDeserialized]
        private void OnDeserializingMethod(StreamingContext context)
        {
            compressionRange = new CompressionRangeValues();
            // Applies only when a fixed resolution was chosen but the data has no Resolution
            // object.
            if (!isUsingCamResolutionSetting && VideoResolution == null)
            {
                // Takes width and height from the first digits-x-digits run in the enum member's
                // name; for example, the text R1280x720 gives 1280 and 720.
                Match m = Regex.Match(videoResolution.ToString(), @"(?<w>\d+)x(?<h>\d+)", RegexOptions.Compiled);
                if (m.Success)
                {
                    VideoResolution = new Resolution(int.Parse((m.Groups["w"].Value)),
                        int.Parse(m.Groups["h"].Value));
                }
                else
                {
                    // If the name holds no size, the stream falls back to the camera's resolution.
                    isUsingCamResolutionSetting = true;
                }
            }

            // Any Resolution still missing, including when the camera setting is used, becomes 640
            // by 480, the same as a new object's default.
            if (VideoResolution == null)
            {
                VideoResolution = new Resolution(640, 480);
            }

            // A missing profile switches the stream back to the camera's profile.
            if (Profile == null)
            {
                isUsingCamProfileSetting = true;
            }
        }

    }

    /// <summary>
    /// Archive playback request: a start time, a search mode, a direction flag that may be null,
    /// and a playback speed, all public fields set in the constructor.
    /// </summary>
    public class ArchiveSubStreamParameters
    {
        public DateTime StartTime;
        public bool? Forward;
        public double Speed;
        public DvrSearchMode DvrSearchMode;

        public ArchiveSubStreamParameters(DateTime startTime, DvrSearchMode dvrSearchMode, bool? forward, double speed)
        {
            StartTime = startTime;
            Forward = forward;
            Speed = speed;
            DvrSearchMode = dvrSearchMode;
        }
    }

    /// <summary>
    /// Compression bounds, with MinValue 0 and MaxValue 10 unless changed.
    /// </summary>
    public class CompressionRangeValues
    {
        public int MinValue;
        public int MaxValue = 10;

        public CompressionRangeValues()
        {
        }
    }
}
