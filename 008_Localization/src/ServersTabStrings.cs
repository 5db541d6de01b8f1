/*
 * Returns display text for server-related labels and messages, with one static method per key.
 * Each method calls LocalizationStore.GetInstance() and then GetString with a literal key. That
 * key is the prefix Configurator.ServersTab plus the method name without its ServersTab prefix;
 * for example, ServersTabPort reads Configurator.ServersTab.Port. The class has no fields, so
 * calls share no state, need no order, and each one does a fresh lookup.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class ServersTabStrings {
            /// <summary>
            /// No arguments are passed, so any formatting or substitution into the returned text
            /// happens outside this method.
            /// </summary>
            public static string ServersTabAddress() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Address");
            }
            /// <summary>
            /// The suffix AllOnNetworkKey is looked up exactly as written, so renaming the method
            /// does not change which entry is read.
            /// </summary>
            public static string ServersTabAllOnNetworkKey() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.AllOnNetworkKey");
            }
            /// <summary>
            /// AllServersItem is its own entry, separate from the single-server texts such as
            /// MainServer or ReplicationServer further down.
            /// </summary>
            public static string ServersTabAllServersItem() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.AllServersItem");
            }
            public static string ServersTabApplyAddressAndPort() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ApplyAddressAndPort");
            }
            public static string ServersTabArchiveMarksCategoriesHelp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ArchiveMarksCategoriesHelp");
            }
            /// <summary>
            /// AuthenticationFailed and ConnectionFailed below are separate keys, so each failure
            /// message can change without affecting the other.
            /// </summary>
            public static string ServersTabAuthenticationFailed() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.AuthenticationFailed");
            }
            /// <summary>
            /// AutoBindings and CameraBindingToServerType both mention bindings, yet they read
            /// unrelated keys.
            /// </summary>
            public static string ServersTabAutoBindings() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.AutoBindings");
            }
            /// <summary>
            /// Camera and Cameras below are distinct keys; singular and plural text are stored
            /// separately rather than derived from one another here.
            /// </summary>
            public static string ServersTabCamera() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Camera");
            }
            public static string ServersTabCameraBindingToServerType() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CameraBindingToServerType");
            }
            public static string ServersTabCameraLink() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CameraLink");
            }
            public static string ServersTabCameras() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Cameras");
            }
            /// <summary>
            /// CamerasBoundToServer, CamerasList and CamerasListForServers are three independent
            /// entries. None of them is built by combining the shorter Cameras text.
            /// </summary>
            public static string ServersTabCamerasBoundToServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CamerasBoundToServer");
            }
            public static string ServersTabCamerasList() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CamerasList");
            }
            public static string ServersTabCamerasListForServers() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CamerasListForServers");
            }
            public static string ServersTabCancelEditing() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CancelEditing");
            }
            /// <summary>
            /// CannotDetachServer, CheckIntegrityBeforeDetach, DetachButton and DetachCamera each
            /// read their own key; no detach text is composed from another.
            /// </summary>
            public static string ServersTabCannotDetachServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CannotDetachServer");
            }
            public static string ServersTabCantActivateReplication() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CantActivateReplication");
            }
            /// <summary>
            /// ChangeAddressAndPort and ApplyAddressAndPort above are distinct keys, so the two
            /// texts can differ.
            /// </summary>
            public static string ServersTabChangeAddressAndPort() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ChangeAddressAndPort");
            }
            public static string ServersTabCheckIntegrity() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CheckIntegrity");
            }
            public static string ServersTabCheckIntegrityBeforeDetach() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CheckIntegrityBeforeDetach");
            }
            public static string ServersTabCheckServerState() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.CheckServerState");
            }
            public static string ServersTabConnectingToServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ConnectingToServer");
            }
            /// <summary>
            /// Connection, ConnectionFailed, ConnectionSuccess and NotConnection are four separate
            /// entries. The status words are not appended to the Connection text in code.
            /// </summary>
            public static string ServersTabConnection() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Connection");
            }
            public static string ServersTabConnectionFailed() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ConnectionFailed");
            }
            public static string ServersTabConnectionSuccess() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ConnectionSuccess");
            }
            public static string ServersTabDetachButton() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.DetachButton");
            }
            public static string ServersTabDetachCamera() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.DetachCamera");
            }
            /// <summary>
            /// The key suffix is the abbreviated EmptyLicInfo, unlike LicenseInfo further down. The
            /// lookup matches this literal, not the longer spelling.
            /// </summary>
            public static string ServersTabEmptyLicInfo() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.EmptyLicInfo");
            }
            public static string ServersTabForCameras() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ForCameras");
            }
            /// <summary>
            /// Each role word appears in several keys, for instance Main, MainServer, IsMain and
            /// FromMainServer, and each of them is looked up on its own. No single text has a role
            /// filled in.
            /// </summary>
            public static string ServersTabFromMainServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.FromMainServer");
            }
            public static string ServersTabFromReplicationServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.FromReplicationServer");
            }
            public static string ServersTabFromReservingServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.FromReservingServer");
            }
            public static string ServersTabGetDataAboutMainServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.GetDataAboutMainServer");
            }
            /// <summary>
            /// This method only returns the text for HttpConnectionsDeny and does not itself touch
            /// any connection setting.
            /// </summary>
            public static string ServersTabHttpConnectionsDeny() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.HttpConnectionsDeny");
            }
            /// <summary>
            /// Ip is a separate key from NetworkLicenseIp below, so changing one label leaves the
            /// other unchanged.
            /// </summary>
            public static string ServersTabIp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Ip");
            }
            public static string ServersTabIsMain() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.IsMain");
            }
            public static string ServersTabIsReplication() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.IsReplication");
            }
            public static string ServersTabIsReserving() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.IsReserving");
            }
            /// <summary>
            /// KeyNumber, KeyNumberIsPaste and Paste are three distinct entries; KeyNumberIsPaste
            /// is not assembled from the other two.
            /// </summary>
            public static string ServersTabKeyNumber() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.KeyNumber");
            }
            public static string ServersTabKeyNumberIsPaste() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.KeyNumberIsPaste");
            }
            public static string ServersTabLicenseError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.LicenseError");
            }
            /// <summary>
            /// LicenseInfo, Licenses and LicenseError are separate keys alongside EmptyLicInfo, and
            /// the caller decides which one to show.
            /// </summary>
            public static string ServersTabLicenseInfo() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.LicenseInfo");
            }
            public static string ServersTabLicenses() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Licenses");
            }
            public static string ServersTabLoadingServerInfo() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.LoadingServerInfo");
            }
            public static string ServersTabMain() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Main");
            }
            public static string ServersTabMainServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.MainServer");
            }
            public static string ServersTabMulticast() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Multicast");
            }
            /// <summary>
            /// NeedTryFixServer, NeedUpdate and NeedUpdateConfigurator read independent keys. The
            /// longer ones do not extend the NeedUpdate text.
            /// </summary>
            public static string ServersTabNeedTryFixServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NeedTryFixServer");
            }
            public static string ServersTabNeedUpdate() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NeedUpdate");
            }
            public static string ServersTabNeedUpdateConfigurator() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NeedUpdateConfigurator");
            }
            public static string ServersTabNetworkLicenseHostName() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NetworkLicenseHostName");
            }
            public static string ServersTabNetworkLicenseIp() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NetworkLicenseIp");
            }
            public static string ServersTabNoCamerasAttached() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NoCamerasAttached");
            }
            public static string ServersTabNotConnection() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.NotConnection");
            }
            public static string ServersTabOnThisServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.OnThisServer");
            }
            public static string ServersTabPaste() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Paste");
            }
            /// <summary>
            /// Port, PortNotInRange and PortNotSpecified are plain lookups. This class checks no
            /// port value; it only supplies the texts.
            /// </summary>
            public static string ServersTabPort() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Port");
            }
            public static string ServersTabPortNotInRange() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.PortNotInRange");
            }
            public static string ServersTabPortNotSpecified() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.PortNotSpecified");
            }
            /// <summary>
            /// PublicAddress is distinct from Address at the top of the class and from
            /// ServerAddressPortTitle below.
            /// </summary>
            public static string ServersTabPublicAddress() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.PublicAddress");
            }
            public static string ServersTabReceivedServerInfo() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ReceivedServerInfo");
            }
            public static string ServersTabReplication() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Replication");
            }
            public static string ServersTabReplicationServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ReplicationServer");
            }
            public static string ServersTabReserving() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Reserving");
            }
            public static string ServersTabReservingServer() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ReservingServer");
            }
            /// <summary>
            /// SaveWait reads its own key; this method performs no waiting and only returns the
            /// text.
            /// </summary>
            public static string ServersTabSaveWait() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.SaveWait");
            }
            /// <summary>
            /// ScenarioActionError and ScenarioError are separate keys, and neither can carry error
            /// details, since no argument reaches GetString.
            /// </summary>
            public static string ServersTabScenarioActionError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ScenarioActionError");
            }
            public static string ServersTabScenarioError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ScenarioError");
            }
            /// <summary>
            /// Security and SecurityConnection are separate entries; the longer text is not built
            /// from the shorter one.
            /// </summary>
            public static string ServersTabSecurity() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.Security");
            }
            public static string ServersTabSecurityConnection() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.SecurityConnection");
            }
            public static string ServersTabServerAddressPortTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerAddressPortTitle");
            }
            /// <summary>
            /// Like every accessor in this class, the two error texts at the end return only what
            /// GetString gives back for their literal key.
            /// </summary>
            public static string ServersTabServerArchiveError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerArchiveError");
            }
            public static string ServersTabServerBlockedError() {
                return LocalizationStore.GetInstance().GetString("Configurator.ServersTab.ServerBlockedError");
            }
        }
    }
}
