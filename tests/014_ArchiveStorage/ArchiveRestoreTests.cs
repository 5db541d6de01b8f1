using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// An event database broken on disk (its header overwritten) beside a level-0 nbackup of it: the archive's
        /// backup pass (5 s after the start) finds it needs recovery, restarts the Firebird server by the setting
        /// FirebirdRestartCommand (here a probe that the machine's shared server answers: it is not restarted from a
        /// test), and restores the database from its backup levels (nbackup -R); the event stored before is found again.
        /// </summary>
        [Fact]
        public void ABrokenEventDatabaseIsRestoredFromItsBackupLevels()
        {
            var password = Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD");
            settings.FirebirdToolsFolder = "/usr/bin";
            settings.FirebirdRestartCommand = $"/usr/bin/fbsvcmgr 127.0.0.1:service_mgr -user SYSDBA -password {password} -info_server_version";
            config.FirebirdConfig.Pooling = false;
            var drive = NewDrive("restore");
            SetUp(config, settings, drive);
            var archive = Start(drive, true);
            var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
            archive.AddEvent(CoreEvent.CreateSystemEvent(new ArchiveWriteSpeedEvent(7.5) { EventTime = T0 }, initiator, EventCategories.Info));
            Func<ArchiveManager, int> find = a => a.FindUnifiedLogEvents(new FindUnifiedLogEventsOptions(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { CoreEvent.SystemEventId }),
                SelectedItems<EventCategories>.CreateAll(), SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ArchiveWriteSpeedEvent).GUID }),
                T0.AddMinutes(-1), T0.AddMinutes(1), SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), true, 0, 100, null,
                ArchiveTypes.Video), out List<IArchiveEventWithInitiator> _);
            Assert.True(Wait(() => find(archive) == 1, 30000), "stored");
            archive.StopDatabaseWriter();
            archive.StopWorker(20000);
            started.Clear();
            // Its backup thread notices the stop within 5 s: none of its passes may meet the broken file.
            System.Threading.Thread.Sleep(6000);

            var db = Directory.GetFiles(Path.Combine(drive.DriveName, "Archive", "db"), "FDBU_*.fdb").Single();
            Assert.Equal(0, Run("/usr/bin/nbackup", $"-U SYSDBA -P {password} -B 0 {db} {db}.BKP0"));
            using (var file = new FileStream(db, FileMode.Open, FileAccess.Write))
                file.Write(new byte[4096], 0, 4096);

            // The broken file is kept as <db>.CRPT and the database restored in its place.
            var restarted = Start(drive, true);
            Assert.True(Wait(() => File.Exists(db + ".CRPT") && find(restarted) == 1, 90000), "restored");
        }
    }
}
