/*
 * Maps fixed localization keys to parameterless C# accessors, so that callers can fetch display
 * text for one integration's event sub-types, event categories, a face-sync message and its
 * settings window. Every method here has the same shape: it gets the store from
 * LocalizationStore.GetInstance() and returns GetString called with a string literal key. The file
 * holds no state and no cache. The keys share a common prefix, then a group segment such as
 * EventSubTypeCodes, EventTypeCodes, FaceSync or Settings, then the member name. The C# level
 * named Codes never appears in a key, so moving a method between classes leaves its lookup
 * unchanged, while editing a literal changes which entry is read.
 */
namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class Codes
            {
                public static partial class EventSubTypeCodes
                {
                    /// <summary>
                    /// Fetches the store and looks up the key again on every call, with no field
                    /// caching the result. The returned text is whatever the store gives at that
                    /// moment, and a caller that keeps the string keeps that text even if the store
                    /// later answers differently. The last key segment repeats the method name:
                    /// NewModule() reads the prefix plus EventSubTypeCodes.NewModule.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ManualTest() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ManualTest");
                    /// <summary>
                    /// The SpecialName attribute on this and every other accessor only sets a
                    /// metadata flag on the method. It plays no part in the lookup and does not
                    /// change the returned value.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string NeedMaintenance() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.NeedMaintenance");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string NewModule() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.NewModule");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string NoCommunicationModule() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.NoCommunicationModule");
                    /// <summary>
                    /// NormalTemperature, TemperatureIncrease and the two Thermometer accessors
                    /// below each read their own key. No accessor builds one state's text from
                    /// another's, so every state's wording comes from its own entry.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string NormalTemperature() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.NormalTemperature");
                    /// <summary>
                    /// NormalWaterLevel pairs with WaterLevelIncrease and WaterLevelDecrease at the
                    /// end of the class. All three keys sit under the same group segment and differ
                    /// only in their last segment.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string NormalWaterLevel() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.NormalWaterLevel");
                    /// <summary>
                    /// The accessors are listed in case-insensitive alphabetical order by name, for
                    /// example RIPChargerFault before RS485Off and SDUFault before SensorTriggered.
                    /// The order has no effect on lookup, but keeping it makes it easier to see
                    /// whether a key is already present.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OrionRelayOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OrionRelayOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OrionRelayOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OrionRelayOn");
                    /// <summary>
                    /// The six Output accessors take no argument and pass a fixed key, so the
                    /// returned text cannot say which output is meant. Any such detail is not part
                    /// of what GetString receives here.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputBreak() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputBreak");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputOn");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputRestoration");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputShortCircuit() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputShortCurcuit");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OutputStateChanged() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.OutputStateChanged");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string PenetrationAlarm() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.PenetrationAlarm");
                    /// <summary>
                    /// PowerCrash and PowerRestoration are a fault-and-recovery pair, like the
                    /// Fault/Restoration pairs for RIP charger, thermometer and valve further down.
                    /// Each half is a separate method and a separate key.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string PowerCrash() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.PowerCrash");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string PowerRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.PowerRestoration");
                    /// <summary>
                    /// PumpOff and PumpOn, like the other Off/On pairs in this class, are not one
                    /// method with a boolean. Callers pick the state by choosing the method.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string PumpOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.PumpOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string PumpOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.PumpOn");
                    /// <summary>
                    /// Alert and Norm are the two tamper states, each read through its own key.
                    /// Norm is kept as written in both the method name and the key segment.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ReaderTamperAlert() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ReaderTamperAlert");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ReaderTamperNorm() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ReaderTamperNorm");
                    /// <summary>
                    /// RIP is used as it stands in the method name and the key. The six RIP
                    /// accessors starting here read sibling keys that differ only after that
                    /// segment.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPChargerFault() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPChargerFault");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPChargerRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPChargerRestoration");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPNotOverload() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPNotOverload");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPOn");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RIPOverload() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RIPOverload");
                    /// <summary>
                    /// RS485Off and RS485Restored keep the digits inside the key segment exactly as
                    /// in the method name. The pair uses Restored where most other recovery keys in
                    /// this class use Restoration, and each literal is matched as written.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RS485Off() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RS485Off");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string RS485Restored() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.RS485Restored");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string SDUFault() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.SDUFault");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string SDUTriggered() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.SDUTriggered");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string SensorTriggered() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.SensorTriggered");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string SilentAlarm() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.SilentAlarm");
                    /// <summary>
                    /// StartAUP and StopAUP are separated only because StartCircuitOperation sorts
                    /// between them. They read two independent keys.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string StartAUP() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.StartAUP");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string StartCircuitOperation() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.StartCircuitOperation");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string StopAUP() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.StopAUP");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string StopTrainAlarm() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.StopTrainAlarm");
                    /// <summary>
                    /// TechTrainDisturbance2 is a separate method whose key ends in 2, so it reads
                    /// a different entry from TechTrainDisturbance. Callers choose between them by
                    /// method, since no argument selects a variant.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TechTrainDisturbance() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TechTrainDisturbance");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TechTrainDisturbance2() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TechTrainDisturbance2");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TechTrainRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TechTrainRestoration");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TemperatureIncrease() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TemperatureIncrease");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ThermometerFault() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ThermometerFault");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ThermometerRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ThermometerRestoration");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TimeIntervalProhibition() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TimeIntervalProhibition");
                    /// <summary>
                    /// Ten accessors begin with Train and read sibling keys under the same group
                    /// segment. TechTrainDisturbance and TechTrainRestoration above are not part of
                    /// this run, because their key segments begin with Tech.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainArmed() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainArmed");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainBreak() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainBreak");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainDisarmed() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainDisarmed");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainDisturbance() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainDisturbance");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainOn");
                    /// <summary>
                    /// TrainOnDelay has its own key, distinct from TrainOn. A caller that uses
                    /// TrainOn for a delayed start gets TrainOn's text, not this one.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainOnDelay() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainOnDelay");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainParametersError() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainParametersError");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainRestoration");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string TrainShortCircuit() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.TrainShortCircuit");
                    /// <summary>
                    /// UnknownDevice is an ordinary sub-type text read through a fixed key. It is
                    /// not returned in place of other keys, because no accessor in this file
                    /// chooses between keys.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string UnknownDevice() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.UnknownDevice");
                    /// <summary>
                    /// ValveError and ValveFault are two separate methods with two separate keys.
                    /// They are not aliases, so each returns its own entry's text.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ValveError() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ValveError");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ValveFault() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ValveFault");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ValveReady() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ValveReady");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ValveRestoration() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.ValveRestoration");
                    /// <summary>
                    /// VerificationTimeExpired, like every sub-type accessor, returns a finished
                    /// string with no placeholder filled in here. If the entry's text needs values,
                    /// they are not supplied by this method.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string VerificationTimeExpired() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.VerificationTimeExpired");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string VoiceNotificationOff() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.VoiceNotificationOff");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string VoiceNotificationOn() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.VoiceNotificationOn");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string WaterLevelDecrease() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.WaterLevelDecrease");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string WaterLevelIncrease() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.WaterLevelIncrease");
                }
                /// <summary>
                /// Holds four category strings under the EventTypeCodes key group, separate from
                /// the sub-type strings above. Nothing in this file links a sub-type accessor to
                /// one of these categories. This class is not declared partial, so all of its
                /// members are in this declaration.
                /// </summary>
                public static class EventTypeCodes
                {
                    /// <summary>
                    /// Alarm reads a different key from SilentAlarm and PenetrationAlarm above,
                    /// because its group segment is EventTypeCodes rather than EventSubTypeCodes.
                    /// Matching last segments would not make two keys collide across the groups.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string Alarm() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventTypeCodes.Alarm");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string Error() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventTypeCodes.Error");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string Information() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventTypeCodes.Information");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string Warning() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventTypeCodes.Warning");
                }
                /// <summary>
                /// Holds a single accessor. The class name FaceSync is also the key's group
                /// segment, so the class path from here down mirrors the key.
                /// </summary>
                public static class FaceSync
                {
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string SynchronizationAdditionalInfo() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.FaceSync.SynchronizationAdditionalInfo");
                }
                /// <summary>
                /// From Settings downward the class nesting matches the key path:
                /// Settings.ChannelSettingsTab.NoConnection() reads the prefix plus
                /// Settings.ChannelSettingsTab.NoConnection. A new nested tab class therefore needs
                /// a matching segment in each of its literals to keep the two aligned.
                /// </summary>
                public static class Settings
                {
                    /// <summary>
                    /// Texts for the channel tab of the settings window, read under the
                    /// Settings.ChannelSettingsTab key segment.
                    /// </summary>
                    public static class ChannelSettingsTab
                    {
                        /// <summary>
                        /// AllEmployeesGroupName, EmployeesGroupsFakeGroupName and
                        /// RootEmployeeGroupName are three distinct keys that each give a group
                        /// name. None of them is derived from another, so changing one entry leaves
                        /// the other two unchanged.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string AllEmployeesGroupName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.AllEmployeesGroupName");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string AllowAllDevices() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.AllowAllDevices");
                        /// <summary>
                        /// The AllowAll and DontFilter accessors give option labels and the three
                        /// Header accessors give section titles. Each is a fixed string with no
                        /// count or list inserted.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string AllowAllMessages() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.AllowAllMessages");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string DontFilterEmployees() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.DontFilterEmployees");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string DriverFilterHeader() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.DriverFilterHeader");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string EmployeeFilterHeader() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.EmployeeFilterHeader");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string EmployeesGroupsFakeGroupName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.EmployeesGroupsFakeGroupName");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string MessageTypeFilterHeader() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.MessageTypeFilterHeader");
                        /// <summary>
                        /// NoConnection belongs to the channel tab and is a different key from
                        /// CantConnect in the general tab. Changing one entry's wording leaves the
                        /// other untouched.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string NoConnection() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.NoConnection");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string RootEmployeeGroupName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettingsTab.RootEmployeeGroupName");
                    }
                    /// <summary>
                    /// Texts for the general tab, read under the Settings.GeneralSettingsTab key
                    /// segment. They include field labels and connection results such as
                    /// ConnectionOk, CantConnect, WrongCredentials, WrongProtocol and UnknownError.
                    /// </summary>
                    public static class GeneralSettingsTab
                    {
                        /// <summary>
                        /// Each connection outcome has its own key, so a caller shows a specific
                        /// result by calling the matching method. This class does not map error
                        /// conditions to messages.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string CantConnect() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.CantConnect");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string ConnectionOk() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.ConnectionOk");
                        /// <summary>
                        /// Returns the localized label text stored under this key. It never returns
                        /// or touches any value a user enters, and the same holds for Server and
                        /// UserName.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Password() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.Password");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Server() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.Server");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string Status() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.Status");
                        /// <summary>
                        /// TestConnection only returns text. It performs no connection attempt and
                        /// has no side effects beyond the store lookup.
                        /// </summary>
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string TestConnection() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.TestConnection");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string UnknownError() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.UnknownError");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string UserName() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.UserName");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string WrongCredentials() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.WrongCredentials");
                        [System.Runtime.CompilerServices.SpecialName]
                        public static string WrongProtocol() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettingsTab.WrongProtocol");
                    }
                    /// <summary>
                    /// CancelButton, ChannelSettings, GeneralSettings, OkButton and WindowTitle sit
                    /// directly in Settings. Their keys therefore have no tab segment between
                    /// Settings and the member name.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string CancelButton() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.CancelButton");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string ChannelSettings() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.ChannelSettings");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string GeneralSettings() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.GeneralSettings");
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string OkButton() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.OkButton");
                    /// <summary>
                    /// WindowTitle reads the prefix plus Settings.WindowTitle. Like every accessor
                    /// in this file, it fetches the text again on each call rather than holding it.
                    /// </summary>
                    [System.Runtime.CompilerServices.SpecialName]
                    public static string WindowTitle() => LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Settings.WindowTitle");
                }
            }
        }
    }
}
