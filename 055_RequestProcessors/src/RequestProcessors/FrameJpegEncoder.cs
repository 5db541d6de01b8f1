/*
 * Re-encodes a frame's undecoded image data as JPEG and returns the result in a copy of the frame.
 * The source bytes are decoded into a bitmap and saved with fixed encoder parameters into a memory
 * stream. The copy's undecoded data is then replaced by a new chunk that holds the encoded bytes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using Logging;
using ServerCore;
using StreamBuffers;

namespace RequestProcessors
{
    internal class FrameJpegEncoder
    {
        public static FrameRef RecompressFrameAsJpeg(FrameRef input)
        {
            var encoder = ImageCodecInfo.GetImageDecoders().First(t => t.MimeType == "image/jpeg");
            ByteSegment initialData = new ByteSegment(input.FrameWrapper.UndecodedRefData.GetPixels());
            using (var sourceInputStream = new MemoryStream(initialData.Array, initialData.Offset, initialData.Count))
            using (var videoFrame = (Bitmap)Image.FromStream(sourceInputStream, true, false))
            using (var stream = new MemoryStream())
            {
                using (var prms = new EncoderParameters(3))
                {
                    // Quality 85, interlaced scan and non-progressive rendering are the only
                    // encoder settings applied.
                    prms.Param[0] = new EncoderParameter(Encoder.Quality, 85L);
                    prms.Param[1] = new EncoderParameter(Encoder.ScanMethod, (long)EncoderValue.ScanMethodInterlaced);
                    prms.Param[2] = new EncoderParameter(Encoder.RenderMethod, (long)EncoderValue.RenderNonProgressive);
                    videoFrame.Save(stream, encoder, prms);
                }

                var copyFrameRef = input.GetCopy();

                // The copy's existing undecoded data is disposed before its replacement is
                // assigned.
                copyFrameRef.FrameWrapper.UndecodedRefData.Dispose();
                // ToArray runs after Save has finished, so the chunk holds the complete encoded
                // image.
                var newWrapper = new DataChunk<byte>(stream.ToArray());
                newWrapper.AddRef(1);
                copyFrameRef.FrameWrapper.UndecodedRefData = new ChannelsApiUndecodedMediaEx(newWrapper);

                return copyFrameRef;
            }
        }
    }
}
