/*
 * Holds an immutable start/end pair. IsSameAs is true only for another DateRange whose Start and
 * End are both equal.
 */
using System;

namespace ArchiveStorage {
    struct DateRange {
        public readonly DateTime Start;
        public readonly DateTime End;

        public DateRange(DateTime start, DateTime end) {
            Start = start;
            End = end;
        }

        /// <summary>
        /// Reports 16 bytes whatever the stored dates are.
        /// </summary>
        public int GetSerializedSize() {
            return 4 * 4;
        }

        public bool IsSameAs(object other) {
            if (!(other is DateRange)) {
                return false;
            }

            var range = (DateRange) other;
            return End.Equals(range.End) && Start.Equals(range.Start);
        }
    }
}
