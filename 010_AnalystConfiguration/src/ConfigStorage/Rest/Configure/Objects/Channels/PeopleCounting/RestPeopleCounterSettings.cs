/*
 * REST shape of people counter settings. Every field is nullable, so a property absent from the
 * JSON stays null and can be told apart from a sent false or zero; the enum fields are written and
 * read by member name through StringEnumConverter.
 */
using System;
using Gardalor.Analysis.TrackerNS;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting
{
	[Serializable]
	internal class RestPeopleCounterSettings
	{
		public Boolean? Enabled;

		[JsonConverter(typeof(StringEnumConverter))]
		public RestPeopleCounterCountingMethod? CountingMethod;

		public Single? ObjWidth;
		public Single? ObjHeight;

		public Double? LineBeginX;
		public Double? LineBeginY;

		public Double? LineEndX;
		public Double? LineEndY;

		public Boolean? CountingInversedDirection;

		public Boolean? UseChannelResetCounterSettings;
		public DateTime? ZeroCountingTimeUTC;
		public int? IntervalInHours;

        [JsonConverter(typeof(StringEnumConverter))]
        public PeopleCountingVariant? PeopleCountingVariant;

        [JsonConverter(typeof(StringEnumConverter))]
        public OpticalFlowSensitivity? Sensitivity;

        public Boolean? ProcessFullFrame;
	}
}
