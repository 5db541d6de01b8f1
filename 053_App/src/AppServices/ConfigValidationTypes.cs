using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Gardalor.Config;

namespace AppServices
{
    /// <summary>
    /// What the server's licence lets a junior administrator and priority PTZ do (the config validation's view
    /// of the login's server, as its licence's disabled features give it).
    /// </summary>
    public class ServerPolicy
    {
        public bool IsJuniorAdminDisabled { get; set; }

        public bool IsPriorityPtzDisabled { get; set; }
    }

    /// <summary>Whether two servers' licences may serve one system: licences of the same kind (product edition).</summary>
    public static class LicenseComparer
    {
        public static bool AreCompatible(LicParams first, LicParams second) =>
            first != null && second != null && first.ProductEdition == second.ProductEdition;
    }

    /// <summary>An analyst the client knows (by the type's [Guid]): its name and type.</summary>
    public class AnalystDescriptor
    {
        public string Name { get; set; }

        public Type AnalystType { get; set; }

        public static AnalystDescriptor FromType(Type type) => new AnalystDescriptor
        {
            Name = type.GetCustomAttributes(typeof(DisplayNameAttribute), false).OfType<DisplayNameAttribute>().Select(a => a.DisplayName).FirstOrDefault() ?? type.Name,
            AnalystType = type
        };
    }

    /// <summary>The analysts of the client's context, by id.</summary>
    public partial class ApplicationContext
    {
        private readonly Dictionary<Guid, AnalystDescriptor> _analystDescriptors = new Dictionary<Guid, AnalystDescriptor>();

        public Dictionary<Guid, AnalystDescriptor> AnalystDescriptors
        {
            get
            {
                lock (_analystDescriptors)
                    return new Dictionary<Guid, AnalystDescriptor>(_analystDescriptors);
            }
        }

        /// <summary>Adds the analyst types the plug-ins registered (029's plug-in catalogue), those with a fixed id.</summary>
        public void RegisterAnalystTypes(IEnumerable<Type> analystTypes)
        {
            lock (_analystDescriptors)
                foreach (var type in analystTypes.Where(t => t.IsDefined(typeof(GuidAttribute), false)))
                    _analystDescriptors[type.GUID] = AnalystDescriptor.FromType(type);
        }
    }

    /// <summary>The analysts' names by id, as the context knows them.</summary>
    public static class AnalystNameResolver
    {
        public static Dictionary<Guid, string> GetAnalystNames(ApplicationContext context) =>
            context.AnalystDescriptors.ToDictionary(pair => pair.Key, pair => pair.Value.Name);
    }
}

namespace Utilities
{
    /// <summary>User and camera names the config cannot keep: empty or blank, or holding control characters.</summary>
    public static class StringChecks
    {
        public static bool IsInvalidUserName(string name) => IsInvalidName(name);

        public static bool IsInvalidChannelName(string name) => IsInvalidName(name);

        private static bool IsInvalidName(string name) => string.IsNullOrWhiteSpace(name) || name.Any(char.IsControl);
    }

    /// <summary>The binary form of settings kept in the config (029's serialization).</summary>
    public static class BinarySerializer
    {
        public static object Deserialize(byte[] data) => Gardalor.Util.SerializationHelper.Deserialize(data);
    }
}

namespace LocalizedMessages
{
    using Localization;

    /// <summary>The texts of the client's config validation.</summary>
    public static class LocalizedStrings
    {
        public static class NotificationMessages
        {
            public static string AnalystSettingsNotAssigned() => LocalizationStore.GetInstance().GetString("NotificationMessages.AnalystSettingsNotAssigned");

            public static string AnalystStreamMismatchError() => LocalizationStore.GetInstance().GetString("NotificationMessages.AnalystStreamMismatchError");

            public static string AnalystStreamMismatchWarning() => LocalizationStore.GetInstance().GetString("NotificationMessages.AnalystStreamMismatchWarning");

            public static string AnalystUnavailableInServer() => LocalizationStore.GetInstance().GetString("NotificationMessages.AnalystUnavailableInServer");

            public static string AnalystUnavailableInStandard() => LocalizationStore.GetInstance().GetString("NotificationMessages.AnalystUnavailableInStandard");

            public static string CameraBoundToAnalyticsServer() => LocalizationStore.GetInstance().GetString("NotificationMessages.CameraBoundToAnalyticsServer");

            public static string CameraLimitExceeded() => LocalizationStore.GetInstance().GetString("NotificationMessages.CameraLimitExceeded");

            public static string CameraNotBoundToServer() => LocalizationStore.GetInstance().GetString("NotificationMessages.CameraNotBoundToServer");

            public static string CameraNotConfigured() => LocalizationStore.GetInstance().GetString("NotificationMessages.CameraNotConfigured");

            public static string DuplicateCameraAddress() => LocalizationStore.GetInstance().GetString("NotificationMessages.DuplicateCameraAddress");

