using ConfigStorage.Rest.Configure.Objects.DeviceManufacturers;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class UserGroup
    {
        // <gen>
        public bool CanConfigureServers { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool CanConfigureVideowall { get; set; }
        public bool CanConfigureChannels { get; set; }
        public bool CanAddCameras { get; set; }
        public bool CanModifyCameras { get; set; }
        public bool CanRemoveChannels { get; set; }
        public bool CanShutdown { get; set; }
        public bool CanChangeChannelMode { get; set; }
        public bool CanManageRec { get; set; }
        public bool CanAccessExpertMode { get; set; }
        public bool CanPTZ { get; set; }
        public bool CanReceiveSound { get; set; }
        public bool CanTransmitSound { get; set; }
        public bool CanAccessReports { get; set; }
        public bool CanAccessEditingAnalystPluginsInClient { get; set; }
        public bool CanConfigureWorkplace { get; set; }
        public bool CanExportVideoToAvi { get; set; }
        public bool CanUseArchiveExport { get; set; }
        public bool CanReceiveMainStream { get; set; }
        public bool CanAccessUnifiedLog { get; set; }
        public bool CanAccessArchiveMarks { get; set; }
        public bool CanAccessSearch { get; set; }
        public bool CanAccessToAllUsersInUnifiedLog { get; set; }
        public bool CanAccessPlans { get; set; }
        public Gardalor.Archiving.EventRootTypes? ForbiddenEventTypesInUnifiedLog { get; set; }
        public bool CanChangePassword { get; set; }
        public bool CanDelayedClientReload { get; set; }
        public bool CanRemoveBlurring { get; set; }
        public bool CanRunUserScenarios { get; set; }
        public bool CanWorkWithCell { get; set; }
        public bool CanUseDatabase { get; set; }
        public bool CanEditParkingZoneCount { get; set; }
        public bool CanAcceptAlarmWithoutConfirmation { get; set; }
        public bool CanCreateViews { get; set; }
        public bool CanBrowsingVideowall { get; set; }
        public bool MessengerCanReceiveMessages { get; set; }
        public bool MessengerCanSendMessages { get; set; }
        public PtzPriorityLevel PtzPriority { get; set; }
        public List<GridTypes> GridTypesAllowed { get; set; }
        public List<Guid> ForbiddenAnaliticModules { get; set; } = new List<Guid>();
        public List<Guid> ForbiddenPlans { get; set; } = new List<Guid>();
        public bool IsOnePermission { get; set; }
        public bool CanAccessNewCamera { get; set; }
        public bool CanGetTranscodedVideoFromMobileServer { get; set; }
        public bool CanAccessVideoViaWeb { get; set; }
        public bool CanAccessVideoViaSmartTV { get; set; }
        public bool CanReceiveMobilePush { get; set; }
        public bool IsLimitOfClientConnectionsPerUserEnabled { get; set; }
        public int LimitOfClientConnectionsPerUser { get; set; }
        public bool CanAccessArchiveEpisodes { get; set; }
        public string Comment { get; set; }
        /// <summary>A new group may watch live and archive video (and its episodes), use PTZ and sound both ways, and configure nothing.</summary>
        public void GrantDefaultPermissions()
        {
            if (Id == Guid.Empty)
                Id = Guid.NewGuid();
            CanPTZ = true;
            CanReceiveSound = true;
            CanTransmitSound = true;
            CanAccessArchiveEpisodes = true;
            CanReceiveMainStream = true;
            CanUseArchiveExport = true;
            CanAccessArchiveMarks = true;
            CanAccessSearch = true;
            CanChangePassword = true;
            CanConfigure = false;
            IsAdmin = false;
            IsJuniorAdmin = false;
        }
        public bool CanConfigure { get; set; }
        public bool FullConfigAccess { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsJuniorAdmin { get; set; }
        public bool CanAccessGis { get; set; }
        public List<object> ForbiddenServersToConfigure { get; set; }
        /// <summary>True when every right (the Can* and Is* flags) is the same in both groups.</summary>
        public bool HasSameRights(UserGroup group)
        {
            foreach (var property in typeof(UserGroup).GetProperties())
            {
                if (property.PropertyType != typeof(bool) || !(property.Name.StartsWith("Can") || property.Name.StartsWith("Is")))
                    continue;
                if (!Equals(property.GetValue(this), property.GetValue(group)))
                    return false;
            }
            return true;
        }
        public List<object> ForbiddenMaps { get; set; }
        // </gen>
    }
}
