/*
 * Builds per-channel settings for a SecChannel from the configuration given to the constructor and
 * from the application context. The formatting methods produce the next default names from the
 * configured counts. RegisterEventHandlers fills the channel's handler table with default scenario
 * actions. SerializeAnalystsSettings copies each analyst's stored bytes unless its descriptor
 * names a settings transformer. In that case it deserializes the settings through
 * GetAnalystSettings, transforms them and reserializes them with BinarySerializer. Channels are
 * passed in per call and are not kept as state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.RealTimeFrameProviding;

namespace App.Archiving
{
	public class ChannelSettingsBuilder
	{
		private readonly Gardalor.Config.ChannelsConfig channelsConfig;

		public ChannelSettingsBuilder(Gardalor.Config.ChannelsConfig channelsConfig)
		{
			this.channelsConfig = channelsConfig;
		}

		public string FormatSecChannelsCount()
		{
			// The count is raised by one to name the next item, so a SecChannelsCount of 3 fills
			// the format with 4.
			int num = this.channelsConfig.SecChannelsCount + 1;
			return string.Format(LocalizedMessages.LocalizedStrings.ChannelNames.SecChannelNameFormat(), num);
		}

		public string FormatSecObjectsCount()
		{
			int num = this.channelsConfig.SecObjectsCount + 1;
			return string.Format(LocalizedMessages.LocalizedStrings.ChannelNames.SecObjectNameFormat(), num);
		}

		public void RegisterEventHandlers(Gardalor.Config.SecChannel channel)
		{
			// Events marked NotUseInScenarios, or with no default actions, are skipped and get no
			// handler entry.
			foreach (EventDescription e in AppServices.ApplicationContext.GetInstance().EventDescriptions.Values)
			{
				if (!e.NotUseInScenarios && e.ActionsByDefault.Any<object>())
				{
					List<global::Gardalor.Scenario.ScenarioAction> list = new List<global::Gardalor.Scenario.ScenarioAction>();
					// Each of the four marker types present in ActionsByDefault adds one
					// non-broadcast action aimed only at this channel. The actions are added in a
					// fixed order, so an event marked for both alarm and enable-recording gets a
					// two-item list, with the alarm action first.
					if (e.ActionsByDefault.Any((object x) => x is EventGeneratesAlarmByDefault))
					{
						global::Gardalor.Scenario.ScenarioAction scenarioAction = new global::Gardalor.Scenario.ScenarioAction
						{
							OwnerChannelId = channel.Id
						};
						scenarioAction.ChannelIdList.Add(channel.Id);
						scenarioAction.UseBroadcast = false;
						scenarioAction.Action = new global::Gardalor.Action_.GenerateAlarmAction();
						list.Add(scenarioAction);
					}
					if (e.ActionsByDefault.Any((object x) => x is EventEnableRecordingByDefault))
					{
						global::Gardalor.Scenario.ScenarioAction scenarioAction2 = new global::Gardalor.Scenario.ScenarioAction
						{
							OwnerChannelId = channel.Id
						};
						scenarioAction2.ChannelIdList.Add(channel.Id);
						scenarioAction2.UseBroadcast = false;
						scenarioAction2.Action = new global::Gardalor.Action_.EnableRecAction(global::Gardalor.RecordInitiatorTypes.EventHandler);
						list.Add(scenarioAction2);
					}
					if (e.ActionsByDefault.Any((object x) => x is EventDisableRecordingByDefault))
					{
						global::Gardalor.Scenario.ScenarioAction scenarioAction3 = new global::Gardalor.Scenario.ScenarioAction
						{
							OwnerChannelId = channel.Id
						};
						scenarioAction3.ChannelIdList.Add(channel.Id);
						scenarioAction3.UseBroadcast = false;
						scenarioAction3.Action = new global::Gardalor.Action_.DisableRecAction(global::Gardalor.RecordInitiatorTypes.EventHandler);
						list.Add(scenarioAction3);
					}
					if (e.ActionsByDefault.Any((object x) => x is EventAddToDoorphoneLogByDefault))
					{
						global::Gardalor.Scenario.ScenarioAction scenarioAction4 = new global::Gardalor.Scenario.ScenarioAction
						{
							OwnerChannelId = channel.Id
						};
						scenarioAction4.ChannelIdList.Add(channel.Id);
						scenarioAction4.UseBroadcast = false;
						scenarioAction4.Action = new global::Gardalor.Action_.AddToEventsLogAction();
						list.Add(scenarioAction4);
					}
					// The handler list is keyed by the event's GUID.
					channel.EventHandlers.Add(e.GUID, list);
				}
			}
		}

		public Dictionary<Guid, byte[]> SerializeAnalystsSettings(Gardalor.Config.SecChannel channel)
		{
			Dictionary<Guid, byte[]> dictionary = new Dictionary<Guid, byte[]>();
			foreach (KeyValuePair<Guid, byte[]> item in channel.AnalystsSettings)
			{
				Guid key = item.Key;
				AppServices.AnalystDescriptor descriptor;
				// Entries with no known descriptor, or whose descriptor has no transformer type,
				// keep their original bytes.
				if (!AppServices.ApplicationContext.GetInstance().AnalystDescriptors.TryGetValue(key, out descriptor) || descriptor.SettingsTransformerType == null)
				{
					dictionary.Add(key, item.Value);
				}
				else
				{
					// A new transformer is created for every entry, so its type needs a
					// constructor that Activator.CreateInstance can call with no arguments.
					DeviceTypes.ISettingsTransformer transformer = (DeviceTypes.ISettingsTransformer)Activator.CreateInstance(descriptor.SettingsTransformerType);
					object obj = this.GetAnalystSettings(key, channel);
					// A null result means the analyst is not attached or has no non-null stored
					// settings, so the original bytes are kept.
					if (obj == null)
					{
						dictionary.Add(key, item.Value);
					}
					else
					{
						object obj2 = transformer.Transform(obj);
						MemoryStream memoryStream = new MemoryStream();
						Utilities.BinarySerializer.Serialize(memoryStream, obj2);
						dictionary.Add(key, memoryStream.ToArray());
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns the deserialized settings for an attached analyst, checking AnalystsSettings
		/// first and then EventProcessorsSettings, or returns null when neither holds non-null
		/// bytes.
		/// </summary>
		private object GetAnalystSettings(Guid pluginId, Gardalor.Config.SecChannel channel)
		{
			object result = null;
			if (channel == null)
			{
				return result;
			}
			// The channel id is read before the try block so that the error message can include
			// it.
			Guid id = channel.Id;
			try
			{
				if (channel.IsAttachedAnalyst(pluginId))
				{
					byte[] settings;
					AppServices.SettingsDeserializer deserializer = new AppServices.SettingsDeserializer();
					if (channel.AnalystsSettings.TryGetValue(pluginId, out settings) && settings != null)
					{
						result = deserializer.Deserialize(pluginId, settings);
					}
					else if (channel.EventProcessorsSettings.TryGetValue(pluginId, out settings) && settings != null)
					{
						result = deserializer.Deserialize(pluginId, settings);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				// Any failure is wrapped with the plugin and channel ids, logged and rethrown, so
				// callers receive a GardalorException rather than the original exception.
				Gardalor.GardalorException ex2 = new Gardalor.GardalorException(string.Format("Could not get the settings of the plugin {0} of the canale {1}", pluginId, id), ex);
				AppServices.ErrorLogger.LogError(ex2, string.Empty);
				throw ex2;
			}
		}
	}
}
