using AppServices;

namespace Gardalor.Config
{
	/// <summary>
	/// Registers the program's holder of the common config as its reader.
	/// </summary>
	public class CommonConfigModule<T> : L4nNO4Boe8MBstod2C5 where T : ICommonConfigReader
	{
		public override void RegisterServices(cOnbdTBlwhmpOD3QC0k services, hmxTE7Vzd6mMBPOFLPd context)
		{
			services.x065Mp1dD55<ICommonConfigReader, T>();
		}
	}
}
