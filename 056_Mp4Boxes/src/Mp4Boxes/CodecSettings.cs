/*
 * Abstract base for video codec settings, plus a factory that picks the concrete settings type
 * from a video stream format.
 */
using Gardalor.Config;
using Basic.Exceptions;
using System.Xml.Serialization;

namespace Mp4Boxes
{
    /// <summary>
    /// XmlInclude lets XmlSerializer write and read a CodecSettings-typed value that holds any of
    /// these six derived classes.
    /// </summary>
    [XmlInclude(typeof(MxpegSettings))]
    [XmlInclude(typeof(HevcSettings))]
    [XmlInclude(typeof(H264Settings))]
    [XmlInclude(typeof(MjpegSettings))]
    [XmlInclude(typeof(Mpeg4Settings))]
    [XmlInclude(typeof(JpegSettings))]
    public abstract class CodecSettings : ConfigBase
    {
        public static uint DefaultLimit = 350u;

        /// <summary>
        /// isAnnexB reaches only H264Settings, and useJpegSettings matters only for MJPEG: MJPEG
        /// with true yields JpegSettings, and with false yields MjpegSettings.
        /// </summary>
        public static CodecSettings CreateCodec(VideoStreamFormats format, bool isAnnexB, bool useJpegSettings = false)
        {
            switch (format)
            {
                case VideoStreamFormats.Hevc:
                    return new HevcSettings();
                case VideoStreamFormats.H264:
                    return new H264Settings(isAnnexB);
                case VideoStreamFormats.MJPEG:
                    if (useJpegSettings)
                    {
                        return new JpegSettings();
                    }
                    else
                    {
                        return new MjpegSettings();
                    }
                case VideoStreamFormats.MPEG4_Part2:
                    return new Mpeg4Settings();
                case VideoStreamFormats.MxPeg:
                    return new MxpegSettings();
            }
            // Any format without a case, including a number cast to the enum that matches no
            // member, ends here.
            throw new UnsupportedException("The wrong video format is specified when creating a video codec");
        }
    }
}
