/*
 * Packet made of a 4-byte identifier followed by SdesItem elements. ByteCount adds 4 to the
 * elements' byte lengths, and WriteTo writes the identifier and then each element in order; a null
 * Elements array counts as empty.
 */
using System.IO;
using System.Linq;

namespace Mp4Boxes
{
    public class ModbusPacket
    {
        public uint Identifier;
        public SdesItem[] Elements;

        public int ByteCount => 4 + (Elements?.Sum(x => x.GetByteLength()) ?? 0);

        public void WriteTo(Stream stream)
        {
            var numberBytes = ByteOrderSource.GetInstance().GetBytes(Identifier);
            stream.Write(numberBytes, 0, numberBytes.Length);

            if (Elements != null)
            {
                foreach (var element in Elements)
                    element.WriteTo(stream);
            }
        }
    }

}
