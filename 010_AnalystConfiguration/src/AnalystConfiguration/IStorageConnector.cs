/*
 * Link to configuration storage. It reports whether storage is enabled and its info, holds a
 * change callback set through SetStorageChanged, connects new storage under a login, and opens
 * IServerConfigClient sessions with or without auth info and URLs.
 */
using System;

using Gardalor;
using Gardalor.ClientServer;
using ConfigStorage.StorageProviding;

using AccessRules;

namespace AnalystConfiguration
{
    internal interface IStorageConnector : IAccessRule
    {
        bool IsStorageEnabled();

        StorageInfo GetStorageInfo();

        Action ChangeCallback();

        void SetStorageChanged(Action value);

        void ConnectStorage(AuthInfo currentLoginInfo, StorageInfo newStorageInfo);

        IServerConfigClient CreateStorageSession();

        IServerConfigClient CreateStorageSession(AuthInfo authInfo);

        IServerConfigClient CreateStorageSession(AuthInfo authInfo, ServerUrls urls);
    }
}
