/*
 * Pairs a manufacturer name with the list of its device models, each a RestDeviceModel describing
 * one model's capabilities.
 */
using System;
using System.Collections.Generic;
using Gardalor.Config;
using CommonTools.Base64;
using ConfigStorage.Localization;
using Localization.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.DeviceManufacturers
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestDeviceManufacturer
	{
		public string Name;
		public List<RestDeviceModel> DeviceModels;
	}
}
