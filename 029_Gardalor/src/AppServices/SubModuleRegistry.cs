using System;
using System.Collections.Generic;

namespace AppServices
{
	/// <summary>
	/// Sub-module registry: collects the modules a module pulls in. A module type is taken once,
	/// however many modules name it, so shared sub-modules register their services only once.
	/// </summary>
	public class SubModuleRegistry
	{
		private readonly List<HostModule> _modules = new List<HostModule>();
		private readonly HashSet<Type> _types = new HashSet<Type>();

		/// <summary>
		/// Adds a sub-module created with its default constructor.
		/// </summary>
		public void AddModule<T>() where T : HostModule, new()
		{
			if (_types.Add(typeof(T)))
				_modules.Add(new T());
		}

		/// <summary>
		/// Adds a sub-module instance built by the caller.
		/// </summary>
		public void AddModuleInstance<T>(T module) where T : HostModule
		{
			if (module == null)
				throw new ArgumentNullException(nameof(module));
			if (_types.Add(module.GetType()))
				_modules.Add(module);
		}

		internal bool Contains(Type moduleType)
		{
			return _types.Contains(moduleType);
		}

		internal void MarkRegistered(Type moduleType)
		{
			_types.Add(moduleType);
		}

		/// <summary>
		/// Takes the modules added since the last call.
		/// </summary>
		internal List<HostModule> TakeAdded()
		{
			var added = new List<HostModule>(_modules);
			_modules.Clear();
			return added;
		}
	}
}
