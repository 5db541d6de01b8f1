/*
 * Returns localized client-library message texts, one static method per key, with each key
 * prefixed "ClientLib.". Every method asks global::Localizer.GetInstance() for the shared
 * localizer and passes its key to GetString at the moment of the call. Nothing is cached or stored
 * here, so each result is whatever that localizer returns for the key right then.
 */
using System.Runtime.CompilerServices;


namespace Localization
{
	public static class ClientMessages
	{
		/// <summary>
		/// SpecialName only sets a metadata flag on the method. It does not change the lookup or
		/// the returned string.
		/// </summary>
		[SpecialName]
		public static string CloudConnectionError()
		{
			// The global:: qualifier binds to the top-level Localizer type, so a type with the
			// same name inside the Localization namespace cannot capture this call.
			return global::Localizer.GetInstance().GetString("ClientLib.CloudConnectionError");
		}

		[SpecialName]
		public static string ConnectingToCloud()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.ConnectingToCloud");
		}

		[SpecialName]
		public static string EmptyCloudConnection()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.EmptyCloudConnection");
		}

		[SpecialName]
		public static string InfoChannelLost()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.InfoChannelLost");
		}

		[SpecialName]
		public static string MergeBaseInfo()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.MergeBaseInfo");
		}

		[SpecialName]
		public static string MergeInfoFaceRecognition()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.MergeInfoFaceRecognition");
		}

		[SpecialName]
		public static string MergeInfoPlateRecognition()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.MergeInfoPlateRecognition");
		}

		[SpecialName]
		public static string NoOneSystemException()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.NoOneSystemException");
		}

		[SpecialName]
		public static string OnlyCloudCameras()
		{
			// The key is a plain string literal. Renaming the method leaves the key unchanged, and
			// a mistyped key is not caught at compile time.
			return global::Localizer.GetInstance().GetString("ClientLib.OnlyCloudCameras");
		}

		[SpecialName]
		public static string PeerToPeerError()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.PeerToPeerError");
		}

		[SpecialName]
		public static string PluginWithoutRequiredSettings()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.PluginWithoutRequiredSettings");
		}

		[SpecialName]
		public static string SameServersDisabled()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.SameServersDisabled");
		}

		[SpecialName]
		public static string ServerConnectionError()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.ServerConnectionError");
		}

		[SpecialName]
		public static string UnionConnectionError()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.UnionConnectionError");
		}

		[SpecialName]
		public static string UnionLicenseError()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.UnionLicenseError");
		}

		[SpecialName]
		public static string UnknownErrorWhileReadingData()
		{
			return global::Localizer.GetInstance().GetString("ClientLib.UnknownErrorWhileReadingData");
		}
	}
}
