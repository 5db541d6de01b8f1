/*
 * Capabilities of one device model. Each support flag is a nullable bool, so null stays distinct
 * from false; the four format lists cover the main stream and three alternative streams.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using CommonTools.Base64;
using ConfigStorage.Localization;
using Localization.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
// ReSharper disable NotAccessedField.Local

namespace ConfigStorage.Rest.Configure.Objects.DeviceManufacturers
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestDeviceModel
	{
		public Guid Id;
		public string Name;

		public bool? AltStreamSupported;
		public bool? SecondAltStreamSupported;
		public bool? ThirdAltStreamSupported;

		public bool? MultiChannelServerSupported;
		public bool? DeviceArchiveSupported;
		public bool? PtzSupported;
		public bool? SoundReceivingSupported;
		public bool? SoundTransmittingSupported;
		public bool? IoProcessingEnabledSupported;
		
		/// <summary>
		/// ItemConverterType applies StringEnumConverter to each list element, so formats are
		/// written as member names rather than numbers.
		/// </summary>
		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<VideoStreamFormats> MainVideoStreamFormatsSupported;

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<VideoStreamFormats> AltVideoStreamFormatsSupported;

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<VideoStreamFormats> SecondAltVideoStreamFormatsSupported;

		[JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
		public List<VideoStreamFormats> ThirdAltVideoStreamFormatsSupported;

		/// <summary>
		/// Plain port numbers, serialized as a JSON array of integers.
		/// </summary>
		public List<Int32> DefaultExternalNetworkPorts;
	}
}
