using Gardalor;
using Timing;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Registers the analysis factory service and the request processor for this module. No
    /// submodules are registered.
    /// </summary>
    internal class InteractiveSearchModuleRegistration : ModuleRegistrationBase
    {
        public override void RegisterSubModules(ISubModuleRegistrar registrar, IRegistrationContext context)
        {

        }

        public override void RegisterServices(IServiceRegistrar registrar, IRegistrationContext context)
        {
            registrar.RegisterService<IAnalyseSystemFabric>(new InteractiveSearchModule());

        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrar, IRegistrationContext context)
        {
            registrar.RegisterRequestProcessor<CrossCameraTrackingStepRequestProcessor>();
        }

    }
}
