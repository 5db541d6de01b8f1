using System;
using System.Collections.Generic;
using System.Reflection;
using App.Client.PluginLoading;
using CrossCameraGrouping;
using Gardalor.RealTimeFrameProviding;
using Npgsql;
using Tests.PluginLoading;
using Xunit;

namespace Tests.ArchiveStorage
{
    // The object store's cleanup: 039's channel started by 045's feeder with the server's archive (045
    // ServerArchiveService over a 014 recording) makes 004's store with that archive as its frame searcher, and the
    // store's cleanup runs on its period: the object tables ending before the archive's earliest frame are dropped.
    public partial class ArchiveStorageTests
    {
        [Fact]
        public void ObjectStoreCleanupDropsTheTablesOlderThanTheServersArchive()
        {
            var archive = RecordVideo("modb");
            var password = Environment.GetEnvironmentVariable("GARDALOR_PG_PASSWORD");
            Assert.True(new MoDbPostgreSqlStorage(DatabaseConnection.CreateModbConnection("127.0.0.1", 5432, "postgres", password)).IsInitialized());
            // object tables (named by their end) ending a minute before and a minute after the archive's first frame (T0)
            string older = "motionobjects_" + T0.AddMinutes(-1).ToString("yyyy_MM_dd__HH_mm_ss"), younger = "motionobjects_" + T0.AddMinutes(1).ToString("yyyy_MM_dd__HH_mm_ss");
            bool Exists(string table) => (long)Sql("select count(*) from information_schema.tables where table_name = @name", table) == 1;
            object Sql(string text, string name = null)
            {
                using (var connection = new NpgsqlConnection("Host=127.0.0.1;Port=5432;Username=postgres;Database=modb;Password=" + password))
                using (var command = new NpgsqlCommand(text, connection))
                {
                    connection.Open();
                    command.Parameters.AddWithValue("name", name ?? "");
                    return command.ExecuteScalar();
                }
            }
            Sql("create table " + older + " (id int); create table " + younger + " (id int)");
            try
            {
                // the server's store is made anew by the first channel (it keeps the first searcher it is given)
                typeof(MoDbStorageManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                var registry = PluginFolder.Load(null, "004_CrossCameraGrouping", "039_InteractiveSearchHost");
                var service = new ServerArchiveService(() => archive, new Tests.FaceDetection.FaceDetectionTests.Config());
                using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => { }))
                {
                    feeder.Start(new[] { new AnalystChannelSetting(channel, new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D"), null) { Archive = service } });
                    Assert.True(Wait(() => !Exists(older), 30000));
                }
                Assert.True(Exists(younger));
            }
            finally
            {
                Sql("drop table if exists " + older + "; drop table if exists " + younger);
            }
        }
    }
}
