using System.ServiceProcess;

namespace AppServices
{
	/// <summary>
	/// Description of a service process: its service name, display name, description and start
	/// mode, as a service installer needs them. Subclasses set them in their constructor.
	/// </summary>
	public abstract class ServiceProcessDescription
	{
		private string _name;
		private string _displayName;
		private string _description;
		private bool _O44bWCHJ52;
		private ServiceStartMode _startMode = ServiceStartMode.Manual;

		protected ServiceProcessDescription(string name)
		{
			_name = name ?? string.Empty;
		}

		public string GetName()
		{
			return _name;
		}

		public string GetDisplayName()
		{
			return _displayName;
		}

		public string GetDescription()
		{
			return _description;
		}

		public ServiceStartMode GetStartMode()
		{
			return _startMode;
		}

		/// <summary>Sets the service name.</summary>
		protected void SetName(string name)
		{
			_name = name ?? string.Empty;
		}

		/// <summary>Sets the display name.</summary>
		protected void SetDisplayName(string displayName)
		{
			_displayName = displayName;
		}

		/// <summary>Sets the description.</summary>
		protected void SetDescription(string description)
		{
			_description = description;
		}

		/// <summary>A service flag kept for the installer; the console host does not read it.</summary>
		protected void O44bWCHJ52(bool value)
		{
			_O44bWCHJ52 = value;
		}

		/// <summary>Sets the start mode.</summary>
		protected void SetStartMode(ServiceStartMode startMode)
		{
			_startMode = startMode;
		}
	}
}
