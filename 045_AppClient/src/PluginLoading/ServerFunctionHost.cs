using System;
using System.Collections.Generic;
using System.Linq;
using MacroscopSdk;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// Runs the registered server functions: one function object per function and object
    /// (channel), configured with the object's settings, answering the commands sent to it.
    /// </summary>
    public class ServerFunctionHost : IDisposable
    {
        private readonly PluginRegistry _registry;
        private readonly Dictionary<Tuple<Guid, Guid>, ObjectSegmentatorService> _functions = new Dictionary<Tuple<Guid, Guid>, ObjectSegmentatorService>();

        public ServerFunctionHost(PluginRegistry registry)
        {
            _registry = registry;
        }

        /// <summary>
        /// Creates (or re-creates) the function for the object with the object's settings and the server's context.
        /// </summary>
        public void Configure(Guid functionId, Guid objectId, object settings)
        {
            var type = _registry.FindType(_registry.FunctionTypes, functionId);
            if (type == null)
                throw new InvalidOperationException($"No registered server function {functionId}");

            var key = Tuple.Create(functionId, objectId);
            if (_functions.TryGetValue(key, out var old))
                old.Dispose();

            var function = (ObjectSegmentatorService)Activator.CreateInstance(type, true);
            function.Configure(objectId, new FunctionConfiguration(functionId), new BackgroundTaskContext(new ObjectSettings(settings)) { Server = ServerPluginContext.Find(_registry) });
            function.Start(new FunctionStartArgs(objectId), null, new FrameDetectorSet(Enumerable.Empty<Guid>()));
            _functions[key] = function;
        }

        /// <summary>
        /// The function's answer to a command, or null when the function does not handle it.
        /// </summary>
        public object SendCommand(Guid functionId, Guid objectId, object command)
        {
            if (!_functions.TryGetValue(Tuple.Create(functionId, objectId), out var function))
                throw new InvalidOperationException($"Server function {functionId} is not configured for {objectId}");
            return function.HandleCommand(command);
        }

        public void Dispose()
        {
            foreach (var function in _functions.Values)
                function.Dispose();
            _functions.Clear();
        }
    }
}
