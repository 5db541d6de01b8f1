using Gardalor.Common;

namespace MelteRo.Providing
{
    /// <summary>
    /// A real-time frame analyst that reads the server's archive (its special events, frames); the
    /// server gives it before the analyst's session starts.
    /// </summary>
    public interface IArchiveConsumer
    {
        void UseArchive(IArchiveService archive);
    }
}
