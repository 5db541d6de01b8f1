/*
 * Reads and writes a media header: creation and modification times, timescale, duration and a
 * three-letter language. Version 0 stores the times and duration as 32 bits and other versions as
 * 64 bits, while the timescale is always 32 bits. The language is packed into two bytes as three
 * 5-bit codes, each letter minus 0x60. The read and write paths use mirrored bit layouts, so
 * changing one requires changing the other.
 */
using System;
using Basic.NetCore.Debian;

namespace Mp4Boxes
{
    public class MediaHeaderBox : FullBox
    {
        public MediaHeaderBox(uint size, BoxStream stream) : base(size, BoxTypes.MdhdType, 0, stream)
        {
            if (GetBoxVersion() == 0)
            {
                SetCreationTime(stream.ReadUInt32());
                SetModificationTime(stream.ReadUInt32());
                SetTimescale(stream.ReadUInt32());
                SetDuration(stream.ReadUInt32());
            }
            else
            {
                SetCreationTime(stream.ReadUInt64());
                SetModificationTime(stream.ReadUInt64());
                SetTimescale(stream.ReadUInt32());
                SetDuration(stream.ReadUInt64());
            }

            // The language field is two bytes: one padding bit, then three 5-bit letter codes.
            byte[] buffer = new byte[2];
            stream.ReadBytes(buffer, 2);

            // Example: bytes 0x55 and 0xC4 give codes 21, 14 and 4, so adding 0x60 to each yields
            // "und".
            byte timestamp = (byte)((buffer[0] >> 2) & 0x1f);
            byte month = (byte)((((buffer[0] & 0x3) << 3) | ((buffer[1] >> 5) & 0x7)));
            byte day = (byte)(buffer[1] & 0x1f);
            // A zero code in any position falls back to "```", which is what three zero codes
            // would decode to.
            if (timestamp > 0 && month > 0 && day > 0)
            {
                var language = new[]
                {
                    (char)(timestamp + 0x60),
                    (char)(month + 0x60),
                    (char)(day + 0x60)
                };
                SetLanguage(new string(language));
            }
            else
            {
                SetLanguage("```");
            }
        }

        public MediaHeaderBox(DateTime creationTime, DateTime modificationTime, uint timescale, ulong duration,
            string language) : base(44, BoxTypes.MdhdType, 0, 1, 0)
        {
            SetCreationTime(FourCc.ToTimestamp(creationTime));
            SetModificationTime(FourCc.ToTimestamp(modificationTime));
            SetTimescale(timescale);
            SetDuration(duration);
            // Longer strings are cut to three characters, and a shorter string makes Substring
            // throw.
            SetLanguage(language.Substring(0, 3));
        }

        public override void WritePayload(BoxStream stream)
        {
            // Version 0 casts to uint, keeping only the low 32 bits of each time and the duration.
            if (this.GetBoxVersion() == 0)
            {
                stream.WriteUInt32((uint)this.GetCreationTime());
                stream.WriteUInt32((uint)this.GetModificationTime());
                stream.WriteUInt32(this.GetTimescale());
                stream.WriteUInt32((uint)this.GetDuration());
            }
            else
            {
                stream.WriteUInt64(this.GetCreationTime());
                stream.WriteUInt64(this.GetModificationTime());
                stream.WriteUInt32(this.GetTimescale());
                stream.WriteUInt64(this.GetDuration());
            }

            // Each letter minus 0x60 gives its 5-bit code; 'u' gives 21.
            byte l0 = (byte)(this.GetLanguage()[0] - 0x60);
            byte l1 = (byte)(this.GetLanguage()[1] - 0x60);
            byte l2 = (byte)(this.GetLanguage()[2] - 0x60);

            // Example for "und" (21, 14, 4): the first byte is (21 << 2) | (14 >> 3) = 85 = 0x55,
            // and the second is (14 << 5 | 4) cut to a byte = 0xC4, matching what the reader
            // decodes.
            stream.WriteByte((byte)(l0 << 2 | l1 >> 3));
            stream.WriteByte((byte)(l1 << 5 | l2));
            // Two zero bytes follow the language field.
            stream.WriteUInt16(0);
        }

        public ulong GetCreationTime()
        {
            return creationTime;
        }

        private void SetCreationTime(ulong value)
        {
            creationTime = value;
        }

        public ulong GetModificationTime()
        {
            return modificationTime;
        }

        private void SetModificationTime(ulong value)
        {
            modificationTime = value;
        }

        public string GetLanguage()
        {
            return language;
        }

        private void SetLanguage(string value)
        {
            language = value;
        }

        public ulong GetDuration()
        {
            return duration;
        }

        private void SetDuration(ulong value)
        {
            duration = value;
        }

        public ushort GetReserved()
        {
            return reserved;
        }

        private void SetReserved(ushort value)
        {
            reserved = value;
        }

        public uint GetTimescale()
        {
            return timescale;
        }

        private void SetTimescale(uint value)
        {
            timescale = value;
        }

        ulong creationTime;
        ulong modificationTime;
        string language;

        ulong duration;
        ushort reserved;
        uint timescale;
    }
}
