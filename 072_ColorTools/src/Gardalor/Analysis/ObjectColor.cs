/*
 * An immutable RGB float triple marked for archiving, with a compact binary form. Serialize writes
 * the channels as three doubles (24 bytes), and Create reads them back in the same R, G, B order,
 * narrowing them to float. Both methods catch every exception and return null, and Create also
 * returns null for a null buffer, so callers must check the result for null.
 */
using System;
using System.IO;
using SerializationMarkers;

namespace Gardalor.Analysis
{
    [Serializable]
    [ArchiveMarker]
    public class ObjectColor
    {
        public ObjectColor(float r, float g, float b)
        {
            _r = r;
            _g = g;
            _b = b;
        }

        public float R => _r;

        public float G => _g;

        public float B => _b;

        public byte[] Serialize()
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(memoryStream))
                    {
                        // Widening to double fixes the 24-byte layout, and this write order must
                        // match the read order in Create.
                        writer.Write((double)R);
                        writer.Write((double)G);
                        writer.Write((double)B);
                    }

                    // MemoryStream.ToArray still returns the contents even after disposing the
                    // writer has closed the stream.
                    memoryStream.Flush();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ObjectColor Create(byte[] buffer)
        {
            try
            {
                if (buffer != null)
                {
                    using (var memoryStream = new MemoryStream(buffer))
                    {
                        using (var reader = new BinaryReader(memoryStream))
                        {
                            // A buffer shorter than 24 bytes makes ReadDouble throw, which ends in
                            // null. Bytes past the first 24 are ignored.
                            var r = (float)reader.ReadDouble();
                            var g = (float)reader.ReadDouble();
                            var b = (float)reader.ReadDouble();
                            return new ObjectColor(r, g, b);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }
        private readonly float _r;
        private readonly float _g;
        private readonly float _b;
    }
}
