using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>A frame's undecoded bytes held in a data chunk (a re-encoded picture put back into its frame).</summary>
    public class ChannelsApiUndecodedMediaEx : Gardalor.Common.IPixelBuffer
    {
        private readonly Gardalor.Common.IPixelBuffer bytes;

        public ChannelsApiUndecodedMediaEx(RequestProcessors.DataChunk<byte> chunk)
        {
            bytes = RequestProcessors.NalUnitComparer.WrapBytes(chunk.CollectData());
        }

        public int GetWidth() => bytes.GetWidth();
        public int GetHeight() => bytes.GetHeight();
        public byte[] GetPixels() => bytes.GetPixels();

        public byte this[int index]
        {
            get => bytes[index];
            set => bytes[index] = value;
        }

        public Gardalor.Common.IPixelBuffer Clone() => bytes.Clone();
        public Gardalor.Common.IPixelBuffer Crop(int offset, int length) => bytes.Crop(offset, length);
        public IReferencedData CreateReferencedCopy() => bytes.CreateReferencedCopy();

        public void Dispose()
        {
        }
    }
}
