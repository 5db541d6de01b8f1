using System;
using System.Collections.Generic;

namespace ServerCore
{
    public partial class AnalyticsQueryCatalog
    {
        /// <summary>
        /// The DTO converter of each event type, as plug-ins register them (029 Gardalor.Common.IEventConverter).
        /// Nothing fills it in this build: the server's plug-in registry (029 PluginRegistry, 045) keeps its
        /// plug-ins' converters to itself, and the gateway (036) loads no plug-ins, so no event type is converted.
        /// </summary>
        public Dictionary<Type, Gardalor.Common.IEventConverter> EventConverters { get; } = new Dictionary<Type, Gardalor.Common.IEventConverter>();
    }
}
