/*
 * User summary; Order = -2 places Id, GroupId and Login ahead of UserType, which has no explicit
 * order, and UserType is written by name.
 */
using System;
using Gardalor.Config;
using CommonTools.Base64;
using ConfigStorage.Localization;
using Localization.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.System
{
	[Serializable]
	[AccessRules.ConfigStorageRequest]
	internal class RestUserDescription
	{
		[JsonProperty(Order = -2)]
		public Guid Id;

		[JsonProperty(Order = -2)]
		public Guid GroupId;

		[JsonProperty(Order = -2)]
		public string Login;

		[JsonConverter(typeof(StringEnumConverter))]
		public RestUserType? UserType;
	}
}
