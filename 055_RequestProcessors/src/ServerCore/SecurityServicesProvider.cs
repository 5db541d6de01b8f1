using System.Collections.Generic;
using System.Linq;

namespace ServerCore
{
    public partial class RequestContext
    {
        public SecurityServicesProvider GetSecurityServicesProvider() => new SecurityServicesProvider();
    }

    /// <summary>The machine's network adapters as 022's provider reads them (no loopback), those that are up.</summary>
    public class SecurityServicesProvider
    {
        public List<Gardalor.NetworkAdapterInfo> GetNetworkAdapterInterfaces()
        {
            return new ActiveDirectoryAuth.NetworkAdapterProvider().GetNetworkAdapters().Where(x => !x.IsDisabled).ToList();
        }
    }

    public static class TimeUtils
    {
        public static System.DateTime AddMilliseconds(System.DateTime time, int milliseconds) => time.AddMilliseconds(milliseconds);
    }
}
