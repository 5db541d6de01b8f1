using System;

namespace Gardalor.NewArchive
{
    /// <summary>
    /// A stretch of archive time and what was recorded in it.
    /// </summary>
    [Serializable]
    public class RecordFragment
    {
        public DateTime FromTimeUtc { get; }

        public DateTime ToTimeUtc { get; }

        public FragmentTypes FragmentType { get; }

        public RecordFragment(DateTime fromTimeUtc, DateTime toTimeUtc, FragmentTypes fragmentType)
        {
            FromTimeUtc = fromTimeUtc;
            ToTimeUtc = toTimeUtc;
            FragmentType = fragmentType;
        }

        public override string ToString() => $"{FromTimeUtc:o} - {ToTimeUtc:o} {FragmentType}";
    }
}
