using System;
using System.Collections.ObjectModel;

namespace ArchiveStorage
{
    /// <summary>
    /// Which archive streams each writer (by id) is writing now.
    /// </summary>
    interface IListenerRegistry
    {
        void AddPermission(Guid listenerId, ArchiveCommon.ArchiveKey key);

        void RemovePermission(Guid listenerId, ArchiveCommon.ArchiveKey key);

        ReadOnlyCollection<ArchiveCommon.ArchiveKey> GetPermissions(Guid listenerId);
    }

    interface IFrameReader
    {
    }

    interface IContainerReader
    {
    }

    interface IArchiveReadable
    {
    }
}
