/*
 * Bridges one installed analyst plugin and a channel's configuration over REST JSON. The
 * constructor resolves the plugin by id from the analyst registry. Reads gather channel-level
 * settings from AnalystSettingsFactory and plugin-wide settings from the binary blob in
 * cfg.PluginSettings, then let the plugin render them as JSON through JsonSettingsSerializer.
 * Writes let the plugin parse the sent JSON against those current settings and store the non-null
 * halves back as binary blobs. Whether the plugin is attached to the channel travels separately,
 * as an Enabled property handled by ApplyEnabledState.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using ConfigStorage.Rest.Configure.Objects.Channels.PeopleCounting;
using Newtonsoft.Json.Linq;
using AnalystConfigHolder = AccessRules.AnalystConfigHolder;
using IAnalyst = AccessRules.IAnalyst;
using SerializerBase = AccessRules.SerializerBase;
using BinarySerializer = ConfigSerializer.BinarySerializer;
using AnalystSettingsFactory = AppEnvironment.AnalystSettingsFactory;
using AnalystRegistry = AppEnvironment.AnalystRegistry;
using AnalystRegistration = AppEnvironment.AnalystRegistration;

namespace AnalystConfiguration
{
	class ChannelAnalystBinding
    {
        readonly Guid pluginId;
        readonly IAnalyst plugin;
        readonly SerializerBase serializer;

        /// <summary>
        /// Throws RestUnknownException when no analyst with this id is registered, so an unknown id
        /// fails at construction.
        /// </summary>
        public ChannelAnalystBinding(Guid pluginId)
        {
            this.pluginId = pluginId;
            plugin = getPluginObject(pluginId);
            serializer = new JsonSettingsSerializer();
        }



        /// <summary>
        /// The plugin's JSON must be an object without its own Enabled property, since JObject.Add
        /// rejects a duplicate name; Enabled reflects whether the channel lists this plugin id.
        /// </summary>
        public object GetAnalystState(CommonConfig cfg, SecChannel channel)
        {
            AnalystConfigHolder settings = getSettingsForClient(cfg, channel);
            JObject serialized = JObject.Parse(plugin.GetSettingsJson(settings, serializer));

            bool enabled = channel.AttachedAnalysts.Contains(pluginId);
            serialized.Add("Enabled", enabled);
            return serialized;
        }
    
        /// <summary>
        /// Only saves settings; the Enabled flag in the same payload is not read here and needs
        /// ApplyEnabledState.
        /// </summary>
        public void SaveAnalystState(CommonConfig cfg, SecChannel channel, String sentData)
        {
            AnalystConfigHolder settings = getSettingsForClient(cfg, channel);
            AnalystConfigHolder localSettings = plugin.ParseSettingsJson(sentData, settings, serializer);
            setSettings(cfg, channel, localSettings);
        }

        /// <summary>
        /// A payload without Enabled changes nothing. Otherwise the id is added or removed at most
        /// once, and UseAnalysts is recomputed from the whole list, so removing the only attached
        /// analyst turns it off.
        /// </summary>
        public void ApplyEnabledState(SecChannel channel, string sentData)
        {
            bool? enabled = getEnabledProperty(sentData);
            if(enabled == null)
            {
                return;
            }

            if(enabled.Value)
            {
                if (!channel.AttachedAnalysts.Contains(pluginId))
                {
                    channel.AttachedAnalysts.Add(pluginId);
                }
            }
            else
            {
                if (channel.AttachedAnalysts.Contains(pluginId))
                {
                    channel.AttachedAnalysts.Remove(pluginId);
                }
            }
            channel.UseAnalysts = channel.AttachedAnalysts.Any();
        }

        /// <summary>
        /// The property lookup is case-sensitive, so an enabled property in lower case counts as
        /// absent.
        /// </summary>
        bool? getEnabledProperty(String json)
        {
            var jObject = JObject.Parse(json);
            var enabledToken = jObject.GetValue("Enabled");
            if (enabledToken == null)
            {
                return null;
            }
            return enabledToken.Value<bool>();
        }

        AnalystConfigHolder getSettingsForClient(CommonConfig cfg, SecChannel channel)
        {
            AnalystConfigHolder settings = new AnalystConfigHolder()
            {
                PluginSettings = null,
                ChannelSettings = null,
            };

            var sensorSettings = new AnalystSettingsFactory();

            settings.ChannelSettings = sensorSettings.GetChannelSettings(pluginId, channel);

            // A missing key or an empty blob leaves PluginSettings null for the plugin to handle.
            if (cfg.PluginSettings.ContainsKey(pluginId))
            {
                byte[] bytes = cfg.PluginSettings[pluginId];
                if (bytes != null && bytes.Length > 0)
                {
                    using (MemoryStream ms = new MemoryStream(bytes))
                    {
                        settings.PluginSettings = BinarySerializer.Deserialize(ms);
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// A null half is skipped, so its previously stored blob stays as it was.
        /// </summary>
        void setSettings(CommonConfig cfg, SecChannel channel, AnalystConfigHolder settings)
        {

            if(settings.ChannelSettings != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    BinarySerializer.Serialize(ms, settings.ChannelSettings);
                    channel.AnalystsSettings[pluginId] = ms.ToArray();
                }
            }

            if(settings.PluginSettings != null)
            {
                using(MemoryStream ms = new MemoryStream())
                {
                    BinarySerializer.Serialize(ms, settings.PluginSettings);
                    cfg.PluginSettings[pluginId] = ms.ToArray();
                }
            }

        }

        IAnalyst getPluginObject(Guid pluginId)
        {
            AnalystRegistration plugin;
            if (!AnalystRegistry.GetEventRegistry().Analysts.TryGetValue(pluginId, out plugin))
            {
                throw new RestUnknownException(string.Format("Analyst with Id = {0} is not installed on the server", pluginId));
            }
            return Activator.CreateInstance(plugin.AnalystType) as IAnalyst;
        }

    }

}
