using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class SyncChecks
    {
        public static ConfigStorageExceptionCode ClassifyException(ConfigStorageException configException) =>
            configException is ConfigStorageAuthException ? ConfigStorageExceptionCode.ProtocolError : ConfigStorageExceptionCode.Other;
        /// <summary>The storage's config revision differs from the one this server holds (or it holds none).</summary>
        public static bool IsRevisionMismatch(dynamic revId, SingleServerConfig? singleConfigCached) => singleConfigCached?.Config == null || (Guid)singleConfigCached.Config.RevId != (Guid)revId;
    }
}
