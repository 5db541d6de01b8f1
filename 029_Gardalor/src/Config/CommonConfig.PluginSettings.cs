namespace Gardalor.Config
{
	/// <summary>
	/// The plug-ins' general settings as the XML config stores them (PluginSettings is a dictionary,
	/// which the XML serializer skips).
	/// </summary>
	public partial class CommonConfig
	{
		public StoredSettings[] PluginSettingsData
		{
			get => StoredSettings.From(PluginSettings);
			set => StoredSettings.Into(PluginSettings, value);
		}
	}
}
