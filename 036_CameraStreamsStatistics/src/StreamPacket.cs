/*
 * Holds one FLV tag's type byte, timestamp, body size and body. The four-argument constructor
 * copies the first dataSize bytes of data into a new array. Null data leaves Data null while
 * DataSize keeps the given value. Setting Data replaces the array and sets DataSize to its length.
 */
using System;

namespace CameraStreamsStatistics
{
    public class StreamPacket
    {
        private byte[] _data;

        public StreamPacket()
        {
        }

        public StreamPacket(byte tag, int timestamp, int dataSize, byte[] data)
        {
            Tag = tag;
            Timestamp = timestamp;
            DataSize = dataSize;

            if (data != null)
            {
                _data = new byte[dataSize];
                Buffer.BlockCopy(data, 0, _data, 0, dataSize);
            }
        }

        public byte[] Data
        {
            get { return _data; }
            set
            {
                _data = value;
                DataSize = _data.Length;
            }
        }

        public int DataSize { get; set; }
        public byte Tag { get; set; }
        public int Timestamp { get; set; }
    }
}
