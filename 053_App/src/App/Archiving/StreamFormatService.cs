using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.IpDevices.ConfigDescription;
using Gardalor.IpDevices.Registration;
using DeviceTypes;
using AppServices;
using StreamTypes = Gardalor.StreamTypes;

namespace App.Archiving
{
	/// <summary>
	///     Содержит методы доступа к конфигурации драйверов и каналов датчиков.
	/// </summary>
	internal class StreamFormatService
	{
		private readonly ChannelConfigStore _channelConfigStore;
		private readonly DeviceLookup _deviceLookup;

		public StreamFormatService(ChannelConfigStore channelConfigStore, DeviceLookup deviceLookup)
		{
			_channelConfigStore = channelConfigStore;
			_deviceLookup = deviceLookup;
		}

		/// <summary>
		///     Получает список поддерживаемых форматов датчика из драйвера на основе указанного GUID устройства и типа потока.
		/// </summary>
		/// <param name="deviceGuid">GUID устройства</param>
		/// <param name="streamType">Тип потока</param>
		/// <returns>Список поддерживаемых форматов потоков</returns>
		/// <remarks>
		///     Если драйвер не найден по GUID, метод возвращает пустой список.
		/// </remarks>
		public List<VideoStreamFormats> GetFormatsForStreamType(Guid deviceGuid, StreamTypes streamType)
		{
			// An unregistered device gets a fresh empty list, so callers can enumerate the result
			// without a null check.
			if (_deviceLookup.GetDevice(deviceGuid) == null)
			{
				return new List<VideoStreamFormats>();
			}

			var list = new List<VideoStreamFormats>();
			ChannelStreamTypes videoChannelStreamType = streamType.ToVideoChannelStreamType();
			// A format is kept when its channel's supported stream types overlap the requested
			// type in any bit, not only when they match exactly.
			foreach (KeyValuePair<VideoStreamFormats, ChannelInfo> channelsStreamsFormat in GetChannelFormats(deviceGuid))
			{
				if ((channelsStreamsFormat.Value.Config.SupportedStreamTypes & videoChannelStreamType) != 0)
				{
					list.Add(channelsStreamsFormat.Key);
				}
			}

			return list;
		}

		/// <summary>
		///     Получает словарь параметров устройства, группированных по типам потоков.
		///     Использует драйвер устройства для доступа к конфигурации каналов.
		/// </summary>
		/// <param name="deviceGuid">Идентификатор устройства</param>
		/// <returns>Параметры устройства по типам потоков и форматам</returns>
		/// <remarks>
		///     Если драйвер не найден, возвращает пустой словарь.
		/// </remarks>
		public Dictionary<StreamTypes, Dictionary<VideoStreamFormats, DeviceParameters>> GetDeviceParametersByStreamType(Guid deviceGuid)
		{
			var dictionary = new Dictionary<StreamTypes, Dictionary<VideoStreamFormats, DeviceParameters>>();
			List<ChannelInfo> list = GetChannels(deviceGuid);
			// GetChannels returns an empty list rather than null for an unknown device, so that
			// case reaches the loop and yields an empty dictionary.
			if (list == null)
			{
				return new Dictionary<StreamTypes, Dictionary<VideoStreamFormats, DeviceParameters>>();
			}

			foreach (ChannelInfo channel in list)
			{
				DeviceParameters[] parameters = channel.Config.StreamParameters;
				if (parameters == null)
				{
					continue;
				}

				for (var i = 0; i < parameters.Length; i++)
				{
					// Slots set to None are skipped, so a stream type only appears as a key when
					// at least one channel gives it parameters.
					if (parameters[i] == DeviceParameters.None)
					{
						continue;
					}

					// The array index is the stream type value, so position 2 in StreamParameters
					// becomes key (StreamTypes)2.
					var key = (StreamTypes)i;
					if (!dictionary.ContainsKey(key))
					{
						dictionary[key] = new Dictionary<VideoStreamFormats, DeviceParameters>();
					}

					// Add throws if two channels report the same format, because each inner
					// dictionary allows one entry per format.
					dictionary[key].Add(channel.Format, parameters[i]);
				}
			}

			return dictionary;
		}

		/// <summary>
		///     Проверяет, поддерживает ли датчик указанный тип потока.
		///     Метод проверяет наличие соответствующих флагов в конфигурации устройства.
		/// </summary>
		/// <param name="deviceGuid">Идентификатор устройства датчика (например, RegistratorGuid)</param>
		/// <param name="streamType">Тип потока (Video, Audio, Metadata, RealtimeEvents)</param>
		/// <returns>
		///     Возвращает <c>true</c>, если датчик поддерживает указанный тип потока,
		///     и <c>false</c> в противном случае или при ошибке
		/// </returns>
		public bool SupportsStreamType(Guid deviceGuid, StreamTypes streamType)
		{
			DeviceInfo device = _deviceLookup.GetDevice(deviceGuid);
			if (device == null)
			{
				return false;
			}

			DevType_Capabilities capabilities = device.Capabilities;
			switch (streamType)
			{
				// None counts as supported for any registered device.
				case StreamTypes.None:
					return true;
				case StreamTypes.Audio:
					return capabilities.HasFlag(DevType_Capabilities.AudioStoringSupported);
				case StreamTypes.Video:
				// Video and metadata share one capability flag, so they are reported as supported
				// or unsupported together.
				case StreamTypes.Metadata:
					return capabilities.HasFlag(DevType_Capabilities.CbdStoringSupported);
				// Any other stream type, including RealtimeEvents, is reported as unsupported.
				default:
					return false;
			}
		}

		/// <summary>
		///     Получить конфигурацию устройства
		/// </summary>
		/// <param name="deviceGuid">GUID устройства</param>
		/// <returns>Каналы устройства по форматам потоков</returns>
		private Dictionary<VideoStreamFormats, ChannelInfo> GetChannelFormats(Guid deviceGuid)
		{
			if (_deviceLookup.GetDevice(deviceGuid) == null)
			{
				return new Dictionary<VideoStreamFormats, ChannelInfo>();
			}

			// Indexing throws KeyNotFoundException if the device is known but has no
			// ChannelFormats entry.
			return _channelConfigStore.ChannelFormats[deviceGuid];
		}

		/// <summary>
		///     Метод получает объекты каналов драйвера на основе указанного GUID устройства.
		/// </summary>
		/// <param name="deviceGuid">GUID устройства</param>
		/// <returns>Список каналов устройства</returns>
		/// <remarks>
		///     Если драйвер не найден, возвращает пустой список.
		/// </remarks>
		private List<ChannelInfo> GetChannels(Guid deviceGuid)
		{
			if (_deviceLookup.GetDevice(deviceGuid) == null)
			{
				return new List<ChannelInfo>();
			}

			// The channel list is a snapshot copy, so later changes to the store do not show
			// through it.
			return _channelConfigStore.ChannelFormats[deviceGuid].Values.ToList();
		}
	}
}
