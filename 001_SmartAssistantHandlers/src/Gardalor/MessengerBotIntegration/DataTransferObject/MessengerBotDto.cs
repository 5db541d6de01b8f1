// Written from the callers (the DTO layer exists in no part): what travels between the
// server and the cloud bot / smart assistant services over their hubs and REST API.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Gardalor.MessengerBotIntegration.DataTransferObject
{
    /// <summary>A request of the smart assistant: its type, its JSON parameters and the user it runs for.</summary>
    [EventAttachments.ApiContract]
    public class SmartAssistantRequest
    {
        public Guid RequestId { get; set; }

        public string Type { get; set; }

        public JToken Parameters { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public UserType UserType { get; set; }
    }

    /// <summary>A request of the messenger bot.</summary>
    [EventAttachments.ApiContract]
    public class MessengerRequest
    {
        public Guid RequestId { get; set; }

        public string Type { get; set; }

        public MessengerRequestParameters Parameters { get; set; } = new MessengerRequestParameters();
    }

    [EventAttachments.ApiContract]
    public class MessengerRequestParameters
    {
        public Guid ChannelId { get; set; }

        public DateTime FrameTime { get; set; }
    }

    /// <summary>A message the bot sends on to the system's users.</summary>
    [EventAttachments.ApiContract]
    public class Notification
    {
        public Guid SystemToken { get; set; }

        public Guid ChannelId { get; set; }

        public string Text { get; set; }

        public DateTime Time { get; set; }
    }

    /// <summary>A JPEG frame the bot asked for (empty Frame: none could be had).</summary>
    [EventAttachments.ApiContract]
    public class FrameWithSystemToken
    {
        public Guid SystemToken { get; set; }

        public Guid RequestId { get; set; }

        public DateTime FrameTime { get; set; }

        public byte[] Frame { get; set; }
    }

    [EventAttachments.ApiContract]
    [Serializable]
    public class ChannelsInfo
    {
        public int BrokenChannelsCount { get; set; }

        public int TotalChannelsCount { get; set; }

        public List<string> BrokenChannelsName { get; set; } = new List<string>();
    }

    /// <summary>The server's description and its channels' health.</summary>
    [EventAttachments.ApiContract]
    [Serializable]
    public class ServerInfoResponse
    {
        public Guid RequestId { get; set; }

        public Guid ServerId { get; set; }

        public ServerCore.ServerInfo ServerInfo { get; set; }

        public ChannelsInfo ChannelsInfo { get; set; }
    }

    [EventAttachments.ApiContract]
    public class ConfigWithSystemToken
    {
        public Guid SystemToken { get; set; }

        public MessengerCommonConfig Config { get; set; }
    }

    public enum SystemMonitoringEventTypes
    {
        ChannelStatusChanged
    }

    [EventAttachments.ApiContract]
    public class SystemMonitoringEvent
    {
        public Guid SystemToken { get; set; }

        public Guid EventSourceId { get; set; }

        public string EventSourceName { get; set; }

        public SystemMonitoringEventTypes EventType { get; set; }

        public DateTime LocalTime { get; set; }
    }

    /// <summary>The system's config as the bot service keeps it.</summary>
    [EventAttachments.ApiContract]
    public class MessengerCommonConfig
    {
        public IEnumerable<XmlServerInfo> Servers { get; set; }

        public string ServerVersion { get; set; }

        public string ProductType { get; set; }

        public string BrandName { get; set; }

        public IEnumerable<XmlChannelInfo> Channels { get; set; }

        public List<UserInfo> Users { get; set; }

        public IEnumerable<UserGroupInfo> UserGroups { get; set; }
    }

    public class XmlServerInfo
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }
    }

    public class XmlChannelInfo
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDisabled { get; set; }

        public Guid AttachedToServer { get; set; }

        public bool IsSoundOn { get; set; }

        public bool IsArchivingEnabled { get; set; }

        public bool IsPtzOn { get; set; }

        public bool IsTransmitSoundOn { get; set; }

        public string ArchiveMode { get; set; }

        public bool IsFaceRecOn { get; set; }

        public int TimeZoneOffset { get; set; }
    }

    public class UserInfo
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool IsBlocked { get; set; }

        public string PassHash { get; set; }

        public Guid UserGroup { get; set; }
    }

    public class UserGroupInfo
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public bool CanAccessArchiveMarks { get; set; }

        public bool CanAccessReports { get; set; }

        public bool CanReceiveSound { get; set; }

        public bool CanUseArchiveExport { get; set; }

        public bool CanCreateViews { get; set; }

        public int PtzPriorityLevel { get; set; }

        public IEnumerable<Guid> ForbiddenArchiveChannels { get; set; }

        public List<Guid> ForbiddenRealtimeChannels { get; set; }

        public List<Guid> ForbiddenAnaliticModules { get; set; }

        public List<Guid> ForbiddenPlans { get; set; }

        public bool CanAccessPlans { get; set; }

        public bool CanAccessSearch { get; set; }

        public bool CanAccessToAllUsersInUnifiedLog { get; set; }

        public bool CanAccessUnifiedLog { get; set; }

        public bool CanBrowsingVideowall { get; set; }

        public bool CanConfigureVideowall { get; set; }

        public bool CanConfigure { get; set; }

        public bool CanChangeChannelMode { get; set; }

        public bool CanExportVideoToAvi { get; set; }

        public bool CanManageRec { get; set; }

        public bool CanPtz { get; set; }

        public bool CanTransmitSound { get; set; }

        public bool CanAccessEditingAnalystPluginsInClient { get; set; }
    }
}

namespace Gardalor.MessengerBotIntegration.Responses
{
    /// <summary>How the bot service answered (Ok is Success under its other name).</summary>
    public enum ResultStatus
    {
        Success = 0,
        Ok = Success,
        Error,
        Unauthorized,
        NotFound,
        Conflict,
        BadRequest
    }

    /// <summary>A user of the system in the bot service.</summary>
    [EventAttachments.ApiContract]
    public class BotUser
    {
        public Guid Token { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public Guid GroupToken { get; set; }
    }

    /// <summary>The bot account's licence.</summary>
    [EventAttachments.ApiContract]
    public class BotServiceLicenceParameters
    {
        public Guid LicenceId { get; set; }

        public int UsersCount { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }

    [EventAttachments.ApiContract]
    public class EmailParameters
    {
        public string To { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }
    }

    public enum ConfirmationCodeType
    {
        Registration,
        PasswordRecovery
    }
}

namespace Gardalor.SelfDiagnostics.Issues
{
    /// <summary>The self-diagnostics issues the bot module listens for.</summary>
    public enum IssueCode
    {
        Unknown,
        ChannelStatusChanged
    }
}
