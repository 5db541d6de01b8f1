/*
 * Module whose registration hooks are both empty, so it adds no sub-modules and no services to the
 * registries it is given.
 */
namespace FrameDecoding
{
    internal class DecodingModule : Contracts.ModuleBase
    {
        public override void RegisterSubModules(Contracts.SubModuleRegistry registry, Contracts.ModuleContext context)
        {
        }

        public override void RegisterServices(Contracts.ServiceRegistry services, Contracts.ModuleContext context)
        {
        }
    }
}
