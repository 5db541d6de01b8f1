using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ActiveDirectoryAuth;
using Gardalor;
using Gardalor.ActiveDirectory;
using Gardalor.ActiveDirectory.Exceptions;
using Gardalor.Config;
using Gardalor.PlatformDependent.Daemon.Exceptions;
using Gardalor.PlatformDependent.HardwareDiskDrive.Exceptions;
using Gardalor.Util;
using m7PtxAxH3O98Jrwsbct;
using Xunit;

namespace Tests.ActiveDirectoryAuth
{
    /// <summary>
    /// The Linux platform layer (022). One class, so the tests that swap the program runner run one at a time.
    /// Commands that would change this machine are recorded and run as a harmless program instead.
    /// </summary>
    [Collection("Licensing")]   // starts a host (the current host is process-wide)
    public class PlatformLayerTests : IDisposable
    {
        private readonly List<string> commands = new List<string>();

        /// <summary>The server's services as its module tree registers them (this layer through 045 LinuxPlatformModule).</summary>
        private static AppServices.ServiceProvider Server() =>
            AppServices.ServiceHostFactory.Start<App.Client.RootModule>(new ServiceHosting.ServiceHost(new App.Client.CommandHandlerProxy(), new App.Client.ServerService("GalsaVelTest")),
                new ServiceHosting.StartupArguments(new[] { "exe" }, true)).GetServiceProvider();

        private static AppServices.UpdateConfig ServerPlatform() => Server().GetService<AppServices.UpdateConfig>();

        public void Dispose() => ProcessHelper.BeforeStart = null;

        /// <summary>Records each command line; programs not named in <paramref name="allowed"/> run as `echo` with the same arguments.</summary>
        private void Intercept(params string[] allowed)
        {
            ProcessHelper.BeforeStart = startInfo =>
            {
                lock (commands)
                    commands.Add(startInfo.FileName + " " + startInfo.Arguments);
                if (!allowed.Contains(startInfo.FileName))
                    startInfo.FileName = "echo";
            };
        }

        // Directory login against the test directory (slapd on 127.0.0.1:3389, started by .ci/run).
        [Fact]
        public void DirectoryLoginFindsTheUserAndTheGroupByItsSid()
        {
            DebugParams.Instance.DebugServerParams.ActiveDirectoryParams = new DebugActiveDirectoryParams
            {
                Host = "127.0.0.1", Port = 3389, DomainDistinguishedName = "dc=example,dc=org"
            };
            const string alice = "cn=alice,dc=example,dc=org";

            var session = new AuthenticatedSession(new AuthInfo { UserName = alice, Password = "alice-pw" });

            Assert.Equal("S-1-5-21-1-2-3-1001", session.GetCurrentUser().ObjectSid);
            var guests = new ActiveDirectoryGroup("guests", "", "S-1-5-21-1-2-3-2002");
            var blocked = new ActiveDirectoryGroup("operators", "", "S-1-5-21-1-2-3-2001") { IsBlocked = true };
            var operators = new ActiveDirectoryGroup("operators", "", "S-1-5-21-1-2-3-2001");
            Assert.Same(operators, session.FindMatchingUser(new List<User> { guests, blocked, operators }));
            Assert.Null(session.FindMatchingUser(new List<User> { guests, blocked }));

            Assert.Throws<WrongCredentialsActiveDirectoryException>(() => new AuthenticatedSession(new AuthInfo { UserName = alice, Password = "wrong" }));
        }

        // Metrics sampled from /proc.
        [Fact]
        public void PerformanceProviderSamplesProcessAndMemory()
        {
            var provider = new PerformanceProviderFactory().CreateProvider();
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (provider.GetSharedLoad() == null && DateTime.UtcNow < deadline)
                Thread.Sleep(100);

            var shared = provider.GetSharedLoad();
            Assert.True(shared.TotalMemoryBytes > 0 && shared.FreeMemoryBytes > 0 && shared.FreeMemoryBytes <= shared.TotalMemoryBytes);
            Assert.True(provider.GetProcessSample().PrivateMemoryKb > 0);
            Assert.NotNull(provider.GetNetworkLoads());
            ((IDisposable)provider).Dispose();
        }

