namespace Gardalor
{
	public partial class DebugServerParams
	{
		/// <summary>The server does not update the streams' statistics.</summary>
		public bool DisableStreamStatistic { get; set; }
	}
}
