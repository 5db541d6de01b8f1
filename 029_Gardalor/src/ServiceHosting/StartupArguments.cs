using System;
using System.Linq;

namespace ServiceHosting
{
	/// <summary>
	/// The command line the host was started with; the executable path, when the array holds it,
	/// is dropped.
	/// </summary>
	public class StartupArguments
	{
		private readonly string[] _arguments;

		public StartupArguments(string[] arguments, bool containsExecutablePath)
		{
			var all = arguments ?? new string[0];
			_arguments = containsExecutablePath ? all.Skip(1).ToArray() : all.ToArray();
		}

		public string[] GetArguments()
		{
			return (string[])_arguments.Clone();
		}

		/// <summary>
		/// True when the switch is given as -name or /name (case ignored).
		/// </summary>
		public bool HasSwitch(string name)
		{
			return _arguments.Any(a => a.Length > 1 && (a[0] == '-' || a[0] == '/')
				&& string.Equals(a.Substring(1), name, StringComparison.OrdinalIgnoreCase));
		}
	}
}
