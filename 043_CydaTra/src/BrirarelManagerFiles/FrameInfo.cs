/*
 * Holds one received media frame with its timing and query metadata. It also provides a sound
 * subtype that carries the codec and a helper that tests for JPEG frames.
 */
using System;
using Gardalor;
namespace CydaTra.BrirarelManagerFiles
{
    public class FrameInfo : IReferencedData, IDisposable
    {
        public byte[] Frame;
        public DateTime TimeStamp;
        public bool EndOfArchive = false;
        public DateTime Received = DateTime.UtcNow;
        public Guid QueryId;
        public string ContentType = "";
        public bool IsArchive = false;
        public bool IsIndependantFrame()
        {
            // A frame counts as independent when it marks the end of the archive, is a JPEG image,
            // or has a content type containing "I-frame". The empty default content type gives
            // false.
            return EndOfArchive || ContentType == "image/jpeg" || ContentType.Contains("I-frame");
        }

        public void Dispose()
        {
        }

        public IReferencedData CreateReferencedCopy()
        {
            return new FrameInfo
            {
                Frame = Frame,
                TimeStamp = TimeStamp,
                EndOfArchive = EndOfArchive,
                Received = Received,
                ContentType = ContentType,
                IsArchive = IsArchive,
                QueryId = QueryId
            };
        }
    }

    public class SoundFrameInfo : FrameInfo
    {
        public AudioCodec SoundFormat;
    }

    public static class FrameInfoExtensions
    {
        public static bool IsMjpegFrame(this FrameInfo frameInfo)
        {
            return frameInfo.ContentType == "image/jpeg";
        }
    }

}
