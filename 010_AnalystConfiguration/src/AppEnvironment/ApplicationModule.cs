using System;
using System.Collections.Generic;
using AccessRules;
using AppServices;
using Gardalor;

namespace AppEnvironment
{
    /// <summary>
    /// An application module as the server's host loads it (029 module base): the host's hooks
    /// hand over to the module's own hooks with the registries in the forms the module calls.
    /// The module's event handlers (its /api route entry points) are taken with its services.
    /// The command names it registers are looked up by the HTTP "command" endpoint through
    /// IRequestProcessorLocator, bound here for the host.
    /// </summary>
    [Serializable]

    public class ApplicationModule : HostModule
    {
        public virtual void RegisterSubModules(AppModuleManager moduleManager, IUIEnvironment environment)
        {
        }

        public virtual void RegisterServices(IApplicationServices applicationServices, IUIEnvironment environment)
        {
        }

        public virtual void RegisterRequestProcessors(IRequestProcessorRegistrator processorRegistrator, IUIEnvironment environment)
        {
        }

        public virtual void RegisterEventHandlers(IUIContext uiContext, IUIEnvironment environment)
        {
        }

        public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
        {
            RegisterSubModules(new AppModuleManager(modules), new UIEnvironment(context));
        }

        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            var environment = new UIEnvironment(context);
            services.AddSingleton<IRequestProcessorLocator, CommandProcessorLocator>();
            services.AddSingleton<ConfigRequestContext, EntryPointRequestContext>();
            RegisterServices(new ApplicationServices(services), environment);
            RegisterEventHandlers(new UIContext(), environment);
        }

        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, ModuleRegistrationContext context)
        {
            RegisterRequestProcessors(registrator, new UIEnvironment(context));
        }
    }

    /// <summary>The host's start context as the module hooks take it.</summary>
    public class UIEnvironment : IUIEnvironment
    {
        public UIEnvironment(ModuleRegistrationContext context)
        {
            Context = context;
        }

        public ModuleRegistrationContext Context { get; }
    }

    /// <summary>The host's service registry in the form the module hooks call.</summary>
    public class ApplicationServices : IApplicationServices
    {
        private readonly ModuleServiceRegistry _services;

        public ApplicationServices(ModuleServiceRegistry services)
        {
            _services = services;
        }

        public void Register<TService, TImplementation>() where TImplementation : TService => _services.AddSingleton<TService, TImplementation>();

        public void Add<TService>(TService instance) => _services.AddInstance(instance);
    }

    /// <summary>Takes the /api route matchers a module names; EntryPointRequestContext builds them.</summary>
    public class UIContext : IUIContext
    {
        internal static readonly List<Type> EntryPoints = new List<Type>();

        public void AddEntryPoint<T>() where T : IRouteMatcher
        {
            lock (EntryPoints)
                if (!EntryPoints.Contains(typeof(T)))
                    EntryPoints.Add(typeof(T));
        }
    }

    /// <summary>The /api route matchers of the loaded modules, built by the host's provider on first use.</summary>
    public class EntryPointRequestContext : ConfigRequestContext
    {
        public EntryPointRequestContext(ServiceProvider provider)
        {
            lock (UIContext.EntryPoints)
                foreach (var type in UIContext.EntryPoints)
                    AddEntryPoint((IRouteMatcher)provider.GetService(type));
        }
    }
}
