/*
 * Registers the licensing pieces with the host. These are a protection sub-module chosen at
 * registration time by ProtectionBranchDetector, the licence source, validator and edition
 * services, and three request processors. A single LicenseParametersHolder instance is registered
 * as both ILicenseState and ILicenseParametersReader, so both interfaces resolve to the same
 * object and share its state.
 */
using AppServices;
using Gardalor;
using Gardalor.Config;
using LicenseHost;
using ServerCore;
using ServerCore.Protection;

namespace App.Licensing
{
    public class LicensingModule : HostModule
    {
        private ProtectionProvider CreateProtectionProvider()
        {
            var autoProtectionChooser = new ProtectionBranchDetector();
            return autoProtectionChooser.BuildProtectionStatus();
        }

        public override void RegisterSubModules(SubModuleRegistry subRegistrator, ModuleRegistrationContext container)
        {
            // Building the provider runs key detection during sub-module registration. For HASP
            // branches this can wait for up to about thirty seconds.
            subRegistrator.AddModuleInstance<HostModule>(CreateProtectionProvider());
        }

        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext container)
        {
            registrator.x065Mp1dD55<ILicenseSource, LicenceFileSource>();
            registrator.x065Mp1dD55<ILicenseValidator, GuardantEnvironment>();
            registrator.x065Mp1dD55<IEditionProvider, YOQbSiJ0xfTIryTZ2SZv>();
            registrator.x065Mp1dD55<iKdT03LlwlZupJWu9ow, ProductEditionProvider>();
            registrator.x065Mp1dD55<LQeKMdLdKqp4O6gBJtR, p1ayaMJVQpUmQcrt0awE>();

            //Подмена поставщика лицензий
            var paramReader = new LicenseParametersHolder();
            registrator.AddInstance<ILicenseState>(paramReader);
            registrator.AddInstance<ILicenseParametersReader>(paramReader);
        }

        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, ModuleRegistrationContext container)
        {
            registrator.RegisterRequestProcessor<GWtAcOJFyV0DE5JSkS9x>();
            registrator.RegisterRequestProcessor<uBvgQuJ0YLcF6FUvcsct>();
            registrator.RegisterRequestProcessor<STSUXNJ0oEif9yaPCwnF>();
        }
    }
}
