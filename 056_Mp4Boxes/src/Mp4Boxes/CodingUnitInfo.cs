/*
 * Plain holder for one coding unit's fields as CodingTreeReader decodes them. The members are
 * unchecked getter and setter pairs, so values stay 0 or false until the reader sets them.
 */
namespace Mp4Boxes
{
    internal class CodingUnitInfo
    {
        /// <summary>
        /// Set from a 2-bit field, so the reader stores at most four distinct values here.
        /// </summary>
        private int _depth;
        private bool _skipFlag;
        /// <summary>
        /// Set from a 5-bit field, giving at most 32 distinct values.
        /// </summary>
        private int _partMode;
        private bool _predModeFlag;
        private bool _transquantBypass;
        private bool _pcmFlag;
        private bool _mergeFlag;
        /// <summary>
        /// Always set for the root, from an 8-bit read. For a child it is set from a byte read only
        /// when that child's skip flag in the tree is set; otherwise it stays 0.
        /// </summary>
        private int _qpDelta;
        /// <summary>
        /// Created with 32 slots because ReadCodingUnit writes exactly 32 flags through the getter;
        /// a shorter array passed to SetCoefficientFlags makes that loop throw
        /// IndexOutOfRangeException.
        /// </summary>
        private bool[] _coefficientFlags = new bool[32];

        public int GetDepth()
        {
            return _depth;
        }

        public void SetDepth(int value)
        {
            _depth = value;
        }

        public bool GetSkipFlag()
        {
            return _skipFlag;
        }

        public void SetSkipFlag(bool value)
        {
            _skipFlag = value;
        }

        public int GetPartMode()
        {
            return _partMode;
        }

        public void SetPartMode(int value)
        {
            _partMode = value;
        }

        public bool[] GetCoefficientFlags()
        {
            return _coefficientFlags;
        }

        public void SetCoefficientFlags(bool[] value)
        {
            _coefficientFlags = value;
        }

        public bool GetPredModeFlag()
        {
            return _predModeFlag;
        }

        public void SetPredModeFlag(bool value)
        {
            _predModeFlag = value;
        }

        public bool GetTransquantBypass()
        {
            return _transquantBypass;
        }

        public void SetTransquantBypass(bool value)
        {
            _transquantBypass = value;
        }

        public bool GetPcmFlag()
        {
            return _pcmFlag;
        }

        public void SetPcmFlag(bool value)
        {
            _pcmFlag = value;
        }

        public bool GetMergeFlag()
        {
            return _mergeFlag;
        }

        public void SetMergeFlag(bool value)
        {
            _mergeFlag = value;
        }

        public int GetQpDelta()
        {
            return _qpDelta;
        }

        public void SetQpDelta(int value)
        {
            _qpDelta = value;
        }
    }
}
