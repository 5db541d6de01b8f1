namespace AppServices
{
	/// <summary>
	/// Module base: a module adds its sub-modules, its services and its request processors to the
	/// host before the host resolves and starts the command handler. Each hook may stay empty.
	/// </summary>
	public abstract class HostModule
	{
		public virtual void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context)
		{
		}

		public virtual void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
		{
		}

		public virtual void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext context)
		{
		}

		public virtual void RegisterClientProcs(ClientProcRegistrar registrar, ModuleRegistrationContext context)
		{
		}

		public virtual void RegisterDbClientProducts(DbClientProductRegistrar registrar, ModuleRegistrationContext context)
		{
		}
	}
}
