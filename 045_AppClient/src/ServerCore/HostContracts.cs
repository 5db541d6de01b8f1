using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.ConfigProviding.Requests.Server.ArchiveInfo;

namespace AppServices
{
  /// <summary>Replicates the archives of the servers whose channels replicate to this one.</summary>
  public interface IReplicationService
  {
    void Start(Guid serverId, Func<CommonConfig> getCommonConfig, IArchiveInfoRequestCreator archiveInfoRequestCreator);

    /// <summary>The archive info last received from each replicated server, by server id.</summary>
    Dictionary<Guid, ArchiveServerInfo> GetReplicationServerInfos();
  }

  /// <summary>The raw frames of the channels, made from a factory the server builds on each reinitialize.</summary>
  public interface IFrameProvider
  {
  }

  /// <summary>Makes the raw-frame provider of one channel (null when the channel gives none).</summary>
  public abstract class FrameProviderFactoryBase
  {
  }

  public interface IFrameProviderService
  {
    IFrameProvider CreateFrameProvider(FrameProviderFactoryBase factory);
  }

  public interface IThinningRulesProvider
  {
    ArchiveCommon.ArchiveOptions GetThinningRules();
  }

  public interface IStartable
  {
    void Start();
  }

  public interface IPlatformInfo
  {
  }

  public interface IConfigActionFactory
  {
  }

  public interface IArchiveLocator
  {
  }

  public interface IArchiveReader
  {
  }

  public interface IArchiveWriter
  {
  }

  /// <summary>Gives the server's own info (name, state, problems) to the diagnostics and notifiers.</summary>
  public interface IServerInfoSource
  {
  }
}

namespace Abstractions
{
  public interface IDiagnosticCompositesFactory
  {
  }

  public interface IFrameTemperatureReceiver
  {
  }

  public interface IItemActionFactory
  {
  }

  public interface IProcessorsRegistry
  {
    object GetTemperatureProcessors();
  }

  /// <summary>A plug-in whose settings change restarts the channels it runs on.</summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true)]
  public class RestartChannelsOnSettingsChangeAttribute : Attribute
  {
  }

  /// <summary>Turns the settings-changed notifications off while the server loads its config.</summary>
  public static class SettingsEvents
  {
    public static bool Enabled { get; set; } = true;
  }
}
