using System.Collections.Generic;
using Logging;

namespace ServerCore
{
    /// <summary>The REST routers in the order they are tried (the first match wins).</summary>
    public class RestRouterRegistry
    {
        private readonly List<IRestMessageUriRouter> routers = new List<IRestMessageUriRouter>();

        public RestRouterRegistry(IEnumerable<IRestMessageUriRouter> routers)
        {
            this.routers.AddRange(routers);
        }

        public IReadOnlyList<IRestMessageUriRouter> GetRouters() => routers;
    }
}
