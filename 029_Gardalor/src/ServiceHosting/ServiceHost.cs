using System;
using System.Collections.Generic;
using AppServices;
using Gardalor.PluginHosting;

namespace ServiceHosting
{
	/// <summary>
	/// Runs a command handler as a console process: on Run the handler resolves its services
	/// (Handle) and starts (Dispatch); the host then waits until the handler's CommandRequest is
	/// terminated or Ctrl+C is pressed, runs the stop handlers, releases the handler and ends the
	/// process with the request's exit code.
	/// </summary>
	public class ServiceHost
	{
		private readonly CommandHandler _handler;
		private readonly ServiceProcessDescription _service;
		private readonly CommandRequest _request = new CommandRequest();
		private ServiceProvider _provider;
		private RequestProcessorRegistry _requestProcessors;
		private ModuleRegistrationContext _context;
		private ClientProcRegistrar _clientProcs = new ClientProcRegistrar();
		private DbClientProductRegistrar _dbClientProducts = new DbClientProductRegistrar();

		private event EventHandler InterruptRequested;
		private event EventHandler WorkingChanged;

		public ServiceHost(CommandHandler handler, ServiceProcessDescription service)
		{
			_handler = handler ?? throw new ArgumentNullException(nameof(handler));
			_service = service ?? throw new ArgumentNullException(nameof(service));
		}

		/// <summary>
		/// Called when a stop is asked from outside (Ctrl+C), before the handler stops.
		/// </summary>
		public void AddInterruptRequestedHandler(EventHandler handler)
		{
			InterruptRequested += handler;
		}

		/// <summary>
		/// Called when the host stops working, after the handler is released.
		/// </summary>
		public void AddWorkingChangedHandler(EventHandler handler)
		{
			WorkingChanged += handler;
		}

		public ServiceProcessDescription GetService()
		{
			return _service;
		}

		public ServiceProvider GetServiceProvider()
		{
			return _provider;
		}

		public RequestProcessorRegistry GetRequestProcessors()
		{
			return _requestProcessors;
		}

		public CommandRequest GetRequest()
		{
			return _request;
		}

		/// <summary>
		/// The plug-ins loaded by the host's modules (the registered PluginRegistry), by id; empty
		/// when no module loads plug-ins.
		/// </summary>
		public IReadOnlyDictionary<Guid, LoadedPlugin> Plugins
		{
			get
			{
				if (_provider == null || !_provider.IsRegistered(typeof(PluginRegistry)))
					return new Dictionary<Guid, LoadedPlugin>();
				return _provider.GetService<PluginRegistry>().Plugins;
			}
		}

		/// <summary>
		/// The assemblies whose client procedures the modules registered.
		/// </summary>
		public ClientProcRegistrar GetClientProcs()
		{
			return _clientProcs;
		}

		/// <summary>
		/// The database client products the modules registered.
		/// </summary>
		public DbClientProductRegistrar GetDbClientProducts()
		{
			return _dbClientProducts;
		}

		internal void AttachClientRegistrars(ClientProcRegistrar clientProcs, DbClientProductRegistrar dbClientProducts)
		{
			_clientProcs = clientProcs;
			_dbClientProducts = dbClientProducts;
		}

		internal void Attach(ServiceProvider provider, RequestProcessorRegistry requestProcessors, ModuleRegistrationContext context)
		{
			_provider = provider;
			_requestProcessors = requestProcessors;
			_context = context;
		}

		/// <summary>
		/// Runs the handler until its request is terminated, then ends the process with the exit
		/// code.
		/// </summary>
		public void Run()
		{
			Environment.Exit(RunUntilStopped());
		}

		/// <summary>
		/// Runs the handler until its request is terminated and returns the exit code, leaving the
		/// process running.
		/// </summary>
		public int RunUntilStopped()
		{
			if (_provider == null)
				throw new InvalidOperationException("The host has no services: start it with ServiceHostFactory.Start.");

			ConsoleCancelEventHandler onCancel = (sender, e) =>
			{
				e.Cancel = true;
				Raise(InterruptRequested, "interrupt requested");
				_request.Terminate(0, "interrupt requested");
			};
			Console.CancelKeyPress += onCancel;
			// As a console process the server also stops on a line typed on its console (its
			// "press any key to stop"); the end of the input (none attached) does not stop it.
			var consoleStop = new System.Threading.Thread(() =>
			{
				try
				{
					if (Console.In.ReadLine() != null)
					{
						Raise(InterruptRequested, "stop requested on the console");
						_request.Terminate(0, "stop requested on the console");
					}
				}
				catch (Exception ex)
				{
					Logger.LogException(ex, "Reading the console failed.");
				}
			}) { IsBackground = true, Name = "console stop" };
			consoleStop.Start();
			try
			{
				Logger.Info("Service " + _service.GetName() + " is starting.");
				_handler.Handle(_provider);
				_handler.Dispatch(_request);
				_request.WaitForTermination();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Service " + _service.GetName() + " failed to start.");
				_request.Terminate(1, "start failed: " + ex.Message);
			}
			finally
			{
				Console.CancelKeyPress -= onCancel;
			}

			_request.RunStopHandlers();
			try
			{
				_handler.Release();
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "Releasing the service failed.");
			}

			Raise(WorkingChanged, "working changed");
			Logger.Info("Service " + _service.GetName() + " stopped with exit code " + _request.ExitCode + ".");
			return _request.ExitCode;
		}

		private void Raise(EventHandler handlers, string what)
		{
			try
			{
				handlers?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex, "A " + what + " handler failed.");
			}
		}
	}
}
