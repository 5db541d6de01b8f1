using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using ArchiveStorage;

namespace ArchiveEngine
{
  /// <summary>
  /// The server's archive: 014's archive engine (ArchiveManager) as the server core opens and
  /// feeds it (owners, channels, recording, recovery, statistics).
  /// </summary>
  public class ArchiveSystem : AppServices.DatabaseInfo, AppServices.IArchiveReader, AppServices.IArchiveWriter
  {
    public static readonly Guid DefaultOwnerId = ArchiveManager.LocalArchiveId;
    public static int FramesReadCount;

    private readonly ArchiveManager _manager;
    private readonly List<Guid> _owners = new List<Guid>();
    private readonly Dictionary<Guid, Tuple<string, ArchiveChannelType, ChannelArchiveSettings>> _channels =
      new Dictionary<Guid, Tuple<string, ArchiveChannelType, ChannelArchiveSettings>>();
    private readonly HashSet<Guid> _applied = new HashSet<Guid>();

    public ArchiveSystem(ArchiveConfig config, bool supportOldVersion, AppServices.DriveManager driveManager, AppServices.IArchiveAccess archiveAccess, ICommonConfigReader commonConfigReader)
    {
      _manager = new ArchiveManager(config, supportOldVersion, new ArchiveCommon.ArchiveSettings(), new ArchiveCommon.FrameDecodingService(), commonConfigReader);
    }

    public ArchiveManager Manager => _manager;

    public ArchiveConfig Config => _manager.Config;

    public ArchiveSystem FileStorage => this;

    public int WriteCounter => (int)_manager.GetFramesWritten();

    public void RegisterOwner(Guid ownerId, bool withSearch)
    {
      if (_owners.Contains(ownerId))
        return;
      _owners.Add(ownerId);
      _manager.AddArchive(ownerId, withSearch);
    }

    public void Open()
    {
      _manager.StartDatabaseWriter();
    }

    public void SortFiles()
    {
      _manager.FlushArchives(false);
    }

    public void AddChannel(Guid ownerId, Guid channelId, string name, ArchiveChannelType channelType, ChannelArchiveSettings settings)
    {
      _channels[channelId] = Tuple.Create(name, channelType, settings);
    }

    public void UpdatePreviousChannel(Guid channelId, string name, ArchiveChannelType channelType, ChannelArchiveSettings settings)
    {
      _manager.AddChannelTypes(channelId, name, channelType, settings.Plan);
    }

    /// <summary>Registers with the engine the channels added since the last apply.</summary>
    public void ApplyChannels()
    {
      foreach (var pair in _channels)
      {
        if (_applied.Contains(pair.Key))
          continue;
        if (_manager.AddChannel(DefaultOwnerId, pair.Key, pair.Value.Item1, pair.Value.Item2, pair.Value.Item3.Plan))
          _applied.Add(pair.Key);
      }
    }

    public ArchiveSystemState GetState() => _manager.LoadState();

    public void Recover()
    {
      _manager.SaveState(ArchiveSystemState.Normal);
    }

    public void StartRecording()
    {
      _manager.StartWorker();
    }

    public bool TryGetArchiveServerInfo(bool refresh, ArchiveChannelType channelType, out ArchiveServerInfo info) =>
      _manager.TryGetServerInfo(refresh, channelType, out info);

    /// <summary>Bytes written per second.</summary>
    public double GetSaveSpeed() => _manager.GetWriteSpeed();

    public ArchiveQueueInfo GetQueue() => new ArchiveQueueInfo(_manager);
  }

  /// <summary>The archive's write queue as the counters log reads it.</summary>
  public class ArchiveQueueInfo
  {
    private readonly ArchiveManager _manager;

    public ArchiveQueueInfo(ArchiveManager manager)
    {
      _manager = manager;
    }

    public int GetCount() => (int)_manager.GetFramesWritten();

    public int GetSizeMb() => (int)(_manager.GetBytesWritten() / (1024 * 1024));
  }

  public enum ThinningMode
  {
    Disabled,
    Enabled
  }

  /// <summary>How one channel is archived: its thinning plan, made from the channel and the server's thinning rules.</summary>
  public class ChannelArchiveSettings
  {
    public ThinningPlan Plan { get; private set; } = new ThinningPlan();

    public ThinningMode Mode { get; private set; } = ThinningMode.Enabled;

    public static ChannelArchiveSettings Create(SecChannel channel, ArchiveCommon.ArchiveOptions options) =>
      new ChannelArchiveSettings { Plan = ThinningPlan.Create(channel, options) };

