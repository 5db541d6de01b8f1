/*
 * Creates one PerformanceProvider, wired to SystemMemoryReader and NetworkBandwidthProvider, when
 * the factory is built. CreateProvider hands out that same instance on every call.
 */
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class PerformanceProviderFactory : PerformanceProviderFactoryBase
    {
        private readonly IPerformanceProvider provider;

        public PerformanceProviderFactory()
        {
            var counter = new SystemMemoryReader();
            var cpuCounter = new NetworkBandwidthProvider();
            provider = new PerformanceProvider(counter, cpuCounter);
        }

        public IPerformanceProvider CreateProvider()
        {
            return provider;
        }
    }
}
