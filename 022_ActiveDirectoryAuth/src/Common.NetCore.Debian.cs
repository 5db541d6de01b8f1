/*
 * Supplies Linux implementations of the platform interfaces declared under m7PtxAxH3O98Jrwsbct:
 * timers, iptables port opening, CPU frequency from /proc/cpuinfo, power control and setting the
 * system clock. TimerFactory builds PeriodicEventTimer instances whose ticks are posted to a
 * caller-supplied context. PlatformProvider hands out one shared CpuInfoProvider, so the frequency
 * is read once. Port opening, power control and clock setting all launch external programs,
 * through either Gardalor.Util.ProcessHelper or ShellRunner.
 */
using m7PtxAxH3O98Jrwsbct;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Gardalor.Util;
using Timer = System.Timers.Timer;

namespace ActiveDirectoryAuth
{
#pragma warning disable CS0436, CS0108
    internal class TimerFactory: m7PtxAxH3O98Jrwsbct.ITimerFactory
	{
		/// <summary>
		/// The options argument is ignored. The context source must also implement IPostContext:
		/// any other type fails the cast with InvalidCastException, while null passes the cast and
		/// is rejected by the PeriodicEventTimer constructor.
		/// </summary>
		m7PtxAxH3O98Jrwsbct.ITimer m7PtxAxH3O98Jrwsbct.ITimerFactory.CreateTimer(TimeSpan interval, MbC6LMPmWhuqQH9iHviO.ITimerOptions options, EventHandler eventHandler, m7PtxAxH3O98Jrwsbct.IContextSource contextSource)
		{
			return new PeriodicEventTimer(interval, eventHandler, (IPostContext)(object) contextSource);
		}
	}
    internal class PeriodicEventTimer: m7PtxAxH3O98Jrwsbct.ITimer
    {
        private readonly Timer _timer;
        private readonly IPostContext _execContext;
        private readonly EventHandler _eventHandler;
        private readonly EventArgs _eventArgs = new EventArgs();

        public PeriodicEventTimer(TimeSpan interval, EventHandler eventHandler, IPostContext execContext)
        {
            var milliseconds = interval.TotalMilliseconds;
            if (milliseconds <= 0)
            {
                throw new ArgumentException(nameof(interval));
            }

            if (eventHandler == null)
            {
                throw new ArgumentNullException(nameof(eventHandler));
            }

            if (execContext == null)
            {
                throw new ArgumentNullException(nameof(execContext));
            }

            _eventHandler = eventHandler;
            _execContext = execContext;

            // Setting Enabled starts the countdown at once, so the first tick comes one interval
            // after construction. System.Timers.Timer repeats by default, so ticks continue until
            // Stop or Enabled = false.
            _timer = new Timer(milliseconds);
            _timer.Elapsed += OnElapsed;
            _timer.Enabled = true;
        }

        /// <summary>
        /// Elapsed is raised on a thread-pool thread, so RaiseEvent is posted to the execution
        /// context and the handler runs there rather than on this thread.
        /// </summary>
        private void OnElapsed(object sender, ElapsedEventArgs e)
        {
            _execContext.Post(RaiseEvent, null);
        }

