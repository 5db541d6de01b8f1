/*
 * Result object of SliceHeaderParser. Several fields are filled only under conditions, so their
 * defaults carry meaning.
 */
using Basic.Parsing.ContentLevel.HEVC;

namespace Mp4Boxes
{
    internal class SliceHeader
    {
        private bool _firstSliceSegmentInPic;
        /// <summary>
        /// Stays false unless the NAL unit type falls in the intra random access range.
        /// </summary>
        private bool _noOutputOfPriorPics;
        private int _ppsId;
        /// <summary>
        /// Stays false for the first slice segment in a picture, or when the PPS disables dependent
        /// slice segments.
        /// </summary>
        private bool _dependentSliceSegment;
        /// <summary>
        /// Holds the value the parser reads with a width of ceil(log2(PicSizeInCtbs)) bits; it
        /// stays 0 for the first slice segment.
        /// </summary>
        private int _shortTermRefPicSetIdx;
        /// <summary>
        /// Stays at default(HevcSliceType) for a dependent slice segment, because the parser reads
        /// it only otherwise.
        /// </summary>
        private HevcSliceType _sliceType;

        public bool GetFirstSliceSegmentInPic()
        {
            return _firstSliceSegmentInPic;
        }

        public void SetFirstSliceSegmentInPic(bool value)
        {
            _firstSliceSegmentInPic = value;
        }

        public bool GetNoOutputOfPriorPics()
        {
            return _noOutputOfPriorPics;
        }

        public void SetNoOutputOfPriorPics(bool value)
        {
            _noOutputOfPriorPics = value;
        }

        public int GetPpsId()
        {
            return _ppsId;
        }

        public void SetPpsId(int value)
        {
            _ppsId = value;
        }

        public bool GetDependentSliceSegment()
        {
            return _dependentSliceSegment;
        }

        public void SetDependentSliceSegment(bool value)
        {
            _dependentSliceSegment = value;
        }

        public int GetShortTermRefPicSetIdx()
        {
            return _shortTermRefPicSetIdx;
        }

        public void SetShortTermRefPicSetIdx(int value)
        {
            _shortTermRefPicSetIdx = value;
        }

        public HevcSliceType GetSliceType()
        {
            return _sliceType;
        }

        public void SetSliceType(HevcSliceType value)
        {
            _sliceType = value;
        }
    }
}
