extern alias a010;
using System;
using System.IO;
using System.Linq;
using Gardalor.Rest.Exceptions;
using a010::Gardalor.Rest.Exceptions;
using Xunit;
using a010::AnalystConfiguration;
using AppEnvironment;
using a010::AppEnvironment;
using a010::Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Config;
using a010::Gardalor.Config;
using Newtonsoft.Json.Linq;
using ArchiveLimits = a010::EventUtilities.ArchiveConstants.RecordingLimits;
using ConfigStorageAdapter = a010::ConfigUpdates.ConfigStorageAdapter;

namespace Tests.AnalystConfiguration
{
    public class ConfigStorageTests
    {
        static ConfigStorageTests()
        {
            // The storage paths are fixed when first read; they go under a folder of the test.
            AppPaths.DataPath = Path.Combine(Path.GetTempPath(), "gardalor-010-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void SavedConfigIsReadBackAndAnOlderCopySurvivesADamagedFile()
        {
            var store = new ConfigurationStore(StoragePaths2.AlternatePaths, ErrorLog.GetLogger("test"));
            var first = new CommonConfig("hash") { Name = "first" };
            var second = new CommonConfig("hash") { Name = "second" };
            second.Servers.Add(new SecServer { Id = Guid.NewGuid(), Name = "srv", Ip = "127.0.0.1", Port = 8080 });

            store.SaveCommonConfig(first);
            store.SaveCommonConfig(second);

            var read = store.GetCommonConfigFromFile();
            Assert.Equal("second", read.Name);
            Assert.Equal(second.RevId, read.RevId);
            Assert.Equal("127.0.0.1", read.Servers.Single().Ip);

            // The newest file is damaged: the copy kept before it is read instead.
            var file = Path.Combine(StoragePaths2.AlternatePaths.GetDataDirectory(), StoragePaths2.AlternatePaths.GetConfigFilePath());
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            Assert.Equal("first", store.GetCommonConfigFromFile().Name);
        }

        [Fact]
        public void ArchiveSettingsAreClampedAndUnsupportedDeviceArchiveIsRejected()
        {
            var applier = new ArchiveSettingsApplier(new ConfigStorageAdapter(new EventRegistry()));
            var channel = new SecChannel { Id = Guid.NewGuid() };

            applier.ApplyArchiveSettings(channel, new RestArchiveSettings { PreMotionDetectionRecSecs = 1000, PostMotionDetectionRecSecs = -5 }, false);
            Assert.Equal(ArchiveLimits.MaxPreMotionRecSecs, channel.ArcPreMDRecTime);
            Assert.Equal(ArchiveLimits.MinPostMotionRecSecs, channel.ArcPostMDRecTime);

            // The camera model is unknown to the device catalogue, so it has no archive of its own.
            Assert.Throws<RestParsingException>(() =>
                applier.ApplyArchiveSettings(channel, new RestArchiveSettings { DeviceArchiveEnabled = true }, false));
        }

        [Fact]
        public void RestGroupsAreAddedListedAndDuplicatesRefused()
        {
            var router = new RequestRouter(new ConfigStorageAdapter(new EventRegistry()));
            var config = new CommonConfig("hash");

            var endpoint = router.Route("http://127.0.0.1:8080/configure/groups");
            var json = "[{\"Name\":\"Operators\",\"ConfiguringType\":\"Operator\"}]";
            var created = (RestObjectsCreated)endpoint.Post(config, json);

            Assert.Single(config.UserGroups);
            Assert.Equal("Operators", config.UserGroups[0].Name);
            var listed = endpoint.Get(config) as System.Collections.IEnumerable;
            Assert.Single(listed.Cast<object>());

            Assert.Throws<RestParsingException>(() => endpoint.Post(config, json));
            Assert.Throws<RestNotFoundException>(() => router.Route("http://127.0.0.1:8080/configure/groups/not-a-guid"));

            // a view profile places bound channels in the cells of its grid (3x3: 0..8; the processor posts on a copy of the config)
            var channel = Guid.NewGuid();
            config.ChannelsBindings[channel] = new ChannelBindings();
            var profiles = router.Route("http://127.0.0.1:8080/configure/viewprofiles");
            Func<int, string> profile = cell => "[{\"Name\":\"Hall\",\"GridType\":\"p3x3\",\"ChannelsPositions\":[{\"ChannelId\":\"" + channel + "\",\"GridIndex\":" + cell + "}]}]";
            Assert.Throws<RestParsingException>(() => profiles.Post(config, profile(9)));
            profiles.Post(config, profile(8));
            Assert.Contains("{\"GridIndex\":8,\"ChannelId\":\"" + channel + "\"}", Newtonsoft.Json.JsonConvert.SerializeObject(profiles.Get(config)));
        }

        /// <summary>
        /// A security object put under its own child, or given its parent as a child, is refused and the tree
        /// keeps both; an operator group reads back with its channel access and workplace options.
        /// </summary>
        [Fact]
        public void RestKeepsTheObjectTreeAndShowsAnOperatorGroupItsOptions()
        {
            var router = new RequestRouter(new ConfigStorageAdapter(new EventRegistry()));
            var config = new CommonConfig("hash");
            Guid hall = Guid.NewGuid(), room = Guid.NewGuid(), channel = Guid.NewGuid();
            var secobjects = router.Route("http://127.0.0.1:8080/configure/secobjects");
            secobjects.Post(config, "[{\"Id\":\"" + hall + "\",\"Name\":\"Hall\"},{\"Id\":\"" + room + "\",\"Name\":\"Room\",\"ParentId\":\"" + hall + "\"}]");
            Assert.Throws<RestParsingException>(() => secobjects.Put(config, "[{\"Id\":\"" + hall + "\",\"ParentId\":\"" + room + "\"}]"));
            Assert.Throws<RestParsingException>(() => secobjects.Put(config, "[{\"Id\":\"" + room + "\",\"ChildObjects\":[{\"Id\":\"" + hall + "\"}]}]"));
            Assert.Equal(new[] { hall, room }, config.ChannelsConfig.RootSecObject.AllObjects().Skip(1).Select(o => o.Id));

            config.ChannelsBindings[channel] = new ChannelBindings();
            var groups = router.Route("http://127.0.0.1:8080/configure/groups");
            var id = ((RestObjectsCreated)groups.Post(config, "[{\"Name\":\"Operators\",\"ConfiguringType\":\"Operator\"}]")).CreatedObjectsIds.Single();
            var operators = JObject.FromObject(router.Route("http://127.0.0.1:8080/configure/groups/" + id).Get(config));
            Assert.Equal(channel, (Guid)operators["ChannelsAccessOptions"]["ChannelsRealtimeAllowed"].Single());
            Assert.Equal(JTokenType.Object, operators["WorkplaceOptions"].Type);
        }

        /// <summary>
        /// A non-administrator's save, merged as SaveConfigProcessor merges it (the stored config, then the submitted one):
        /// a folder the submission lacks is kept, less the channels the submission has elsewhere; two such channels side by
        /// side both leave it, so each channel is in the result once.
        /// </summary>
        [Fact]
        public void SavedConfigOfAUserKeepsEachChannelOnce()
        {
            var stored = new CommonConfig("hash");
            var folder = new SecObject { Id = Guid.NewGuid(), Name = "Hall" };
            SecChannel first = new SecChannel { Id = Guid.NewGuid(), Name = "First" }, second = new SecChannel { Id = Guid.NewGuid(), Name = "Second" };
            stored.ChannelsConfig.AddSecObject(null, folder);
            stored.ChannelsConfig.AddChannel(folder, first);
            stored.ChannelsConfig.AddChannel(folder, second);
            var submitted = stored.GetDeepCopy();
            submitted.ChannelsConfig.RemoveSecObject(folder.Id);
            submitted.ChannelsConfig.AddChannel(null, first);
            submitted.ChannelsConfig.AddChannel(null, second);
            var user = new User { Name = "op", Group = new UserGroup { Id = Guid.NewGuid(), CanConfigureChannels = true } };

            var saved = new UserConfigBuilder(user, stored, submitted).Build();
            Assert.Equal(new[] { first.Id, second.Id }, saved.ChannelsConfig.SecChannels.Select(c => c.Id));
        }

        /// <summary>
        /// GET /configure/servers/{id}: the server's licence beside what the config uses on it, counted as the licence
        /// counts it (067 LicenseLimiter): enabled channels bound to it with their PTZ and analysts, channels it reserves.
        /// </summary>
        [Fact]
        public void ServerViewShowsItsLicenceBesideWhatTheConfigUsesOnIt()
        {
            Guid server = Guid.NewGuid(), other = Guid.NewGuid();
            var config = new CommonConfig("hash");
            config.Servers.Add(new SecServer { Id = server, Name = "Main", LicParams = new LicParams { MaxCameras = 8, MaxPTZChannels = 2 } });
            config.Servers.Add(new SecServer { Id = other, Name = "Other" });
            var dome = new SecChannel { Id = Guid.NewGuid(), Name = "Dome", IsPTZ = true };
            dome.AttachedAnalysts.Add(new Guid("3fd6a594-8795-44f9-b1e1-8d53112e518c"));   // the people counter
            var off = new SecChannel { Id = Guid.NewGuid(), Name = "Off", IsPTZ = true, IsDisabled = true };
            var backed = new SecChannel { Id = Guid.NewGuid(), Name = "Backed" };
            foreach (var channel in new[] { dome, off, backed })
                config.ChannelsConfig.AddChannel(null, channel);
            config.ChannelsBindings[dome.Id] = new ChannelBindings { ServerId = server };
            config.ChannelsBindings[off.Id] = new ChannelBindings { ServerId = server };
            config.ChannelsBindings[backed.Id] = new ChannelBindings { ServerId = other, ReservedServerId = server };

            var view = new ServerMapper().GetServer(config, server);
            Assert.Equal(new int?[] { 8, 2 }, new[] { view.TotalLicParams.Channels, view.TotalLicParams.PtzChannels });
            Assert.Equal(new int?[] { 1, 1, 1, 1, 0 }, new[] { view.UsedLicParams.Channels, view.UsedLicParams.PtzChannels, view.UsedLicParams.PeopleCounterChannels,
                view.UsedLicParams.ReservedChannels, view.UsedLicParams.SoundChannels });
        }
    }
}
