/*
 * Plugin entry point for the tracking module. The host calls Initialize with a registrar, which
 * first goes to ModuleHost.ConfigureModule to capture the host, a logger named "Tracking" and the
 * service registry in static fields. The registrar is then used to register the event types the
 * tracking algorithm emits. ModuleHost exposes the captured objects through getters and also wires
 * LogFacade.backend, so the getters and LogFacade give usable values only after Initialize has
 * run. IPluginContext and IPluginHost are both aliases of IPluginRegistrar.
 */
using System;
using System.Linq.Expressions;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Analysis.VideoAnalysts;
using Alrelin.IntDet;
using PluginContracts;
using Tracking.Common;
using Tracking.Common.Events;
using Tracking.Common.Events.StatusEvents;
using IPluginModule = PluginContracts.IPluginDescriptor;
using IPluginContext = PluginContracts.IPluginRegistrar;
using IPluginHost = PluginContracts.IPluginRegistrar;
using IServiceRegistry = PluginContracts.PluginServiceRegistry;

namespace Tracking.Runtime
{
    [Guid("FF28C80B-CCAF-4F57-82A6-3C8079771005")]
    class TrackingModule : IPluginModule
    {
        /// <summary>
        /// Matches the Guid attribute on the class.
        /// </summary>
        public Guid Id => new Guid("FF28C80B-CCAF-4F57-82A6-3C8079771005");

        public string Name => "Tracking.Common";

        public string Manufacturer => "Contoso, Ltd.";

        public void Initialize(IPluginContext context)
        {
            // Runs first so the static host, services and logger are set before anything else in
            // Initialize.
            ModuleHost.ConfigureModule(context);

            // регистрация событий, используемых алгоритмом
            context.RegisterEventType(typeof(TrackElementEvent));
            context.RegisterEventType(typeof(TrackElementExEvent));
            context.RegisterEventType(typeof(TrackResolveEvent));
            context.RegisterEventType(typeof(TrackAlertEvent));
            context.RegisterEventType(typeof(TrackAlertSaveableEvent));
            context.RegisterEventType(typeof(TrackAlertZoneElementEvent));
        }
    }

    public static class ModuleHost
    {
        [SpecialName]
        public static IPluginHost GetHost()
        {
            return _host;
        }

        /// <summary>
        /// The setters are private, so only ConfigureModule writes these fields, and calling it
        /// again replaces all three.
        /// </summary>
        [SpecialName]
        private static void SetHost(IPluginHost host)
        {
            _host = host;
        }

        /// <summary>
        /// Returns null until ConfigureModule has run.
        /// </summary>
        [SpecialName]
        public static ILogBackend GetLogger()
        {
            return _logger;
        }

        [SpecialName]
        private static void SetLogger(ILogBackend logger)
        {
            _logger = logger;
        }

        [SpecialName]
        public static IServiceRegistry GetServices()
        {
            return _services;
        }

        [SpecialName]
        private static void SetServices(IServiceRegistry services)
        {
            _services = services;
        }

        private static IPluginHost _host;

        private static ILogBackend _logger;

        private static IServiceRegistry _services;

        /// <summary>
        /// LogFacade.backend copies _logger, so that assignment must come after SetLogger.
        /// </summary>
        public static void ConfigureModule(IPluginContext context)
        {
            SetHost(context.GetHost());
            SetLogger(context.GetLogManager().GetLogger("Tracking"));
            SetServices(context.GetServices());
            LogFacade.backend = _logger;
        }
    }
}
