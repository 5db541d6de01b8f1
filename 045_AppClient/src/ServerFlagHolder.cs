/*
 * Holds a single in-memory enabled flag that SetEnabled writes and GetEnabled reads back
 * unchanged.
 */
using Abstractions;
using AppServices;
using aXDAXIdGllOaXcuGlAAu;

namespace App.Client
{
  public class ServerFlagHolder: aXDAXIdGllOaXcuGlAAu.IEnableable, Abstractions.IServerHost
  {
    bool isEnabled;

    public bool GetEnabled() {
      return isEnabled;
    }

    public void SetEnabled(bool value) {
      isEnabled = value;
    }	
  }
}
