/*
 * Stores a vehicle signature made of an embedding, one color, a subclass number and an IsDrawn
 * flag. Compare matches by embedding distance when neither side is drawn. Otherwise it rejects
 * subclass 5 and tests HSV color distance against a limit chosen from this instance's own color at
 * construction. Serialize writes embedding length, doubles, a length-prefixed color, IsDrawn and
 * the subclass. Deserialize reads that layout with the last two fields optional and returns null
 * on any other failure.
 */
using System;
using System.IO;
using Gardalor.Analysis;
using CrossCameraGrouping;

namespace InteractiveSearch.Common.Indexes
{
    [Serializable]
    [ArchiveAccess.Configurable]
    public class VehicleIndex : IMotionObjectSignature
    {
        /// <summary>
        /// Subclass value for which the color path of Compare reports no match.
        /// </summary>
        private const int NotTakenSubClass = 5;

        /// <summary>
        /// Computed once from Color in the constructor and excluded from runtime serialization;
        /// Compare uses only this side's value.
        /// </summary>
        [NonSerialized] private readonly float _colorThreshold;
            
        public VehicleIndex(float[] embedding, ObjectColor color, int objectSubClass, bool isDrawn)
        {
            Embedding = embedding;
            Color = color;
            IsDrawn = isDrawn;
            ObjectSubClass = objectSubClass;
            _colorThreshold = GetThreshold(Color);
        }

        public PossibleClasses ObjectClass => PossibleClasses.Vehicle;

        public int ObjectSubClass { get; }
        public float[] Embedding { get; }
        public ObjectColor Color { get; }
        public bool IsDrawn { get; }

        public bool Compare(IMotionObjectSignature index, out float dist)
        {
            dist = float.MaxValue;
            VehicleIndex other = index as VehicleIndex;
            if (other == null)
                return false;

            // Embedding path: both sides undrawn, and a match below 94.9, e.g. 94.8 matches and
            // 94.9 does not.
            if (!other.IsDrawn && !IsDrawn)
            {
                dist = IndexDistance.EuclideanDistance(Embedding, other.Embedding);
                return dist < SimilarThreshold;
            }

            // On the color path, subclass 5 on either side ends with no match and dist left at
            // float.MaxValue.
            if (ObjectSubClass == NotTakenSubClass || other.ObjectSubClass == NotTakenSubClass)
            {
                // Some object not taken
                return false;
            }

              
            // The limit comes from this instance's color only. E.g. if this color is the
            // (50,140,84) reference the limit is 30, so a distance of 20 matches. With the sides
            // swapped, a color using the default 15 rejects the same pair, so a.Compare(b) and
            // b.Compare(a) can disagree.
            dist = IndexDistance.ColorDistance(Color, other.Color);
            return dist < _colorThreshold;
        }

        public double SimilarThreshold => GetSimilarThreshold();

        public static double GetSimilarThreshold()
        {
            // Fixed limit on embedding distance, available without an instance.
            return 94.9;
        }

        public byte[] Serialize()
        {
            try
            {
                // A null from SerializeRoutine is passed on; otherwise the bytes are copied
                // through a second writer unchanged.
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
                // Needs more than four bytes and a positive embedding length, else null.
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
                                    embedding[i] = (float)r.ReadDouble();
                                }

                                int colorLength = r.ReadInt32();
                                ObjectColor color = ObjectColor.Create(r.ReadBytes(colorLength));

                                // isBackCover is read only if bytes remain after the color.
                                if (r.BaseStream.Position < r.BaseStream.Length)
                                {
                                    isBackCover = r.ReadBoolean();
                                }

                                // The subclass is optional too: if the stream ends first, the
                                // inner catch leaves it 0. E.g. data ending right after the color
                                // gives not drawn and subclass 0.
                                int sSubClass = 0;
                                try
                                {
                                    sSubClass = r.ReadInt32();
                                }
                                catch (Exception)
                                {
                                    // ignored
                                }

                                // The constructor recomputes the color limit from the restored
                                // color.
                                return new VehicleIndex(embedding, color, sSubClass, isBackCover);
                            }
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

        /// <summary>
        /// Picks the limit by matching the color within 0.0001 HSV distance against six reference
        /// RGB colors in order, returning between 10 and 32 on a match and 15 for any other color.
        /// </summary>
        private static float GetThreshold(ObjectColor color)
        {
            if (IndexDistance.ColorDistance(new ObjectColor(222f / 255f, 221f / 255f, 229f / 255f), color) < 0.0001)
            {
                //color is mix of white and solid colors f.ex. like 'seaSalt'
                return 10f;
            }

            if (IndexDistance.ColorDistance(new ObjectColor(1f, 1f, 1f), color) < 0.0001)
            {
                return 10f;
            }

            if (IndexDistance.ColorDistance(new ObjectColor(50f / 255f, 140f / 255f, 84f / 255f), color) < 0.0001)
            {
                // Зелёный
                return 30f;
            }
            if (IndexDistance.ColorDistance(new ObjectColor(80f / 255f, 150f / 255f, 196f / 255f), color) < 0.0001)
            {
                // Синий , голубой
                return 25f;
            }
            if (IndexDistance.ColorDistance(new ObjectColor(170f / 255f, 130f / 255f, 70f / 255f), color) < 0.0001)
            {
                // Коричневый , Песочный
                return 30f;
            }
            if (IndexDistance.ColorDistance(new ObjectColor(240f / 255f, 186f / 255f, 36f / 255f), color) < 0.0001)
            {
                // Жёлтый
                return 32f;
            }

            return 15f;

        }

        private byte[] SerializeRoutine()
        {
            try
            {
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
                        byte[] color = Color.Serialize();
                        binaryStream.Write(color.Length);
                        binaryStream.Write(color);
                        // IsDrawn and then ObjectSubClass close the record, in the order
                        // Deserialize reads them.
                        binaryStream.Write(IsDrawn);
                        binaryStream.Write(ObjectSubClass);
                    }
                    memoryStream.Flush();
                    return memoryStream.ToArray();
                }
            }
            catch (Exception ex)
            {
                InteractiveSearchLogging.GetLogger()?.Error(ex,
                    "Error when serializing vehicleindex.");
            }
            return null;
        }
    }
}
