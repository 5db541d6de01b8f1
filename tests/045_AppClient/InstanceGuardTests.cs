using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using App.Client;
using Microsoft.CSharp;
using Xunit;

namespace Tests.VideoServer
{
    public class InstanceGuardTests
    {
        // A small program that runs the server's InstanceGuard (unnumbered mode) and then stays up.
        private const string Program = @"
using System;
using System.Reflection;
class GuardedServer {
    static void Main(string[] args) {
        var guard = Type.GetType(""App.Client.InstanceGuard, 045_AppClient"");
        var instance = Activator.CreateInstance(guard, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
            new object[] { new AppServices.ProcessProvider(), -1, AppServices.Logger.GetLogger(""Guard"") }, null);
        guard.GetMethod(""Run"").Invoke(instance, null);
        Console.WriteLine(""running"");
        Console.Out.Flush();
        System.Threading.Thread.Sleep(int.Parse(args[0]));
    }
}";

        [Fact]
        public void SecondUnnumberedInstanceIsRefused()
        {
            var folder = Path.GetDirectoryName(typeof(HeartbeatMonitor).Assembly.Location);
            var exe = Path.Combine(folder, "GuardedServer" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".exe");
            var options = new CompilerParameters(new[] { "System.dll", typeof(HeartbeatMonitor).Assembly.Location, typeof(AppServices.ProcessProvider).Assembly.Location }, exe) { GenerateExecutable = true };
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(options, Program);
            Assert.False(result.Errors.HasErrors, string.Join("\n", result.Output.Cast<string>()));

            var first = Start(exe, "20000");
            try
            {
                Assert.Equal("running", first.StandardOutput.ReadLine());
                var second = Start(exe, "20000");
                Assert.True(second.WaitForExit(15000));
                Assert.Equal(0, second.ExitCode);
                var output = second.StandardOutput.ReadToEnd();
                Assert.Contains("An already running application has been detected", output);
                Assert.DoesNotContain("running", output.Split('\n').Select(x => x.Trim()));
            }
            finally
            {
                first.Kill();
                first.WaitForExit();
                File.Delete(exe);
            }
        }

        private static Process Start(string exe, string argument)
        {
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = Path.GetDirectoryName(exe)
            });
        }
    }
}
