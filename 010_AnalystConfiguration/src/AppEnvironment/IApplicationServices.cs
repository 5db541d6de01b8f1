using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>Binds a module's services: a service type to its implementation type, or to one instance.</summary>
    public interface IApplicationServices
    {
        void Register<TService, TImplementation>() where TImplementation : TService;
        void Add<TService>(TService instance);
    }
}
