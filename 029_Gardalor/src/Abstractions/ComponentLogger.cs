using System;

namespace Abstractions
{
	/// <summary>
	/// A named log of one component; lines go to the host's log sinks (see AppServices.Logger).
	/// </summary>
	public class ComponentLogger
	{
		private readonly string _name;

		public ComponentLogger(string name)
		{
			_name = name ?? "";
		}

		public string Name => _name;

		public void Info(string message)
		{
			AppServices.Logger.Write(_name, "INFO", message, null);
		}

		public void Warn(string message)
		{
			AppServices.Logger.Write(_name, "WARN", message, null);
		}

		public void Warn(Exception exception, string message)
		{
			AppServices.Logger.Write(_name, "WARN", message, exception);
		}

		public void Error(string message)
		{
			AppServices.Logger.Write(_name, "ERROR", message, null);
		}

		public void Error(Exception exception, string message)
		{
			AppServices.Logger.Write(_name, "ERROR", message, exception);
		}
	}
}
