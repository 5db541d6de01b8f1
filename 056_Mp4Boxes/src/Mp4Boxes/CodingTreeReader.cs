/*
 * Decodes a fixed-layout coding tree from a shared BitReader into a CodingTreeState. The order is
 * the root unit, the root QP delta, a block of per-child skip and presence flags, then each
 * present child with its optional QP delta. Every read advances the same reader, so the calls must
 * follow the stream order exactly.
 */
namespace Mp4Boxes
{
    internal class CodingTreeReader
    {
        private readonly BitReader _bitStreamReader;

        public CodingTreeReader(BitReader b)
        {
            _bitStreamReader = b;

        }

        /// <summary>
        /// entries counts the root plus entries - 1 children and must be at least 1, because
        /// CodingTreeState allocates entries - 1 slots.
        /// </summary>
        public CodingTreeState ReadCodingTree(int entries)
        {
            var codingTreeState = new CodingTreeState(entries);

            ReadCodingUnit(codingTreeState.GetRootUnit());

            codingTreeState.GetRootUnit().SetQpDelta(_bitStreamReader.ReadBits(8));

            for (int i = 0; i < entries - 1; i++)
            {
                codingTreeState.GetSkipFlags()[i] = _bitStreamReader.ReadBit() != 0;
                codingTreeState.GetChildPresentFlags()[i] = _bitStreamReader.ReadBit() != 0;
            }

            if (entries - 1 > 0)
            {
                // Pads the flag block to eight pairs. With entries = 3, the first loop reads 2
                // pairs and this loop reads 6, so 16 bits in all; with more than nine entries
                // nothing is padded.
                for (int i = entries - 1; i < 8; i++)
                {
                    _bitStreamReader.ReadBits(2);
                }
            }

            for (int i = 0; i < entries - 1; i++)
            {
                if (codingTreeState.GetChildPresentFlags()[i])
                {
                    ReadCodingUnit(codingTreeState.GetChildren()[i]);
                }

                if (codingTreeState.GetSkipFlags()[i])
                {
                    codingTreeState.GetChildren()[i].SetQpDelta(_bitStreamReader.ReadByte());
                }
            }

            return codingTreeState;
        }

        private void ReadCodingUnit(CodingUnitInfo codingUnit)
        {
            codingUnit.SetDepth(_bitStreamReader.ReadBits(2));
            codingUnit.SetSkipFlag(_bitStreamReader.ReadBit() != 0);
            codingUnit.SetPartMode(_bitStreamReader.ReadBits(5));

            for (int i = 0; i < 32; i++)
            {
                codingUnit.GetCoefficientFlags()[i] = _bitStreamReader.ReadBit() != 0;
            }

            codingUnit.SetPredModeFlag(_bitStreamReader.ReadBit() != 0);
            codingUnit.SetTransquantBypass(_bitStreamReader.ReadBit() != 0);
            codingUnit.SetPcmFlag(_bitStreamReader.ReadBit() != 0);
            codingUnit.SetMergeFlag(_bitStreamReader.ReadBit() != 0);

            // Each unit takes 2 + 1 + 5 + 32 + 4 + 44 = 88 bits, which is 11 bytes.
            _bitStreamReader.ReadBits(44);
        }
    }
}
