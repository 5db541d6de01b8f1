using Gardalor.Config;
using Gardalor.Util;
using AppServices;
using Contracts;
using ServiceHosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DecodingServerHost
{
    class DecodingServerWorker : CommandHandler
    {
        private readonly CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
        private IServer decodingServer;
        private IChannelService decodingServerFactory;

        public void Handle(ServiceProvider resolver)
        {
            decodingServerFactory = resolver.GetService<IChannelService>();
        }

        public void Dispatch(CommandRequest context)
        {
            decodingServer = decodingServerFactory.CreateDefaultServer();

            // The watch runs beside the host, which waits for the stop reason it gives or for
            // Release, which cancels the loop.
            Task.Run(() => MonitorApps(context));
        }

        public void Release()
        {
            cancellationTokenSource.Cancel();

            ((IDisposable)decodingServer)?.Dispose();
        }

        private void MonitorApps(CommandRequest context)
        {
            while (!cancellationTokenSource.Token.IsCancellationRequested)
            {
                // This is checked before the client check, so a built-in server stops this one
                // even while clients run. The "Global\\" prefix spans sessions; the client name
                // does not.
                if (AppMutexChecker.IsAppRunning("Global\\DecodingServerEmbeddedMutex"))
                {
                    context.Terminate(0, "Reason to stop decoding server - we find build-in decoding server.");
                    return;
                }

                // if no client app is running - also stop this decoder
                if (!AppMutexChecker.IsAppRunning("DecodingClientAppMutex"))
                {
                    context.Terminate(0, "Reason to stop decoding server - there no active clients apps.");
                    return;
                }

                // Cancellation is only seen between polls, so stopping can take up to five
                // seconds.
                Thread.Sleep(5000);
            }
        }
    }

    class DecodingServerModule : HostModule
    {
        public override void RegisterSubModules(SubModuleRegistry registry, ModuleRegistrationContext context)
        {
            registry.AddModule<FrameDecoding.DecodingModule2>();
            // The worker resolves the decoding server factory (DecodingModule2), which needs the
            // decoder factory (DecodingModule2's sub-module) and a channel config (this one).
            registry.AddModule<DecodingServerConfigModule>();
            registry.AddModule<DecodingSubscribers.DecodingModule>();
            registry.AddModule<CommonConfigModule<CommonConfigHolder>>();

            // Held out: a placeholder name, in no part, and nothing the worker resolves needs it (README): registry.AddModule<IModuleFour>();
        }

        public override void RegisterServices(ModuleServiceRegistry registry, ModuleRegistrationContext context)
        {
            // Held out: in no part, and nothing resolves them (README): registry.AddInstance<IServiceContract>(new DefaultServiceContract());

            // registry.AddSingleton<IConfigurationService, ConfigurationService>();
        }
    }

    class Program
    {
        // The single-instance lock other processes see where named mutexes stay in one process (Mono).
        private static NamedFileLock serverLock;

        static void Main()
        {
            if (!TryCreateServerMutex(out var serverMutex))
            {
                return;
            }

            var app = ServiceHostFactory.Start<DecodingServerModule>(new ServiceHost(new DecodingServerWorker(), new DecodingServerService()), new StartupArguments(Environment.GetCommandLineArgs(), true));
            // The mutex must stay referenced until shutdown. Disposing it here releases the
            // single-instance lock.
            app.AddWorkingChangedHandler((sender, e) => serverMutex.Dispose());

            app.Run();
        }

        static bool TryCreateServerMutex(out Mutex mutex)
        {
            mutex = null;

            try
            {
                // Only the instance that creates the mutex owns it. If another instance already
                // holds the name, createdNew is false and this process exits.
                mutex = new Mutex(initiallyOwned: true, name: "DecodingServerAppMutex", out var createdNew);
                if (createdNew && NamedFileLock.IsNeeded)
                {
                    serverLock = NamedFileLock.Hold("DecodingServerAppMutex", true);
                    createdNew = serverLock != null;
                }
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
