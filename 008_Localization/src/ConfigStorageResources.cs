/*
 * Turns fixed lookup keys for configuration-storage messages into display text by passing each key
 * to LocalizationStore.GetInstance().Localize and returning the result unchanged. The accessors
 * are split into three nested static classes, and each class's keys share one prefix:
 * "ConfigStorage.ConfigApi.", "ConfigStorage.Errors." or "ConfigStorage.States.". Every accessor
 * is a method with no arguments and no state, so this file caches nothing and fixes no order of
 * calls. Each call goes back to the store, so the text returned, and whether it changes after a
 * language switch, depends only on the store.
 */
namespace Localization {
    /// <summary>
    /// Callers use these methods instead of writing key strings themselves. A method's name and its
    /// key string are separate, so adding or renaming an entry means checking that the literal
    /// matches the entry the store holds, whatever the method is called.
    /// </summary>
    public static class ConfigStorageResources {
        /// <summary>
        /// The key segment is "ConfigApi", not the class name "ConfigApiMessages". A new accessor
        /// here must use that segment, or the lookup will not find the entry.
        /// </summary>
        public static class ConfigApiMessages {
            public static string ErrorChangeStoragePort() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorChangeStoragePort"); }
            public static string ErrorLocalIp() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorLocalIp"); }
            /// <summary>
            /// The key ends in "ErrorLocalIP2" with a capital "IP", while the method and the key of
            /// ErrorLocalIp use "Ip". The literal is what gets looked up, so it has to stay as
            /// written unless the store's entry changes with it.
            /// </summary>
            public static string ErrorLocalIp2() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorLocalIP2"); }
            /// <summary>
            /// The key reads "ErrorPrtNegative" rather than following the method name. Renaming the
            /// method has no effect on the lookup, but editing the literal does.
            /// </summary>
            public static string ErrorPortNegative() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorPrtNegative"); }
            /// <summary>
            /// Like every method here, this one builds a new lookup on each call. It keeps no
            /// result, so calling it twice costs two lookups and gives whatever the store returns
            /// each time.
            /// </summary>
            public static string ErrorRemoveMain() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorRemoveMain"); }
            public static string ErrorSameStorage() { return LocalizationStore.GetInstance().Localize("ConfigStorage.ConfigApi.ErrorSameStorage"); }
        }
        /// <summary>
        /// The key segment here is "Errors", not the class name "ErrorMessages". Every key in this
        /// class starts with "ConfigStorage.Errors.".
        /// </summary>
        public static class ErrorMessages {
            public static string CommonConfigException() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.CommonConfigException"); }
            /// <summary>
            /// The key is spelled "ConfigurationSyncronizationError", which differs from the method
            /// name. The method name can be refactored freely, but the literal must match the
            /// store's entry.
            /// </summary>
            public static string ConfigurationSynchronizationError() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ConfigurationSyncronizationError"); }
            public static string ErrorChangeIp() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorChangeIp"); }
            public static string ErrorChangeIpLocal() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorChangeIpLocal"); }
            public static string ErrorChangePort() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorChangePort"); }
            public static string ErrorChangeTimeZone() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorChangeTimeZone"); }
            /// <summary>
            /// Most accessors in this class use a key that matches the method name exactly, as
            /// here, so those two can be read side by side. The few that differ are noted where
            /// they appear.
            /// </summary>
            public static string ErrorCommonConfigInfoIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorCommonConfigInfoIsNull"); }
            public static string ErrorDemoChangedUsers() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorDemoChangedUsers"); }
            public static string ErrorForceCreateStorage() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorForceCreateStorage"); }
            public static string ErrorGetCommonConfigInfo() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetCommonConfigInfo"); }
            public static string ErrorGetConfig() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetConfig"); }
            public static string ErrorGetConnectionsInfo() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetConnectionsInfo"); }
            public static string ErrorGetNonExistedPlans() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetNonExistedPlans"); }
            public static string ErrorGetPlan() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetPlan"); }
            public static string ErrorGetServerInfo() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetServerInfo"); }
            public static string ErrorGetStorageId() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetStorageId"); }
            public static string ErrorGetStorageStatus() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetStorageStatus"); }
            public static string ErrorGetStorageUrl() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetStorageUrl"); }
            public static string ErrorGetVideowallConfig() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorGetVideowallConfig"); }
            public static string ErrorMergeSystems() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorMergeSystems"); }
            public static string ErrorPlanIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorPlanIsNull"); }
            public static string ErrorRemoveServer() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorRemoveServer"); }
            public static string ErrorSavePlan() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorSavePlan"); }
            public static string ErrorSaveVideowallConfig() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorSaveVideowallConfig"); }
            public static string ErrorSetStorage() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorSetStorage"); }
            /// <summary>
            /// The key ends in "Isnull" with a lowercase "n", while the method is
            /// ErrorStorageIdIsNull and the neighbouring keys use "IsNull". Only the literal
            /// reaches the store.
            /// </summary>
            public static string ErrorStorageIdIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorStorageIdIsnull"); }
            public static string ErrorVideowallConfigIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorVideowallConfigIsNull"); }
            /// <summary>
            /// The key contains "Netowork" where the method name has "Network". Any change to this
            /// literal has to be matched by the same change in the localization entries.
            /// </summary>
            public static string ErrorWhileReceivingNetworkAdapters() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ErrorWhileReceivingNetoworkAdapters"); }
            /// <summary>
            /// These names lack the "Error" prefix that many of their neighbours have, but the key
            /// still follows the method name exactly. Their position in this class is what puts
            /// them under the "Errors" segment.
            /// </summary>
            public static string GetConfigIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.GetConfigIsNull"); }
            public static string GetConnectionsInfoIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.GetConnectionsInfoIsNull"); }
            public static string GetNonExistedPlansIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.GetNonExistedPlansIsNull"); }
            public static string InsufficientRightsForAddingServer() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.InsufficientRightsForAddingServer"); }
            public static string LocalIpSetStorage() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.LocalIpSetStorage"); }
            public static string SaveConfig() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.SaveConfig"); }
            public static string ServerMissingInConfigurationError() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ServerMissingInConfigurationError"); }
            public static string ServerRequestErrorException() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ServerRequestErrorException"); }
            public static string ServerSessionLimitExcessException() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.ServerSessionLimitExcessException"); }
            public static string StorageStatusIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.StorageStatusIsNull"); }
            public static string StorageUrlIsNull() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.StorageUrlIsNull"); }
            public static string UserBlocked() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.UserBlocked"); }
            /// <summary>
            /// This is the last accessor in the error group, and it follows the same pattern as the
            /// rest: a fixed key, one store lookup, and the result returned with nothing added.
            /// </summary>
            public static string UserLimitExceeded() { return LocalizationStore.GetInstance().Localize("ConfigStorage.Errors.UserLimitExceeded"); }
        }
        /// <summary>
        /// The key segment here is "States", not the class name "StateNames". These accessors
        /// return display text for storage states, and this class does not map from any state value
        /// to a method.
        /// </summary>
        public static class StateNames {
            public static string ArchiveFilesCorrupted() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.ArchiveFilesCorrupted"); }
            public static string Connect() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.Connect"); }
            public static string Disconnect() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.Disconnect"); }
            /// <summary>
            /// This method and Disconnect read two separate keys, "Disconnect2" and "Disconnect",
            /// so they can return different text. Callers choose between them, and nothing in this
            /// class links the two.
            /// </summary>
            public static string Disconnect2() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.Disconnect2"); }
            public static string IncorrectConfig() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.IncorrectConfig"); }
            public static string LicenceError() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.LicenceError"); }
            /// <summary>
            /// The key is a single word, "Main", under the "States" segment. It has no connection
            /// to a program entry point; it is just another entry for the store to look up.
            /// </summary>
            public static string Main() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.Main"); }
            public static string NeedUpdate() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.NeedUpdate"); }
            public static string NoAccess() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.NoAccess"); }
            public static string StorageBroken() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.StorageBroken"); }
            /// <summary>
            /// Like every other method in this file, this one adds nothing to the text the store
            /// returns: no fallback, no formatting and no argument substitution.
            /// </summary>
            public static string StorageWorking() { return LocalizationStore.GetInstance().Localize("ConfigStorage.States.StorageWorking"); }
        }
    }
}
