/*
 * Exposes the two faces modules, named light and complete, as catalog entries bound to the
 * server's cameras. Both public methods need the server session and command sender from the shared
 * ServerContext, and they throw a RestUnknownException until both exist. Each call builds fresh
 * descriptors that start disabled with a null schedule. A module attached to an enabled camera is
 * switched on and given a FaceDataStore that addresses that camera and module. LookupEntry
 * additionally picks the camera whose channel settings carry the requested database id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using ArchiveQueries;
using FaceRecognition.Common;

namespace FaceStorage
{
    internal class FacesModuleService : IFaceCatalog, ICatalogSource
    {
        private readonly ServerContext _directory;

        public FacesModuleService(ServerContext directory)
        {
            _directory = directory;
        }

        public ChannelDescriptor LookupEntry(string moduleName, string databaseId)
        {
            var session = _directory.GetServerSession();
            var commandSender = _directory.GetCommandSender();

            if (commandSender == null || session == null)
            {
                throw new RestUnknownException("Settings not initialized yet. Wait for server initialization.");
            }

            var filteredModules = GetAllFakeAnalystsFacesCaseCommon();
            // The module name is matched case-insensitively against light and complete; any other
            // name is rejected below.
            var analyst = filteredModules.FirstOrDefault(module => module.Name.Equals(moduleName, StringComparison.InvariantCultureIgnoreCase));

            if (analyst == null)
            {
                throw new RestUnknownException("The faces module \"" + moduleName + "\" was not found");
            }

            // Only enabled cameras with this module attached are candidates.
            var channels = session.GetCurrentServerChannels()
                .Where(camera => !camera.IsDisabled && camera.AttachedAnalysts.Contains(analyst.Id))
                .ToList();

            if (!channels.Any())
            {
                throw new RestUnknownException("The camera with faces module \"" + moduleName + "\" was not found");
            }

            foreach (var camera in channels)
            {
                // The first candidate camera whose channel settings hold the requested database
                // id, compared case-insensitively, wins, and later cameras are not examined.
                var dbId = GetDatabaseId(session, analyst.Id, ((ChannelInfo)camera).Id);

                if (!databaseId.Equals(dbId, StringComparison.InvariantCultureIgnoreCase)) continue;

                analyst.SetIsEnabled(true);
                analyst.SetSchedule(new FaceDataStore(commandSender, ((ChannelInfo)camera).Id, analyst.Id));
                return analyst;
            }

            throw new RestUnknownException("The database with Id \"" + databaseId + "\" was not found");
        }

        public IEnumerable<ChannelDescriptor> GetEntries()
        {
            var session = _directory.GetServerSession();
            var commandSender = _directory.GetCommandSender();

            if (commandSender == null || session == null)
            {
                throw new RestUnknownException("Settings not initialized yet. Wait for server initialization.");
            }

            var filteredModules = GetAllFakeAnalystsFacesCaseCommon();
            // resultModules is a separate list holding the same descriptor objects. Removing a
            // module from filteredModules therefore marks it as found without dropping it from the
            // result.
            var resultModules = new List<ChannelDescriptor>(filteredModules);

            foreach (var camera in session.GetCurrentServerChannels().ToList())
            {
                if (camera.IsDisabled) continue;
                SetupAnalystList(camera, filteredModules, resultModules, commandSender);
                // Scanning stops once every module has been found on some camera.
                if (!filteredModules.Any()) break;
            }

            return resultModules;
        }

        /// <summary>
        /// New descriptor objects are built on every call, so state set on them by one request does
        /// not carry into the next.
        /// </summary>
        private static List<ChannelDescriptor> GetAllFakeAnalystsFacesCaseCommon()
        {
            var modules = new List<ChannelDescriptor>();

            var lightModule = new ChannelDescriptor
            {
                Id = new Guid("74C3C7B3-21CC-440D-9AE4-8A041EADC240"),
                Name = "light"
            };
            lightModule.SetIsEnabled(false);
            lightModule.SetSchedule(null);
            modules.Add(lightModule);

            var completeModule = new ChannelDescriptor
            {
                Id = new Guid("F5F3730A-715B-402D-A660-EAAE2832A613"),
                Name = "complete"
            };
            completeModule.SetIsEnabled(false);
            completeModule.SetSchedule(null);
            modules.Add(completeModule);

            return modules;
        }

        private void SetupAnalystList(CameraConfig camera, List<ChannelDescriptor> filteredModules, List<ChannelDescriptor> resultModules, CommandSender commandSender)
        {
            // This walks resultModules, not filteredModules, so an already bound module is rebound
            // by each later enabled camera it is attached to, until the loop in GetEntries stops.
            // With module A on cameras 1 and 2 and module B on camera 3, A ends up bound to camera
            // 2.
            foreach (var analyst in resultModules)
            {
                if (!camera.AttachedAnalysts.Contains(analyst.Id)) continue;

                analyst.SetIsEnabled(true);
                analyst.SetSchedule(new FaceDataStore(commandSender, ((ChannelInfo)camera).Id, analyst.Id));
                filteredModules.Remove(analyst);
            }
        }

        private string GetDatabaseId(ServerSession session, Guid analystId, Guid channelId)
        {
            var pluginSettings =
                session.GetFullPluginSettingsForChannel(analystId, channelId).ChannelSettings as FaceRecognition.Settings.ChannelSettings;
            // Returns an empty string when the channel's settings are not FaceRecognition
            // ChannelSettings.
            return pluginSettings == null ? string.Empty : pluginSettings.DbId;
        }
    }
}
