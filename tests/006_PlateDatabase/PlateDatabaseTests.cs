using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Client.PluginLoading;
using AutoVPRSPlugin;
using CommonTools.DataQueue;
using Framework;
using Gardalor.Config;
using Gardalor.PluginHosting;
using Newtonsoft.Json;
using PlateDatabase;
using PlateRecognition.Commands;
using Xunit;

namespace Tests.PlateDatabase
{
    /// <summary>
    /// The car database in the Firebird server of .ci/run, reached over the cars REST plug-in registered with the
    /// server's plug-in registry. The channel worker is left out of the build (GAPS.md), so the test hands the
    /// plug-in's commands to the car command processor over the database, as the worker's command path does.
    /// </summary>
    public class PlateDatabaseTests
    {
        private static readonly Guid ModuleId = new Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9");

        [Fact]
        public void CarsAddedOverRestAreStoredInTheFirebirdDatabaseAndFound()
        {
            var root = Path.Combine(Path.GetTempPath(), "platedb006-" + Guid.NewGuid().ToString("N"));
            AppEnvironment.LogHelper.AppDirectories.DataDirectory = root;
            var general = GeneralSettings.GetDefaultSettings();
            general.IsDedicated = false;
            var dbConfig = new DatabaseConfig("127.0.0.1", 3050, "SYSDBA", Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD"));
            var path = DatabasePaths.BuildDatabasePath(general, "PRDATABASE.fdb", "db1");
            var pair = new ConnectionSettingsPair(new FirebirdConnectionInfo(path, general, dbConfig), new FirebirdConnectionInfo(path, general, dbConfig));
            var processor = new CarBarrierController();
            var worker = Guid.NewGuid();
            var repository = (CarRepository)SessionRegistry.Instance().Acquire(worker, path, "db1", pair, processor);
            var cache = (CarCacheStore)CacheRegistry.Instance().GetOrCreateStore(worker, path, "db1", repository, processor, pair);
            processor.Initialize(ChannelSettings.GetDefaultSettings(), new CarRecordSyncService(cache, repository), new DataQueue<CmdBarrierEvent>(10));
            try
            {
                var registry = new PluginRegistry(new PluginLocalization());
                registry.Add(new CarsRestApiPlugin());
                var host = new ServerPluginHost();
                var channel = new ServerChannel { Id = Guid.NewGuid(), AttachedAnalysts = { ModuleId } };
                var channelSettings = ChannelSettings.GetDefaultSettings();
                channelSettings.DbId = "db1";
                host.AddChannel(channel, ModuleId, new FullPluginSettings { PluginSettings = channelSettings });
                var provider = PluginHostProviders.For(registry);
                provider.PluginHost = host;
                provider.RestClient = new FunctionHostRestClient((module, channelId, command) => processor.ExecuteAsync((CarCommand)command).Result);
                var router = (IRestRouter)registry.RequestHandlers.Single();
                var user = new RestClientInfo("admin", new UserInfo(new[] { ModuleId }, true));
                IRestResource Resource(string route, string query = "")
                {
                    Assert.True(router.TryGetResource(route, out var resource));
                    var values = new Dictionary<string, string> { { "dbid", "db1" } };
                    if (query != "")
                        values["filter"] = query;
                    resource.SetRequest(new RequestContext(values), user);
                    return resource;
                }

                // New database: the three default groups.
                var groups = JsonConvert.SerializeObject(Resource("/api/cars-groups").Get());
                Assert.Contains("\"Allowed\"", groups);
                Resource("/api/cars").Post("{\"license_plate_number\":\"AB123C\",\"model\":\"Volvo\"}");
                Resource("/api/cars").Post("{\"license_plate_number\":\"XY987Z\"}");
                // A second car with the same plate is refused.
                Assert.ThrowsAny<Exception>(() => Resource("/api/cars").Post("{\"license_plate_number\":\"AB123C\"}"));

                var all = JsonConvert.SerializeObject(Resource("/api/cars").Get());
                Assert.Contains("\"total_count\":2", all);
                Assert.Contains("\"license_plate_number\":\"AB123C\"", all);
                Assert.Contains("Complete", JsonConvert.SerializeObject(Resource("/api/carconfig").Get()), StringComparison.OrdinalIgnoreCase);

                // Stored in Firebird: a fresh repository over the same file reads both cars back.
                var stored = new CarRepository(pair, new CarBarrierController(), Guid.NewGuid()).CreateSnapshotAsync().Result.GetRecords().Select(r => r.LicensePlateNumber).ToList();
                Assert.Equal(new[] { "AB123C", "XY987Z" }, stored.OrderBy(p => p));
            }
            finally
            {
                SessionRegistry.Instance().Release(worker, "db1");
            }
        }
    }
}