        // Disks from fdisk/parted/blkid/df output, formatted and mounted on a loop-device image only:
        // parted's listing is asked of the image alone, and any other command naming no image runs as echo.
        [Fact]
        public void DiskManagerListsFormatsAndMountsTheLoopImage()
        {
            var image = Path.Combine(Path.GetTempPath(), "gardalor-disk-" + Guid.NewGuid().ToString("N") + ".img");
            File.WriteAllBytes(image, new byte[0]);
            Run("truncate", "-s 32M " + image);
            Run("parted", "-s " + image + " mklabel msdos mkpart primary ext4 1MiB 100%");
            var loop = Run("losetup", "-f --show " + image).Trim();
            Run("partx", "-a " + loop);
            string mountPoint = null;
            try
            {
                ProcessHelper.BeforeStart = startInfo =>
                {
                    commands.Add(startInfo.FileName + " " + startInfo.Arguments);
                    if (startInfo.FileName == "parted" && startInfo.Arguments == "-l -m")
                        startInfo.Arguments = "-m " + loop + " print";
                    else if (!new[] { "fdisk", "blkid", "df" }.Contains(startInfo.FileName) && !startInfo.Arguments.Contains(loop))
                        startInfo.FileName = "echo";
                };
                var manager = new DiskManager();

                var disk = manager.GetDrives().Single(d => d.Name == loop);
                Assert.Contains(Run("blkid", "-s PTUUID -o value " + loop).Trim(), disk.Id);
                Assert.Equal(loop + "p1", disk.Partitions.Single().Name);
                Assert.Throws<HardwareDiskDriveFormatException>(() => manager.FormatDrive("/dev/gardalor-none", CancellationToken.None));

                manager.FormatDrive(loop, CancellationToken.None);

                mountPoint = manager.GetDrives().Single(d => d.Name == loop).Partitions.Single().Mountpoint;
                Assert.StartsWith("/mnt/", mountPoint);
                Assert.Contains("mkfs -t ext4 -m 0 " + loop + "p1", commands);
            }
            finally
            {
                ProcessHelper.BeforeStart = null;
                if (mountPoint != null)
                {
                    Run("umount", mountPoint);
                    Directory.Delete(mountPoint);
                }
                Run("partx", "-d " + loop);
                Run("losetup", "-d " + loop);
                File.Delete(image);
            }
        }

        // A blank disk (no partition table; a loop device, named with a "p" before its partition number) is listed,
        // gets a label and one partition, formatted and mounted.
        [Fact]
        public void DiskManagerFormatsABlankLoopImage()
        {
            var image = Path.Combine(Path.GetTempPath(), "gardalor-blank-" + Guid.NewGuid().ToString("N") + ".img");
            File.WriteAllBytes(image, new byte[0]);
            Run("truncate", "-s 32M " + image);
            var loop = Run("losetup", "-f --show " + image).Trim();
            string mountPoint = null;
            try
            {
                ProcessHelper.BeforeStart = startInfo =>
                {
                    if (startInfo.FileName == "parted" && startInfo.Arguments == "-l -m")
                        startInfo.Arguments = "-m " + loop + " print";
                    else if (!new[] { "fdisk", "blkid", "df" }.Contains(startInfo.FileName) && !startInfo.Arguments.Contains(loop))
                        startInfo.FileName = "echo";
                };
                var manager = new DiskManager();
                Assert.Empty(manager.GetDrives().Single(d => d.Name == loop).Partitions);

                manager.FormatDrive(loop, CancellationToken.None);

                var partition = manager.GetDrives().Single(d => d.Name == loop).Partitions.Single();
                mountPoint = partition.Mountpoint;
                Assert.Equal(loop + "p1", partition.Name);
                Assert.StartsWith("/mnt/", mountPoint);
            }
            finally
            {
                ProcessHelper.BeforeStart = null;
                if (mountPoint != null)
                {
                    Run("umount", mountPoint);
                    Directory.Delete(mountPoint);
                }
                Process.Start("partx", "-d " + loop).WaitForExit();
                Run("losetup", "-d " + loop);
                File.Delete(image);
            }
        }

