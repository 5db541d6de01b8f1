/*
 * Matches the two built-in plate recognition modules against the server's channels and gives each
 * matched module a REST-backed record store. Both public lookups first require a plugin host and a
 * REST client from the settings provider. Each call then builds fresh module objects from a fixed
 * list, so no state carries over between calls. FindCar narrows to one module by name, then to the
 * first enabled attached channel whose per-channel database id equals the external id. GetAllCars
 * walks the enabled channels and links modules to cameras that have them attached, stopping once
 * every module has been linked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using AutoVPRSPlugin;
using Framework;

namespace PlateDatabase
{
    internal class PlateRecognitionModuleService : ICarLookup, ICarQueryBase
    {
        private readonly IPluginHostProvider settingsProvider;

        public PlateRecognitionModuleService(IPluginHostProvider settingsHolder)
        {
            settingsProvider = settingsHolder;
        }

        /// <summary>
        /// Returns the named module linked to the channel whose database id matches externalId, and
        /// throws RestUnknownException for each step that finds nothing.
        /// </summary>
        public PlateRecognitionModule FindCar(string analystName, string externalId)
        {
            var serverSettings = settingsProvider.GetPluginHost();
            var plugin = settingsProvider.GetRestClient();
            // Both dependencies come from the host and may still be null before server start, so
            // lookups fail fast with a readable message instead of dereferencing them.
            if ((plugin == null) || (serverSettings == null))
            {
                throw new RestUnknownException("Settings not initialized yet. Wait for server initialization.");
            }

            var remainingAnalysts = CreateKnownModules();
            // The name comparison ignores case, so "Light" or "LIGHT" selects the "light" module.
            var analyst = remainingAnalysts.FirstOrDefault(m => m.Name.Equals(analystName, StringComparison.InvariantCultureIgnoreCase));

            if (analyst == null)
            {
                throw new RestUnknownException("The plate recognition module \"" + analystName + "\" was not found");
            }

            // Only enabled channels that list this module's id among their attached analysts are
            // candidates for the database match.
            var channels = serverSettings.GetCurrentServerChannels().Where(camera => !camera.IsDisabled && camera.AttachedAnalysts.Contains(analyst.Id)).ToList();
            if (!channels.Any())
            {
                throw new RestUnknownException("The camera with plate recognition \"" + analystName + "\" was not found");
            }

            foreach (var channel in channels)
            {
                // Reads the database id stored in this module's settings for this channel;
                // channels without ChannelSettings yield an empty id.
                var id = GetDatabaseId(serverSettings, analyst.Id, channel.Id);
                if (externalId.Equals(id, StringComparison.InvariantCultureIgnoreCase))
                {
                    analyst.IsLinked = true;
                    analyst.RecordStore = new RestCarRecordStore(plugin, channel.Id, analyst.Id);
                    return analyst;
                }
            }

            // Reached when candidate channels exist but none of their database ids equals
            // externalId, compared ignoring case.
            throw new RestUnknownException("The database with Id \"" + externalId + "\" was not found");
        }

        public IEnumerable<PlateRecognitionModule> GetAllCars()
        {
            var serverSettings = settingsProvider.GetPluginHost();
            var plugin = settingsProvider.GetRestClient();
            if ((plugin == null) || (serverSettings == null))
            {
                throw new RestUnknownException("Settings not initialized yet. Wait for server initialization.");
            }

            var remainingAnalysts = CreateKnownModules();
            // The result list is a separate copy, so LinkModules can iterate it while removing
            // linked modules from remainingAnalysts.
            var resultAnalysts = new List<PlateRecognitionModule>(remainingAnalysts);

            foreach (var camera in serverSettings.GetCurrentServerChannels())
            {
                if (camera.IsDisabled) continue;
                LinkModules(camera, remainingAnalysts, resultAnalysts, plugin);
                // Once every module has been linked, the remaining channels are not examined.
                if (!remainingAnalysts.Any()) break;
            }
            return resultAnalysts;
        }

        /// <summary>
        /// Marks every module attached to this camera as linked, points its record store at this
        /// camera and module, and drops it from the still-unlinked collection.
        /// </summary>
        private void LinkModules(ServerChannel camera, ICollection<PlateRecognitionModule> remainingAnalysts, IEnumerable<PlateRecognitionModule> resultAnalysts, IRestClient plugin)
        {
            foreach (var an in resultAnalysts)
            {
                if (!camera.AttachedAnalysts.Contains(an.Id)) continue;
                an.IsLinked = true;
                an.RecordStore = new RestCarRecordStore(plugin, camera.Id, an.Id);
                remainingAnalysts.Remove(an);
            }
        }

        /// <summary>
        /// Returns new instances on every call, so the IsLinked and RecordStore values set by one
        /// lookup never reach another caller.
        /// </summary>
        private static List<PlateRecognitionModule> CreateKnownModules()
        {
            var result = new List<PlateRecognitionModule>
                         {
                             new PlateRecognitionModule {Id = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9"), Name = "complete", IsLinked = false},
                             new PlateRecognitionModule {Id = new Guid("5E779E1C-6AC9-4561-A004-1F4B11760B31"), Name = "light", IsLinked = false}
                         };
            return result;
        }

        /// <summary>
        /// The plugin settings for this module on this channel are only used when they are
        /// ChannelSettings; any other type or a null yields an empty string.
        /// </summary>
        private string GetDatabaseId(IPluginHost serverSettings, Guid analystId, Guid channelId)
        {
            var settings = serverSettings.GetFullPluginSettingsForChannel(analystId, channelId).PluginSettings as ChannelSettings;
            return settings == null ? string.Empty : settings.DbId;
        }
    }
}
