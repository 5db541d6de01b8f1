using Gardalor;

namespace RequestProcessors
{
    /// <summary>
    /// ByteSegment as referenced data, so it can travel in ReferencedList/ReferencedEnumerable: a copy
    /// shares the same bytes; nothing is pooled, so disposing frees nothing.
    /// </summary>
    public partial class ByteSegment : IReferencedData
    {
        public IReferencedData CreateReferencedCopy()
        {
            return new ByteSegment(GetBuffer(), GetOffset(), GetLength());
        }

        public void Dispose()
        {
        }
    }
}