        // The nginx front end's config file (a temp file named by NGINX_CONFIG_FILE).
        [Fact]
        public void NginxServiceRewritesPortsAndCertificateEntries()
        {
            var file = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("NGINX_CONFIG_FILE", file);
            try
            {
                Intercept();
                new NginxConfigFile().Save(new VolumeRecord(80, 443, 8080, 8081, "", "", Guid.Empty));
                var nginx = new NginxService();

                nginx.UpdatePorts(new PortsUpdateRequest(81, 8443));
                nginx.RemoveEntry(9000);
                nginx.SelectEntry(9001);
                nginx.ProcessEntry(8443, new NameValuePair("/tmp/a.crt", "/tmp/a.key"));

                var saved = new NginxConfigFile().Load();
                Assert.Equal(new[] { 81, 8443, 9000, 9001 }, new[] { saved.MajorNumber(), saved.MinorNumber(), saved.StartSector(), saved.EndSector() });
                Assert.Contains("ssl_certificate /tmp/a.crt;", File.ReadAllText(file));
                Assert.True(nginx.IsSecureConnection(new Dictionary<string, string> { { "NginxSecureConnection", saved.UniqueId().ToString() } }));
                Assert.False(nginx.IsSecureConnection(new Dictionary<string, string> { { "NginxSecureConnection", Guid.NewGuid().ToString() } }));
                Assert.Equal(4, commands.Count(c => c == "systemctl restart nginx"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("NGINX_CONFIG_FILE", null);
                File.Delete(file);
            }
        }

        // OS control, checked by the command lines it builds (run as echo); the server's firewall and power manager hand on to it.
        [Fact]
        public void OsControlBuildsTheCommandLines()
        {
            Intercept();
            var server = ServerPlatform();

            server.GetFirewall().OpenTcpPort(8080, "Cam");
            server.GetFirewall().OpenUdpPort(8080, "-bad");     // refused: no command
            server.GetPowerManager().Reboot();
            new SystemClockSetter().SetSystemTime(new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc));

            Assert.Equal(new[]
            {
                "iptables -L", "iptables -N CamMacroscop", "iptables -A INPUT -j CamMacroscop", "iptables -A OUTPUT -j CamMacroscop",
                "iptables -A CamMacroscop -p tcp -m multiport --dports 8080 -j ACCEPT", "bash -c reboot", "date +%s -s @1577836800"
            }, commands);

            if (File.ReadAllText("/proc/cpuinfo").Contains("cpu MHz"))
                Assert.True(new CpuInfoProvider().GetCpuFrequency() > 0);
            else
                Assert.Throws<global::Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions.CpuInfoException>(() => new CpuInfoProvider().GetCpuFrequency());
        }

        // The console daemon starts; an unknown service's status is an error.
        [Fact]
        public void ConsoleDaemonRaisesStarted()
        {
            var services = new WindowsServiceProvider();
            var daemon = services.CreateDaemon(new ConnectionInfo());
            var started = new ManualResetEventSlim();
            daemon.Started += (sender, args) => started.Set();

            new Thread(daemon.Start) { IsBackground = true }.Start();

            Assert.True(started.Wait(5000));
            Assert.Throws<DaemonNotFoundException>(() => services.GetServiceStatus("gardalor-no-such-service"));
        }

        // The server's archive database password comes from the file DB_CONFIG names; without it, from the session's setting.
        [Fact]
        public void FirebirdPasswordComesFromDbConfig()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "ISC_USER=\"SYSDBA\"\nISC_PASSWORD=\"s3cret\"\n");
            try
            {
                var provider = Server().GetService<AppServices.IDatabasePasswordProvider>();
                Environment.SetEnvironmentVariable("DB_CONFIG", file);
                Assert.True(provider.TryGetPassword(out var password));
                Assert.Equal("s3cret", password);

                Environment.SetEnvironmentVariable("DB_CONFIG", file + ".missing");
                Assert.False(new FirebirdPasswordProvider().TryGetPassword(out password));
                Assert.Equal(string.Empty, password);
                Assert.Equal(Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD") != null, provider.TryGetPassword(out password));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DB_CONFIG", null);
                File.Delete(file);
            }
        }

        // The server's timers are this layer's: their ticks run on the dispatcher host's single thread, from Start,
        // and a timer whose schedule does not repeat ticks once.
        [Fact]
        public void TimerTicksRunOnTheDispatcherThread()
        {
            var timers = ServerPlatform().GetTimerFactory();
            var ticks = new List<int>();
            var once = 0;
            SynchronizationContext dispatcher = null;
            var twoTicks = new CountdownEvent(2);
            var timer = timers.CreateTimer(TimeSpan.FromMilliseconds(50), new Scheduling.Schedule(true), (sender, args) =>
            {
                Assert.IsType<DispatcherSynchronizationContext>(SynchronizationContext.Current);
                dispatcher = SynchronizationContext.Current;
                ticks.Add(Thread.CurrentThread.ManagedThreadId);
                if (twoTicks.CurrentCount > 0)
                    twoTicks.Signal();
            }, null);
            var single = timers.CreateTimer(TimeSpan.FromMilliseconds(50), new Scheduling.Schedule(false), (sender, args) => Interlocked.Increment(ref once), null);
            Thread.Sleep(200);
            Assert.Empty(ticks);

            timer.Start();
            single.Start();
            Assert.True(twoTicks.Wait(5000));
            timer.Stop();
            Thread.Sleep(200);
            Assert.Single(ticks.Distinct());
            Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, ticks[0]);
            Assert.Equal(1, once);

            // Send waits for the callback on the dispatcher thread; an exception thrown there reaches the sender.
            var send = System.Threading.Tasks.Task.Run(() => dispatcher.Send(state => throw new InvalidOperationException("tick"), null));
            Assert.True(((IAsyncResult)send).AsyncWaitHandle.WaitOne(5000));
            Assert.IsType<InvalidOperationException>(send.Exception.InnerException);
        }

        private static string Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }
    }
}
