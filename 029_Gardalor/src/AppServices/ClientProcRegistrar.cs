using System;
using System.Collections.Generic;
using System.Reflection;

namespace AppServices
{
	/// <summary>
	/// The assemblies whose client procedures the modules registered, in order, each once.
	/// </summary>
	public class ClientProcRegistrar
	{
		private readonly List<Assembly> _assemblies = new List<Assembly>();

		public void RegisterAllFromAssembly(Assembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException(nameof(assembly));
			if (!_assemblies.Contains(assembly))
				_assemblies.Add(assembly);
		}

		public IReadOnlyList<Assembly> GetAssemblies()
		{
			return _assemblies.AsReadOnly();
		}
	}
}
