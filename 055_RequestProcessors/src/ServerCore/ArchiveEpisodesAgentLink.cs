using System.Threading.Tasks;
using Gardalor.NewArchive;
using Gardalor.Archiving;
using Newtonsoft.Json;
using RequestProcessors;

namespace ServerCore
{
    /// <summary>The archive and server id the episode link reads through the factory.</summary>
    public partial class ApiClientFactory
    {
        public System.Guid GetServerId() => ServerCoreAccessor.GetServerId();

        /// <summary>The running server's archive, which the episode upload's frame reader reads.</summary>
        public ArchiveManager CreateApiClient() => ServerCoreAccessor.GetArchiveService();
    }
}

namespace RequestProcessors
{
    public static class ArchiveEpisodesAgentLink
    {
        /// <summary>The agent's link is the connection's start (its reconnect loop keeps trying after a failed one).</summary>
        public static Task ConnectAgentAsServerAsync(this WebSocketConnection connection) => connection.StartAsync();
    }
}

namespace Gardalor.Util
{
    public static class JsonStringExtensions
    {
        public static T StringAsJsonObject<T>(this string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
