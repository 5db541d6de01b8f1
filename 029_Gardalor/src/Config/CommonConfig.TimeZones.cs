namespace Gardalor.Config
{
	public partial class CommonConfig
	{
		/// <summary>The servers' own time zones are taken into account (merged configs: if any server does).</summary>
		public bool ConsiderTimeZones { get; set; }
	}
}
