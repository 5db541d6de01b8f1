/*
 * Maps typed static methods to fixed localization keys for a POS terminal integration, for keys
 * under Plugins.Integration.Ray and for keys under Plugins.Integration.RusGuard. Every method
 * makes the same two calls: it gets a store from LocalizationStore.GetInstance() and passes one
 * hard-coded dotted key to GetString, returning that result unchanged. These classes hold no state
 * and cache nothing, so each call asks the store again and returns whatever the store gives at
 * that moment. The class nesting groups the lookups by plugin and area, but each key is written
 * out by hand and does not always repeat the class names, so the string literal decides which
 * entry is read.
 */
namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class PosTerminal
            {
                public static partial class PosSubstringExample
                {
                    /// <summary>
                    /// Reads a key in the PosTerminal Settings segment. The enclosing class is
                    /// named PosSubstringExample, but the key has no segment with that name, so the
                    /// class groups the method by name only.
                    /// </summary>
                    public static string SubstringExample()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Settings.SubstringExample");
                    }
                }

                /// <summary>
                /// Holds the lookup for the PosTerminal visualization key. That key puts Settings
                /// after Visualization, while the SubstringExample key puts Settings directly after
                /// PosTerminal, so key paths in this file cannot be built from one fixed pattern.
                /// </summary>
                public static class PosVisualization
                {
                    public static string VisualizationSettings()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Visualization.Settings");
                    }
                }
            }

            /// <summary>
            /// Groups lookups whose keys all start with Plugins.Integration.Ray; the class name
            /// adds Plugin, but the key segment is just Ray. Its two direct methods read keys
            /// straight under that prefix, and the nested classes add an Event or Settings segment.
            /// </summary>
            public static class RayPlugin
            {
                /// <summary>
                /// Reads Plugins.Integration.Ray.PluginName. Codes has a method with the same name
                /// that reads the RusGuard key, so a caller chooses the plugin through the class it
                /// qualifies the call with.
                /// </summary>
                public static string PluginName()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.PluginName");
                }

                /// <summary>
                /// Title and PluginName use separate keys, so the two texts can differ in each
                /// language even though both keys sit directly under the Ray prefix.
                /// </summary>
                public static string Title()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Title");
                }

                /// <summary>
                /// Each method returns the text for one Ray event field, read from the
                /// Plugins.Integration.Ray.Event segment. In every key the last segment matches the
                /// method name exactly. For example, CarBrandName() calls GetString with
                /// Plugins.Integration.Ray.Event.CarBrandName and returns the result as is.
                /// </summary>
                public static class RayEventKeys
                {
                    /// <summary>
                    /// AdditionalInfoName and the AdInfoName method below read two different keys.
                    /// Each has its own store entry, so changing one text leaves the other
                    /// untouched.
                    /// </summary>
                    public static string AdditionalInfoName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.AdditionalInfoName");
                    }

                    public static string AdInfoName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.AdInfoName");
                    }

                    public static string CarBrandName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.CarBrandName");
                    }

                    public static string CarColorName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.CarColorName");
                    }

                    public static string DateTimeName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.DateTimeName");
                    }

                    public static string DirectionName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.DirectionName");
                    }

                    /// <summary>
                    /// Reads the Ray.Event key. The RusGuard EventName method below reads a
                    /// different key, so the two texts resolve independently even though the method
                    /// names match.
                    /// </summary>
                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.EventName");
                    }

                    /// <summary>
                    /// The owner's first, last and patronymic names use three separate keys, and no
                    /// method here joins them. Any combined display has to be built by the caller
                    /// from three lookups.
                    /// </summary>
                    public static string OwnerFirstName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.OwnerFirstName");
                    }

                    public static string OwnerLastName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.OwnerLastName");
                    }

                    public static string OwnerPatronymicName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.OwnerPatronymicName");
                    }

                    public static string PlaceName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.PlaceName");
                    }

                    public static string PlateName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.PlateName");
                    }

                    public static string SpeedName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Event.SpeedName");
                    }
                }

                /// <summary>
                /// Lookups under Plugins.Integration.Ray.Settings. The last key segment matches the
                /// method name in every method except ConnectionUnknown, so check each literal
                /// before assuming the key from the method name.
                /// </summary>
                public static class RaySettingsKeys
                {
                    /// <summary>
                    /// Cancel and Ok have keys inside the Ray Settings segment itself, so these
                    /// texts are resolved for this plugin alone and not from a key shared across
                    /// plugins.
                    /// </summary>
                    public static string Cancel()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.Cancel");
                    }

                    public static string CatalogFormatError()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.CatalogFormatError");
                    }

                    /// <summary>
                    /// ConnectionFailed, ConnectionSuccess and ConnectionUnknown read separate
                    /// keys. No method here turns a connection state into a key, so the caller
                    /// picks which of the three to call.
                    /// </summary>
                    public static string ConnectionFailed()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ConnectionFailed");
                    }

                    public static string ConnectionSuccess()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ConnectionSuccess");
                    }

                    public static string ConnectionTest()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ConnectionTest");
                    }

                    /// <summary>
                    /// The literal ends in ConnectionUnknow, which is not the same as the method
                    /// name. GetString receives the literal, not the method name, so renaming the
                    /// method leaves the lookup unchanged, while editing the literal changes which
                    /// store entry is read.
                    /// </summary>
                    public static string ConnectionUnknown()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ConnectionUnknow");
                    }

                    public static string LoadCatalog()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.LoadCatalog");
                    }

                    public static string Ok()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.Ok");
                    }

                    /// <summary>
                    /// OpenFileTitle and LoadCatalog sit next to CatalogFormatError in the same
                    /// segment. All three are plain text lookups, and no file is opened or parsed
                    /// here.
                    /// </summary>
                    public static string OpenFileTitle()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.OpenFileTitle");
                    }

                    public static string ServerAddress()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ServerAddress");
                    }

                    /// <summary>
                    /// Trace: RaySettingsKeys.ServerPort() calls GetInstance(), then GetString with
                    /// Plugins.Integration.Ray.Settings.ServerPort, and returns that string as is.
                    /// No port number is parsed or formatted here; the method deals only in text.
                    /// </summary>
                    public static string ServerPort()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.ServerPort");
                    }

                    public static string Status()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.Status");
                    }

                    public static string UserName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.UserName");
                    }

                    /// <summary>
                    /// Returns only the text stored for this key. No password value passes through
                    /// the method, and it takes no arguments.
                    /// </summary>
                    public static string UserPassword()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Ray.Settings.UserPassword");
                    }
                }
            }

            public static partial class Codes
            {
                /// <summary>
                /// The enclosing class is named Codes, but this method and all the classes nested
                /// in it read keys under Plugins.Integration.RusGuard. Going by the key string, not
                /// the class name, tells you which store entry is read.
                /// </summary>
                public static string PluginName()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.PluginName");
                }

                /// <summary>
                /// Lookups under the RusGuard Event segment. Each key's last segment matches the
                /// method name except in EmployeeFullName, so check the literal in each method
                /// before relying on the method name.
                /// </summary>
                public static class RusGuardEventKeys
                {
                    public static string Details()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.Details");
                    }

                    public static string DriverName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.DriverName");
                    }

                    public static string EmployeeFirstName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeFirstName");
                    }

                    /// <summary>
                    /// The literal reads EmployeeFulltName, which is not the same as the method
                    /// name. GetString is asked for that exact text, so the store entry read by
                    /// this call is the one under the literal's spelling.
                    /// </summary>
                    public static string EmployeeFullName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeFulltName");
                    }

                    /// <summary>
                    /// The employee group has a full-name key and a short-name key, just as the
                    /// employee has separate first, last, second and full name keys. Each lookup
                    /// stands alone, and nothing here builds one name from the others.
                    /// </summary>
                    public static string EmployeeGroupFullName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeGroupFullName");
                    }

                    public static string EmployeeGroupName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeGroupName");
                    }

                    public static string EmployeeLastName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeLastName");
                    }

                    public static string EmployeeSecondName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EmployeeSecondName");
                    }

                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EventName");
                    }

                    /// <summary>
                    /// EventType and EventSubType read separate keys. The texts for individual
                    /// sub-type codes live in EventSubTypeCodes, under their own EventSubTypeCodes
                    /// segment rather than Event.
                    /// </summary>
                    public static string EventSubType()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EventSubType");
                    }

                    public static string EventType()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.EventType");
                    }

                    public static string Message()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.Message");
                    }

                    /// <summary>
                    /// OperatorFullName and OperatorLogin share the Event segment with the employee
                    /// fields. RusGuardEventLogKeys below has its own Operator key, which is a
                    /// separate entry.
                    /// </summary>
                    public static string OperatorFullName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.OperatorFullName");
                    }

                    public static string OperatorLogin()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.Event.OperatorLogin");
                    }
                }

                /// <summary>
                /// Both keys sit in the EventLog segment, not the Event segment. So Employee and
                /// Operator here are separate entries from the Employee and Operator keys in
                /// RusGuardEventKeys, and editing one set of texts does not change the other.
                /// </summary>
                public static class RusGuardEventLogKeys
                {
                    public static string Employee()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventLog.Employee");
                    }

                    public static string Operator()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventLog.Operator");
                    }
                }

                public static partial class EventSubTypeCodes
                {
                    /// <summary>
                    /// One method per access-point sub-type. Each reads
                    /// Plugins.Integration.RusGuard.EventSubTypeCodes plus a segment that matches
                    /// its method name letter for letter, so a rename has to change the method and
                    /// the literal together. The class takes no code value and maps none; each
                    /// method simply returns one text.
                    /// </summary>
                    public static string AccessPointAlarm()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointAlarm");
                    }

                    /// <summary>
                    /// The AccessPointAlarm key above and this delay-started key are two entries.
                    /// Starting a delay and raising the alarm itself are looked up separately.
                    /// </summary>
                    public static string AccessPointAlarmDelayStarted()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointAlarmDelayStarted");
                    }

                    public static string AccessPointArmedGuard()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointArmedGuard");
                    }

                    /// <summary>
                    /// Many sub-types come in pairs, a plain form and a ByKey form, such as
                    /// AccessPointArmedGuard and AccessPointArmedGuardByKey. Each form has its own
                    /// key and is looked up on its own, so the ByKey text never falls back to the
                    /// plain one here.
                    /// </summary>
                    public static string AccessPointArmedGuardByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointArmedGuardByKey");
                    }

                    /// <summary>
                    /// Refusals to arm are split by cause, access or sensor, and the sensor case
                    /// also has a ByKey form. That gives three separate keys.
                    /// </summary>
                    public static string AccessPointArmGuardDeniedAccess()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointArmGuardDeniedAccess");
                    }

                    public static string AccessPointArmGuardDeniedSensor()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointArmGuardDeniedSensor");
                    }

                    public static string AccessPointArmGuardDeniedSensorByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointArmGuardDeniedSensorByKey");
                    }

                    public static string AccessPointBlockDeniedAccess()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointBlockDeniedAccess");
                    }

                    public static string AccessPointBlocked()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointBlocked");
                    }

                    public static string AccessPointBlockedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointBlockedByKey");
                    }

                    /// <summary>
                    /// AccessPointBroken and AccessPointEndBroken further down read different keys,
                    /// so the start and end of this state each have their own text.
                    /// </summary>
                    public static string AccessPointBroken()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointBroken");
                    }

                    public static string AccessPointButtonPressed()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointButtonPressed");
                    }

                    public static string AccessPointCardReaderContainerFull()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointCardReaderContainerFull");
                    }

                    /// <summary>
                    /// The tamper alert and tamper normal keys are two separate entries, one for
                    /// the alert state and one for the return to normal.
                    /// </summary>
                    public static string AccessPointCardReaderTamperAlert()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointCardReaderTamperAlert");
                    }

                    public static string AccessPointCardReaderTamperNorm()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointCardReaderTamperNorm");
                    }

                    public static string AccessPointDisarmedGuard()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDisarmedGuard");
                    }

                    public static string AccessPointDisarmedGuardByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDisarmedGuardByKey");
                    }

                    public static string AccessPointDoorClosed()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorClosed");
                    }

                    public static string AccessPointDoorClosedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorClosedByKey");
                    }

                    public static string AccessPointDoorLeftOpened()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLeftOpened");
                    }

                    public static string AccessPointDoorLeftOpenedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLeftOpenedByKey");
                    }

                    public static string AccessPointDoorLongOpened()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLongOpened");
                    }

                    public static string AccessPointDoorLongOpenedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLongOpenedByKey");
                    }

                    /// <summary>
                    /// The End forms, such as AccessPointDoorLongOpenedEnd and its ByKey form, use
                    /// keys separate from the start forms. The texts for the start and end of a
                    /// long-open door are therefore independent entries.
                    /// </summary>
                    public static string AccessPointDoorLongOpenedEnd()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLongOpenedEnd");
                    }

                    public static string AccessPointDoorLongOpenedEndByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointDoorLongOpenedEndByKey");
                    }

                    /// <summary>
                    /// The key segment is spelled exactly like the method name, and it differs from
                    /// the AccessPointEmergency keys below. These are separate entries, so a lookup
                    /// through one spelling never reads the other.
                    /// </summary>
                    public static string AccessPointEmegancyExitButton()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEmegancyExitButton");
                    }

                    public static string AccessPointEmegancyExitButtonEnd()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEmegancyExitButtonEnd");
                    }

                    public static string AccessPointEmergencyEnd()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEmergencyEnd");
                    }

                    /// <summary>
                    /// AccessPointEmergencyEnd and this denied-button form read separate keys under
                    /// the same segment, each with its own text.
                    /// </summary>
                    public static string AccessPointEmergencyEndDeniedButton()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEmergencyEndDeniedButton");
                    }

                    public static string AccessPointEmergencyOpened()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEmergencyOpened");
                    }

                    public static string AccessPointEndBroken()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEndBroken");
                    }

                    public static string AccessPointEnteredPinUnderCompulsion()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEnteredPinUnderCompulsion");
                    }

                    /// <summary>
                    /// Plain entry and exit each have a ByKey form, and exit also has a
                    /// card-receiver form. All of these are separate keys, so each way of passing
                    /// can carry its own text.
                    /// </summary>
                    public static string AccessPointEntry()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEntry");
                    }

                    public static string AccessPointEntryByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointEntryByKey");
                    }

                    public static string AccessPointExit()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointExit");
                    }

                    public static string AccessPointExitByCardReceiver()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointExitByCardReceiver");
                    }

                    public static string AccessPointExitByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointExitByKey");
                    }

                    /// <summary>
                    /// The first-person forms are keyed apart from plain entry and exit and also
                    /// have a card-receiver exit variant. Each one is its own store entry.
                    /// </summary>
                    public static string AccessPointFirstPersonEntry()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointFirstPersonEntry");
                    }

                    public static string AccessPointFirstPersonExit()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointFirstPersonExit");
                    }

                    public static string AccessPointFirstPersonExitByCardReceiver()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointFirstPersonExitByCardReceiver");
                    }

                    public static string AccessPointFirstPersonPassUnknown()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointFirstPersonPassUnknown");
                    }

                    public static string AccessPointKeyAppliedEntry()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointKeyAppliedEntry");
                    }

                    public static string AccessPointKeyAppliedExit()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointKeyAppliedExit");
                    }

                    /// <summary>
                    /// AccessPointKeyQuery has no paired ByKey form. It is one key read on its own.
                    /// </summary>
                    public static string AccessPointKeyQuery()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointKeyQuery");
                    }

                    public static string AccessPointNotReceivedPermissionToPass()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointNotReceivedPermissionToPass");
                    }

                    public static string AccessPointOnGuardDelayStarted()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointOnGuardDelayStarted");
                    }

                    public static string AccessPointOnGuardDelayStartedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointOnGuardDelayStartedByKey");
                    }

                    /// <summary>
                    /// AccessPointPassDenied, AccessPointPassRefused and
                    /// AccessPointNotReceivedPermissionToPass read three different keys. Any
                    /// difference between these outcomes shows up only through the stored texts,
                    /// not through anything in this class.
                    /// </summary>
                    public static string AccessPointPassDenied()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointPassDenied");
                    }

                    public static string AccessPointPassRefused()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointPassRefused");
                    }

                    public static string AccessPointPassRefusedByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointPassRefusedByKey");
                    }

                    /// <summary>
                    /// AccessPointPassUnknown and its ByKey form are separate from
                    /// AccessPointFirstPersonPassUnknown above. That makes three distinct entries
                    /// for an unknown pass.
                    /// </summary>
                    public static string AccessPointPassUnknown()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointPassUnknown");
                    }

                    public static string AccessPointPassUnknownByKey()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointPassUnknownByKey");
                    }

                    /// <summary>
                    /// This is the second-person entry form. Like every method in this class, it
                    /// returns whatever GetString gives for its literal, with nothing cached or
                    /// checked here.
                    /// </summary>
                    public static string AccessPointSecondPersonEntry()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.RusGuard.EventSubTypeCodes.AccessPointSecondPersonEntry");
                    }
                }
            }
        }
    }
}
