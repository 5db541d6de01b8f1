namespace Gardalor.Config
{
	/// <summary>
	/// Gives the current shared settings, or null while none can be read.
	/// </summary>
	public interface ICommonConfigReader
	{
		CommonConfig GetCommonConfig();
	}
}
