using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// The test host's thread pool starts with a thread per core and adds more only slowly while they block: on a
    /// two-core machine the in-process servers, clients and stand-ins (SignalR hubs, HTTP listeners) waited on one
    /// another past their tests' timeouts. Enough threads are there from the start.
    /// </summary>
    static class ThreadPoolSetup
    {
        [ModuleInitializer]
        internal static void Initialize() => ThreadPool.SetMinThreads(64, 64);
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's module-initializer marker, which the net48 framework lacks.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
