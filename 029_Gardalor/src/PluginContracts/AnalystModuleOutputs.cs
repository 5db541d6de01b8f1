using System;
using System.Collections.Generic;

namespace PluginContracts
{
    /// <summary>
    /// The results of a channel's module analysts (analysts other analysts of the channel depend on,
    /// e.g. the detection and tracking module 8D265EBF, whose detections and trajectories the
    /// tracking, safety-gear and search analysts use). The host publishes the module's result for
    /// each picture; an analyst of that module takes the newest result it has not taken yet. The
    /// module works on its result's objects (trajectories grow) while making the next one: the host
    /// makes and publishes a result, and an analyst uses one, holding the pair's Gate.
    /// </summary>
    public static class AnalystModuleOutputs
    {
        private sealed class Output
        {
            public long Number;
            public object Result;
        }

        private static readonly Dictionary<Tuple<Guid, Guid>, Output> Latest = new Dictionary<Tuple<Guid, Guid>, Output>();
        private static long _published;

        private static readonly Dictionary<Tuple<Guid, Guid>, object> Gates = new Dictionary<Tuple<Guid, Guid>, object>();

        /// <summary>
        /// The lock of the module's results on the channel.
        /// </summary>
        public static object Gate(Guid channelId, Guid moduleId)
        {
            var key = Tuple.Create(channelId, moduleId);
            lock (Gates)
            {
                if (!Gates.TryGetValue(key, out var gate))
                    Gates[key] = gate = new object();
                return gate;
            }
        }

        public static void Publish(Guid channelId, Guid moduleId, object result)
        {
            var key = Tuple.Create(channelId, moduleId);
            lock (Latest)
            {
                if (!Latest.TryGetValue(key, out var output))
                    Latest[key] = output = new Output();
                output.Number = ++_published;
                output.Result = result;
            }
        }

        /// <summary>
        /// The module's newest result on the channel when it is newer than the one numbered
        /// lastTaken (0: none taken yet); lastTaken becomes its number.
        /// </summary>
        public static bool TryTakeNewer(Guid channelId, Guid moduleId, ref long lastTaken, out object result)
        {
            result = null;
            lock (Latest)
            {
                if (!Latest.TryGetValue(Tuple.Create(channelId, moduleId), out var output) || output.Number == lastTaken)
                    return false;
                lastTaken = output.Number;
                result = output.Result;
                return true;
            }
        }

        /// <summary>
        /// Gives use the module's newest result on the channel not taken yet (as TryTakeNewer takes it) as a T
        /// (null when it is none), holding the pair's Gate; false when there is no such result.
        /// </summary>
        public static bool UseNewer<T>(Guid channelId, Guid moduleId, ref long lastTaken, Action<T> use) where T : class
        {
            lock (Gate(channelId, moduleId))
            {
                if (!TryTakeNewer(channelId, moduleId, ref lastTaken, out var result))
                    return false;
                use(result as T);
                return true;
            }
        }

        /// <summary>
        /// The module stopped on the channel: its last result is gone.
        /// </summary>
        public static void Remove(Guid channelId, Guid moduleId)
        {
            lock (Latest)
                Latest.Remove(Tuple.Create(channelId, moduleId));
        }
    }
}
