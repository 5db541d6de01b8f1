namespace Gardalor.Config
{
	/// <summary>
	/// The channel's event processor settings as the XML config stores them (EventProcessorsSettings
	/// is a dictionary, which the XML serializer skips).
	/// </summary>
	public partial class SecChannel
	{
		public StoredSettings[] EventProcessorsSettingsData
		{
			get => StoredSettings.From(EventProcessorsSettings);
			set => StoredSettings.Into(EventProcessorsSettings, value);
		}
	}
}
