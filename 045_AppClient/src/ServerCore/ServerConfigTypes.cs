using System;

namespace Gardalor.Security
{
}

namespace Gardalor.ClientServer
{
  /// <summary>Which sub-systems of the server are overloaded now.</summary>
  [Serializable]
  public class SubSystemStates
  {
    public bool ClientServerOverload { get; set; }
    public bool AnalyseSystemOverload { get; set; }
    public bool ArchiveOverload { get; set; }
  }
}

namespace Gardalor.Config.ConfigProviding
{
  /// <summary>Finds the server a channel runs on.</summary>
  public interface IServerForChannelResolver
  {
  }
}
