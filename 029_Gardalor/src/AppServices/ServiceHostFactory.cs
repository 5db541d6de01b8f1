using System;
using System.Collections.Generic;
using ServiceHosting;

namespace AppServices
{
	/// <summary>
	/// Builds a host from a root module: the module tree registers its services and request
	/// processors into one provider, which the host then hands to its command handler on Run.
	/// </summary>
	public static class ServiceHostFactory
	{
		private static ServiceHost _current;

		/// <summary>
		/// Registers the module tree of TModule on the host and returns the host, ready to Run.
		/// Sub-modules register before the module that names them, so a module can rebind what its
		/// sub-modules bound.
		/// </summary>
		public static ServiceHost Start<TModule>(ServiceHost host, StartupArguments arguments)
			where TModule : HostModule, new()
		{
			if (host == null)
				throw new ArgumentNullException(nameof(host));
			var context = new ModuleRegistrationContext(arguments);
			var provider = new ServiceProvider();
			var requestProcessors = new RequestProcessorRegistry();
			var clientProcs = new ClientProcRegistrar();
			var dbClientProducts = new DbClientProductRegistrar();
			LoadModules(new TModule(), provider, requestProcessors, context, clientProcs, dbClientProducts);
			host.Attach(provider, requestProcessors, context);
			host.AttachClientRegistrars(clientProcs, dbClientProducts);
			_current = host;
			return host;
		}

		/// <summary>
		/// The host started last in this process, or null.
		/// </summary>
		public static ServiceHost GetInstance()
		{
			return _current;
		}

		/// <summary>
		/// The platform services of the started host, or new ones when no host is started.
		/// </summary>
		public static UpdateConfig GetServices()
		{
			var provider = _current?.GetServiceProvider();
			return provider != null ? provider.GetService<UpdateConfig>() : new UpdateConfig();
		}

		internal static void LoadModules(HostModule root, ServiceProvider provider,
			RequestProcessorRegistry requestProcessors, ModuleRegistrationContext context,
			ClientProcRegistrar clientProcs = null, DbClientProductRegistrar dbClientProducts = null)
		{
			var modules = new SubModuleRegistry();
			var services = new ModuleServiceRegistry(provider);
			modules.MarkRegistered(root.GetType());
			Load(root, modules, services, requestProcessors, context,
				clientProcs ?? new ClientProcRegistrar(), dbClientProducts ?? new DbClientProductRegistrar());
		}

		private static void Load(HostModule module, SubModuleRegistry modules, ModuleServiceRegistry services,
			RequestProcessorRegistry requestProcessors, ModuleRegistrationContext context,
			ClientProcRegistrar clientProcs, DbClientProductRegistrar dbClientProducts)
		{
			module.RegisterSubModules(modules, context);
			List<HostModule> subModules = modules.TakeAdded();
			foreach (var subModule in subModules)
				Load(subModule, modules, services, requestProcessors, context, clientProcs, dbClientProducts);
			module.RegisterServices(services, context);
			module.RegisterRequestProcessors(requestProcessors, context);
			module.RegisterClientProcs(clientProcs, context);
			module.RegisterDbClientProducts(dbClientProducts, context);
		}
	}
}
