using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using PluginContracts;

// The host's REST plug-in API as 064 calls it (server context, configuration, analyst
// service, request handlers), on the 029 plug-in host. The server fills the context's
// channels and the analysts' data; plug-ins read them through it.
namespace PluginHost
{
    /// <summary>
    /// The server context a plug-in takes from its host: one per host.
    /// </summary>
    public static class ServerContextExtensions
    {
        private static readonly ConditionalWeakTable<IPluginRegistrar, ServerContext> All = new ConditionalWeakTable<IPluginRegistrar, ServerContext>();

        public static ServerContext GetServerContext(this IPluginRegistrar host) => All.GetValue(host, h => new ServerContext());
    }

    public class ServerContext
    {
        private readonly Configuration _configuration = new Configuration();
        private readonly AnalystService _analysts = new AnalystService();

        public Configuration GetConfiguration() => _configuration;

        public AnalystService GetAnalystService() => _analysts;
    }

    /// <summary>
    /// The server's channel configuration.
    /// </summary>
    public class Configuration
    {
        private readonly List<ChannelInfo> _channels = new List<ChannelInfo>();

        public void AddChannel(ChannelInfo channel)
        {
            lock (_channels)
                _channels.Add(channel);
        }

        public IEnumerable<ChannelInfo> GetChannels()
        {
            lock (_channels)
                return _channels.ToList();
        }

        public ChannelInfo FindChannel(Guid id) => GetChannels().FirstOrDefault(c => c.Id == id);
    }

    public class ChannelBase
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class ChannelInfo : ChannelBase
    {
        public List<Guid> AttachedAnalysts { get; } = new List<Guid>();

        public bool IsDisabled { get; set; }
    }

    /// <summary>
    /// The analysts running on the server's channels: each gives its data on request.
    /// </summary>
    public class AnalystService
    {
        private readonly Dictionary<Tuple<Guid, Guid>, Func<object, object>> _analysts = new Dictionary<Tuple<Guid, Guid>, Func<object, object>>();

        public void SetAnalyst(Guid channelId, Guid analystId, Func<object, object> getData)
        {
            lock (_analysts)
                _analysts[Tuple.Create(channelId, analystId)] = getData;
        }

        /// <summary>
        /// The analyst's answer, or null when the analyst does not run on the channel.
        /// </summary>
        public object GetAnalystData(Guid channelId, Guid analystId, object arguments)
        {
            Func<object, object> getData;
            lock (_analysts)
                _analysts.TryGetValue(Tuple.Create(channelId, analystId), out getData);
            return getData?.Invoke(arguments);
        }
    }

    public interface IRequestHandler
    {
        bool TryMatch(string path, out RestResponse response);
    }

    public abstract class RequestHandlerBase
    {
    }

    public abstract class RestResponse
    {
        public abstract object Execute();
    }

    /// <summary>
    /// Marks a type the REST layer serialises as JSON.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class JsonContractAttribute : Attribute
    {
    }

    /// <summary>
    /// A channel's current picture as the detector takes it, with its time (the frame's).
    /// </summary>
    public class ChannelType
    {
        public ChannelType(Gardalor.Common.FrameData frame)
        {
            Frame = frame;
        }

        public Gardalor.Common.FrameData Frame { get; }

        public DateTime CurrentQueueCount => Frame.GetTimestamp();
    }
}

namespace QueueCounter.Server
{
}