    public void SetThinningMode(ThinningMode mode)
    {
      Mode = mode;
      if (mode == ThinningMode.Disabled)
        Plan = new ThinningPlan();
    }
  }

  public static class DatabaseCounters
  {
    public static int LowPriorityCount;
    public static int MediumPriorityCount;
    public static int HighPriorityCount;
    public static int UrgentCount;
  }

  /// <summary>The archive's per-channel sizes (allowed recording gaps) from the common config: 014's ChannelHoleCalculator.</summary>
  public class ChannelNameResolver : ChannelHoleCalculator
  {
    public ChannelNameResolver(ICommonConfigReader reader, ArchiveConfig config) : base(reader, config)
    {
    }
  }

  /// <summary>The archive's statistics as the registry of archive statistics reads them.</summary>
  public class ArchiveStatisticsSource
  {
    public ArchiveStatisticsSource(ArchiveSystem archive)
    {
      Archive = archive;
    }

    public ArchiveSystem Archive { get; }
  }

  /// <summary>Prepares the archive drives of the settings and attaches them to the archive (014's ArchiveDriveProcessor).</summary>
  public static class ArchiveDrivesManager
  {
    /// <summary>A new archive config takes the id of an archive of an old version (3.5 and older) found in the data folder.</summary>
    public static void InitializeConfig(ArchiveConfig config)
    {
      ArchiveDriveProcessor.MigrateOldArchiveConfig(config);
    }

    /// <summary>Logs the space of the machine's drives once the archive is open.</summary>
    public static void Initialize(AppServices.DriveManager driveManager)
    {
      ArchiveDriveProcessor.LogAvailableDrives(new ArchiveCommon.ArchiveSettings());
    }

    /// <summary>Finds or sets up each drive's logical drive for this archive; the drives with an id go first, new ones get one.</summary>
    public static void PrepareDrives(AppServices.DriveManager driveManager, List<ArchiveDriveSettings> drives, List<ArchiveDriveSettings> previousDrives,
      List<Guid> removedDriveIds, List<string> removedDriveNames, ArchiveConfig config, Guid ownerId)
    {
      ArchiveDriveProcessor.ProcessArchiveDrives(new ArchiveCommon.ArchiveSettings(), drives, previousDrives, removedDriveIds, removedDriveNames, config, ownerId);
    }

    public static void AttachDrives(ArchiveSystem archive, ChannelNameResolver resolver, List<ArchiveDriveSettings> drives, List<ArchiveDriveSettings> previousDrives,
      List<Guid> removedDriveIds, List<string> removedDriveNames, ArchiveConfig config, Guid ownerId)
    {
      ArchiveDriveProcessor.LoadArchiveFromDrives(archive.Manager, resolver, drives, previousDrives, removedDriveIds, removedDriveNames, config, ownerId);
    }
  }
}

namespace ArchiveEngine
{
  /// <summary>
  /// The server core as the archive engine (014) reaches it (ArchiveTimeSourceProvider.SetCore): the
  /// server's system events, its settings (the archive drives) and the opened archive's contents.
  /// </summary>
  public class ArchiveHostCore : ArchiveCommon.IArchiveHostCore
  {
    private readonly App.Client.ServerApplication _server;

    public ArchiveHostCore(App.Client.ServerApplication server)
    {
      _server = server;
    }

    public void SubscribeEvents(Guid subscriberId, Gardalor.RealTimeFrameProviding.SystemEventsSubscriber subscriber) =>
      _server.RealTimeSystemEventsChannel.SubscribeEvents(subscriberId, subscriber);

    public void UnsubscribeEvents(Guid subscriberId) => _server.RealTimeSystemEventsChannel?.UnsubscribeEvents(subscriberId);

    public void PublishEvent(Gardalor.RealTimeFrameProviding.CoreEvent coreEvent) => _server.GenerateEvent(coreEvent);

    public ServerSettings GetServerSettings() => _server.ServerSettings;

    public bool IsSimulationMode => false;

    /// <summary>This server is the config's replication server (014 creates replication tasks only then).</summary>
    public bool IsParticipationMode => AppServices.ServiceHostFactory.GetInstance()?.GetServiceProvider()?.GetService<ICommonConfigController>()
      ?.GetCommonConfig()?.GetServerOrNull(_server.ServerId)?.IsReplicationServer ?? false;

    public ArchiveCommon.ArchiveInfo2 GetArchiveInfo() =>
      (((AppServices.IServerCore)_server).GetArchive() as ArchiveSystem)?.Manager.GetArchiveCollection() ?? new ArchiveCommon.ArchiveInfo2(null);
  }
}
