/*
 * Returns localized licensing result texts by passing keys prefixed "BotServiceLicenser." to
 * GetString on the shared Localizer instance, one static method per key.
 */
using System.Runtime.CompilerServices;


namespace Localization
{
	public static class LicenseMessages
	{
		[SpecialName]
		public static string AccountNotFound()
		{
			return global::Localizer.GetInstance().GetString("BotServiceLicenser.AccountNotFound");
		}

		[SpecialName]
		public static string Error()
		{
			return global::Localizer.GetInstance().GetString("BotServiceLicenser.Error");
		}

		[SpecialName]
		public static string InvalidAccount()
		{
			return global::Localizer.GetInstance().GetString("BotServiceLicenser.InvalidAccount");
		}

		[SpecialName]
		public static string Success()
		{
			return global::Localizer.GetInstance().GetString("BotServiceLicenser.Success");
		}

		[SpecialName]
		public static string UnsupportedParameters()
		{
			// Like the other methods here, this one passes a fixed literal, so the entry name must
			// match the resource key exactly.
			return global::Localizer.GetInstance().GetString("BotServiceLicenser.UnsupportedParameters");
		}
	}
}
