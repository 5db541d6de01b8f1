using System;
using System.Collections.Generic;
using Gardalor.Analysis;

namespace Gardalor.Archiving.InteractiveSearch
{
    /// <summary>
    /// The appearance part of a search: the patterns, how they combine, the similarity threshold, the
    /// index format and object classes wanted.
    /// </summary>
    public partial class InteractiveSearchIndexatorParams
    {
        public List<IndexatorPattern> ObjectPatterns { get; set; } = new List<IndexatorPattern>();

        public SearchPatternCondition SearchCondition { get; set; }

        public double Threshold { get; set; }

        /// <summary>Index format the patterns are in; empty for any.</summary>
        public Guid FormatId { get; set; }

        public List<PossibleClasses> TypeOfObjects { get; set; } = new List<PossibleClasses> { PossibleClasses.All };

        /// <summary>How many patterns an object must match (OR mode); 0 or less counts as 1.</summary>
        public int SimilarCountToAccept { get; set; } = 1;

        [NonSerialized]
        private List<MotionObjectIndex> _deserializedPatternIndexes;

        /// <summary>The pattern indexes read back for matching; null until built.</summary>
        public List<MotionObjectIndex> DeserializedPatternIndexes { get => _deserializedPatternIndexes; set => _deserializedPatternIndexes = value; }

        /// <summary>Object subclasses wanted; empty or a leading 0 for any.</summary>
        public List<int> SubClasses { get; set; } = new List<int>();

        /// <summary>The object classes wanted; empty when any class will do.</summary>
        public List<PossibleClasses> GetDesiredClasses()
        {
            return TypeOfObjects == null || TypeOfObjects.Contains(PossibleClasses.All) ? new List<PossibleClasses>() : new List<PossibleClasses>(TypeOfObjects);
        }

        public List<int> GetDesiredSubClasses()
        {
            return SubClasses ?? new List<int>();
        }

        public int GetSimilarCountToAcceptForIndexator()
        {
            return Math.Max(1, SimilarCountToAccept);
        }

        public InteractiveSearchIndexatorParams()
        {
        }

        /// <summary>A search for objects like one index, at its similarity threshold.</summary>
        public InteractiveSearchIndexatorParams(MotionObjectIndex pattern, double threshold)
        {
            DeserializedPatternIndexes = new List<MotionObjectIndex> { pattern };
            Threshold = threshold;
        }

        public InteractiveSearchIndexatorParams(InteractiveSearchIndexatorParams other)
        {
            IsInterCameraSearch = other.IsInterCameraSearch;
            ObjectPatterns = new List<IndexatorPattern>(other.ObjectPatterns);
            SearchCondition = other.SearchCondition;
            Threshold = other.Threshold;
            FormatId = other.FormatId;
            TypeOfObjects = new List<PossibleClasses>(other.TypeOfObjects);
            SimilarCountToAccept = other.SimilarCountToAccept;
            SubClasses = new List<int>(other.SubClasses);
        }
    }

    public partial class InteractiveSearchParams
    {
        public FramePartType FramePartType;

        /// <summary>
        /// A copy whose channel list and appearance part can be changed without touching the original.
        /// </summary>
        public InteractiveSearchParams(InteractiveSearchParams other)
        {
            fromTime = other.fromTime;
            toTime = other.toTime;
            forward = other.forward;
            place = other.place;
            minSizeW = other.minSizeW;
            minSizeH = other.minSizeH;
            maxSizeW = other.maxSizeW;
            maxSizeH = other.maxSizeH;
            objectsNum = other.objectsNum;
            ChannelParams = new List<InteractiveSearchChannelParams>(other.ChannelParams);
            TrackerSearchParams = other.TrackerSearchParams;
            IndexatorParams = other.IndexatorParams == null ? null : new InteractiveSearchIndexatorParams(other.IndexatorParams);
            FramePartType = other.FramePartType;
        }
    }
}
