/*
 * Declares an empty class with no members or behaviour.
 */
namespace ArchiveStorage {
    class ChunkBase {
    }
}
