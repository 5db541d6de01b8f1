/*
 * Registers interactive search with the host. InteractiveSearchModule is published as the analysis
 * fabric and SearchRequestValidation as the system fabric, and the tracking-step and
 * interactive-search request processors are registered by type.
 */
using Gardalor;
using AppServices;
using Timing;

namespace CrossCameraGrouping
{
    public class InteractiveSearchModuleRegistration : HostModule
    {
        /// <summary>
        /// No sub-modules are registered, so the method body stays empty.
        /// </summary>
        public override void RegisterSubModules(SubModuleRegistry registrar, ModuleRegistrationContext context)
        {

        }

        public override void RegisterServices(ModuleServiceRegistry registrar, ModuleRegistrationContext context)
        {
            registrar.RegisterService<IAnalyseSystemFabric>(new InteractiveSearchModule());
            registrar.RegisterService<ISystemFabric>(new SearchRequestValidation());

        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrar, ModuleRegistrationContext context)
        {
            registrar.RegisterRequestProcessor<CrossCameraTrackingStepRequestProcessor>();
            registrar.RegisterRequestProcessor<InteractiveSearchRequestProcessor>();
        }

    }
}
