/*
 * Turns a server status into a 100 ms console beep whose pitch depends on the status, and
 * remembers the last known status between calls.
 */
using System;

namespace App.Client
{
  class BeepPlayer
  {
    internal enum ServerStatus
    {
      Unknown,
      NotConfigured,
      Enabled,
      Error,
      ShutdownStarted
    }
    
    /// <summary>
    /// Starts as Unknown, the enum's default, so nothing plays until a known status has been passed
    /// in.
    /// </summary>
    ServerStatus lastStatus;
    
    public void Play(ServerStatus status) {
      // Unknown never overwrites lastStatus, so it replays the tone of the last known status
      // instead.
      if (status != ServerStatus.Unknown) {
        lastStatus = status;
      }

      var frequency = GetFrequency(lastStatus);
      if (frequency <= 0) {
        return;
      }

      System.Console.Beep(frequency, 100);
    }

    static int GetFrequency(ServerStatus status) {
      // Any status without a case, such as Unknown, keeps 0, which makes Play return without
      // beeping.
      var frequency	= 0;
      switch (status) {
        case ServerStatus.NotConfigured:
          frequency = 200;
          break;
        case ServerStatus.Enabled:
          frequency = 250;
          break;
        case ServerStatus.Error:
          frequency = 300;
          break;
        case ServerStatus.ShutdownStarted:
          frequency = 350;
          break;
      }

      return frequency;
    }
  }
}
