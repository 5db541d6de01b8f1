using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Basic.Utils.Structure
{
    public partial class StructureDeserializer<T> where T : struct
    {
        /// <summary>
        /// Reads a structure from length bytes of the buffer at offset, turning the marked fields to
        /// the machine's byte order.
        /// </summary>
        public T Deserialize(byte[] buffer, int offset, int length)
        {
            if (length < _unmanagedSize)
            {
                throw new ArgumentException("The buffer is shorter than the structure.", nameof(length));
            }

            byte[] copy = new byte[_unmanagedSize];
            Buffer.BlockCopy(buffer, offset, copy, 0, _unmanagedSize);
            ChangeEndiannessOfFields(copy, 0);
            GCHandle handle = GCHandle.Alloc(copy, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }

        internal void ChangeEndianness(byte[] buffer, int offset)
        {
            ChangeEndiannessOfFields(buffer, offset);
        }
    }

    public partial class StructureSerializer<T> where T : struct
    {
        private static readonly StructureDeserializer<T> ByteOrder = new StructureDeserializer<T>();

        /// <summary>
        /// Writes a structure into the buffer at offset, turning the marked fields to their declared
        /// byte order. Returns the number of bytes written.
        /// </summary>
        public int Serialize(byte[] buffer, int offset, int length, T structure)
        {
            if (length < _unmanagedSize)
            {
                throw new ArgumentException("The buffer is shorter than the structure.", nameof(length));
            }

            byte[] copy = new byte[_unmanagedSize];
            GCHandle handle = GCHandle.Alloc(copy, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }

            ByteOrder.ChangeEndianness(copy, 0);
            Buffer.BlockCopy(copy, 0, buffer, offset, _unmanagedSize);
            return _unmanagedSize;
        }
    }
}

namespace Mp4Boxes
{
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    public static partial class QueryStringBuilder
    {
        /// <summary>The User-Agent of the kit's HTTP requests.</summary>
        public static string UserAgent = "Gardalor";

        /// <summary>The URL a connection has before one is set.</summary>
        public static readonly string Default = string.Empty;
    }

    public partial class MultipartHttpPayloadParser
    {
        private bool _entitySizeIsKnown;
    }

    /// <summary>Identifiers of analysts that are not camera analyst slots.</summary>
    public static class CommonIds
    {
        public static readonly Guid Temperature = new Guid("5B0D6C4E-2E7A-4C1B-9D55-7A3E0F2B8C61");
    }

    /// <summary>Reads a field or property by the first of the names the object has.</summary>
    public static class ReflectionHelper
    {
        public static object GetFieldValue(object target, params string[] names)
        {
            Type type = target.GetType();
            foreach (string name in names)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field.GetValue(target);
                }

                PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (property != null)
                {
                    return property.GetValue(target, null);
                }
            }

            return null;
        }
    }

    /// <summary>A memory stream that bytes are appended to and then read from the start.</summary>
    public class StreamBuffer : MemoryStream
    {
        public void Append(ByteBuffer data)
        {
            long position = Position;
            Seek(0, SeekOrigin.End);
            Write(data.GetArray(), data.GetOffset(), data.GetCount());
            Position = position;
        }
    }

    /// <summary>The big-endian length before a NAL unit in an MP4 sample.</summary>
    public class NalLengthReader
    {
        public int ReadFullLength(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }

    /// <summary>Little-endian numbers from a byte array.</summary>
    public class LittleEndianReader
    {
        public uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)(data[offset] | (data[offset + 1] << 8) | (data[offset + 2] << 16) | (data[offset + 3] << 24));
        }

        public ushort ReadUInt16(byte[] data, int offset)
        {
            return (ushort)(data[offset] | (data[offset + 1] << 8));
        }
    }

    /// <summary>A dictionary that XmlSerializer can write and read (item elements with key and value).</summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            bool empty = reader.IsEmptyElement;
            reader.Read();
            if (empty)
            {
                return;
            }

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);
                reader.ReadEndElement();
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);
                reader.ReadEndElement();
                Add(key, value);
                reader.ReadEndElement();
                reader.MoveToContent();
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                writer.WriteStartElement("item");
                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, pair.Key);
                writer.WriteEndElement();
                writer.WriteStartElement("value");
                valueSerializer.Serialize(writer, pair.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }
    }
}
