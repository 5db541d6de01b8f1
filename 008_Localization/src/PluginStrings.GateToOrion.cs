// ReSharper disable CheckNamespace
namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class Gate
            {
                public static partial class GateVideoBridge
                {
                    public static partial class GateSettings
                    {
                        public static partial class ConnectionSettings
                        {
                            public static partial class ConnectionChecking
                            {
                                /// <summary>
                                /// Every accessor in this document has the same shape. It fetches
                                /// the store through LocalizationStore.GetInstance() on each call,
                                /// passes one fixed dotted key to GetString and returns whatever
                                /// comes back. Nothing is cached here, so a caller gets the store's
                                /// answer at the moment of the call. The key is a literal string
                                /// and only loosely follows the class nesting. For example,
                                /// PluginStrings.IntegrationKeys.Gate.GateVideoBridge.GateSettings.ConnectionSettings.ConnectionChecking.ServerAccessible()
                                /// asks for
                                /// "Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerAccessible",
                                /// where GateSettings becomes "Settings".
                                /// </summary>
                                public static string ServerAccessible()
                                {
                                    // Renaming or moving this method does not change the lookup,
                                    // because the key is written out in full. Only editing the
                                    // string changes which entry the store is asked for.
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerAccessible");
                                }

                                /// <summary>
                                /// The seven ServerState* accessors share the ConnectionChecking
                                /// key prefix, and each key's last segment is the same as its
                                /// method name. They are Active, ArchiveFilesCorrupted,
                                /// IncorrectConfig, LicenceError, NotConfigured, PortAlreadyUsed
                                /// and Undefined.
                                /// </summary>
                                public static string ServerStateActive()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateActive");
                                }

                                /// <summary>
                                /// The key is
                                /// "...ConnectionChecking.ServerStateArchiveFilesCorrupted". The
                                /// method's result is just the store's text for that key, with no
                                /// state value attached.
                                /// </summary>
                                public static string ServerStateArchiveFilesCorrupted()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateArchiveFilesCorrupted");
                                }

                                /// <summary>
                                /// The key segment "ServerStateIncorrectConfig" follows the same
                                /// pattern as its neighbours: the method name appended to the
                                /// ConnectionChecking prefix.
                                /// </summary>
                                public static string ServerStateIncorrectConfig()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateIncorrectConfig");
                                }

                                /// <summary>
                                /// The key is spelled "ServerStateLicenceError", the same as the
                                /// method. Any resource entry must use that exact spelling for
                                /// GetString to find it.
                                /// </summary>
                                public static string ServerStateLicenceError()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateLicenceError");
                                }

                                /// <summary>
                                /// The key "...ConnectionChecking.ServerStateNotConfigured" is
                                /// looked up on every call. Repeated calls in a loop each go back
                                /// to the store.
                                /// </summary>
                                public static string ServerStateNotConfigured()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateNotConfigured");
                                }

                                /// <summary>
                                /// The key is "...ConnectionChecking.ServerStatePortAlreadyUsed",
                                /// the method name under the shared prefix.
                                /// </summary>
                                public static string ServerStatePortAlreadyUsed()
                                {
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStatePortAlreadyUsed");
                                }

                                /// <summary>
                                /// ConnectionChecking is declared partial, along with every class
                                /// above it. Members with this key prefix can therefore also be
                                /// declared in other parts of the class and still be reached under
                                /// the same nested path.
                                /// </summary>
                                public static string ServerStateUndefined()
                                {
                                    // The key is "...ConnectionChecking.ServerStateUndefined",
                                    // which is separate from the other six state keys.
                                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.ConnectionSettings.ConnectionChecking.ServerStateUndefined");
                                }
                            }
                        }

                        /// <summary>
                        /// IntegrationSettings sits beside ConnectionSettings inside GateSettings.
                        /// Its keys keep the "...GateVideoBridge.Settings" prefix and replace
                        /// ConnectionSettings with IntegrationSettings. Unlike its sibling it is
                        /// not partial, so all of its members must be in this declaration.
                        /// </summary>
                        public static class IntegrationSettings
                        {
                            /// <summary>
                            /// The key is
                            /// "Plugins.Integration.Gate.GateVideoBridge.Settings.IntegrationSettings.CameraListErrorMessage".
                            /// The method only fetches the text and takes no error details to put
                            /// into it.
                            /// </summary>
                            public static string CameraListErrorMessage()
                            {
                                return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.Settings.IntegrationSettings.CameraListErrorMessage");
                            }
                        }
                    }

                    /// <summary>
                    /// TrayContextMenu is nested directly under GateVideoBridge, beside
                    /// GateSettings, so its keys have no "Settings" segment. For example,
                    /// TrayTitle() asks for
                    /// "Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.TrayTitle". The
                    /// class is not partial.
                    /// </summary>
                    public static class TrayContextMenu
                    {
                        /// <summary>
                        /// BalloonTipTitle and ConfigurationChangedBalloonTip are separate keys. A
                        /// caller that shows both makes two independent store lookups.
                        /// </summary>
                        public static string BalloonTipTitle()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.BalloonTipTitle");
                        }

                        /// <summary>
                        /// The key is "...TrayContextMenu.ConfigurationChangedBalloonTip". The
                        /// method takes no arguments, so any detail about the change has to be
                        /// added by the caller.
                        /// </summary>
                        public static string ConfigurationChangedBalloonTip()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.ConfigurationChangedBalloonTip");
                        }

                        /// <summary>
                        /// The three *MenuItem accessors (Exit, Restart, Settings) use keys that
                        /// end in the same name as the method.
                        /// </summary>
                        public static string ExitMenuItem()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.ExitMenuItem");
                        }

                        /// <summary>
                        /// The key is "...TrayContextMenu.RestartMenuItem". This returns only label
                        /// text and does not trigger anything.
                        /// </summary>
                        public static string RestartMenuItem()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.RestartMenuItem");
                        }

                        /// <summary>
                        /// The key is "...TrayContextMenu.SettingsMenuItem". It is a different
                        /// entry from the GateSettings keys, even though the names are alike.
                        /// </summary>
                        public static string SettingsMenuItem()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.SettingsMenuItem");
                        }

                        /// <summary>
                        /// The key is "...TrayContextMenu.TrayTitle", which is separate from
                        /// BalloonTipTitle. The two can hold different text.
                        /// </summary>
                        public static string TrayTitle()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gate.GateVideoBridge.TrayContextMenu.TrayTitle");
                        }
                    }
                }
            }

            /// <summary>
            /// Gyrfalcon is declared directly inside IntegrationKeys, not inside Gate. Its keys
            /// match that placement: they start with "Plugins.Integration.Gyrfalcon" and have no
            /// "Gate" segment. It has two accessors of its own and two nested groups, one for event
            /// labels and one for settings labels.
            /// </summary>
            public static class Gyrfalcon
            {
                /// <summary>
                /// The key is one level below the class prefix:
                /// "Plugins.Integration.Gyrfalcon.PluginName".
                /// </summary>
                public static string PluginName()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.PluginName");
                }

                /// <summary>
                /// The key is "Plugins.Integration.Gyrfalcon.Title", which is separate from
                /// PluginName even though both are top-level labels of this class.
                /// </summary>
                public static string Title()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Title");
                }

                /// <summary>
                /// GyrfalconEvents maps to the singular key segment "Event", not to its own name.
                /// For example, DateTimeName() asks for
                /// "Plugins.Integration.Gyrfalcon.Event.DateTimeName".
                /// </summary>
                public static class GyrfalconEvents
                {
                    /// <summary>
                    /// AdditionalInfoName and AdInfoName read two distinct keys,
                    /// "Event.AdditionalInfoName" and "Event.AdInfoName". Nothing here ties one to
                    /// the other, so they can resolve to different text.
                    /// </summary>
                    public static string AdditionalInfoName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.AdditionalInfoName");
                    }

                    /// <summary>
                    /// The key "Event.AdInfoName" is its own entry. Changing the text of
                    /// AdditionalInfoName does not affect it.
                    /// </summary>
                    public static string AdInfoName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.AdInfoName");
                    }

                    /// <summary>
                    /// CarBrandName and CarColorName are separate keys under
                    /// "Plugins.Integration.Gyrfalcon.Event".
                    /// </summary>
                    public static string CarBrandName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.CarBrandName");
                    }

                    public static string CarColorName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.CarColorName");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Event.DateTimeName". It returns a label only, and
                    /// no date value is formatted here.
                    /// </summary>
                    public static string DateTimeName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.DateTimeName");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Event.DirectionName", the method name under the
                    /// Event prefix.
                    /// </summary>
                    public static string DirectionName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.DirectionName");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Event.EventName". Other classes in this document
                    /// also have an EventName(), each with its own key, so the enclosing class
                    /// decides which text comes back.
                    /// </summary>
                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.EventName");
                    }

                    /// <summary>
                    /// InfoName is a third key alongside AdditionalInfoName and AdInfoName, read on
                    /// its own.
                    /// </summary>
                    public static string InfoName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.InfoName");
                    }

                    /// <summary>
                    /// The owner's name comes in three keys: first, last and patronymic. A caller
                    /// that builds a full label makes three store calls and chooses the order
                    /// itself.
                    /// </summary>
                    public static string OwnerFirstName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.OwnerFirstName");
                    }

                    public static string OwnerLastName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.OwnerLastName");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Event.OwnerPatronymicName", the last of the three
                    /// owner-name entries.
                    /// </summary>
                    public static string OwnerPatronymicName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.OwnerPatronymicName");
                    }

                    /// <summary>
                    /// PlaceName, PlateName and SpeedName each read one key under the same Event
                    /// prefix.
                    /// </summary>
                    public static string PlaceName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.PlaceName");
                    }

                    public static string PlateName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.PlateName");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Event.SpeedName". It returns a label and does no
                    /// unit conversion.
                    /// </summary>
                    public static string SpeedName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Event.SpeedName");
                    }
                }

                /// <summary>
                /// GyrfalconSettings maps to the segment "Settings", so its keys are
                /// "Plugins.Integration.Gyrfalcon.Settings.&lt;name&gt;". Cancel and Ok live under
                /// this prefix, so their text is tied to this group and not shared with other
                /// dialogs.
                /// </summary>
                public static class GyrfalconSettings
                {
                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.Cancel". It is not reused by any other
                    /// class in this document.
                    /// </summary>
                    public static string Cancel()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.Cancel");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.CatalogFormatError". It takes no
                    /// arguments, so the text cannot name the file or the position of a problem.
                    /// </summary>
                    public static string CatalogFormatError()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.CatalogFormatError");
                    }

                    /// <summary>
                    /// ConnectionFailed, ConnectionSuccess, ConnectionTest and ConnectionUnknown
                    /// are four separate labels under the Settings prefix. Choosing which one to
                    /// show is left to the caller.
                    /// </summary>
                    public static string ConnectionFailed()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ConnectionFailed");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.ConnectionSuccess", which is the same as
                    /// the method name.
                    /// </summary>
                    public static string ConnectionSuccess()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ConnectionSuccess");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.ConnectionTest". It returns text only and
                    /// does not start a connection.
                    /// </summary>
                    public static string ConnectionTest()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ConnectionTest");
                    }

                    /// <summary>
                    /// The key's last segment is "ConnectionUnknow", which differs from the method
                    /// name. The store is asked for the string, so renaming the method changes
                    /// nothing, while editing the string alone points the method at a different
                    /// entry.
                    /// </summary>
                    public static string ConnectionUnknown()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ConnectionUnknow");
                    }

                    /// <summary>
                    /// LoadCatalog and OpenFileTitle are separate keys. A caller that opens a file
                    /// dialog from a load action looks up both.
                    /// </summary>
                    public static string LoadCatalog()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.LoadCatalog");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.Ok", taken from this group's own prefix
                    /// like Cancel.
                    /// </summary>
                    public static string Ok()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.Ok");
                    }

                    public static string OpenFileTitle()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.OpenFileTitle");
                    }

                    /// <summary>
                    /// ServerAddress and ServerPort return field labels from the store. They hold
                    /// no address or port values.
                    /// </summary>
                    public static string ServerAddress()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ServerAddress");
                    }

                    public static string ServerPort()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.ServerPort");
                    }

                    /// <summary>
                    /// The key is "...Gyrfalcon.Settings.Status", the label that the Connection*
                    /// texts would sit beside.
                    /// </summary>
                    public static string Status()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.Status");
                    }

                    /// <summary>
                    /// UserName and UserPassword return label text only. No credential is read or
                    /// kept here.
                    /// </summary>
                    public static string UserName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.UserName");
                    }

                    public static string UserPassword()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Gyrfalcon.Settings.UserPassword");
                    }
                }
            }

            /// <summary>
            /// HoneywellProWatch keys begin with the class's own name right after
            /// "Plugins.Integration". The class groups event field labels and one channel settings
            /// label. Like the classes beside it, it is not partial.
            /// </summary>
            public static class HoneywellProWatch
            {
                /// <summary>
                /// HoneywellEvents maps to the plural segment "Events". GyrfalconEvents maps to the
                /// singular "Event", so segments cannot be copied between the two groups.
                /// </summary>
                public static class HoneywellEvents
                {
                    /// <summary>
                    /// AlarmEventName and EventName are separate keys. A caller that tells alarm
                    /// events apart from others picks between them.
                    /// </summary>
                    public static string AlarmEventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.AlarmEventName");
                    }

                    /// <summary>
                    /// CardNumber, CardOwner and CardStatus are three labels under the same
                    /// "...Events" prefix.
                    /// </summary>
                    public static string CardNumber()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.CardNumber");
                    }

                    public static string CardOwner()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.CardOwner");
                    }

                    public static string CardStatus()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.CardStatus");
                    }

                    /// <summary>
                    /// DeviceDescription and DeviceLocation read separate keys, each equal to the
                    /// method name.
                    /// </summary>
                    public static string DeviceDescription()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.DeviceDescription");
                    }

                    public static string DeviceLocation()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.DeviceLocation");
                    }

                    /// <summary>
                    /// EventCode, EventDescription and EventMessage are distinct keys. Each returns
                    /// its own text.
                    /// </summary>
                    public static string EventCode()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.EventCode");
                    }

                    public static string EventDescription()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.EventDescription");
                    }

                    public static string EventMessage()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.EventMessage");
                    }

                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.EventName");
                    }

                    /// <summary>
                    /// EventTypeDescription is its own entry, separate from EventDescription.
                    /// </summary>
                    public static string EventTypeDescription()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.EventTypeDescription");
                    }

                    /// <summary>
                    /// HardwareId and HardwareType read two adjacent keys under "...Events".
                    /// </summary>
                    public static string HardwareId()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.HardwareId");
                    }

                    public static string HardwareType()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.HardwareType");
                    }

                    /// <summary>
                    /// IsAlarmEvent and IsReturnToNormalStateEvent return string labels, not
                    /// booleans. The return type is string, and the result is the store's text for
                    /// each key.
                    /// </summary>
                    public static string IsAlarmEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.IsAlarmEvent");
                    }

                    public static string IsReturnToNormalStateEvent()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Events.IsReturnToNormalStateEvent");
                    }
                }

                /// <summary>
                /// HoneywellSettings and HoneywellChannelSettings together map to two key segments,
                /// "Settings.ChannelSpecificSettings", instead of repeating the class names.
                /// </summary>
                public static class HoneywellSettings
                {
                    public static class HoneywellChannelSettings
                    {
                        /// <summary>
                        /// The key is "...Settings.ChannelSpecificSettings.AllDevices".
                        /// OrionChannelSettings.AllDevices uses a different key, so the two can
                        /// differ in text.
                        /// </summary>
                        public static string AllDevices()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.HoneywellProWatch.Settings.ChannelSpecificSettings.AllDevices");
                        }
                    }
                }
            }

            /// <summary>
            /// Lanviza holds three groups, mapped to "Events", "EventTypes" and
            /// "Settings.ChannelSpecificSettings" under "Plugins.Integration.Lanviza".
            /// </summary>
            public static class Lanviza
            {
                public static class LanvizaEvents
                {
                    /// <summary>
                    /// The method is named EventDateTime, but the key's last segment is "DateTime":
                    /// "Plugins.Integration.Lanviza.Events.DateTime".
                    /// </summary>
                    public static string EventDateTime()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.DateTime");
                    }

                    /// <summary>
                    /// This key, "...Lanviza.Events.EventId", is separate from UnifiedLog.EventId,
                    /// which reads "...Events.UnifiedLog.EventId".
                    /// </summary>
                    public static string EventId()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.EventId");
                    }

                    /// <summary>
                    /// The key is "...Lanviza.Events.EventName". It is a separate entry from this
                    /// class's Name() accessor.
                    /// </summary>
                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.EventName");
                    }

                    /// <summary>
                    /// The key is "...Lanviza.Events.EventTypeCode". It returns a field label, not
                    /// one of the LanvizaEventTypes texts.
                    /// </summary>
                    public static string EventTypeCode()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.EventTypeCode");
                    }

                    /// <summary>
                    /// Message and Name read "...Events.Message" and "...Events.Name". These are
                    /// short keys directly under the Events prefix.
                    /// </summary>
                    public static string Message()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.Message");
                    }

                    public static string Name()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.Name");
                    }

                    /// <summary>
                    /// The key is "...Lanviza.Events.ObjectId", the last accessor before the
                    /// UnifiedLog group.
                    /// </summary>
                    public static string ObjectId()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.ObjectId");
                    }

                    /// <summary>
                    /// UnifiedLog is nested inside LanvizaEvents, so its keys add a "UnifiedLog"
                    /// segment under "Events". For example, DeviceId() asks for
                    /// "Plugins.Integration.Lanviza.Events.UnifiedLog.DeviceId".
                    /// </summary>
                    public static class UnifiedLog
                    {
                        public static string DeviceId()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.UnifiedLog.DeviceId");
                        }

                        /// <summary>
                        /// This DeviceMessage reads "...Events.UnifiedLog.DeviceMessage".
                        /// LanvizaEventTypes.DeviceMessage reads "...EventTypes.DeviceMessage", so
                        /// the name alone does not identify the entry.
                        /// </summary>
                        public static string DeviceMessage()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.UnifiedLog.DeviceMessage");
                        }

                        /// <summary>
                        /// This DeviceName reads "...Events.UnifiedLog.DeviceName".
                        /// LanvizaChannelSettings.DeviceName reads a separate settings key.
                        /// </summary>
                        public static string DeviceName()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.UnifiedLog.DeviceName");
                        }

                        public static string EventId()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.UnifiedLog.EventId");
                        }

                        /// <summary>
                        /// The key is "...Events.UnifiedLog.EventType". It is a field label, while
                        /// the type names themselves come from LanvizaEventTypes.
                        /// </summary>
                        public static string EventType()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Events.UnifiedLog.EventType");
                        }
                    }
                }

                /// <summary>
                /// LanvizaEventTypes maps to the segment "EventTypes". Each accessor returns the
                /// text for one kind of event, and Unknown serves as a separate entry for kinds
                /// without their own accessor.
                /// </summary>
                public static class LanvizaEventTypes
                {
                    public static string AlarmMessage()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.EventTypes.AlarmMessage");
                    }

                    public static string DeviceMessage()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.EventTypes.DeviceMessage");
                    }

                    public static string ErrorMessage()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.EventTypes.ErrorMessage");
                    }

                    public static string OperatorCommand()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.EventTypes.OperatorCommand");
                    }

                    /// <summary>
                    /// The key is "...Lanviza.EventTypes.Unknown". A caller has to choose this
                    /// accessor itself, since nothing here maps codes to types.
                    /// </summary>
                    public static string Unknown()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.EventTypes.Unknown");
                    }
                }

                /// <summary>
                /// LanvizaSettings and LanvizaChannelSettings map to
                /// "Settings.ChannelSpecificSettings", the same two segments that HoneywellSettings
                /// and HoneywellChannelSettings use.
                /// </summary>
                public static class LanvizaSettings
                {
                    public static class LanvizaChannelSettings
                    {
                        /// <summary>
                        /// The key is
                        /// "Plugins.Integration.Lanviza.Settings.ChannelSpecificSettings.DeviceName".
                        /// </summary>
                        public static string DeviceName()
                        {
                            return LocalizationStore.GetInstance().GetString("Plugins.Integration.Lanviza.Settings.ChannelSpecificSettings.DeviceName");
                        }
                    }
                }
            }

            public static partial class Orion
            {
                /// <summary>
                /// The key sits directly under the class prefix:
                /// "Plugins.Integration.Orion.OrionIntegration". Orion is partial, so other parts
                /// of it may add accessors under the same nested path.
                /// </summary>
                public static string OrionIntegration()
                {
                    return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.OrionIntegration");
                }

                /// <summary>
                /// Orion channel keys use "ChannelSettings", unlike the
                /// "Settings.ChannelSpecificSettings" path that Honeywell and Lanviza use.
                /// </summary>
                public static class OrionChannelSettings
                {
                    /// <summary>
                    /// The key is "...Orion.ChannelSettings.AllDevices". It is separate from the
                    /// channel-settings AllDevices entry in HoneywellChannelSettings.
                    /// </summary>
                    public static string AllDevices()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.ChannelSettings.AllDevices");
                    }

                    /// <summary>
                    /// The key is "...Orion.ChannelSettings.DeviceConnectToCamera", the method name
                    /// under the ChannelSettings prefix.
                    /// </summary>
                    public static string DeviceConnectToCamera()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.ChannelSettings.DeviceConnectToCamera");
                    }

                    /// <summary>
                    /// The key is "...Orion.ChannelSettings.DeviceListRequireSuccessConnection". It
                    /// returns message text only and does not check any connection.
                    /// </summary>
                    public static string DeviceListRequireSuccessConnection()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.ChannelSettings.DeviceListRequireSuccessConnection");
                    }

                    /// <summary>
                    /// The key is "...Orion.ChannelSettings.FindInDeviceTree", which is the same as
                    /// the method name.
                    /// </summary>
                    public static string FindInDeviceTree()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.ChannelSettings.FindInDeviceTree");
                    }

                    /// <summary>
                    /// The key is "...Orion.ChannelSettings.Pieces". It takes no count, so any
                    /// number shown with it is added by the caller.
                    /// </summary>
                    public static string Pieces()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.ChannelSettings.Pieces");
                    }
                }

                public static partial class EventKeys
                {
                    /// <summary>
                    /// EventKeys maps to the singular segment "Event". For example,
                    /// AttributeEventCode() asks for
                    /// "Plugins.Integration.Orion.Event.AttributeEventCode". EventKeys is partial,
                    /// so more Event keys can be declared in other parts of the class.
                    /// </summary>
                    public static string AttributeEventCode()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.AttributeEventCode");
                    }

                    /// <summary>
                    /// BirthDate, CardNo and CardOwner read separate keys under "...Orion.Event".
                    /// None of them formats a value.
                    /// </summary>
                    public static string BirthDate()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.BirthDate");
                    }

                    public static string CardNo()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.CardNo");
                    }

                    public static string CardOwner()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.CardOwner");
                    }

                    /// <summary>
                    /// The key is "...Orion.Event.EventAccessPointName", the method name under the
                    /// Event prefix.
                    /// </summary>
                    public static string EventAccessPointName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventAccessPointName");
                    }

                    /// <summary>
                    /// EventDescription and EventExplanation are distinct keys, each equal to its
                    /// method name.
                    /// </summary>
                    public static string EventDescription()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventDescription");
                    }

                    public static string EventExplanation()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventExplanation");
                    }

                    /// <summary>
                    /// EventIsAlarm returns a label string from the store. It does not test whether
                    /// any event is an alarm.
                    /// </summary>
                    public static string EventIsAlarm()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventIsAlarm");
                    }

                    /// <summary>
                    /// EventName and EventType read "...Orion.Event.EventName" and
                    /// "...Orion.Event.EventType".
                    /// </summary>
                    public static string EventName()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventName");
                    }

                    public static string EventType()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.EventType");
                    }

                    /// <summary>
                    /// The method is named FalseValue, but the key's last segment is "False":
                    /// "Plugins.Integration.Orion.Event.False". No matching true-value accessor
                    /// appears in this class.
                    /// </summary>
                    public static string FalseValue()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.False");
                    }

                    /// <summary>
                    /// The Is* accessors from here to the end each read a key equal to the method
                    /// name under "...Orion.Event". They return label text, not flags.
                    /// </summary>
                    public static string IsAdditionalCodeInputError()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsAdditionalCodeInputError");
                    }

                    /// <summary>
                    /// The key is "...Orion.Event.IsBlockedField", one of the four Is* labels in
                    /// EventKeys.
                    /// </summary>
                    public static string IsBlockedField()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsBlockedField");
                    }

                    /// <summary>
                    /// The key is "...Orion.Event.IsBrokenAntipassback", looked up on each call
                    /// like every accessor here.
                    /// </summary>
                    public static string IsBrokenAntipassback()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsBrokenAntipassback");
                    }

                    /// <summary>
                    /// The key is "...Orion.Event.IsBrokenTimeWindow", the last accessor in
                    /// EventKeys.
                    /// </summary>
                    public static string IsBrokenTimeWindow()
                    {
                        return LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Event.IsBrokenTimeWindow");
                    }
                }
            }
        }
    }
}
