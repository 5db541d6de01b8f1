namespace Gardalor.Config
{
	/// <summary>
	/// The product edition a licence grants. Unknown (no licence read) is the default;
	/// HardwareKey means the edition is the one the hardware key reports.
	/// </summary>
	public enum ProductEditions
	{
		Unknown,
		HardwareKey,
		FegUsbExtended,
		InterSystemUsrStandart
	}
}
