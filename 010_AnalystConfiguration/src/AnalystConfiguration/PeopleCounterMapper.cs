/*
 * Converts people counter analyst settings between a channel's binary-serialized ChannelSettings
 * and the REST DTO. Reading returns fixed defaults with Enabled false when the analyst is not
 * attached. Otherwise it deserializes the stored blob, or uses defaults, and maps the first alert.
 * Writing either detaches the analyst or merges each non-null DTO field into the first alert,
 * validates it, then reserializes and stores the blob under the analyst id. Both directions first
 * normalize the alert list to exactly one entry, so index 0 exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting;

namespace AnalystConfiguration {
	internal class PeopleCounterMapper
	{
		/// <summary>
		/// Converts between the stored counting period type and an interval in hours, in both
		/// directions.
		/// </summary>
		private readonly CounterResetPeriodMapper _periodMapper = new CounterResetPeriodMapper();

		// for camera request
		public RestPeopleCounterSettings GetRestSettings(SecChannel channel)
		{
			// An analyst that is not attached reports defaults even if a settings blob is still
			// stored for it.
			if (!channel.AttachedAnalysts.Contains(PeopleCounterAnalystId))
			{
				// return default settings
				return new RestPeopleCounterSettings
				{
					Enabled = false,
					CountingMethod = RestPeopleCounterCountingMethod.SinglePeople,
					ObjWidth = 0.3f,
					ObjHeight = 0.3f,
					LineBeginX = 0.05,
					LineBeginY = 0.5,
					LineEndX = 0.95,
					LineEndY = 0.5,
					CountingInversedDirection = false
				};
			}

			// Takes the first stored entry for the analyst id with a non-null blob; a null blob
			// counts as absent and falls back to defaults.
			var settings =
				(from pair in channel.AnalystsSettings where pair.Key == PeopleCounterAnalystId && pair.Value != null select ConfigSerializer.BinarySerializer.Deserialize<ChannelSettings>(pair.Value))
				.FirstOrDefault();
			settings = settings ?? ChannelSettings.GetDefaultSettings();

			TryFixChannelSettings(settings);

			return BuildPeopleCounterSettingsDto(settings);
		}

		// for cameras request
		private RestPeopleCounterSettings BuildPeopleCounterSettingsDto(ChannelSettings channelSettings)
		{
			// Index 0 is valid only because TryFixChannelSettings ran first; Points[0] and
			// Points[1] are read as the counting line's begin and end.
			var alertSettings = channelSettings.Alerts[0];

			// Direction is inverted relative to storage, so IsFirstDirectionEnter true becomes
			// CountingInversedDirection false; the zero-counting time is stored local and returned
			// as UTC.
			var result = new RestPeopleCounterSettings
			{
				Enabled = true,
				ObjWidth = alertSettings.ObjWidth_PC,
				ObjHeight = alertSettings.ObjHeight_PC,
				LineBeginX = alertSettings.Points[0].X,
				LineBeginY = alertSettings.Points[0].Y,
				LineEndX = alertSettings.Points[1].X,
				LineEndY = alertSettings.Points[1].Y,
				CountingMethod = alertSettings.PCMethod == PeopleCountingMethod.Single
					? RestPeopleCounterCountingMethod.SinglePeople
					: RestPeopleCounterCountingMethod.MultiplePeople,
				CountingInversedDirection = !alertSettings.IsFirstDirectionEnter_PeopleCounting,
				PeopleCountingVariant = alertSettings.PCVariant,
				Sensitivity = alertSettings.OFSensitivity,
				ProcessFullFrame = alertSettings.FullFrameOpticalFlow,
				ZeroCountingTimeUTC = channelSettings.ZeroCountingTimeLocal.ToUniversalTime(),
				IntervalInHours = _periodMapper.GetIntervalInHours(channelSettings.CountingPeriodType),
				UseChannelResetCounterSettings = channelSettings.UseChannelResetCounterSettings
			};
			return result;
		}

		/// <summary>
		/// Merges a partial DTO into the channel, where a null field keeps the stored value, and
		/// mutates the channel's analyst list and flags in place.
		/// </summary>
		public void ApplyRestSettings(SecChannel channel, RestPeopleCounterSettings restSettings)
		{
			// disable analyst if request has Enabled = false
			if (restSettings.Enabled == false)
			{
				// Drops both the blob and the attachment; UseAnalysts is cleared only when no
				// other analyst stays attached.
				channel.AnalystsSettings.Remove(PeopleCounterAnalystId);
				channel.AttachedAnalysts.Remove(PeopleCounterAnalystId);

				if (!channel.AttachedAnalysts.Any())
				{
					channel.UseAnalysts = false;
				}
				return;
			}

			var settings =
			(from pair in channel.AnalystsSettings where pair.Key == PeopleCounterAnalystId && pair.Value != null select ConfigSerializer.BinarySerializer.Deserialize<ChannelSettings>(pair.Value))
			.FirstOrDefault();

			// if analysts doesn't exist and request doesn't have Enabled - return
			if (settings == null && restSettings.Enabled != true)
			{
				// With no stored settings and Enabled left null, nothing changes, so a partial
				// update cannot create the analyst.
				return;
			}

			// if analysts doesn't exist - create it
			settings = settings ?? ChannelSettings.GetDefaultSettings();

			// add analyst
			// analyst is a object which receive frame and can analyze it
			if (!channel.AttachedAnalysts.Contains(PeopleCounterAnalystId))
			{
				channel.AttachedAnalysts.Add(PeopleCounterAnalystId);
			}

			// Enabling the people counter also switches the motion detector on; the disable branch
			// leaves it as is.
			if (!channel.IsMotionDetectorEnabled)
			{
				channel.IsMotionDetectorEnabled = true;
			}

			// people counter analysts need exactly one alert setting. replace them if they don't fit
			TryFixChannelSettings(settings);

			var alertSettings = settings.Alerts[0];

			if (restSettings.ObjWidth != null)
			{
				alertSettings.ObjWidth_PC = restSettings.ObjWidth.Value;
				// Accepts 0 through 1 inclusive; for example 1.2 throws a parsing error, which
				// ends the method before the blob is saved.
				if (restSettings.ObjWidth < 0 || restSettings.ObjWidth > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.ObjWidth)} ({restSettings.ObjWidth}) should be from 0 to 1");
				}
			}

			if (restSettings.ObjHeight != null)
			{
				alertSettings.ObjHeight_PC = restSettings.ObjHeight.Value;
				if (restSettings.ObjHeight < 0 || restSettings.ObjHeight > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.ObjHeight)} ({restSettings.ObjHeight}) should be from 0 to 1");
				}
			}

			// A line end changes only when both its X and Y are supplied; a lone coordinate is
			// ignored and not range-checked.
			if (restSettings.LineBeginX != null && restSettings.LineBeginY != null)
			{
				alertSettings.Points[0] = new System.Windows.Point((double)restSettings.LineBeginX, (double)restSettings.LineBeginY);
				if (restSettings.LineBeginX < 0 || restSettings.LineBeginX > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.LineBeginX)} ({restSettings.LineBeginX}) should be from 0 to 1");
				}

				if (restSettings.LineBeginY < 0 || restSettings.LineBeginY > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.LineBeginY)} ({restSettings.LineBeginY}) should be from 0 to 1");
				}
			}

			if (restSettings.LineEndX != null && restSettings.LineEndY != null)
			{
				alertSettings.Points[1] = new System.Windows.Point((double)restSettings.LineEndX, (double)restSettings.LineEndY);
				if (restSettings.LineEndX < 0 || restSettings.LineEndX > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.LineEndX)} ({restSettings.LineEndX}) should be from 0 to 1");
				}

				if (restSettings.LineEndY < 0 || restSettings.LineEndY > 1)
				{
					throw new RestParsingException($"value of {nameof(restSettings.LineEndY)} ({restSettings.LineEndY}) should be from 0 to 1");
				}
			}

			// Checks the resulting line, which may pair a new point with a stored one: sending
			// begin (0.5, 0.5) while end is already (0.5, 0.5) throws.
			if (restSettings.LineBeginX != null || restSettings.LineEndX != null)
			{
				if (alertSettings.Points[0].Equals(alertSettings.Points[1]))
				{
					throw new RestParsingException(
						"line parameters is incorrect, because begin and end of line are equals");
				}
			}

			if (restSettings.CountingMethod != null)
			{
				// Any method other than SinglePeople maps to Mass.
				alertSettings.PCMethod = restSettings.CountingMethod == RestPeopleCounterCountingMethod.SinglePeople
					? PeopleCountingMethod.Single
					: PeopleCountingMethod.Mass;
			}

			if (restSettings.CountingInversedDirection != null)
			{
				alertSettings.IsFirstDirectionEnter_PeopleCounting = !restSettings.CountingInversedDirection.Value;
			}

			if (restSettings.UseChannelResetCounterSettings != null)
			{
				settings.UseChannelResetCounterSettings = restSettings.UseChannelResetCounterSettings.Value;
			}

			// Reset time and interval apply only when channel-level reset settings are on after
			// this request's flag is applied; otherwise they are ignored.
			if (settings.UseChannelResetCounterSettings)
			{
				if (restSettings.ZeroCountingTimeUTC != null)
				{
					// Stored in server local time, mirroring ToUniversalTime on read.
					var zeroCountingTimeLocal = restSettings.ZeroCountingTimeUTC.Value.ToLocalTime();
					settings.ZeroCountingTimeLocal = zeroCountingTimeLocal;
				}

				if (restSettings.IntervalInHours != null)
				{
					settings.CountingPeriodType = _periodMapper.FromHour(restSettings.IntervalInHours.Value);
				}
			}

			if (restSettings.Sensitivity != null)
			{
				// Rejects numeric values that match no defined enum member.
				if (!Enum.IsDefined(typeof(OpticalFlowSensitivity), restSettings.Sensitivity.Value))
				{
					throw new RestParsingException("Value for Sensitivity is not valid");
				}

				alertSettings.OFSensitivity = restSettings.Sensitivity.Value;
			}

			if (restSettings.PeopleCountingVariant != null)
			{
				if (!Enum.IsDefined(typeof(PeopleCountingVariant), restSettings.PeopleCountingVariant.Value))
				{
					throw new RestParsingException("Value for PeopleCountingVariant is not valid");
				}

				alertSettings.PCVariant = restSettings.PeopleCountingVariant.Value;
			}

			if (restSettings.ProcessFullFrame != null)
			{
				alertSettings.FullFrameOpticalFlow = restSettings.ProcessFullFrame.Value;
			}

			// save
			var bytes = ConfigSerializer.BinarySerializer.Serialize(settings);
			// Writes the merged settings under the analyst id and marks the channel as using
			// analysts.
			channel.AnalystsSettings[PeopleCounterAnalystId] = bytes;
			channel.UseAnalysts = true;
		}

		// replace alert settings with a single people counting alert unless exactly one exists
		private static void TryFixChannelSettings(ChannelSettings channelSettings)
		{
			// A null list or any count other than one, including zero or two, becomes a single
			// default people counting alert, and existing alerts are discarded.
			if (channelSettings.Alerts != null && channelSettings.Alerts.Count == 1)
			{
				return;
			}

			channelSettings.Alerts = new List<AlertSettings>
			{
				new AlertSettings(AlertType.PeopleCounting)
			};
		}

		// analysts id
		private static readonly Guid PeopleCounterAnalystId
			= new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");
	}
}
