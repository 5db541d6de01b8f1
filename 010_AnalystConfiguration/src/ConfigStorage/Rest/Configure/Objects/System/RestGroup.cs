/*
 * Describes the JSON shape of a user group as a description part, holding the id, name and
 * configuring type, extended by four option blocks and a comment. Every flag and limit is
 * nullable, so each can be left null. Enums are written by name rather than by number.
 */
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace ConfigStorage.Rest.Configure.Objects.System
{
    /// <summary>
    /// The full group inherits Id, Name and ConfiguringType and adds the option blocks as public
    /// fields, which Json.NET serializes just as it does properties.
    /// </summary>
    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroup : RestGroupDescription
    {
        public RestGroupConfiguringJuniorAdminOptions ConfiguringJuniorAdminOptions;
        public RestGroupWorkplaceOptions WorkplaceOptions;
        public RestGroupChannelsAccessOptions ChannelsAccessOptions;
        public RestGroupWebAndMobileOptions WebAndMobileOptions;
        public string Comment;
    }

    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroupConfiguringJuniorAdminOptions
    {
        public bool? ConfigureChannelsEnabled;
        public bool? ConfigureAddChannelsEnabled;
        public bool? ConfigureModifyChannelsEnabled;
        public bool? ConfigureServersEnabled;
        public bool? ConfigureRemoveChannelsEnabled;
        /// <summary>
        /// A list of channel ids kept next to the per-action configuring flags.
        /// </summary>
        public List<Guid> ConfigureChannelsAllowed;
        public bool? ConfigureVideowallEnabled;
    }

    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroupDescription
    {
        /// <summary>
        /// Order -2 sorts below the -1 that Json.NET assumes for members without an order, so these
        /// three fields are written before the derived class's fields.
        /// </summary>
        [JsonProperty(Order = -2)]
        public Guid Id;

        [JsonProperty(Order = -2)]
        public string Name;

        /// <summary>
        /// StringEnumConverter reads and writes the enum by its member name instead of its number,
        /// and a null value stays null.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        [JsonProperty(Order = -2)]
        public ConfiguringType? ConfiguringType;
    }

    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroupWebAndMobileOptions
    {
        public bool? MobilePushReceivingEnabled;
        public bool? TranscodedVideoFromMobileServerEnabled;
        public bool? VideoViaWebEnabled;
    }

    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroupChannelsAccessOptions
    {
        public bool? AllowedOnePermissionForRealtimeAndArchiveEnabled;
        /// <summary>
        /// Realtime access and archive access are held as two separate lists of channel ids.
        /// </summary>
        public List<Guid> ChannelsRealtimeAllowed;
        public List<Guid> ChannelsArchiveAllowed;
        public bool? AccessToNewCameraEnabled;
    }

    [Serializable]
    [AccessRules.ConfigStorageRequest]
    internal class RestGroupWorkplaceOptions
    {
        public bool? ConfigurationEnabled;
        public bool? ShutdownEnabled;
        public bool? ChangeChannelModeEnabledEnabled;
        public bool? ManageRecEnabled;
        public bool? AccessExpertModeEnabled;
        public bool? PtzEnabled;
        public bool? ReceiveSoundEnabled;
        public bool? TransmitSoundEnabled;
        public bool? ExportVideoEnabled;
        public bool? ExportVideoToAviEnabled;
        public bool? ReceiveMainStreamEnabled;
        public bool? UnifiedLogEnabled;
        public bool? UnifiedLogAccessToAllUsersEnabled;

        /// <summary>
        /// ItemConverterType applies the string converter to each list element, so every grid type
        /// is written by name.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<GridTypes> GridTypesAllowed;

        /// <summary>
        /// A single nullable enum value, also written by name through the converter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public EventRootTypes? UnifiedLogForbiddenEventTypes;

        public bool? ArchiveMarksEnabled;
        public bool? InteractiveSearchEnabled;
        public bool? ReportsEnabled;
        public bool? AnalystPluginsEditingEnabled;
        public bool? PlansEnabled;
        public bool? CreateViewsEnabled;
        public bool? VideowallBrowsingEnabled;

        /// <summary>
        /// These two lists name forbidden ids, unlike the allowed-id lists in the other option
        /// blocks.
        /// </summary>
        public List<Guid> AnaliticModulesForbidden;
        public List<Guid> PlansForbidden;

        public bool? ChatReceiveMessagesEnabled;
        public bool? ChatSendMessagesEnabled;
        public bool? ChangePasswordEnabled;
        public bool? DelayedClientReloadEnabled;
        public bool? RemoveBlurringEnabled;
        public bool? RunUserScenariosEnabled;
        public bool? WorkWithCellEnabled;
        public bool? UseDatabaseEnabled;
        /// <summary>
        /// PtzPriority is the only numeric option in this block, and like the flags it is nullable.
        /// </summary>
        public int? PtzPriority;
        public bool? ParkingZoneCountChangeEnabled;
        public bool? AcceptAlarmWithoutConfirmationEnabled;
    }
}
