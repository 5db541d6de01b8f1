using ServiceHosting;

namespace AppServices
{
	/// <summary>
	/// Registration context handed to every module hook: the arguments the host was started with.
	/// </summary>
	public class ModuleRegistrationContext
	{
		private readonly StartupArguments _arguments;

		public ModuleRegistrationContext(StartupArguments arguments)
		{
			_arguments = arguments ?? new StartupArguments(new string[0], false);
		}

		public StartupArguments GetArguments()
		{
			return _arguments;
		}

		/// <summary>
		/// True when the host runs as a cloud server: started with the -cloud switch.
		/// </summary>
		public bool IsCloudMode()
		{
			return _arguments.HasSwitch("cloud");
		}
	}
}
