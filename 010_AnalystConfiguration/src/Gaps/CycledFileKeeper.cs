using Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using ConfigStorage.StorageProviding;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class CycledFileKeeper<T>
    {
        public CycledFileKeeper()
        {
        }

        public CycledFileKeeper(object getServerConfigsPath, object serverLogger, bool arg2, bool arg3)
        {
            GetServerConfigsPath = getServerConfigsPath;
            ServerLogger = serverLogger;
            Arg2 = arg2;
            Arg3 = arg3;
        }

        public object GetServerConfigsPath { get; set; }
        public object ServerLogger { get; set; }
        public bool Arg2 { get; set; }
        public bool Arg3 { get; set; }

        // <gen>
        public bool TryGetData(out VideowallConfig storage) { storage = default(VideowallConfig); throw new NotImplementedException(); }
        public void TrySaveData(VideowallConfig storageInfo) { throw new NotImplementedException(); }
        public void Clear() { throw new NotImplementedException(); }
        public bool TryGetDataFromFile(out CommonConfig config) { config = default(CommonConfig); throw new NotImplementedException(); }
        public void UpdateCacheFromFile() { throw new NotImplementedException(); }
        // </gen>
    }
}
