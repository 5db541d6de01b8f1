using System;
using System.Collections.Generic;
using AppServices;

namespace AppEnvironment
{
    /// <summary>The host's sub-module registry in the form the module hooks call.</summary>
    [Serializable]

    public class AppModuleManager
    {
        private readonly SubModuleRegistry _modules;

        public AppModuleManager(SubModuleRegistry modules)
        {
            _modules = modules;
        }

        public void AddModule<T>() where T : HostModule, new() => _modules.AddModule<T>();
    }
}
