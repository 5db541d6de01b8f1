/*
 * Contract for managing which mobile devices get push notifications: it lists devices and can
 * check, add or remove a device's subscription, each reporting a boolean result.
 */
namespace RequestProcessors
{
	using System.Collections.Generic;
	using System.Diagnostics.CodeAnalysis;
	using Gardalor;
	using Gardalor.MobilePush;
	using Logging;

	/// <summary>Интерфейс управлния подпиской устройств для получения Push-нотификаций.</summary>
	public interface IMobilePushService : IAnalyticsLifecycle
	{
		IEnumerable<MobilePushDeviceInfo> Devices();

		/// <summary>
		/// The SuppressMessage attributes on this and the next two members only silence the IDE0060
		/// unused-parameter analyzer warning and have no effect at runtime.
		/// </summary>
		[SuppressMessage("", "IDE0060:Remove unused parameter", Justification = "<Не понятно, почему Rider считает, что параметр не используется>")]
		bool IsDeviceSubscribed(MobilePushDeviceInfo deviceInfo);

		[SuppressMessage("", "IDE0060:Remove unused parameter", Justification = "<Не понятно, почему Rider считает, что параметр не используется>")]
		bool SubscribeDevice(MobilePushDeviceInfo deviceInfo);

		[SuppressMessage("", "IDE0060:Remove unused parameter", Justification = "<Не понятно, почему Rider считает, что параметр не используется>")]
		bool UnsubscribeDevice(MobilePushDeviceInfo deviceInfo);
	}
}
