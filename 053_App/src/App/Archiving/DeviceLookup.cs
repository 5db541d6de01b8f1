using System;
using Gardalor.Config;
using Gardalor.IpDevices.Registration;
using DeviceTypes;

namespace App.Archiving
{
	/// <summary>
	///     Класс-обертка над списком драйверов с доступом к ним через интерфейсные методы.
	/// </summary>
	internal class DeviceLookup
	{
		private readonly AppServices.ChannelConfigStore _channelConfigStore;

		public DeviceLookup(AppServices.ChannelConfigStore channelConfigStore)
		{
			_channelConfigStore = channelConfigStore;
		}

		/// <summary>
		///     Возвращает ссылку на драйвер по его guid
		/// </summary>
		/// <param name="deviceGuid">GUID устройства</param>
		/// <returns>Драйвер или null, если он не найден</returns>
		public DeviceInfo GetDevice(Guid deviceGuid)
		{
			// Unknown identifiers yield null rather than throwing, so every caller here treats
			// null as "device not registered".
			if (_channelConfigStore.Devices.ContainsKey(deviceGuid))
			{
				return _channelConfigStore.Devices[deviceGuid];
			}

			return null;
		}
	}
}
