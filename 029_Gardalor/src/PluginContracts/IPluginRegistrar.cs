using System;
using Gardalor.Common;
using Localization;

namespace PluginContracts
{
    /// <summary>
    /// The server's side of a plug-in's Initialize call: what a plug-in registers here is kept by
    /// the server and used by its event flow, its request layer and its clients.
    /// </summary>
    public interface IPluginRegistrar
    {
        /// <summary>
        /// Registers an event type (a RawEvent subclass) the plug-in raises.
        /// </summary>
        void RegisterEventType(Type eventType);

        /// <summary>
        /// Registers an analyst type; the server creates one per channel whose settings name it
        /// and feeds it that channel's frames.
        /// </summary>
        void RegisterAnalystType(Type analystType);

        /// <summary>
        /// Registers the converter that turns events of a type into the DTOs clients and the
        /// HTTP API receive.
        /// </summary>
        void RegisterEventConverter(Type eventType, IEventConverter converter);

        /// <summary>
        /// Registers a video filter type (a detector the server runs on a channel's frames).
        /// </summary>
        void RegisterVideoFilterType(Type videoFilterType);

        /// <summary>
        /// Registers an event processor type.
        /// </summary>
        void RegisterEventProcessorType(Type eventProcessorType);

        /// <summary>
        /// Registers a server function type; the server creates one per object and passes it commands.
        /// </summary>
        void RegisterFunction(Type functionType);

        /// <summary>
        /// Registers a REST request handler instance.
        /// </summary>
        void RegisterRequestHandler(object handler);

        ILocalizationService GetLocalizationService();
    }
}
