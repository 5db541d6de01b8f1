/*
 * Base for binary motion-object indexes that share one envelope: a 16-byte FormatId GUID followed
 * by the payload that the subclass produces. Serialize writes that envelope from SerializeRoutine,
 * and Deserialize checks the GUID before passing the rest to DeserializeRoutine. Both methods
 * catch every exception and report failure as null or false rather than throwing.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using Gardalor.Common;

namespace Gardalor.Analysis
{
    [Serializable]
    [SerializationMarker]
    public abstract class MotionObjectIndex
    {
        public bool Deserialize(byte[] serializedData)
        {
            try
            {
                // A buffer of 16 bytes or fewer holds at most the GUID, so an empty payload is
                // rejected here.
                if (serializedData == null || serializedData.Length <= 16)
                {
                    return false;
                }
                using (var memStream = new MemoryStream(serializedData))
                {
                    using (var reader = new BinaryReader(memStream))
                    {
                        var formatId = new Guid(reader.ReadBytes(16));
                        // Guid(byte[]) reverses the ToByteArray call in Serialize. The payload is
                        // everything after the first 16 bytes; for example, a 116-byte buffer
                        // gives a 100-byte payload.
                        return FormatId == formatId && DeserializeRoutine(reader.ReadBytes(serializedData.Length - 16));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public byte[] Serialize()
        {
            try
            {
                // An empty FormatId can't identify the payload's format, so nothing is written.
                if (this.FormatId == Guid.Empty)
                {
                    return null;
                }
                var droped = SerializeRoutine();
                if (droped == null || droped.Length <= 0)
                {
                    return null;
                }
                // The capacity matches the final size exactly: 16 GUID bytes plus the payload, so
                // a 100-byte payload yields 116 bytes.
                using (var memStream = new MemoryStream(16 + droped.Length))
                {
                    using (var writer = new BinaryWriter(memStream))
                    {
                        writer.Write(FormatId.ToByteArray());
                        writer.Write(droped, 0, droped.Length);
                    }
                    memStream.Flush();
                    return memStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public abstract Guid FormatId { get; }
        protected abstract bool DeserializeRoutine(byte[] indexData);
        protected abstract byte[] SerializeRoutine();
        public abstract int CountPatternMatches(object searchParams, out float avgDist);
        public abstract PossibleClasses GetObjectClass();
        public abstract int GetObjectSubClass();
    }


}
