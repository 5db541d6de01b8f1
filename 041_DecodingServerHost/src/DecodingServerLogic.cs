using Gardalor.Config;
using Gardalor.Util;
using HostFramework;
using System;
using System.Threading;

namespace DecodingServerHost
{
    class DecodingServerWorker : IHostedModule
    {
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private IDecodingServer decodingServer;
        private IDecodingServerFactory decodingServerFactory;

        public void ResolveDependencies(IDependencyResolver resolver)
        {
            decodingServerFactory = resolver.W0L5M2GNERc<IDecodingServerFactory>();
        }

        public void Start(IHostContext context)
        {
            decodingServer = decodingServerFactory.Evh5sGDvBcg();

            // This blocks until a stop reason is logged or Release cancels the loop.
            MonitorApps(context);
        }

        public void Release()
        {
            cancellationTokenSource.Cancel();

            ((IDisposable)decodingServer)?.Dispose();
        }

        private void MonitorApps(IHostContext context)
        {
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                // This is checked before the client check, so a built-in server stops this one
                // even while clients run. The "Global\\" prefix spans sessions; the client name
                // does not.
                if (AppMutexChecker.IsAppRunning("Global\\DecodingServerEmbeddedMutex"))
                {
                    context.avL5MZlojCx(0, "Reason to stop decoding server - we find build-in decoding server.");
                    return;
                }

                // if no client app is running - also stop this decoder
                if (!AppMutexChecker.IsAppRunning("DecodingClientAppMutex"))
                {
                    context.avL5MZlojCx(0, "Reason to stop decoding server - there no active clients apps.");
                    return;
                }

                // Cancellation is only seen between polls, so stopping can take up to five
                // seconds.
                Thread.Sleep(5000);
            }
        }
    }

    class DecodingServerModule : ModuleBase
    {
        public override void RegisterSubModules(ISubModuleRegistry registry, IRegistrationContext context)
        {
            registry.XgS5MVwNXHo<IModuleOne>();
            registry.XgS5MVwNXHo<IModuleTwo>();
            registry.XgS5MVwNXHo<IModuleThree>();
            registry.XgS5MVwNXHo<CommonConfigModule<CommonConfigHolder>>();

            registry.XgS5MVwNXHo<IModuleFour>();
        }

        public override void RegisterServices(IServiceRegistry registry, IRegistrationContext context)
        {
            registry.ory5MHSQobW<IServiceContract>(new DefaultServiceContract());

            registry.x065Mp1dD55<IConfigurationService, ConfigurationService>();
        }
    }

    class Program
    {
        static void Main()
        {
            if (!TryCreateServerMutex(out var serverMutex))
            {
                return;
            }

            var app = IServiceHost.KSC0ftVYxb<DecodingServerModule>(new DecodingServerWorker());
            // The mutex must stay referenced until shutdown. Disposing it here releases the
            // single-instance lock.
            app.SHA5Mf0pYo7(() => serverMutex.Dispose());

            app.rcw0ApcR8c();
        }

        static bool TryCreateServerMutex(out Mutex mutex)
        {
            mutex = null;

            try
            {
                // Only the instance that creates the mutex owns it. If another instance already
                // holds the name, createdNew is false and this process exits.
                mutex = new Mutex(initiallyOwned: true, name: "DecodingServerAppMutex", out var createdNew);
                if (createdNew)
                {
                    // Mutex created, app open once
                    return true;
                }
            }
            catch (System.Threading.WaitHandleCannotBeOpenedException)
            {
                // this is OK
            }

            return false;
        }
    }
}
