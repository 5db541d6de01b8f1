using System;

namespace Gardalor.CloudIntegration
{
	/// <summary>A cloud account's sign-in: e-mail and password (as the cloud takes it).</summary>
	[Serializable]
	public class CloudAccountCredentials
	{
		public static readonly CloudAccountCredentials EmptyCredentials = new CloudAccountCredentials { UserEmail = string.Empty, Password = string.Empty };

		public string UserEmail { get; set; }

		public string Password { get; set; }
	}
}
