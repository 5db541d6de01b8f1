/*
 * Event that holds a JPEG image as a byte array copied from a memory stream.
 */
using System;
using System.Runtime.InteropServices;
using PluginContracts;

namespace HeatMaps.Common
{
    [Guid("4A8D32D0-6B30-402B-96AF-7C669B7EB858")]
    [PluginComponent]
    [Serializable]
    public class HeatMapShowOnScreenEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public HeatMapShowOnScreenEvent(System.IO.MemoryStream jpgImageMemoryStream)
        {
            jpgImageMemoryStream.Position = 0;
            var length = (int) jpgImageMemoryStream.Length;
            JpgImage = new byte[length];
            // GetBuffer can be longer than the written data, so only Length bytes are copied; the
            // stream's Position is left at 0.
            Buffer.BlockCopy(jpgImageMemoryStream.GetBuffer(), 0, JpgImage, 0, length);
        }

        public byte[] JpgImage { get; set; }
    }
}
