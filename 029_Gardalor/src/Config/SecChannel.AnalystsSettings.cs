namespace Gardalor.Config
{
	/// <summary>
	/// The channel's analyst settings as the XML config stores them (AnalystsSettings is a
	/// dictionary, which the XML serializer skips).
	/// </summary>
	public partial class SecChannel
	{
		public StoredSettings[] AnalystsSettingsData
		{
			get => StoredSettings.From(AnalystsSettings);
			set => StoredSettings.Into(AnalystsSettings, value);
		}
	}
}
