using System;
using System.IO;
using System.Text;

namespace Mp4Boxes
{
    /// <summary>
    /// Big-endian reader and writer over a seekable stream; every MP4 box reads and writes through it.
    /// </summary>
    public class BoxStream : IDisposable
    {
        private readonly Stream stream;
        private readonly byte[] buffer = new byte[8];

        public BoxStream(Stream stream)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public BoxStream(byte[] data) : this(new MemoryStream(data, false))
        {
        }

        public Stream GetStream()
        {
            return stream;
        }

        public long GetPosition()
        {
            return stream.Position;
        }

        public void SetPosition(long position)
        {
            stream.Position = position;
        }

        public void Seek(long position)
        {
            stream.Position = position;
        }

        public long GetLength()
        {
            return stream.Length;
        }

        public void SetLength(long length)
        {
            stream.SetLength(length);
        }

        private void Fill(int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }

                read += n;
            }
        }

        private ulong ReadBigEndian(int count)
        {
            Fill(count);
            ulong value = 0;
            for (int i = 0; i < count; i++)
            {
                value = (value << 8) | buffer[i];
            }

            return value;
        }

        private void WriteBigEndian(ulong value, int count)
        {
            for (int i = count - 1; i >= 0; i--)
            {
                buffer[i] = (byte)value;
                value >>= 8;
            }

            stream.Write(buffer, 0, count);
        }

        public byte ReadByte()
        {
            return (byte)ReadBigEndian(1);
        }

        public byte ReadUInt8()
        {
            return ReadByte();
        }

        public ushort ReadUInt16()
        {
            return (ushort)ReadBigEndian(2);
        }

        public uint ReadUInt24()
        {
            return (uint)ReadBigEndian(3);
        }

        public uint ReadUInt32()
        {
            return (uint)ReadBigEndian(4);
        }

        public int ReadInt32()
        {
            return (int)ReadBigEndian(4);
        }

        public uint ReadDoubleWord()
        {
            return ReadUInt32();
        }

        public uint ReadBytesParsedAsNumeric3Bytes()
        {
            return ReadUInt24();
        }

        public void WriteDoubleWord(uint value)
        {
            WriteUInt32(value);
        }

        public void WriteNumericAs3Bytes(uint value)
        {
            WriteUInt24(value);
        }

        public ulong ReadUInt64()
        {
            return ReadBigEndian(8);
        }

        public double ReadDouble()
        {
            return BitConverter.Int64BitsToDouble((long)ReadBigEndian(8));
        }

        public int Read(byte[] data, int count)
        {
            return Read(data, 0, count);
        }

        public int Read(byte[] data, int offset, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, offset + read, count - read);
                if (n <= 0)
                {
                    break;
                }

                read += n;
            }

            return read;
        }

        public void ReadBytes(byte[] data, int count)
        {
            if (Read(data, 0, count) != count)
            {
                throw new EndOfStreamException();
            }
        }

        public byte[] ReadBytes(int count)
        {
            byte[] data = new byte[count];
            ReadBytes(data, count);
            return data;
        }

        public string ReadString(int count)
        {
            return Encoding.UTF8.GetString(ReadBytes(count));
        }

        public void WriteByte(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteUInt8(byte value)
        {
            stream.WriteByte(value);
        }

        public void WriteUInt16(ushort value)
        {
            WriteBigEndian(value, 2);
        }

        public void WriteUInt24(uint value)
        {
            WriteBigEndian(value, 3);
        }

        public void WriteUInt32(uint value)
        {
            WriteBigEndian(value, 4);
        }

        public void WriteInt32(int value)
        {
            WriteBigEndian((uint)value, 4);
        }

        public void WriteUInt64(ulong value)
        {
            WriteBigEndian(value, 8);
        }

        public void WriteDouble(double value)
        {
            WriteBigEndian((ulong)BitConverter.DoubleToInt64Bits(value), 8);
        }

        public void WriteBytes(byte[] data, int count)
        {
            stream.Write(data, 0, count);
        }

        public void Write(byte[] data, int offset, int count)
        {
            stream.Write(data, offset, count);
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            stream.Write(data, offset, count);
        }

        public void Write(byte[] data, int count)
        {
            stream.Write(data, 0, count);
        }

        public void Write(byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        public void CopyTo(BoxStream target, int count)
        {
            byte[] chunk = new byte[Math.Min(count, 65536)];
            while (count > 0)
            {
                int n = Read(chunk, 0, Math.Min(chunk.Length, count));
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }

                target.Write(chunk, 0, n);
                count -= n;
            }
        }

        public void Dispose()
        {
            stream.Dispose();
        }
    }
}
