namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class ZkBioSecurity
            {
                public static partial class EventKeys
                {
                    /// <summary>
                    /// Every accessor in this file calls LocalizationStore.GetInstance() on each
                    /// call and passes a fixed key to GetString, so the text follows the current
                    /// language each time it is read. Callers should not store the result if the
                    /// language can change while it is in use.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string EventTitle() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.EventTitle");

                    public static partial class UnifiedLog
                    {
                        /// <summary>
                        /// The UnifiedLog keys all share the prefix
                        /// "Plugins.Integration.ZkBioSecurity.Events.UnifiedLog." and the resource
                        /// entries must use exactly these strings. Renaming a method is harmless,
                        /// but editing a key string stops the lookup for that text.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Area() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.Area");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Device() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.Device");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Door() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.Door");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string EventPoint() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.EventPoint");
                        /// <summary>
                        /// This key sits one level below EventTitle's key in the same
                        /// ZkBioSecurity.Events branch. Keep both strings in step with the resource
                        /// file if that branch is renamed.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string EventType() => LocalizationStore.GetInstance().GetString("Plugins.Integration.ZkBioSecurity.Events.UnifiedLog.EventType");
                    }
                }
            }
        }
    }
}
