using System;

namespace Gardalor.Config
{
	/// <summary>The licence itself: its id.</summary>
	[Serializable]
	public class LicenseInformation
	{
		public string LicenseId { get; set; }
	}
}
