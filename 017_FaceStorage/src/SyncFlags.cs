/*
 * Mutable set of four booleans, all false until set, that records which kinds of pending changes
 * exist and whether the tables were found available. It takes no lock of its own.
 */
namespace FaceStorage {

internal class SyncFlags

        {
        private bool hasPendingAdds;
        private bool hasPendingUpdates;
        private bool hasPendingDeletes;
        private bool areTablesAvailable;

    public bool GetHasPendingAdds()
        {
        return hasPendingAdds;
        }

    public void SetHasPendingAdds(bool value)
        {
        hasPendingAdds = value;
        }

    public bool GetHasPendingUpdates()
        {
        return hasPendingUpdates;
        }

    public void SetHasPendingUpdates(bool value)
        {
        hasPendingUpdates = value;
        }

    public bool GetHasPendingDeletes()
        {
        return hasPendingDeletes;
        }

    public void SetHasPendingDeletes(bool value)
        {
        hasPendingDeletes = value;
        }

    /// <summary>
    /// The replication's last check of the replica's tables.
    /// </summary>
    public void UpdateAreTablesAvailable(bool value)
        {
        areTablesAvailable = value;
        }

    public bool AreTablesAvailable()
        {
        return areTablesAvailable;
        }

    public bool HasPendingDeletesOnly()
        {
        // Pending updates are ignored here: with deletes true, adds false and updates true the
        // result is still true.
        return GetHasPendingDeletes() && !GetHasPendingAdds();
        }
        }

}
