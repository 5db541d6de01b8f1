using System;
using System.Collections.Generic;
using AppServices;
using ServiceHosting;
using Xunit;

namespace Tests.HostFramework
{
    public class HostFrameworkTests
    {
        public interface IClock { }
        public interface IStore { }
        public class Clock : IClock, IStore { }
        public class Consumer { public readonly IClock Clock; public Consumer(IClock clock) { Clock = clock; } }
        public class Processor { }

        public class SubModule : HostModule
        {
            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddSingleton<IClock, Clock>();
                services.AddSingleton<IStore, Clock>();
            }
        }

        public class RootModule : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                modules.AddModule<SubModule>();
                modules.AddModule<SubModule>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddInstance<string>("root");
            }

            public override void RegisterRequestProcessors(global::Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext context)
            {
                registrator.RegisterRequestProcessor<Processor>();
            }

            public override void RegisterClientProcs(ClientProcRegistrar registrar, ModuleRegistrationContext context)
            {
                registrar.RegisterAllFromAssembly(typeof(RootModule).Assembly);
                registrar.RegisterAllFromAssembly(typeof(RootModule).Assembly);
            }

            public override void RegisterDbClientProducts(DbClientProductRegistrar registrar, ModuleRegistrationContext context)
            {
                if (context.IsCloudMode())
                    registrar.AddProduct<Processor>();
            }
        }

        class Service : ServiceProcessDescription { public Service() : base("Test") { } }

        class Handler : CommandHandler
        {
            public readonly List<string> Calls = new List<string>();
            public Consumer Consumer;
            public void Handle(ServiceProvider serviceProvider) { Consumer = serviceProvider.GetService<Consumer>(); Calls.Add("handle"); }
            public void Dispatch(CommandRequest request)
            {
                request.AddStopHandler(code => Calls.Add("stop " + code));
                Calls.Add("dispatch");
                request.Terminate(12, "test");
            }
            public void Release() { Calls.Add("release"); }
        }

        [Fact]
        public void ModuleTreeRegistersAndHostRunsHandlerUntilTerminate()
        {
            var handler = new Handler();
            var host = ServiceHostFactory.Start<RootModule>(new ServiceHost(handler, new Service()), new StartupArguments(new[] { "exe", "-cloud" }, true));

            Assert.Equal(new[] { typeof(Processor) }, host.GetRequestProcessors().GetRequestProcessorTypes());
            Assert.Single(host.GetClientProcs().GetAssemblies());
            Assert.Equal(new[] { typeof(Processor) }, host.GetDbClientProducts().GetProducts());
            Assert.Equal(12, host.RunUntilStopped());
            Assert.Equal(new[] { "handle", "dispatch", "stop 12", "release" }, handler.Calls);
            // One instance per implementation, shared by both service types and injected.
            var provider = host.GetServiceProvider();
            Assert.Same(provider.GetService<IClock>(), provider.GetService<IStore>());
            Assert.Same(provider.GetService<IClock>(), handler.Consumer.Clock);
            Assert.Equal("root", provider.GetService<string>());
            Assert.Throws<InvalidOperationException>(() => provider.GetService<IDisposable>());
        }
    }
}
