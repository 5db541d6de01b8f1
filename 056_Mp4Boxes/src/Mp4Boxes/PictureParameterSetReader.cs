/*
 * Decodes the leading fields of a picture parameter set into a PictureParameterSet that still
 * refers to the whole NAL unit buffer.
 */
namespace Mp4Boxes
{
    internal class PictureParameterSetReader
    {
        public static PictureParameterSet ParsePictureParameterSet(byte[] buffer, int start, int length)
        {
            EmulationPreventionMatcher emulationPreventionMatcher = new EmulationPreventionMatcher();
            // Bits are read from two bytes past start, while the returned object keeps the
            // original start and length.
            var reader = new BitReader(buffer, start+2, length, emulationPreventionMatcher);
            reader.BitPosition = 0;
            var prGet = new PictureParameterSet(buffer, start, length);
            prGet.SetPpsId(reader.ReadUnsignedExpGolomb());
            // A PPS id above 256, or an SPS id above 32, throws WrongNalTypeException before any
            // later field is read.
            if (prGet.GetPpsId() > 256)
            {
                throw new WrongNalTypeException($"PPS id out of range {prGet.GetPpsId()}");
            }
            prGet.SetSpsId(reader.ReadUnsignedExpGolomb());
            if (prGet.GetSpsId() > 32)
            {
                throw new WrongNalTypeException($"SPS id out of range {prGet.GetSpsId()}"); 
            }
            prGet.SetDependentSliceSegmentsEnabled(reader.ReadBit() != 0);
            prGet.SetOutputFlagPresent(reader.ReadBit() != 0);
            prGet.SetNumExtraSliceHeaderBits(reader.ReadBits(3));

            return prGet;
        }
    }
}
