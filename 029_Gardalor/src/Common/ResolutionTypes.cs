namespace Gardalor
{
	/// <summary>
	/// Which picture size a gateway stream gets: the configured high, middle or low preset, the
	/// camera's own size, or a size the client asked for.
	/// </summary>
	public enum ResolutionTypes
	{
		UseSettings,
		Middle,
		Low,
		Original,
		Custom
	}
}
