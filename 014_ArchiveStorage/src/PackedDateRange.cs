/*
 * Stores a DateRange as two longs from DateTime.ToBinary, which keeps the DateTime Kind alongside
 * the ticks. Unpack reverses this with FromBinary. PackAll and UnpackAll convert whole arrays in
 * order and keep their length, and NativeBufferCache uses them to hold block ranges.
 */
using System;

namespace ArchiveStorage {
    struct PackedDateRange {
        public long StartBinary;
        public long EndBinary;

        public PackedDateRange(long startBinary, long endBinary) {
            StartBinary = startBinary;
            EndBinary = endBinary;
        }

        public static DateRange Unpack(PackedDateRange packed) {
            return new DateRange(DateTime.FromBinary(packed.StartBinary), DateTime.FromBinary(packed.EndBinary));
        }

        public static PackedDateRange Pack(DateRange range) {
            // Start and End are packed independently, so an End earlier than Start is kept as it
            // is.
            return new PackedDateRange(range.Start.ToBinary(), range.End.ToBinary());
        }

        public static DateRange[] UnpackAll(PackedDateRange[] packed) {
            var ranges = new DateRange[packed.Length];

            for (var i = 0; i < packed.Length; i++) {
                ranges[i] = Unpack(packed[i]);
            }

            return ranges;
        }

        public static PackedDateRange[] PackAll(DateRange[] ranges) {
            var packed = new PackedDateRange[ranges.Length];

            for (var i = 0; i < ranges.Length; i++) {
                packed[i] = Pack(ranges[i]);
            }

            return packed;
        }
    }
}
