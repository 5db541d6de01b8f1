using System;

namespace AppServices
{
	/// <summary>
	/// Service registry of a module: binds a service type to an implementation type or to a ready
	/// instance. A later binding of the same service type replaces the earlier one.
	/// </summary>
	public class ModuleServiceRegistry
	{
		private readonly ServiceProvider _provider;

		internal ModuleServiceRegistry(ServiceProvider provider)
		{
			_provider = provider;
		}

		/// <summary>
		/// Binds TService to one instance.
		/// </summary>
		public void AddInstance<TService>(TService instance)
		{
			if (instance == null)
				throw new ArgumentNullException(nameof(instance));
			_provider.AddInstance(typeof(TService), instance);
		}

		public void x065Mp1dD55<TService, TImplementation>() where TImplementation : TService
		{
			AddSingleton<TService, TImplementation>();
		}

		/// <summary>
		/// Binds TService to TImplementation, created on first resolve with its constructor
		/// arguments resolved from the same provider.
		/// </summary>
		public void AddSingleton<TService, TImplementation>() where TImplementation : TService
		{
			_provider.AddType(typeof(TService), typeof(TImplementation));
		}
	}
}
