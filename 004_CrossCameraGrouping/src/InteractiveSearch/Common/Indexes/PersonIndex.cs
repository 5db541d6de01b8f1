/*
 * Stores a person signature made of an embedding vector, a list of colors and an IsDrawn flag.
 * Compare uses the embedding when neither side is drawn. Otherwise it compares the first two
 * colors, with shading applied through IndexDistance.ShadedColorDistance. Serialize writes the
 * embedding length, each value as a double, the color count, each color as a length-prefixed byte
 * block, then IsDrawn. Deserialize reads the same layout, treats the trailing flag as optional and
 * returns null on any failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Gardalor.Analysis;
using CrossCameraGrouping;

namespace InteractiveSearch.Common.Indexes
{
    [Serializable]
    [ArchiveAccess.Configurable]
    public class PersonIndex : IMotionObjectSignature
    {
        public PersonIndex(float[] embedding, List<ObjectColor> colors, bool isDrawn)
        {
            Embedding = embedding;
            Colors = colors;
            IsDrawn = isDrawn;
        }

        public PossibleClasses ObjectClass => PossibleClasses.Human;
        public int ObjectSubClass => 0;

        public float[] Embedding { get; }

        public List<ObjectColor> Colors { get; }

        public bool IsDrawn { get; }

        public bool Compare(IMotionObjectSignature index, out float dist)
        {
            dist = float.MaxValue;
            PersonIndex other = index as PersonIndex;
            if (other == null)
                return false;

            // Embeddings are compared only when neither side is drawn, e.g. a distance of 49.9
            // matches and 50 does not; other.Embedding must be at least as long as this one.
            if (!other.IsDrawn && !IsDrawn)
            {
                dist = IndexDistance.EuclideanDistance(Embedding, other.Embedding);
                return dist < SimilarThreshold;
            }

            // On this path both color lists need at least two entries, and each side's drawn flag
            // dims only its own colors.
            var uppperDist = IndexDistance.ShadedColorDistance(Colors[0], IsDrawn, other.Colors[0], other.IsDrawn);
            var lowerDist = IndexDistance.ShadedColorDistance(Colors[1], IsDrawn, other.Colors[1], other.IsDrawn);
            // dist reports the mean of the two color distances, but the decision tests each
            // against its own limit; e.g. 0.05 and 0.07 average 0.06 yet fail because the second
            // exceeds 0.06.
            dist = (lowerDist + uppperDist) / 2f;
            if (uppperDist < 0.055 && lowerDist < 0.06)
            {
                return true;
            }

            return false;
        }

        public double SimilarThreshold => GetSimilarThreshold();

        /// <summary>
        /// A fixed limit of 50 on embedding distance, available without an instance.
        /// </summary>
        public static double GetSimilarThreshold()
        {
            return 50;
        }

        public byte[] Serialize()
        {
            try
            {
                // A null from SerializeRoutine, for an empty embedding or an error, is passed on;
                // otherwise the bytes are copied through a second writer unchanged.
                byte[] serializedData = SerializeRoutine();
                if (serializedData == null || serializedData.Length == 0)
                    return null;

                using (MemoryStream memoryStream = new MemoryStream(serializedData.Length))
                {
                    using (BinaryWriter bw = new BinaryWriter(memoryStream))
                    {
                        bw.Write(serializedData, 0, serializedData.Length);
                    }
                    memoryStream.Flush();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static IMotionObjectSignature Deserialize(byte[] serializedData)
        {
            bool isBackCover = false;
            try
            {
                // More than four bytes are required, and a non-positive embedding length also ends
                // in null.
                if (serializedData != null && serializedData.Length > 4)
                {
                    using (MemoryStream input = new MemoryStream(serializedData))
                    {
                        using (BinaryReader r = new BinaryReader(input))
                        {
                            int embedLength = r.ReadInt32();
                            if (embedLength > 0)
                            {
                                float[] embedding = new float[embedLength];
                                for (int i = 0; i < embedLength; i++)
                                {
                                    // Each value was stored as a double and is narrowed back to
                                    // float.
                                    embedding[i] = (float)r.ReadDouble();
                                }

                                int colorsCount = r.ReadInt32();
                                List<ObjectColor> colors = new List<ObjectColor>();
                                for (int i = 0; i < colorsCount; i++)
                                {
                                    // Each color is a length prefix followed by that many bytes,
                                    // handed to ObjectColor.Create.
                                    int length = r.ReadInt32();
                                    ObjectColor color = ObjectColor.Create(r.ReadBytes(length));
                                    colors.Add(color);
                                }

                                // Data that ends after the colors leaves isBackCover false, so the
                                // person counts as not drawn.
                                if (r.BaseStream.Position < r.BaseStream.Length)
                                {
                                    isBackCover = r.ReadBoolean();
                                }

                                return new PersonIndex(embedding, colors, isBackCover);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Truncated or malformed data throws inside the reader and ends here as null.
                return null;
            }
            return null;
        }

        private byte[] SerializeRoutine()
        {
            try
            {
                // A null or empty embedding serializes to null, so such an instance cannot
                // round-trip.
                if (Embedding == null || Embedding.Length == 0)
                    return null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    using (BinaryWriter binaryStream = new BinaryWriter(memoryStream))
                    {
                        binaryStream.Write(Embedding.Length);
                        for (int index = 0; index < Embedding.Length; ++index)
                        {
                            binaryStream.Write((double)Embedding[index]);
                        }
                        binaryStream.Write(Colors.Count);
                        for (int index = 0; index < Colors.Count; ++index)
                        {
                            var color = Colors[index].Serialize();
                            binaryStream.Write(color.Length);
                            binaryStream.Write(color);
                        }
                        // IsDrawn goes last, the position Deserialize reads as optional.
                        binaryStream.Write(IsDrawn);
                    }
                    memoryStream.Flush();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Error(ex,
                    "Error when serializing PersonIndex.");
            }
            return null;
        }

        /// <summary>
        /// Returns a color-specific limit when the color lies within 0.0001 HSV distance of one of
        /// four reference RGB colors, checked in order, and 0.05 otherwise; e.g. pure white gives
        /// 0.025.
        /// </summary>
        private static float GetThreshold(ObjectColor color)
        {
            if (IndexDistance.ColorDistance(new ObjectColor(1f, 1f, 1f), color) < 0.0001)
            {
                //color is white
                return 0.025f;
            }

            if (IndexDistance.ColorDistance(new ObjectColor(222f / 255f, 221f / 255f, 229f / 255f), color) < 0.0001)
            {
                //color is mix of white and solid colors f.ex. like 'seaSalt'
                return 0.025f;
            }

            if (IndexDistance.ColorDistance(new ObjectColor(212f / 255f, 184f / 255f, 157f / 255f), color) < 0.0001)
            {
                //color like 'new tan'. Its similar to skin color. 
                return 0.01f;
            }

            var blueThreshold = IndexDistance.ColorDistance(new ObjectColor(162f / 255f, 207f / 255f, 234f / 255f), color);
            if (blueThreshold < 0.0001)
            {
                return 0.02f;
            }

            return 0.05f;
        }
    }
}
