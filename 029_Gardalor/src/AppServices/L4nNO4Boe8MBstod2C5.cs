namespace AppServices
{
	/// <summary>
	/// Module base: a module adds its sub-modules, its services and its request processors to the
	/// host before the host resolves and starts the command handler. Each hook may stay empty.
	/// </summary>
	public abstract class L4nNO4Boe8MBstod2C5
	{
		public virtual void RegisterSubModules(w2ZBIiBYEDikaJUGLvQ modules, hmxTE7Vzd6mMBPOFLPd context)
		{
		}

		public virtual void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
		{
		}

		public virtual void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, hmxTE7Vzd6mMBPOFLPd context)
		{
		}

		public virtual void RegisterClientProcs(ClientProcRegistrar registrar, hmxTE7Vzd6mMBPOFLPd context)
		{
		}

		public virtual void RegisterDbClientProducts(DbClientProductRegistrar registrar, hmxTE7Vzd6mMBPOFLPd context)
		{
		}
	}
}