            public static string DuplicateGroupName() => LocalizationStore.GetInstance().GetString("NotificationMessages.DuplicateGroupName");

            public static string DuplicateMulticastGroup() => LocalizationStore.GetInstance().GetString("NotificationMessages.DuplicateMulticastGroup");

            public static string DuplicateUserName() => LocalizationStore.GetInstance().GetString("NotificationMessages.DuplicateUserName");

            public static string EmptyGroupName() => LocalizationStore.GetInstance().GetString("NotificationMessages.EmptyGroupName");

            public static string EmptyMulticastGroup() => LocalizationStore.GetInstance().GetString("NotificationMessages.EmptyMulticastGroup");

            public static string EmptySecObject() => LocalizationStore.GetInstance().GetString("NotificationMessages.EmptySecObject");

            public static string HeatMapCameraNotOnPlan() => LocalizationStore.GetInstance().GetString("NotificationMessages.HeatMapCameraNotOnPlan");

            public static string GroupHasNoViews() => LocalizationStore.GetInstance().GetString("NotificationMessages.GroupHasNoViews");

            public static string IncompatibleAnalysts() => LocalizationStore.GetInstance().GetString("NotificationMessages.IncompatibleAnalysts");

            public static string IncompatibleAnalystsOnPtz() => LocalizationStore.GetInstance().GetString("NotificationMessages.IncompatibleAnalystsOnPtz");

            public static string IncompatibleServerLicense() => LocalizationStore.GetInstance().GetString("NotificationMessages.IncompatibleServerLicense");

            public static string InvalidCameraName() => LocalizationStore.GetInstance().GetString("NotificationMessages.InvalidCameraName");

            public static string InvalidGroupName() => LocalizationStore.GetInstance().GetString("NotificationMessages.InvalidGroupName");

            public static string InvalidUserName() => LocalizationStore.GetInstance().GetString("NotificationMessages.InvalidUserName");

            public static string LimitedArchiveWithoutDetector() => LocalizationStore.GetInstance().GetString("NotificationMessages.LimitedArchiveWithoutDetector");

            public static string MapSwitcherWithoutMaps() => LocalizationStore.GetInstance().GetString("NotificationMessages.MapSwitcherWithoutMaps");

            public static string MapSwitcherWithoutName() => LocalizationStore.GetInstance().GetString("NotificationMessages.MapSwitcherWithoutName");

            public static string MixedSystemEditions() => LocalizationStore.GetInstance().GetString("NotificationMessages.MixedSystemEditions");

            public static string MultipleReplicationServers() => LocalizationStore.GetInstance().GetString("NotificationMessages.MultipleReplicationServers");

            public static string NoActiveAdministrator() => LocalizationStore.GetInstance().GetString("NotificationMessages.NoActiveAdministrator");

            public static string NoCameras() => LocalizationStore.GetInstance().GetString("NotificationMessages.NoCameras");

            public static string NoServers() => LocalizationStore.GetInstance().GetString("NotificationMessages.NoServers");

            public static string NoUserGroups() => LocalizationStore.GetInstance().GetString("NotificationMessages.NoUserGroups");

            public static string NotRecommendedAnalysts() => LocalizationStore.GetInstance().GetString("NotificationMessages.NotRecommendedAnalysts");

            public static string NotRecommendedAnalystsOnPtz() => LocalizationStore.GetInstance().GetString("NotificationMessages.NotRecommendedAnalystsOnPtz");

            public static string PerspectiveNotConfigured() => LocalizationStore.GetInstance().GetString("NotificationMessages.PerspectiveNotConfigured");

            public static string PerspectiveRequired() => LocalizationStore.GetInstance().GetString("NotificationMessages.PerspectiveRequired");

            public static string PtzWithoutProxy() => LocalizationStore.GetInstance().GetString("NotificationMessages.PtzWithoutProxy");

            public static string RegistratorOnlyChannelFeatures() => LocalizationStore.GetInstance().GetString("NotificationMessages.RegistratorOnlyChannelFeatures");

            public static string ReplicationServerWithoutCameras() => LocalizationStore.GetInstance().GetString("NotificationMessages.ReplicationServerWithoutCameras");

            public static string RequiredAnalystSettingsMissing() => LocalizationStore.GetInstance().GetString("NotificationMessages.RequiredAnalystSettingsMissing");

            public static string ReservedServerSameAsMain() => LocalizationStore.GetInstance().GetString("NotificationMessages.ReservedServerSameAsMain");

            public static string RotationWithAnalysts() => LocalizationStore.GetInstance().GetString("NotificationMessages.RotationWithAnalysts");

            public static string UserWithoutGroup() => LocalizationStore.GetInstance().GetString("NotificationMessages.UserWithoutGroup");
        }
    }

    public static class LicenseStrings
    {
        public static class LicenseMessages
        {
            public static string LicenseInfoMissing() => LocalizationStore.GetInstance().GetString("LicenseMessages.LicenseInfoMissing");
        }
    }
}
