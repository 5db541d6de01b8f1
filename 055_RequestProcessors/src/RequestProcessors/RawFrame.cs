/*
 * Defines MediaFrame, which carries one received media chunk, or a data-less control signal,
 * together with its channel, timestamp, content type and codec setup. The classification methods
 * work only by substring tests on ContentType, and a null ContentType makes every one of them
 * return false. The extension method turns the same content-type strings into FrameEncodingFormats
 * values.
 */
using System;
using Gardalor;
using StreamBuffers;

namespace RequestProcessors {
    public class MediaFrame {
        public MediaFrame() {
        }

        /// <summary>
        /// Null on the control frames that signal errors or end of stream; those frames carry only
        /// IsArchive, ChannelId, IsComplete and Timestamp.
        /// </summary>
        public DataChunk<byte> Data;
        public DateTime Timestamp;
        public bool IsArchive;
        public Guid ChannelId;
        public bool? IsComplete; //null - not end of stream; true - stream error; false - end of archive stream
        public string ContentType;
        public byte[] CodecConfig;

        /// <summary>
        /// Unlike the other tests, this one is case-sensitive. A frame is a key frame when its type
        /// is exactly "image/jpeg", since every JPEG stands alone, or when the type contains
        /// "I-frame". "IMAGE/JPEG" fails here but passes IsJpeg.
        /// </summary>
        public bool IsKeyFrame() {
            return ContentType != null && (ContentType == "image/jpeg" || ContentType.Contains("I-frame"));
        }

        public bool IsAudio() {
            return ContentType != null && ContentType.ToLowerInvariant().Contains("audio");
        }

        public bool IsJpeg() {
            return ContentType != null && ContentType.ToLowerInvariant() == "image/jpeg";
        }

        /// <summary>
        /// JPEG counts as video: "image/jpeg" has no "video" in it, yet IsJpeg makes this return
        /// true.
        /// </summary>
        public bool IsVideo() {
            return ContentType != null && (ContentType.ToLowerInvariant().Contains("video") || IsJpeg());
        }

        /// <summary>
        /// Gives the same result as IsAudio() || IsVideo(), spelled out inline.
        /// </summary>
        public bool IsMedia() {
            return ContentType != null && (ContentType.ToLowerInvariant().Contains("audio") || ContentType.ToLowerInvariant().Contains("video") || ContentType.ToLowerInvariant() == "image/jpeg");
        }
    }

    static class MediaFrameExtensions {
        /// <summary>
        /// The first match wins, so the order of the tests matters. "audio, PCMU" must be tested
        /// before "audio, PCM", because "audio, PCMU".Contains("audio, PCM") is also true and would
        /// otherwise map to PCM. Matching is case-sensitive. ContentType must be non-null, because
        /// calling Contains on null throws.
        /// </summary>
        public static FrameEncodingFormats ToEncodingFormat(this MediaFrame frm) {
            if (frm.ContentType.Contains("video, h264, I-frame"))
                return FrameEncodingFormats.H264_I;
            if (frm.ContentType.Contains("video, h264, P-frame"))
                return FrameEncodingFormats.H264_P;
            if (frm.ContentType.Contains("video, h264, B-frame"))
                return FrameEncodingFormats.H264_B;
            if (frm.ContentType.Contains("video, hevc, I-frame"))
                return FrameEncodingFormats.HevcI;
            if (frm.ContentType.Contains("video, hevc, P-frame"))
                return FrameEncodingFormats.HevcP;
            if (frm.ContentType.Contains("video, hevc, B-frame"))
                return FrameEncodingFormats.HevcB;
            if (frm.ContentType.Contains("video, mpeg4, I-frame"))
                return FrameEncodingFormats.MPEG4_I;
            if (frm.ContentType.Contains("video, mpeg4, P-frame"))
                return FrameEncodingFormats.MPEG4_P;
            if (frm.ContentType.Contains("video, mxpeg, I-frame"))
                return FrameEncodingFormats.MxPegI;
            if (frm.ContentType.Contains("video, mxpeg, P-frame"))
                return FrameEncodingFormats.MxPegP;
            if (frm.ContentType.Contains("audio, PCMU") || frm.ContentType.Contains("audio, G711U"))
                return FrameEncodingFormats.G711U;
            if (frm.ContentType.Contains("audio, PCM"))
                return FrameEncodingFormats.PCM;
            if (frm.ContentType.Contains("audio, G711A"))
                return FrameEncodingFormats.G711A;
            if (frm.ContentType.Contains("audio, IMA"))
                return FrameEncodingFormats.IMA;
            return FrameEncodingFormats.Undefined;
        }
    }
}
