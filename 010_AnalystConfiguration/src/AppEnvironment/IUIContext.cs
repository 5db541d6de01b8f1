using System;
using System.Collections.Generic;
using AccessRules;

namespace AppEnvironment
{
    /// <summary>Takes the entry points a module adds: route matchers of the /api requests.</summary>
    public interface IUIContext
    {
        void AddEntryPoint<T>() where T : IRouteMatcher;
    }
}