        public bool Enabled
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; }
        }

        public void Start()
        {
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
        }

        public TimeSpan Interval
        {
            get { return TimeSpan.FromMilliseconds(_timer.Interval); }
            set { _timer.Interval = value.TotalMilliseconds; }
        }

        private void RaiseEvent(object state)
        {
            _eventHandler(this, _eventArgs);
        }
    }
	internal class IptablesPortOpener: m7PtxAxH3O98Jrwsbct.IPortOpener
	{
		/// <summary>
		/// Allows letters, digits, underscore, dot and hyphen, but no leading hyphen, so a prefix
		/// can't split into extra iptables arguments or be read as an option.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex ChainPrefixPattern = new System.Text.RegularExpressions.Regex(@"^[A-Za-z0-9_.][A-Za-z0-9_.\-]*$");

		public bool OpenTcpPort(int port, string chainPrefix)
		{
			return OpenPort(port, chainPrefix, "tcp");
		}

		public bool OpenUdpPort(int port, string chainPrefix)
		{
			return OpenPort(port, chainPrefix, "udp");
		}

		private bool OpenPort(int port, string chainPrefix, string protocolType)
		{
			if (!string.IsNullOrEmpty(chainPrefix) && !ChainPrefixPattern.IsMatch(chainPrefix))
			{
				return false;
			}

			// The named mutex serializes the list-then-modify sequence across threads and
			// processes that use the same name. Without it, two callers could both see the chain
			// missing and both try to create it.
			using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, "Macroscop"))
			{
				bool isLocked = false;
				try
				{
					isLocked = mutex.WaitOne(TimeSpan.FromSeconds(10), false);
					if (!isLocked)
					{
						return false;
					}

					string resultText = null;

					if (!TryListRules(out resultText))
					{
						return false;
					}

					// A null or empty prefix leaves only the fixed suffix as the chain name.
					string chainName = chainPrefix + "Macroscop";

					// Matches the listing's "Chain <name> " header, so only a chain with exactly
					// this name counts as a match.
					if (resultText.Contains("Chain " + chainName + " "))
					{
						ReplaceRule(chainName, port, protocolType);
					}
					else
					{
						CreateChain(chainName, port, protocolType);
					}

					return true;
				}
				catch (System.Threading.AbandonedMutexException e)
				{
					// An abandoned mutex is still acquired by this wait, so isLocked is set to
					// true so that the finally block releases it.
					isLocked = true;
					m7PtxAxH3O98Jrwsbct.AppLog.ExmRWlpQOA(e, string.Format("Failed to reach IPTables when opening the port {0}", port));
					return false;
				}
				catch (System.Exception ex)
				{
					m7PtxAxH3O98Jrwsbct.AppLog.ExmRWlpQOA(ex, string.Format("An unknown error occurred when opening the port {0}", port));
					return false;
				}
				finally
				{
					if (isLocked)
					{
						mutex.ReleaseMutex();
					}
				}
			}
		}
		private bool TryListRules(out string resultText)
		{
			// Lists the rules with a 60-second limit. An empty listing counts as failure, so
			// OpenPort returns false without touching any rule.
			Gardalor.Util.ProcessHelper.LaunchProgrammSilentlyAndReadOutput("iptables", "-L", 60000, out resultText);

			return resultText.Length != 0;
		}

		/// <summary>
		/// The chain must exist before INPUT and OUTPUT can jump to it, so -N runs first. The
		/// ACCEPT rule added last becomes rule 1 of the new chain, which is the rule ReplaceRule
		/// later overwrites.
		/// </summary>
		private void CreateChain(string chainName, int port, string protocolType)
		{
			string newChainCreateCommand = string.Format("-N {0}", chainName);

			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("iptables", newChainCreateCommand, true, 60000);

			string routeToNewChainInputCommand = string.Format("-A INPUT -j {0}", chainName);

			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("iptables", routeToNewChainInputCommand, true, 60000);

			string routeToNewChainOutputCommand = string.Format("-A OUTPUT -j {0}", chainName);

			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("iptables", routeToNewChainOutputCommand, true, 60000);

			string newChainAddRuleCommand = string.Format("-A {0} -p {1} -m multiport --dports {2} -j ACCEPT", chainName, protocolType, port);

			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("iptables", newChainAddRuleCommand, true, 60000);
		}

		private void ReplaceRule(string chainName, int port, string protocolType)
		{
			// Overwrites rule 1 of the existing chain. For example, port 8080 over UDP gives "-R
			// <chain> 1 -p udp -m multiport --dports 8080 -j ACCEPT".
			string replaceInRuleCommand = string.Format("-R {0} 1 -p {1} -m multiport --dports {2} -j ACCEPT", chainName, protocolType, port);
			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("iptables", replaceInRuleCommand, true, 60000);
		}
	}
	internal class CpuInfoProvider: m7PtxAxH3O98Jrwsbct.ICpuInfo
	{
		/// <summary>
		/// The thread-safe Lazy runs ReadCpuFrequency once. If that call throws, the same exception
		/// is rethrown on every later GetCpuFrequency call.
		/// </summary>
		private readonly System.Lazy<int> _cpuFrequency = new System.Lazy<int>(ReadCpuFrequency, true);

		public int GetCpuFrequency()
		{
			return _cpuFrequency.Value;
		}

		private static int ReadCpuFrequency()
		{
			try
			{
				// Takes the first "cpu MHz" line. For example, "cpu MHz : 2400.512" is parsed with
				// the invariant culture to 2400.512 and rounded to 2401.
				var regex = new System.Text.RegularExpressions.Regex(@"^cpu MHz\s+:\s+(\d+(.\d+))", System.Text.RegularExpressions.RegexOptions.Compiled);
				foreach (var line in System.IO.File.ReadAllLines("/proc/cpuinfo"))
				{
					var match = regex.Match(line);
					if (match.Groups[1].Success)
					{
						var frequency = float.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);

						return (int)System.Math.Round(frequency);
					}
				}

				throw new Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions.CpuInfoException("No row with processor frequency");
			}
			catch (Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions.CpuInfoException)
			{
				throw;
			}
			catch (System.Exception ex)
			{
				throw new Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions.CpuInfoException("Could not get the maximum processor frequency", ex);
			}
		}

		public string GetPlatformName()
		{
			return "linux";
		}
	}
	internal class PlatformProvider: m7PtxAxH3O98Jrwsbct.IPlatformProvider
	{
		private readonly CpuInfoProvider _cpuInfoProvider = new CpuInfoProvider();

		public m7PtxAxH3O98Jrwsbct.ICpuInfo GetCpuInfoProvider()
		{
			return _cpuInfoProvider;
		}

		public m7PtxAxH3O98Jrwsbct.IStringSource CreateEmptySource()
		{
            return new EmptyStringSource();
        }

        class EmptyStringSource : m7PtxAxH3O98Jrwsbct.IStringSource{
        public System.Collections.Generic.IEnumerable<string> GetItems()
            {
            return new System.Collections.Generic.List<string>();
        }
        }
	}
	internal class PowerController: m7PtxAxH3O98Jrwsbct.IPowerController
	{
		public void Reboot()
		{
			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("bash", "-c reboot", false, 60000);
		}

		public void PowerOff()
		{
			Gardalor.Util.ProcessHelper.LaunchProgrammSilently("bash", "-c poweroff", false, 60000);
		}
	}
	internal class SystemClockSetter: m7PtxAxH3O98Jrwsbct.ISystemClock
	{
		private readonly PluginContracts.Logger _logger = m7PtxAxH3O98Jrwsbct.AppLog.P5eRGA8CXg("SystemClock");
		
		public void SetSystemTime(DateTime time)
		{
			// The time is converted to UTC before taking epoch seconds. A timestamp of 1700000000
			// gives the arguments "+%s -s @1700000000".
			var unixTimestamp = m7PtxAxH3O98Jrwsbct.TimeConverter.ToUnixTimestamp(time.ToUniversalTime());
			var processName = "date";
			var arguments = "+%s -s @" + unixTimestamp.ToString();

			try
			{
				// Only ShellCommandExecutionException, raised on a timeout after 5000 ms or on a
				// non-zero exit, is caught and passed to _logger.f9y57Vlv7Ml. A failure to start
				// the process propagates.
				ActiveDirectoryAuth.ShellRunner.Execute(processName, arguments, 5000);
			}
			catch (Common.NetCore.Debian.Shell.ShellCommandExecutionException e)
			{
				_logger.f9y57Vlv7Ml(e, "Could not execute the time setup command");
			}
		}
	}
#pragma warning restore CS0436, CS0108
}
