extern alias a010;
extern alias gw036;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Gardalor.Config;

namespace AppServices
{
  /// <summary>
  /// The gateway server: the gateway program (036, beside the server's program) run as a child process on the
  /// gateway port, with the gateway settings and this server's id on its command line and the server's data
  /// folder (010's: the config backup it reads) as its GARDALOR_DATA; its output goes to the server's log, its console
  /// is the server's (a line stops it).
  /// Each applied common config is pushed to it (its GatewayApplyCommonConfigRequest). No port: not started.
  /// </summary>
  public class GatewayServer : NetworkInfo
  {
    private const string ProgramName = "036_CameraStreamsStatistics";
    private readonly ServerCore.GatewaySettings _settings;
    private readonly object _sync = new object();
    private Process _process;

    public GatewayServer(ServerCore.GatewaySettings settings, ProcessProvider processProvider, SystemPaths systemPaths)
    {
      _settings = settings;
    }

    public override void Start()
    {
      if (_settings.Port <= 0)
      {
        Logger.Info("No gateway port in the server settings: the gateway is not started");
        return;
      }

      // The gateway reads the server's config backup as it starts (none: it exits 1), so it starts once there is one.
      var backup = Path.Combine(a010::AppEnvironment.AppPaths.GetDataPath(), "ConfigStorageBackup", "BackupConfig.CmnConf");
      if (!File.Exists(backup))
      {
        Task.Run(() =>
        {
          if (System.Threading.SpinWait.SpinUntil(() => File.Exists(backup), 60000))
            Start();
          else
            Logger.Info("The server kept no config backup in 60 s: the gateway is not started");
        });
        return;
      }

      lock (_sync)
      {
        if (_process != null && !_process.HasExited)
          return;
        var program = Path.Combine(AppInfo.GetAppDirectory(), ProgramName + ".exe");
        var arguments = "-settings " + Convert.ToBase64String(Gardalor.Util.SerializationHelper.Serialize(_settings)) + " -serverid " + ConfigLockHelper.GetServerId();
        var info = Environment.OSVersion.Platform == PlatformID.Unix
          ? new ProcessStartInfo("mono", "\"" + program + "\" " + arguments)
          : new ProcessStartInfo(program, arguments);
        info.UseShellExecute = false;
        info.RedirectStandardInput = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        info.WorkingDirectory = AppInfo.GetAppDirectory();
        info.EnvironmentVariables["GARDALOR_DATA"] = a010::AppEnvironment.AppPaths.GetDataPath();
        try
        {
          _process = Process.Start(info);
        }
        catch (Exception e)
        {
          Logger.LogException(e, "Could not start the gateway " + program);
          return;
        }

        _process.OutputDataReceived += (s, e) => { if (e.Data != null) Logger.Info("Gateway: " + e.Data); };
        _process.ErrorDataReceived += (s, e) => { if (e.Data != null) Logger.Info("Gateway: " + e.Data); };
        _process.BeginOutputReadLine();
        _process.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Stop();
        Logger.Info("Gateway started on port " + _settings.Port + " (process " + _process.Id + ")");
      }
    }

    /// <summary>Stops the gateway process (the server is stopping): a line on its console, as its host stops; killed after 10 s.</summary>
    public void Stop()
    {
      lock (_sync)
      {
        try
        {
          if (_process == null || _process.HasExited)
            return;
          _process.StandardInput.WriteLine();
          if (!_process.WaitForExit(10000))
            _process.Kill();
        }
        catch (Exception e) when (e is InvalidOperationException || e is IOException)
        {
        }
      }
    }

    public override void OnCommonConfigChanged(CommonConfig commonConfig)
    {
      if (_process == null || _process.HasExited)
        return;
      Task.Run(() =>
      {
        try
        {
          using (var client = new WebClient())
            client.UploadData("http://127.0.0.1:" + _settings.Port + "/GatewayApplyCommonConfigRequest",
              Gardalor.Util.SerializationHelper.Serialize(new gw036::Gardalor.ClientServer.GatewayApplyCommonConfigRequest()));
        }
        catch (WebException e)
        {
          Logger.Info("The gateway did not take the new config (it reads it again itself): " + e.Message);
        }
      });
    }
  }
}
