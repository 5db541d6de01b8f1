using System;
using System.Collections.Generic;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;

namespace App.Client
{
  public partial class ServerApplication
  {
    private bool _channelEngineInitialized;

    /// <summary>
    /// Joins the real-time core (040) to the running server before its channels start: the core's
    /// view of the server (channels, system events, event entry) and, once the archive is open, the
    /// channel analysers' archive writer and replication archive (the config service).
    /// </summary>
    internal void InitializeChannelEngine(HostHelpers.ChannelAnalysersController analysers)
    {
      HostHelpers.ReplicaMode.Initialize(this, ServerId, () => RealTimeSystemEventsChannel, GenerateEvent);
      if (_channelEngineInitialized || _archive == null || _serverConfigService == null)
        return;
      var writer = new ArchiveFrameWriter(_archive);
      analysers.Initialize(writer, writer, (IReplicationArchiveProvider)_serverConfigService);
      // the archive records from here on (as the channel processors host is enabled)
      analysers.SetAllEnabled(true);
      _channelEngineInitialized = true;
    }
  }

  /// <summary>
  /// The channel analysers' archive: a channel's frames go to the server archive's video task of the
  /// channel (014 ArchiveManager.CreateArchiveTask, one per channel), its events to the archive's event
  /// queue (014 ArchiveManager.AddEvent).
  /// </summary>
  public class ArchiveFrameWriter : HostHelpers.IArchiveWriter, HostHelpers.IArchiveSynchronizer
  {
    private readonly ArchiveEngine.ArchiveSystem _archive;
    private readonly Dictionary<Guid, ArchiveCommon.ArchiveFramesStream> _tasks = new Dictionary<Guid, ArchiveCommon.ArchiveFramesStream>();

    public ArchiveFrameWriter(ArchiveEngine.ArchiveSystem archive)
    {
      _archive = archive;
    }

    public bool WriteFrame(Guid channelId, FrameRef frame)
    {
      if (frame?.FrameWrapper == null)
        return false;
      ArchiveCommon.ArchiveFramesStream task;
      lock (_tasks)
      {
        if (!_tasks.TryGetValue(channelId, out task))
          _tasks[channelId] = task = _archive.Manager.CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes.Video, channelId);
      }
      return task.TryArchiveFrame(frame.FrameWrapper);
    }

    public void WriteEvent(CoreEvent coreEvent) => _archive.Manager.AddEvent(coreEvent);
  }

  /// <summary>The archive's events reader the channel analysers share: the channel processors host's archive reader (set when the archive opens).</summary>
  public class ArchiveEventsReaderFactory : HostHelpers.IArchiveEventsReaderFactory
  {
    private readonly AppServices.ChannelProcessorsHost _host;

    public ArchiveEventsReaderFactory(AppServices.ChannelProcessorsHost host)
    {
      _host = host;
    }

    public object CreateReader() => _host;
  }
}
