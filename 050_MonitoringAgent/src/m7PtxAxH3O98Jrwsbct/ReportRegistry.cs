using System;
using System.Collections.Generic;

namespace m7PtxAxH3O98Jrwsbct
{
	public interface IReportRegistry
	{
		bool IsNetworkNotAvailable(string url);

		void SetNetworkIsNotAvailable(string url);
	}

	/// <summary>
	/// The addresses marked unreachable in this process (case ignored).
	/// </summary>
	public class ReportRegistry : IReportRegistry
	{
		private readonly HashSet<string> _notAvailable = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public bool IsNetworkNotAvailable(string url)
		{
			lock (_notAvailable)
				return url != null && _notAvailable.Contains(url);
		}

		public void SetNetworkIsNotAvailable(string url)
		{
			lock (_notAvailable)
			{
				if (url != null)
					_notAvailable.Add(url);
			}
		}
	}
}
