using System;

namespace Mp4Boxes
{
    /// <summary>
    /// Orders records by the numeric value of their mode
    /// </summary>
    internal class NumericKeyComparer : ComparerBase<IEnumProvider>
    {
        protected override int Compare(IEnumProvider x, IEnumProvider y)
        {
            // Subtracting two converted modes can overflow when they differ by more than
            // int.MaxValue.
            return Convert.ToInt32(x.Mode) - Convert.ToInt32(y.Mode);
        }
    }
}
