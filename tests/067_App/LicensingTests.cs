using System;
using System.Collections.Generic;
using System.IO;
using App.Licensing;
using AppServices;
using Gardalor.Config;
using LicenseHost;
using ServerCore;
using ServerCore.Protection;
using ServiceHosting;
using Xunit;

namespace Tests.Licensing
{
    // The key stand-ins and the current host are process-wide: these tests run alone.
    [CollectionDefinition("Licensing", DisableParallelization = true)]
    public class LicensingCollection
    {
    }

    [Collection("Licensing")]
    public class LicensingTests
    {
        class ParametersFromLicence : ILicenseParametersProvider
        {
            public LicParams GetLicenseParameters() => new LicParams { ProductEdition = ProductEditions.HardwareKey };
        }

        public class ServerModule : HostModule
        {
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
            {
                modules.AddModule<LicensingModule>();
            }

            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.x065Mp1dD55<ILicenseParametersProvider, ParametersFromLicence>();
            }
        }

        class Service : ServiceProcessDescription { public Service() : base("LicensingTest") { } }

        class Handler : CommandHandler
        {
            public ILicenseValidator Validator;
            public bool ValidWhileRunning;
            public void Handle(ServiceProvider serviceProvider)
            {
                Validator = serviceProvider.GetService<ILicenseValidator>();
                ValidWhileRunning = Validator.IsValid();
            }
            public void Dispatch(CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        static ServiceHost StartServer(Handler handler, byte[] licenceFile)
        {
            var path = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid() + ".lic");
            File.WriteAllBytes(path, licenceFile);
            LicenceFileSource.FilePath = path;
            return ServiceHostFactory.Start<ServerModule>(new ServiceHost(handler, new Service()), new StartupArguments(new[] { "exe" }, true));
        }

        [Fact]
        public void ALicenceFileWithNoDongleGivesTheUnknownBranchWhichHasNoExpiryNotifier()
        {
            var licence = new byte[64];
            BitConverter.GetBytes(3).CopyTo(licence, 0); // would be a Guardant licence, once decrypted
            var host = StartServer(new Handler(), licence);

            var provider = host.GetServiceProvider().GetService<ProtectionProvider>();
            Assert.Equal("Unknown", provider.BranchName);
            var error = Assert.Throws<ServerCoreException>(() => provider.CreateFirstHandler());
            Assert.Equal("C0BAA315-EF01-4A38-B399-A88A5C2CC665", error.Message);
        }

        [Fact]
        public void TheModuleRegistersTheLicenceServicesAndTheEditionOfAnAbsentKeyIsUnknown()
        {
            var services = StartServer(new Handler(), new byte[0]).GetServiceProvider();

            Assert.IsType<LicenceFileSource>(services.GetService<App.Licensing.ILicenseSource>());
            Assert.IsType<GuardantEnvironment>(services.GetService<ILicenseValidator>());
            Assert.Same(services.GetService<ILicenseState>(), services.GetService<ILicenseParametersReader>());
            // the licence defers to the hardware key, and no key is found
            Assert.Equal(ProductEditions.Unknown, services.GetService<iKdT03LlwlZupJWu9ow>().ProductEdition);
        }

        [Fact]
        public void GuardantEnvironmentStartsWithTheServerAndIsReleasedWhenItStops()
        {
            var handler = new Handler();
            var host = StartServer(handler, new byte[0]);

            Assert.Equal(0, host.RunUntilStopped());
            Assert.True(handler.ValidWhileRunning);
            Assert.False(handler.Validator.IsValid());
        }

        [Fact]
        public void NoDongleIsListedAndEveryHaspKeyOperationIsRefused()
        {
            var environment = new GuardantEnvironment(new PluginContracts.Pn4Q1LVwr5ZwpjdXt6d());
            Assert.Empty(new LicenseKeyCollector(environment).CollectKeys(true));

            var keys = new HaspKeyManager();
            Assert.Throws<ServerCoreException>(() => keys.HaspCurrentVersion(12345));
            Assert.Throws<ServerCoreException>(() => keys.GetHostFingerprint());
            Assert.Throws<ServerCoreException>(() => keys.GetUpdateInfo("12345"));
            Assert.Throws<ServerCoreException>(() => keys.HasExtendedFeatures(12345));
            Assert.Equal(KeyLoginStatus.Error, keys.CheckLoginStatus(12345));
            Assert.False(keys.CanLogin(12345));
            Assert.Throws<ServerCoreException>(() => keys.ApplyUpdates(new List<byte[]> { new byte[] { 0x3c } }, 12345));
        }
    }
}
