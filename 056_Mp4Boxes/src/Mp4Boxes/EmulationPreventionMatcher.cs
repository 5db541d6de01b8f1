/*
 * Checks for a byte of value 3 at a byte-aligned reader position whose two preceding bytes are
 * zero; on a match it aligns the reader and returns pos + 1 to step over that byte.
 */
using System;

namespace Mp4Boxes
{
    class EmulationPreventionMatcher : BitContextModel
    {
        public override int Predict(BitReader state, int pos)
        {
            // IsMarkerBoundary
            var packetStartMarker04PosInBuf = (state.IsByteAligned() && state.Buffer[state.ByteOffset + pos] == 3 && ByteSearch.IsZeroRange(state.Buffer, state.ByteOffset + pos - 2, 2));

            // RemoveBoundaryMarker
            if (packetStartMarker04PosInBuf)
            {
                state.AlignToByte();
                return (pos + 1);
            }

            return pos;
        }
    }
}
