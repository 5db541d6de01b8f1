using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace AppServices
{
	public class ProcessProvider
	{
		/// <summary>
		/// The processes of the program with this name. On Linux a program run by Mono is a process
		/// named "mono" (only the current one reports its program's name), so the processes whose
		/// command line runs &lt;name&gt;.exe are taken too.
		/// </summary>
		public virtual Process[] GetProcesses(ProcessQuery query)
		{
			var processes = Process.GetProcessesByName(query.Name).ToList();
			if (Environment.OSVersion.Platform == PlatformID.Unix && Directory.Exists("/proc"))
			{
				foreach (var process in Process.GetProcessesByName("mono").Concat(Process.GetProcessesByName("mono-sgen")))
				{
					if (processes.All(x => x.Id != process.Id) && RunsProgram(process.Id, query.Name))
						processes.Add(process);
				}
			}

			return processes.ToArray();
		}

		private static bool RunsProgram(int processId, string name)
		{
			try
			{
				var arguments = File.ReadAllText("/proc/" + processId + "/cmdline").Split('\0');
				return arguments.Skip(1).Any(x => x.EndsWith(".exe", StringComparison.OrdinalIgnoreCase)
				                                  && string.Equals(Path.GetFileNameWithoutExtension(x), name, StringComparison.OrdinalIgnoreCase));
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}
	}

	public class ProcessQuery
	{
		public ProcessQuery(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}
}
