using AppServices;

namespace Gardalor.Config
{
	/// <summary>
	/// Registers the program's holder of the common config as its reader.
	/// </summary>
	public class CommonConfigModule<T> : HostModule where T : ICommonConfigReader
	{
		public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
		{
			services.AddSingleton<ICommonConfigReader, T>();
		}
	}
}
