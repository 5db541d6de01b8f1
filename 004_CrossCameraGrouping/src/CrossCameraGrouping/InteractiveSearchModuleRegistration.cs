using Gardalor;
using AppServices;
using Timing;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Registers the analysis factory service and the request processor for this module. No
    /// submodules are registered.
    /// </summary>
    public class InteractiveSearchModuleRegistration : L4nNO4Boe8MBstod2C5
    {
        public override void RegisterSubModules(w2ZBIiBYEDikaJUGLvQ registrar, hmxTE7Vzd6mMBPOFLPd context)
        {

        }

        public override void RegisterServices(cOnbdTBlwhmpOD3QC0k registrar, hmxTE7Vzd6mMBPOFLPd context)
        {
            registrar.RegisterService<IAnalyseSystemFabric>(new InteractiveSearchModule());
            registrar.RegisterService<ISystemFabric>(new SearchRequestValidation());

        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrar, hmxTE7Vzd6mMBPOFLPd context)
        {
            registrar.RegisterRequestProcessor<CrossCameraTrackingStepRequestProcessor>();
            registrar.RegisterRequestProcessor<InteractiveSearchRequestProcessor>();
        }

    }
}
