using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>The kind of a storage error, as the synchronizer tells them apart.</summary>
    public enum ConfigStorageExceptionCode
    {
        Other,
        /// <summary>The storage refused this server's credentials for it (the synchronizer retries with a configuring user's).</summary>
        ProtocolError
    }
}
