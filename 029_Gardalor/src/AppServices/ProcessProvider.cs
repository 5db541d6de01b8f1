using System.Diagnostics;

namespace AppServices
{
	/// <summary>
	/// Finds running processes.
	/// </summary>
	public class ProcessProvider
	{
		public virtual Process[] GetProcesses(ProcessQuery query)
		{
			return Process.GetProcessesByName(query.Name);
		}
	}

	public class ProcessQuery
	{
		public ProcessQuery(string name)
		{
			Name = name;
		}

		/// <summary>The process name, without extension.</summary>
		public string Name { get; }
	}
}
