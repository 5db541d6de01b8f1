/*
 * Holds two independent flags, migrated and seeded. Both start false, and nothing here enforces
 * any order between them.
 */
namespace PlateDatabase
{
    internal class SyncState
    {
        bool _isMigrated;
        bool _isSeeded;
        
        public bool IsMigrated() { return _isMigrated; }
        public void SetMigrated(bool value) { _isMigrated = value; }
        public bool IsSeeded() { return _isSeeded; }
        public void SetSeeded(bool value) { _isSeeded = value; }
    }
}
