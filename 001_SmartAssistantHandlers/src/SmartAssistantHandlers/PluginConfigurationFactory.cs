/*
 * Builds the plugin list from the common configuration. Every enabled channel contributes the ids
 * of its available analyst plugins, duplicate ids are dropped, and each remaining id becomes a
 * PluginInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;
using MessengerBotIntegration.SmartAssistant.Types;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Этот класс создаёт конфигурацию плагинов.
    /// </summary>
    public static class PluginConfigurationFactory
    {
        /// <summary>
        /// Преобразует настройки БД к DTO классу.
        /// </summary>
        /// <param name="commonConfig">Конфигурация БД.</param>
        /// <returns>Конфигурация плагинов.</returns>
        public static PluginsConfiguration CreatePluginConfiguration(CommonConfig commonConfig)
        {
            // Starts with an empty list, so if building the collection throws inside the try, the
            // caller still gets an empty collection after the error is logged.
            var config = new PluginsConfiguration
            {
                PluginsConfigurationsCollection = new List<PluginInfo>()
            };
            try
            {
                // Disabled channels are skipped and the ids from the rest are flattened. Distinct
                // leaves one entry per id, so two channels reporting the same plugin produce a
                // single PluginInfo.
                var pluginsCollection = commonConfig.ChannelsConfig.SecChannels
                        .Where(x => !x.IsDisabled)
                        .SelectMany(x => x.GetAvailableAnalystPlugins(x.Id))
                        .Distinct()
                        .Select(x => new PluginInfo
                        {
                            Id = x
                        });
                config.PluginsConfigurationsCollection = pluginsCollection;
            }
            catch (Exception e)
            {
                ServiceNames.Diagnostics2.LogError(e, "Could not construct plugin configuration.(FBC35DED-F3AE-42A9-9D67-6FB48CAC6A11)");
            }
            return config;
        }
    }
}
