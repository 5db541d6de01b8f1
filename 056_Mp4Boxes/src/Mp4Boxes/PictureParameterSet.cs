/*
 * Keeps the NAL unit bytes through the BufferedNalUnit base and adds the parameter-set fields that
 * PictureParameterSetReader decodes and SliceHeaderParser consults.
 */
namespace Mp4Boxes
{
    internal class PictureParameterSet : BufferedNalUnit
    {
        private int _ppsId;
        private int _spsId;
        private bool _outputFlagPresent;
        /// <summary>
        /// When true, SliceHeaderParser reads one more bit for each slice segment that is not the
        /// first in its picture.
        /// </summary>
        private bool _dependentSliceSegmentsEnabled;
        /// <summary>
        /// Read from 3 bits, so there are at most eight values; SliceHeaderParser skips this many
        /// bits before the slice type.
        /// </summary>
        private int _numExtraSliceHeaderBits;

        /// <summary>
        /// Only forwards buffer, start and length to the base; the fields stay 0 or false until the
        /// reader calls the setters.
        /// </summary>
        public PictureParameterSet(byte[] buffer, int start, int length) : base(buffer, start, length)
        {
            
        }

        public int GetPpsId()
        {
            return _ppsId;
        }

        public void SetPpsId(int value)
        {
            _ppsId = value;
        }

        public int GetSpsId()
        {
            return _spsId;
        }

        public void SetSpsId(int value)
        {
            _spsId = value;
        }

        public bool GetOutputFlagPresent()
        {
            return _outputFlagPresent;
        }

        public void SetOutputFlagPresent(bool value)
        {
            _outputFlagPresent = value;
        }

        public bool GetDependentSliceSegmentsEnabled()
        {
            return _dependentSliceSegmentsEnabled;
        }

        public void SetDependentSliceSegmentsEnabled(bool value)
        {
            _dependentSliceSegmentsEnabled = value;
        }

        public int GetNumExtraSliceHeaderBits()
        {
            return _numExtraSliceHeaderBits;
        }

        public void SetNumExtraSliceHeaderBits(int value)
        {
            _numExtraSliceHeaderBits = value;
        }
    }
}
