/*
 * Signature for the Misc object class that carries only a subclass number and never matches
 * another signature. Serialize writes that number as a four-byte BinaryWriter integer, and
 * Deserialize reads it back. Failures on either side yield null instead of an exception, and
 * serialization errors are also logged.
 */
using System;
using System.IO;
using Gardalor.Analysis;
using CrossCameraGrouping;

namespace InteractiveSearch.Common.Indexes
{
    [Serializable]
    [ArchiveAccess.Configurable]
    public class MiscIndex : IMotionObjectSignature
    {
        public MiscIndex(int objectSubClass)
        {
            ObjectSubClass = objectSubClass;
        }

        public PossibleClasses ObjectClass => PossibleClasses.Misc;

        public int ObjectSubClass { get; }

        public bool Compare(IMotionObjectSignature index, out float dist)
        {
            // No comparison is done, so every pair is reported as different with the largest
            // distance.
            dist = float.MaxValue;
            return false;
        }

        public double SimilarThreshold => 0;

        public byte[] Serialize()
        {
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(memoryStream))
                    {
                        bw.Write(ObjectSubClass);
                    }
                    memoryStream.Flush();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Error(ex, "Miscindex serialization error.");
                return null;
            }
        }

        public static IMotionObjectSignature Deserialize(byte[] serializedData)
        {
            try
            {
                // Null input or fewer than four bytes gives null; bytes after the first integer
                // are ignored.
                if (serializedData != null && serializedData.Length >= 4)
                {
                    using (MemoryStream input = new MemoryStream(serializedData))
                    {
                        using (BinaryReader r = new BinaryReader(input))
                        {
                            return new MiscIndex(r.ReadInt32());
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
    }
}
