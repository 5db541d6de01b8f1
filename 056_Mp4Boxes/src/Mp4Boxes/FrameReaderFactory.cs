/*
 * Builds a FrameSequenceReader that is already loaded. A source buffer is appended to a new
 * StreamBuffer and passed on as a stream, and CreateFromStream runs Load before returning the
 * reader.
 */
using System.IO;

namespace Mp4Boxes
{
    public class FrameReaderFactory
    {
        public static FrameSequenceReader CreateFromSource(ArchiveReadContext.ByteBuffer source)
        {
            StreamBuffer streamBuffer = new StreamBuffer();
            streamBuffer.Append(source);
            return CreateFromStream(streamBuffer);
        }
        
        public static FrameSequenceReader CreateFromStream(Stream stream)
        {
            FrameSequenceReader frameSequenceReader = new FrameSequenceReader(stream);
            frameSequenceReader.Load();
            return frameSequenceReader;
        }
    }
}
