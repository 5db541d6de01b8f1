/*
 * Holds a stream type, a video format and a label as a plain mutable object; the public
 * parameterless constructor and read-write properties let XmlSerializer create and fill it, as
 * DeviceDumper does when it writes SubStreamInfo.xml.
 */
using Gardalor;
using Gardalor.Config;

namespace Mp4Boxes
{
    public class AdditionalDeviceInfo
    {
        private StreamTypes _streamType;

        private VideoStreamFormats _videoFormat;

        private string _label;

        public StreamTypes StreamType
        {
            get => _streamType;
            set => _streamType = value;
        }

        public VideoStreamFormats VideoFormat
        {
            get => _videoFormat;
            set => _videoFormat = value;
        }

        public string Label
        {
            get => _label;
            set => _label = value;
        }

        public AdditionalDeviceInfo()
        {
        }

        /// <summary>
        /// Sets only the two enum values and leaves Label null.
        /// </summary>
        public AdditionalDeviceInfo(StreamTypes type, VideoStreamFormats videoStreamFormat)
        {
            StreamType = type;
            VideoFormat = videoStreamFormat;
        }
    }
}
