/*
 * Wraps one object signature as a searchable archive index with its own binary layout and pattern
 * matching. SerializeRoutine writes a zero pair count, the format version, the object class and
 * the length-prefixed signature bytes. DeserializeRoutine reads that layout back, skips any stored
 * pairs and rebuilds the signature for its class through IndexFactory. CountPatternMatches
 * compares the signature with the search's pattern indexes and returns how many match, plus their
 * mean distance in OR mode.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Gardalor.Analysis;
using Gardalor.Archiving.InteractiveSearch;
using CrossCameraGrouping;
using PluginHost = PluginContracts.IPluginRegistrar;
using IndexatorSearchParams = Gardalor.Archiving.InteractiveSearch.InteractiveSearchIndexatorParams;
using InteractiveSearch.Common.Indexes;

namespace InteractiveSearch.Common
{
    [Serializable]
    [ArchiveAccess.Configurable]
    public class McIndex : MotionObjectIndex, 
        PluginContracts.IPluginDescriptor
    {
        public IMotionObjectSignature ObjectIndex { get; set; }
        public override Guid FormatId { get { return new Guid("AAEFB04F-D85A-4A5F-9F28-78CE494BEDCF"); } }

        public Guid Id { get { return new Guid("{2C7BA1AA-EAD5-4723-85DF-49B10A4B04CD}"); } }
        public string Name { get { return "Index V2"; } }
        public string Manufacturer { get { return "Northwind Video Ltd"; } }

        private PossibleClasses _objectClass;

        [Obsolete("НЕ ИСПОЛЬЗОВАТЬ! Костыль для автофака.")]
        public McIndex()
        {
        }

        /// <summary>
        /// index must not be null, since its class is read at once.
        /// </summary>
        public McIndex(IMotionObjectSignature index)
        {
            ObjectIndex = index;
            _objectClass = ObjectIndex.ObjectClass;
        }

        public void Initialize(PluginHost host)
        {
            // Registers its own runtime type with the host.
            host.NN754v69WZE(GetType());
        }

        protected override bool DeserializeRoutine(byte[] indexData)
        {
            try
            {
                // Empty data fails. A stream that ends right after the version, or version
                // Version3_0_0, succeeds without touching the class or the signature.
                if (indexData == null || indexData.Length == 0)
                    return false;
                using (var memStream = new MemoryStream(indexData))
                using (var binReader = new BinaryReader(memStream))
                {
                    var pairsCount = binReader.ReadInt32();

                    // Stored pairs are length-prefixed blocks that are read and discarded.
                    if (pairsCount > 0)
                    {
                        for (var i = 0; i < pairsCount; i++)
                        {
                            var len = binReader.ReadInt32();
                            binReader.ReadBytes(len);
                        }
                    }

                    var version = (McIndexVersion)binReader.ReadInt32();

                    if (binReader.BaseStream.Position >= binReader.BaseStream.Length || version == McIndexVersion.Version3_0_0)
                        return true;

                    // A null signature is written as a lone 0, which is read here as class 0. The
                    // stream then ends, so ObjectIndex becomes null, and a zero length also gives
                    // null.
                    _objectClass = (PossibleClasses)binReader.ReadInt32();
                    if (binReader.BaseStream.Position < binReader.BaseStream.Length)
                    {
                        var len = binReader.ReadInt32();
                        ObjectIndex = len == 0 ? null : IndexFactory.CreateIndex(_objectClass, binReader.ReadBytes(len));
                    }
                    else ObjectIndex = null;
                    return true;
                }
            }
            catch (Exception e)
            {
                // Read errors, such as data cut short, are logged and reported as false.
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(e, "");
            }
            return false;
        }

        protected override byte[] SerializeRoutine()
        {
            try
            {
                using (var ms = new MemoryStream())
                using (var writer = new BinaryWriter(ms))
                {
                    // The pair count is always written as 0, so saved data carries no pairs.
                    writer.Write(0);
                    writer.Write((Int32)McIndexVersion.Value);

                    if (ObjectIndex != null)
                    {
                        writer.Write((Int32)ObjectIndex.ObjectClass);
                        var data = ObjectIndex.Serialize();
                        if (data != null)
                        {
                            writer.Write(data.Length);
                            writer.Write(data);
                        }
                        else
                            writer.Write(0);
                    }
                    else
                        writer.Write(0);

                    ms.Flush();
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                // Write errors are logged and give null.
                InteractiveSearchLogging.GetLogger()?.f9y57Vlv7Ml(e, "Error when serminizing index.");
            }
            return null;
        }

        /// <summary>
        /// Returns -1 for settings of another format, the class-filter result when there are no
        /// patterns, and 0 without a signature. Otherwise it returns a match count.
        /// </summary>
        public override int CountPatternMatches(object searchSettings, out float avgDist)
        {
            avgDist = float.MaxValue;
            // Anything other than indexator search parameters is replaced with default parameters.
            var settings = searchSettings as IndexatorSearchParams ?? new IndexatorSearchParams();
            if (settings.FormatId != FormatId && settings.FormatId != Guid.Empty) return -1;

            var patternIndexes = settings.DeserializedPatternIndexes;
            // Without patterns, only the object class filter decides; an object of an unwanted
            // class is rejected with 0.
            if (patternIndexes.Count == 0)
            {
                var objClasses = settings.TypeOfObjects;
                if (objClasses.Contains(PossibleClasses.All) ||
                    objClasses.Contains(GetObjectClass()))
                {
                    return settings.GetSimilarCountToAcceptForIndexator();
                }
                return 0;
            }

            if (ObjectIndex == null)
                return 0;

            // AND mode needs every pattern to match to accept the whole required count; avgDist
            // stays at MaxValue.
            if (settings.SearchCondition == Gardalor.Archiving.InteractiveSearch.SearchPatternCondition.ANDOperation)
            {
                if (settings.DeserializedPatternIndexes == null || settings.DeserializedPatternIndexes.Count == 0)
                {
                    return settings.GetSimilarCountToAcceptForIndexator();
                }
                var ok = true;
                foreach (var patternIndex in settings.DeserializedPatternIndexes)
                {
                    float dist;
                    if (!ObjectIndex.Compare(((McIndex)patternIndex).ObjectIndex, out dist))
                    {
                        ok = false;
                        break;
                    }
                }
                if (!ok)
                {
                    return 0;
                }
                else
                {
                    return settings.GetSimilarCountToAcceptForIndexator();
                }
            }
            else
            {
                // OR mode counts each pattern whose Compare succeeds but averages the distance
                // over all patterns. For example, distances 0.1 and 0.3 with one match return 1
                // and an avgDist of 0.2.
                var count = 0;
                avgDist = 0;
                foreach (McIndex patternIndex in patternIndexes)
                {
                    float dist;
                    if (ObjectIndex.Compare(patternIndex.ObjectIndex, out dist))
                    {
                        ++count;
                    }
                    avgDist += dist;
                }

                if (patternIndexes.Count > 0)
                    avgDist /= patternIndexes.Count;

                return count;
            }
        }

        public override PossibleClasses GetObjectClass()
        {
            return ObjectIndex?.ObjectClass ?? PossibleClasses.All;
        }

        public override int GetObjectSubClass()
        {
            // Throws NullReferenceException when ObjectIndex is null.
            return ObjectIndex.ObjectSubClass;
        }
    }
}
