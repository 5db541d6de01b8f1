/*
 * Rounds a value up to the next multiple of the alignment; AlignUp(13, 8) = 20 / 8 * 8 = 16.
 */
namespace ArchiveStorage {
    class Alignment {
        public static long AlignUp(long value, long alignment) {
            return (value + alignment - 1) / alignment * alignment;
        }
    }
}
