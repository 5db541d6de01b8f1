/*
 * Merges another user group's permissions into the target so that the result allows only what both
 * groups allow. Allowed grid types are intersected, forbidden modules and plans are unioned, each
 * permission flag is combined with AND, and forbidden event types with OR. The connection limit
 * and the PTZ priority take the stricter of the two values.
 */
using System;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.CloudIntegration.Common;
using Gardalor.CloudIntegration;

namespace PeerConnectionManagement
{
    internal class UserGroupMerger
    {
        /// <summary>
        /// Changes target in place and only reads other.
        /// </summary>
        public void MergeWith(Gardalor.Config.UserGroup target, Gardalor.Config.UserGroup other)
        {
            // Intersect and Union drop duplicates and build new lists. Intersect keeps the
            // target's order, and Union lists the target's items first, then the new ones from
            // other.
            target.GridTypesAllowed = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Intersect(target.GridTypesAllowed, other.GridTypesAllowed));
            target.ForbiddenAnaliticModules = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Union(target.ForbiddenAnaliticModules, other.ForbiddenAnaliticModules));
            target.ForbiddenPlans = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Union(target.ForbiddenPlans, other.ForbiddenPlans));
            // OR keeps every forbidden event type from either group.
            target.ForbiddenEventTypesInUnifiedLog |= other.ForbiddenEventTypesInUnifiedLog;
            // Each right below survives only if both groups grant it; for example, true and false
            // give false.
            target.IsOnePermission &= other.IsOnePermission;
            target.CanConfigure &= other.CanConfigure;
            target.CanConfigureWorkplace &= other.CanConfigureWorkplace;
            target.CanShutdown &= other.CanShutdown;
            target.CanChangeChannelMode &= other.CanChangeChannelMode;
            target.CanManageRec &= other.CanManageRec;
            target.CanAccessExpertMode &= other.CanAccessExpertMode;
            target.CanPTZ &= other.CanPTZ;
            target.CanReceiveSound &= other.CanReceiveSound;
            target.CanTransmitSound &= other.CanTransmitSound;
            target.CanAccessNewCamera &= other.CanAccessNewCamera;
            target.CanAccessReports &= other.CanAccessReports;
            target.CanGetTranscodedVideoFromMobileServer &= other.CanGetTranscodedVideoFromMobileServer;
            target.CanAccessEditingAnalystPluginsInClient &= other.CanAccessEditingAnalystPluginsInClient;
            target.CanExportVideoToAvi &= other.CanExportVideoToAvi;
            target.CanAccessVideoViaWeb &= other.CanAccessVideoViaWeb;
            target.CanAccessVideoViaSmartTV &= other.CanAccessVideoViaSmartTV;
            target.CanUseArchiveExport &= other.CanUseArchiveExport;
            target.CanReceiveMainStream &= other.CanReceiveMainStream;
            target.CanAccessSearch &= other.CanAccessSearch;
            target.CanAccessUnifiedLog &= other.CanAccessUnifiedLog;
            target.CanAccessArchiveMarks &= other.CanAccessArchiveMarks;
            target.CanAccessToAllUsersInUnifiedLog &= other.CanAccessToAllUsersInUnifiedLog;
            target.CanReceiveMobilePush &= other.CanReceiveMobilePush;
            target.MessengerCanSendMessages &= other.MessengerCanSendMessages;
            target.MessengerCanReceiveMessages &= other.MessengerCanReceiveMessages;
            target.CanCreateViews &= other.CanCreateViews;
            target.CanConfigureVideowall &= other.CanConfigureVideowall;
            target.CanBrowsingVideowall &= other.CanBrowsingVideowall;
            target.CanAccessPlans &= other.CanAccessPlans;
            target.CanChangePassword &= other.CanChangePassword;
            target.CanDelayedClientReload &= other.CanDelayedClientReload;
            target.CanRemoveBlurring &= other.CanRemoveBlurring;
            target.CanRunUserScenarios &= other.CanRunUserScenarios;
            target.CanWorkWithCell &= other.CanWorkWithCell;
            target.CanUseDatabase &= other.CanUseDatabase;
            target.CanEditParkingZoneCount &= other.CanEditParkingZoneCount;
            target.CanAcceptAlarmWithoutConfirmation &= other.CanAcceptAlarmWithoutConfirmation;
            target.CanAccessGis &= other.CanAccessGis;
            target.FullConfigAccess &= other.FullConfigAccess;
            // The smaller connection limit of the groups that enable it wins. For example, 5 and 2 give 2.
            if (!target.IsLimitOfClientConnectionsPerUserEnabled)
                target.LimitOfClientConnectionsPerUser = other.LimitOfClientConnectionsPerUser;
            else if (other.IsLimitOfClientConnectionsPerUserEnabled)
                target.LimitOfClientConnectionsPerUser = Math.Min(target.LimitOfClientConnectionsPerUser, other.LimitOfClientConnectionsPerUser);
            // The limit is on if either group has it on. Example: target off and other on with 3
            // gives an enabled limit of 3; if both are off, other's value is copied but the limit
            // stays off.
            target.IsLimitOfClientConnectionsPerUserEnabled |= other.IsLimitOfClientConnectionsPerUserEnabled;
            // The lower priority level is kept, compared through the enum's integer values.
            target.PtzPriority = (ConfigStorage.Rest.Configure.Objects.DeviceManufacturers.PtzPriorityLevel)Math.Min((int)target.PtzPriority, (int)other.PtzPriority);
        }
    }
}
