/*
 * Parses the start of a slice segment header, looking up the referenced PPS and, through it, the
 * SPS in the supplied maps. The PPS gives the dependent-slice switch and the extra bit count; the
 * SPS gives the picture size that sets one field's width. Both maps must be filled before the
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Basic.Parsing.ContentLevel.HEVC;

namespace Mp4Boxes
{

    internal class SliceHeaderParser
    {
        public static SliceHeader ParseSliceHeader(byte[] buffer, int start, int length, Dictionary<int, BufferedNalUnit> _activePps, Dictionary<int, BufferedNalUnit> _activeSps, ErrorReporter errorProtocol)
        {

            EmulationPreventionMatcher emulationPreventionMatcher = new EmulationPreventionMatcher();
            var reader = new BitReader(buffer, start + 2, length, emulationPreventionMatcher);
            reader.BitPosition = 0;
            SliceHeader hsGo = new SliceHeader();
            hsGo.SetFirstSliceSegmentInPic(reader.ReadBit() != 0);
            // The NAL type comes from the byte at start, which lies before the position where the
            // bit reader begins.
            if (HevcNaluTypeExtensions.IsIntraRandomAccessRange(HevcDepacketizer.GetNaluType(buffer[start])))
            {
                hsGo.SetNoOutputOfPriorPics(reader.ReadBit() != 0);
            }

            hsGo.SetPpsId(reader.ReadUnsignedExpGolomb());
            if (hsGo.GetPpsId() >= 256)
            {
                throw new WrongNalTypeException($"PPS id out of range {hsGo.GetPpsId()}");
            }

            BufferedNalUnit paPet;
            if (!_activePps.TryGetValue(hsGo.GetPpsId(), out paPet))
            {
                errorProtocol.LogAndReport("PPS Error", "PPS id in frame incorrect. Taking first PPS from map", false);
                // Falls back to whichever entry enumerates first. An empty map makes First throw
                // InvalidOperationException, and a value that is not a PictureParameterSet fails
                // the cast below.
                paPet = _activePps.First().Value;
            }

            var pps = (PictureParameterSet)paPet;

            BufferedNalUnit paPete;
            if (!_activeSps.TryGetValue(pps.GetSpsId(), out paPete))
            {
                errorProtocol.LogAndReport("SPS Error", "SPS id in frame incorrect. Taking first SPS from map", false);
                paPete = _activeSps.First().Value;
            }

            var sps = (HevcSequenceParameterSet)paPete;

            if (!hsGo.GetFirstSliceSegmentInPic())
            {
                if (pps.GetDependentSliceSegmentsEnabled())
                {
                    hsGo.SetDependentSliceSegment(reader.ReadBit() != 0);
                }

                // For example, 510 CTBs gives log2 of about 8.99, so 9 bits; 512 CTBs gives
                // exactly 9 bits.
                int k = (int)Math.Ceiling((Math.Log(sps.PicSizeInCtbs, 2)));
                hsGo.SetShortTermRefPicSetIdx(reader.ReadBits(k));
            }

            // A dependent slice segment reads neither the reserved bits nor the slice type, so its
            // slice type stays at the default.
            if (!hsGo.GetDependentSliceSegment())
            {
                for (int i = 0; i < pps.GetNumExtraSliceHeaderBits(); i++)
                {
                    reader.ReadBit(); //slice_reserved_flag[i]
                }

                hsGo.SetSliceType((HevcSliceType)reader.ReadUnsignedExpGolomb());
            }

            return hsGo;

        }
    }
}
