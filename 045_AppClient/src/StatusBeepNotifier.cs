/*
 * When a file named "StatusBeep" exists in the working directory at construction, Tick plays a
 * beep at most once per minute whose pitch reflects the server status. GetStatus picks
 * ShutdownStarted, Error or Enabled, in that order, using ServerInfoGetter and ServerErrorChecker,
 * and BeepPlayer turns the result into a tone.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Security.Principal;
using aXDAXIdGllOaXcuGlAAu;
using AppServices;

namespace App.Client
{
  class StatusBeepNotifier
  {
    readonly ServerInfoGetter serverInfoGetter;
    readonly Boolean isEnabled;
    readonly BeepPlayer beepPlayer = new BeepPlayer();
    DateTime lastBeepTime;
    readonly TimeSpan beepInterval = new TimeSpan(0, 1, 0);

    public StatusBeepNotifier(ServerInfoGetter serverInfoGetter) {
      if (serverInfoGetter == null) {
        throw new System.ArgumentNullException("serverInfoGetter");
      }

      this.serverInfoGetter = serverInfoGetter;
      // MinValue makes the first enabled Tick beep at once.
      lastBeepTime = System.DateTime.MinValue;
      // Checked only once; creating or deleting the file later has no effect on this instance.
      isEnabled = System.IO.File.Exists("StatusBeep");
    }
    
    public void Tick() {
      if (isEnabled == false) {
        return;
      }

      var now	= System.DateTime.Now;
      // Skips until a full minute has passed since the last beep; lastBeepTime moves only when a
      // beep is played.
      if (lastBeepTime + beepInterval > now) {
        return;
      }

      var status	= GetStatus();
      beepPlayer.Play(status);
      lastBeepTime = now;
    }

    BeepPlayer.ServerStatus GetStatus() {
      var status = BeepPlayer.ServerStatus.Unknown;

      if (IsShutdownStarted() == true) {
        status = BeepPlayer.ServerStatus.ShutdownStarted;
      }
      else if (AppServices.ServerErrorChecker.IsErrorState(serverInfoGetter.GetServerStatusInfo()) == true) {
        status = BeepPlayer.ServerStatus.Error;
      }
      else {
        status = BeepPlayer.ServerStatus.Enabled;
      }

      return status;
    }

    Boolean IsShutdownStarted() {
      return false;
    }
  }
}
