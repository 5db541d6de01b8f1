using System;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
	/// <summary>
	/// The server's platform services (029 UpdateConfig) handed on to this layer's registered contracts:
	/// ports opened through iptables, reboot through the power controller, timers ticking on one dispatcher thread.
	/// </summary>
	internal class LinuxUpdateConfig : AppServices.UpdateConfig
	{
		private readonly PlatformFirewall _firewall;
		private readonly PlatformPowerManager _powerManager;
		private readonly PlatformTimerFactory _timerFactory;

		public LinuxUpdateConfig(IPortOpener portOpener, IPowerController powerController, ITimerFactory timerFactory, IDispatcherHostFactory dispatcherHostFactory)
		{
			_firewall = new PlatformFirewall(portOpener);
			_powerManager = new PlatformPowerManager(powerController);
			_timerFactory = new PlatformTimerFactory(timerFactory, new Lazy<IContextSource>(dispatcherHostFactory.CreateHost));
		}

		public override AppServices.Firewall GetFirewall() => _firewall;

		public override AppServices.PowerManager GetPowerManager() => _powerManager;

		public override AppServices.TimerFactory GetTimerFactory() => _timerFactory;

		private sealed class PlatformFirewall : AppServices.Firewall
		{
			private readonly IPortOpener _ports;

			public PlatformFirewall(IPortOpener ports) => _ports = ports;

			public override void OpenTcpPort(int port, string ruleName) => Report(_ports.OpenTcpPort(port, ruleName), "TCP", port, ruleName);

			public override void OpenUdpPort(int port, string ruleName) => Report(_ports.OpenUdpPort(port, ruleName), "UDP", port, ruleName);

			private static void Report(bool opened, string protocol, int port, string ruleName) =>
				AppServices.Logger.Info("Firewall rule " + ruleName + ": " + protocol + " port " + port + (opened ? " open" : " not opened"));
		}

		private sealed class PlatformPowerManager : AppServices.PowerManager
		{
			private readonly IPowerController _power;

			public PlatformPowerManager(IPowerController power) => _power = power;

			public override void Reboot()
			{
				AppServices.Logger.Info("Reboot requested");
				_power.Reboot();
			}
		}

		private sealed class PlatformTimerFactory : AppServices.TimerFactory
		{
			private readonly ITimerFactory _timers;
			private readonly Lazy<IContextSource> _dispatcher;

			public PlatformTimerFactory(ITimerFactory timers, Lazy<IContextSource> dispatcher)
			{
				_timers = timers;
				_dispatcher = dispatcher;
			}

			public override AppServices.IPeriodicTimer CreateTimer(TimeSpan interval, Scheduling.Schedule schedule, EventHandler handler, AppServices.IScheduler scheduler) =>
				new PlatformTimer(_timers, _dispatcher.Value, interval, schedule, handler, scheduler);
		}

		/// <summary>
		/// A timer of this layer (it runs from its creation, every interval) held to the server's timer rules: it runs
		/// from Start (once the scheduler is started), and once only unless the schedule repeats.
		/// </summary>
		private sealed class PlatformTimer : AppServices.IPeriodicTimer, IDisposable
		{
			private readonly ITimer _timer;
			private readonly bool _repeating;
			private readonly EventHandler _handler;
			private readonly AppServices.Scheduler _scheduler;

			public PlatformTimer(ITimerFactory timers, IContextSource dispatcher, TimeSpan interval, Scheduling.Schedule schedule, EventHandler handler, AppServices.IScheduler scheduler)
			{
				_handler = handler ?? throw new ArgumentNullException(nameof(handler));
				_repeating = schedule?.IsRepeating ?? false;
				_scheduler = scheduler as AppServices.Scheduler;
				_timer = timers.CreateTimer(interval, null, OnTick, dispatcher);
				_timer.Stop();
			}

			public void Start()
			{
				if (_scheduler != null && !_scheduler.TryStart(this))
					return;
				_timer.Stop();
				_timer.Start();
			}

			public void Stop() => _timer.Stop();

			public void Dispose() => Stop();

			private void OnTick(object sender, EventArgs args)
			{
				if (!_repeating)
					_timer.Stop();
				_handler(this, args);
			}
		}
	}
}
