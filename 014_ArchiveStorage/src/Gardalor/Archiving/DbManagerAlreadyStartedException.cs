/*
 * An empty serializable exception type marked for archive serialization.
 */
namespace Gardalor.Archiving
{
    [System.Serializable]
    [ArchiveKeys.ArchiveSerializable]
    internal class DbManagerAlreadyStartedException : System.Exception { }
}
