using System;
using System.Collections.Generic;
using AppServices;

namespace AppEnvironment
{
    /// <summary>The host's sub-module registry in the form the module hooks call.</summary>
    [Serializable]

    public class AppModuleManager
    {
        private readonly w2ZBIiBYEDikaJUGLvQ _modules;

        public AppModuleManager(w2ZBIiBYEDikaJUGLvQ modules)
        {
            _modules = modules;
        }

        public void AddModule<T>() where T : L4nNO4Boe8MBstod2C5, new() => _modules.AddModule<T>();
    }
}
