using Gardalor.Util.TaskUtility;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ConfigStores
    {
        // The changes this server recorded for the storage config while it was unreachable (port records,
        // server settings). No part records any, so the stores hold none and apply nothing.
        public IPortRecordStore GetPortRecordStore() => new EmptyStore();
        public IServerConfigStore GetServerConfigStore() => new EmptyStore();

        private class EmptyStore : IPortRecordStore, IServerConfigStore
        {
            public bool HasChanges(Gardalor.Config.CommonConfig config) => false;
            public void ApplyTo(Gardalor.Config.CommonConfig config) { }
        }
    }
}
