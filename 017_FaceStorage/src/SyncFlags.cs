namespace FaceStorage {

/// <summary>
/// Flags for pending adds, updates and deletes, kept apart by kind.
/// </summary>
internal class SyncFlags

        {
        private bool hasPendingAdds;
        private bool hasPendingUpdates;
        private bool hasPendingDeletes;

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
    /// True when deletes are pending and adds are not; pending updates are not considered.
    /// </summary>
    public bool HasPendingDeletesOnly()
        {
        return GetHasPendingDeletes() && !GetHasPendingAdds();
        }
        }

}
