namespace Gardalor.Config
{
	/// <summary>
	/// The licence elements that are counted per server against the licence's limits.
	/// </summary>
	public enum CountedLicElements
	{
		CamerasUnlimited,
		SoundChannels,
		PTZChannels,
		PlateRecognChannels,
		AutoMarshalChannels,
		PeopleCntChannels,
		ReservedChannels,
		ClusterSM
	}
}
