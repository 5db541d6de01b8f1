using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// The built server (045 exe, `-instance 48`, its archive data folder and Firebird tools folder set in its
        /// config file, one plug-in) with a drive folder in its server settings: its plug-in's saveable event types
        /// join the archive's event types, it sets the drive up for its archive, its archive
        /// worker's write-speed event goes through the server's event entry (GenerateEvent) into the drive's unified
        /// log database; with yesterday's level-0 backup beside its database and the database left locked by nbackup
        /// without its delta file, its backup pass repairs the database and takes and checks the next backup level; a
        /// stop leaves the archive cleanly stopped, a killed server's next start recovers it; the stored event is found
        /// again on the same drive afterwards.
        /// </summary>
        [Fact]
        public void RunningServerSetsUpItsDriveStoresBacksUpAndRepairsItsEventsAndKeepsItsStateOverARestart()
        {
            var built = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(built, "Gardalor.sln")))
                built = Path.GetDirectoryName(built.TrimEnd(Path.DirectorySeparatorChar));
            built = Path.Combine(built, "045_AppClient", "bin", "Debug", "net48");
            var app = Path.Combine(root, "server");
            foreach (var file in Directory.GetFiles(built, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(built.Length + 1);
                if (relative.StartsWith("Logs") || (relative.StartsWith("Config") && !relative.EndsWith("SingleServerConfig.xml")) || !relative.Contains(".") && !relative.Contains("/"))
                    continue;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(app, relative)));
                File.Copy(file, Path.Combine(app, relative));
            }
            var exeConfig = Path.Combine(app, "045_AppClient.exe.config");
            File.WriteAllText(exeConfig, File.ReadAllText(exeConfig).Replace("<configuration>",
                "<configuration><appSettings><add key=\"ArchiveDataFolder\" value=\"ArchiveData\" /><add key=\"FirebirdToolsFolder\" value=\"/usr/bin\" /></appSettings>"));
            // A plug-in with two saveable event types (037's shelf state and alert).
            Directory.CreateDirectory(Path.Combine(app, "Plugins"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "037_ShelfFullness.dll"), Path.Combine(app, "Plugins", "037_ShelfFullness.dll"));
            var drive = NewDrive("d4");
            var serverSettings = ServerSettings.GetDefaultServerSettings(1);
            serverSettings.IsPortOpeningEnable = false; // no iptables call from a test server
            serverSettings.archiveDrivesList.Add(drive);
            var settingsPath = Path.Combine(app, "Config", "ServerSettings.xml");
            using (var stream = File.Create(settingsPath))
                new XmlSerializer(typeof(ServerSettings)).Serialize(stream, serverSettings);

            var log = RunServer(app, output => output.Contains("system event ArchiveWriteSpeedEvent"), false);
            Assert.Contains("Archive: saveable event types of the plug-ins: 2", log);
            Assert.Contains("%%% launched an archive record.", log);
            Assert.Contains("system event ArchiveWriteSpeedEvent", log);
            Assert.Contains("Exit code 0", log);
            using (var stream = File.OpenRead(settingsPath))
                drive = ((ServerSettings)new XmlSerializer(typeof(ServerSettings)).Deserialize(stream)).archiveDrivesList.Single();
            var archiveConfig = ArchiveConfig.Deserialize(Path.Combine(app, "Config", "ArchiveConfig.xml"), null);
            Assert.Equal(archiveConfig.ArchiveId, ArchiveLogicDriveConfig.Deserialize(Path.Combine(drive.DriveName, "Archive", "ArchiveLogicDrive.xml"), null).ArchiveId);
            var db = Directory.GetFiles(Path.Combine(drive.DriveName, "Archive", "db"), "FDBU_*.fdb").Single();

            // Yesterday's level-0 backup (the server's own first one waits until the database is a day old), then the
            // database left locked by nbackup with its delta file lost: the server's backup pass repairs the database
            // (nbackup -F) and takes the next level (nbackup -B 1), kept only when its restore (nbackup -R) opens.
            Nbackup("-B", "0", db, db + ".BKP0");
            File.SetLastWriteTimeUtc(db + ".BKP0", DateTime.UtcNow.AddDays(-2));
            Nbackup("-L", db);
            File.Delete(db + ".delta");
            // Stopped cleanly, the next start finds the archive in order; killed, the next start recovers it.
            log = RunServer(app, output => output.Contains("%%% launched an archive record.") && File.Exists(db + ".BKP1")
                && File.GetLastWriteTimeUtc(db + ".BKP1") < DateTime.UtcNow.AddSeconds(-5), true);
            Assert.DoesNotContain("Start recovery", log);
            Assert.True(File.Exists(db + ".BKP1") && !File.Exists(db + ".delta") && !File.Exists(db + ".RST"));
            log = RunServer(app, output => output.Contains("%%% launched an archive record."), false);
            Assert.Contains("%%% The incorrect completion of the application is detected.Start recovery.", log);

            // The event the server stored is found on its drive.
            SetUp(archiveConfig, settings, drive);
            var archive = Start(drive, true, archiveConfig);
            List<IArchiveEventWithInitiator> found = null;
            Assert.True(Wait(() => archive.FindUnifiedLogEvents(new FindUnifiedLogEventsOptions(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { CoreEvent.SystemEventId }),
                SelectedItems<EventCategories>.CreateAll(), SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ArchiveWriteSpeedEvent).GUID }),
                DateTime.UtcNow.AddHours(-1), DateTime.UtcNow, SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), true, 0, 100, null,
                Gardalor.NewArchive.ArchiveTypes.Video), out found) > 0, 30000));
            Assert.IsType<ArchiveWriteSpeedEvent>(found.Single().RawEvent);
            Assert.Equal(EventInitiatorTypes.System, found.Single().EventInitiator.EventInitiatorType);
        }

        private static void Nbackup(params string[] arguments)
        {
            var info = new ProcessStartInfo("/usr/bin/nbackup", "-U SYSDBA -P " + Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD") + " " + string.Join(" ", arguments))
                { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(info))
            {
                process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(30000) && process.ExitCode == 0);
            }
        }

        /// <summary>Starts the server, waits (up to 2 min) until its output is as asked, then stops it with a console line (or kills it); returns its output.</summary>
        private static string RunServer(string app, Func<string, bool> until, bool kill)
        {
            var output = new StringBuilder();
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(app, "045_AppClient.exe") + "\" -instance 48")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = app
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var server = Process.Start(info))
            {
                server.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                server.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                Wait(() => { lock (output) return server.HasExited || until(output.ToString()); }, 120000);
                if (kill)
                {
                    server.Kill();
                    server.WaitForExit(30000);
                }
                else
                {
                    server.StandardInput.WriteLine();
                    if (!server.WaitForExit(60000))
                        server.Kill();
                    server.WaitForExit(30000);
                    lock (output) output.AppendLine("Exit code " + server.ExitCode);
                }
                lock (output) return output.ToString();
            }
        }
    }
}
