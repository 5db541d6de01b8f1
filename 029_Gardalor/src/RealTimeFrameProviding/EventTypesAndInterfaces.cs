namespace Gardalor.RealTimeFrameProviding
{
  using System;
  using Gardalor.Common;

  /// <summary>
  /// Kept only so that stored configurations still deserialize; the field layout must stay as it
  /// is.
  /// </summary>
  [Serializable]
  [Obsolete("Left for compatibility configurations. AdditionalNetworkPorts is deprecated")]
  [SerializationMarker]
  public struct AdditionalNetworkPorts
  {
    public int MediaPort;
    public int ControlPort;
    public int EventsPort;
  }

  public enum DvrSearchMode
  {
    Nearest = 0,
    Greater = 1
  }

  /// <summary>
  /// The numeric values are persisted with events, so they must not be renumbered.
  /// </summary>
  [Serializable]
  [SerializationMarker]
  public enum EventCategories
  {
    Info = 0,
    Alarm = 1,
    Error = 2,
    // Categories the server's own events (watchdog, authorization) and event filters use.
    Warning = 3,
    System = 4,
    None = 5,
    // Categories the analyst configuration's scenario events are published under (010).
    Alerts = 6,
    Any = 7
  }

  public enum EventGenerationFrequency
  {
    High,
    Middle,
    Low,
    MotionFragments,
    // Frequencies the camera driver kit's built-in analytics events declare.
    Often,
    OncePerStarting,
    Rare,
    MediumRateEnergetic,
    // Frequency the mask module's alarm declares.
    ManyTimesAtSec,
    // Frequency the smoke and fire alarms declare.
    LessThanOnceOnSecond,
    // Frequency the queue counter's events declare.
    LongInterval,
    // Frequency the crowd counter's events declare.
    OnceInPeriod,
    // Frequency the activity monitor's events declare.
    Onetime,
    // Frequency the tracking zone event declares.
    OneTimeForPeriod,
    // Frequency the abandoned-object alert declares.
    AlmostEveryFrame,
    // Frequency the Lanviza integration event declares.
    OnceInFewSeconds,
    // Frequency the DorraTro event declares.
    Seldom,
    // Frequencies the plate recognition events declare.
    Always,
    Normal,
    Unknown,
    // Frequency the heat-map events declare: written at the rule's start and on its schedule.
    RuleStartup
  }

  [Serializable]
  [SerializationMarker]
  public enum EventInitiatorTypes
  {
    System = 0,
    User = 1,
    Scenary = 2,
    UserScenario = 3,
    Scheduler = 4,
    ExternalEvent = 8
  }

  [Serializable]
  [SerializationMarker]
  public enum EventSaveMode
  {
    None = 0,
    UnifiedLog = 1,
    Special = 2,
    SpecialAndUnifiedLog = 3,
    // Save modes the camera driver kit's built-in analytics events declare.
    Always = 4,
    AndFireEvent = 8,
    Save = 16,
    SaveOmitSimilarForward = 32,
    // Save modes plug-in events declare: kept in the archive, written at once for the second.
    Archive = 64,
    ArchiveImmediately = 128,
    // Save mode the mask module's alarm declares.
    AlwaysBeforeStopAndAfterEnd = 256,
    // Save mode the smoke and fire alarms declare: the event with its objects.
    EventsAndObjects = 512,
    // Save modes the queue counter's events declare: a moment, or a value over a time range.
    Point = 1024,
    Range = 2048,
    // Save modes the crowd counter's events declare: an alarm, or a plain event, in the archive.
    ArchiveAlarm = 4096,
    ArchiveEvent = 8192,
    // Save modes the activity monitor's events declare: with the event's time, or the event alone.
    EventTimestamp = 16384,
    EventOnly = 32768,
    // Save mode the tracking zone event declares: one record in the database.
    OneToDb = 65536,
    // Save modes the safety-gear alarm declares: the index and message stores, written by the async server.
    Index = 131072,
    Message = 262144,
    AsyncServer = 524288,
    // Save mode the abandoned-object alert declares: unified log and special store.
    Both = 1048576,
    // Save mode the BioStar event declares: the plug-in's own output table.
    WriteLocalOutputTable = 2097152,
    // Save mode the ZKBioSecurity event declares: kept in its table.
    Saveable = 4194304,
    // Save mode the DorraTro event declares: as the user sets it.
    AllowedByUser = 8388608,
    // Save modes the request processors (055) read: not saved (None under another name), saved in an
    // external database at once or only after the event's frame came, saved only in the local database.
    NotSave = None,
    SaveInExternalDbImmediately = 16777216,
    SaveInExternalDbOnlyAfterFrameReceived = 33554432,
    SaveOnlyInLocalDb = 67108864,
    // Save mode the people counter's zone alerts declare: not saved, and the user cannot change it.
    DisabledAndCanNotBeChanged = 134217728,
    // Save modes the face recognition events declare: only the event's metadata, or the event with its frame.
    MetadataOnly = 268435456,
    Full = 536870912,
    // Save modes the plate recognition events declare (values no other mode has).
    ContinuousAndSaveSourcePart = 1073741824,
    Periodically = 9,
    UniqueEvents = 7,
    WhenCalculated = 5,
    WhenPostprocessed = 6,
    // Save mode the heat-map events declare: saved on their own and on request.
    AutomaticAndForced = 10
  }

  public delegate void ExecuteCommandDelegate(RawChannelCommand channelCommand);
  public delegate void ExecuteCommandExDelegate(RawChannelCommand channelCommand, bool useBroadcasting);

  /// <summary>
  /// Archive events are both comparable and comparers, so collections of them can be sorted.
  /// </summary>
  public interface IArchiveEvent : System.Collections.IComparer, System.IComparable
  {
    System.Guid ChannelId { get; }
    EventCategories EventCategory { get; }
    RawEvent RawEvent { get; }
  }

  public interface IArchiveEventWithInitiator : IArchiveEvent, System.Collections.IComparer, System.IComparable
  {
    EventInitiator EventInitiator { get; }
  }

  public interface IDescribable
  {
    TextCollection GetDescription(IToStringConverter converter);
  }

  public interface IEventProcessorConfigurator
  {
    Gardalor.Common.ContextPair SetSettings(Gardalor.Common.ContextPair settings);
  }

  /// <summary>
  /// Every lookup uses the Try pattern: a false return means the id could not be resolved, and
  /// result should then be ignored.
  /// </summary>
  public interface IToStringConverter
  {
    bool TryConvertToChannelName(System.Guid channelId, out string result);
    bool TryConvertToEventName(System.Guid eventId, out string result);
    bool TryConvertToEventProcessorName(System.Guid eventProcessorId, out string result);
    bool TryConvertToAnalystName(System.Guid analystId, out string result);
    /// <summary>
    /// The external user name is passed as well as the id so a name can still be given for users
    /// that are not known locally.
    /// </summary>
    bool TryConvertToUserName(System.Guid userId, string externalUsername, out string result);
    bool TryConvertToChannelStreamTypeName(Gardalor.IpDevices.ChannelStreamTypes channelStreamType, out string result);
    bool TryConvertToVideoAnalystZoneName(System.Guid videoAnalystZoneId, System.Guid ownerChannelId, System.Guid ownerEventTypeId, out string zoneName);
    bool TryConvertToVideoAnalystZoneNameWithPredifiendChannelId(System.Guid videoAnalystZoneId, out string zoneName);
    bool TryConvertToServerName(System.Guid serverId, out string result);
    bool TryConvertToServerIp(System.Guid serverId, out string result);
    bool TryConvertToServerNameWithIp(System.Guid serverId, out string result);
    bool TryConverToSubSystemName(Gardalor.Events.SubSystemTypes subSystemType, out string result);
    bool TryConvertToEventInitiatorTypeName(EventInitiatorTypes eventInitiatorTypes, out string result);
    bool TryConvertToArchiveMarkName(System.Guid archiveMarkCategoryId, out string result);
  }

  public delegate void ReceiveEventDelegate(RawEvent rawEvent);
}
