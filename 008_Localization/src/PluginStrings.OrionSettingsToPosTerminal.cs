/*
 * Exposes localized UI texts for several access-control and POS integration plugins as static
 * string properties, grouped in nested static classes by integration and then by screen or event
 * area. Each property is expression-bodied, so each read calls LocalizationStore.GetInstance() and
 * then GetString with a fixed dot-separated key. Nothing is cached here, and the caller receives
 * whatever text the store returns at the moment of that read. The classes hold no fields or state
 * and need no setup or call order of their own. The key literal decides which entry is read, not
 * the property or class name, and the compiler does not check these literals against the store's
 * contents.
 */
namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class IntegrationKeys
        {
            public static partial class Orion
            {
                public static partial class OrionSettingsStrings
                {
                    /// <summary>
                    /// Keys in this class share the prefix Plugins.Integration.Orion.Settings.
                    /// Reading OrionSettingsStrings.DevicesLoading runs
                    /// GetString("Plugins.Integration.Orion.Settings.DevicesLoading"), and reading
                    /// it twice runs two separate lookups, so storing the result in a field would
                    /// freeze the text at that moment.
                    /// </summary>
                    public static string DevicesLoading => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.DevicesLoading");
                    public static string DeviceTab => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.DeviceTab");
                    /// <summary>
                    /// The property name and the last key segment match here, but the lookup
                    /// depends only on the string literal. Renaming the property through a
                    /// refactoring tool leaves the key untouched, while editing the literal changes
                    /// which store entry is read.
                    /// </summary>
                    public static string IntegrationModuleAddress => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.IntegrationModuleAddress");
                    /// <summary>
                    /// The key ends in IntegrModuleDisabled rather than repeating the property
                    /// name. The lookup targets that shorter segment as written, so changing the
                    /// literal to match the property name would point at a different entry in the
                    /// store.
                    /// </summary>
                    public static string IntegrationModuleDisabled => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.IntegrModuleDisabled");
                    /// <summary>
                    /// Login, Password, Port and SaveButton also appear in the Parsec and Perco
                    /// classes. Each one reads its own key under its own integration prefix, so
                    /// their texts can differ, and changing one store entry does not affect the
                    /// others.
                    /// </summary>
                    public static string Login => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.Login");
                    public static string NetworkError => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.NetworkError");
                    /// <summary>
                    /// NotTested, TestSuccessful and TestFailure are three independent keys. This
                    /// class only returns the texts, so choosing which one to show for a connection
                    /// test happens wherever these properties are read.
                    /// </summary>
                    public static string NotTested => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.NotTested");
                    public static string Password => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.Password");
                    public static string PluginSettingsWindowHeader => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.PluginSettingsWindowHeader");
                    public static string Port => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.Port");
                    /// <summary>
                    /// The literal ends in RemotePcDisabled and sits in the same Settings group as
                    /// IntegrModuleDisabled, so both are looked up under
                    /// Plugins.Integration.Orion.Settings.
                    /// </summary>
                    public static string RemotePcDisabled => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.RemotePcDisabled");
                    public static string SaveButton => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.SaveButton");
                    public static string TestConnection => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.TestConnection");
                    public static string TestFailure => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.TestFailure");
                    public static string TestSuccessful => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.TestSuccessful");
                    /// <summary>
                    /// WrongAuth and WrongProtocol, next to NetworkError, are separate entries.
                    /// Each property resolves to exactly one key, and none of them falls back to
                    /// another.
                    /// </summary>
                    public static string WrongAuth => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.WrongAuth");
                    public static string WrongProtocol => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.Settings.WrongProtocol");
                }

                /// <summary>
                /// Sits beside OrionSettingsStrings under Orion but reads from the
                /// Plugins.Integration.Orion.TwoFactorVerification group. Its keys therefore cannot
                /// clash with the Settings keys even where the short names would match.
                /// </summary>
                public static class OrionTwoFactorStrings
                {
                    public static string AccessAllowed => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.AccessAllowed");
                    /// <summary>
                    /// For and On are single-word entries. This class returns each as its own
                    /// string and does not combine them with any other text.
                    /// </summary>
                    public static string For => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.For");
                    public static string IsTwoFactorVerificationEnabled => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.IsTwoFactorVerificationEnabled");
                    public static string On => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.On");
                    public static string OpenedUnknownDoor => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.OpenedUnknownDoor");
                    public static string TwoFactorHelpButtonText => LocalizationStore.GetInstance().GetString("Plugins.Integration.Orion.TwoFactorVerification.TwoFactorHelpButtonText");
                }
            }

            /// <summary>
            /// PluginName is the only property declared directly in ParsecStrings and reads
            /// Plugins.Integration.Parsec.PluginName. The nested classes add a further segment such
            /// as Events, Onvif or Settings to the same Parsec prefix.
            /// </summary>
            public static class ParsecStrings
            {
                public static string PluginName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.PluginName");

                /// <summary>
                /// Reads five labels under Plugins.Integration.Parsec.Events. For example,
                /// EventCode resolves to GetString("Plugins.Integration.Parsec.Events.EventCode").
                /// </summary>
                public static class ParsecEventStrings
                {
                    public static string EventCode => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Events.EventCode");
                    public static string EventName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Events.EventName");
                    public static string EventSource => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Events.EventSource");
                    public static string EventType => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Events.EventType");
                    public static string Subject => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Events.Subject");
                }

                /// <summary>
                /// Nested inside ParsecStrings, and its key also lives under the Parsec prefix as
                /// Plugins.Integration.Parsec.Onvif.Settings.AllAccessPoints. Moving the class
                /// elsewhere would not change the entry it reads unless the literal is edited too.
                /// </summary>
                public static class OnvifStrings
                {
                    public static class OnvifSettingsStrings
                    {
                        public static string AllAccessPoints => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Onvif.Settings.AllAccessPoints");
                    }
                }

                public static class ParsecSettingsStrings
                {
                    public static string Address => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.Address");
                    /// <summary>
                    /// AllTerritories and the Onvif AllAccessPoints text are different keys in
                    /// different groups, even though both belong under ParsecStrings.
                    /// </summary>
                    public static string AllTerritories => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.AllTerritories");
                    public static string CancelButton => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.CancelButton");
                    public static string ChannelTabHeader => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.ChannelTabHeader");
                    public static string DomainName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.DomainName");
                    public static string GeneralTabHeader => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.GeneralTabHeader");
                    /// <summary>
                    /// Reads Plugins.Integration.Parsec.Settings.NotDownloaded. This is a different
                    /// entry from ParsecTerritoryStatusStrings.NotDownloaded, which reads
                    /// ...Settings.TerritoriesDownloadingStatus.NotDownloaded, so the two
                    /// same-named properties can return different texts.
                    /// </summary>
                    public static string NotDownloaded => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.NotDownloaded");
                    public static string Password => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.Password");
                    public static string Port => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.Port");
                    public static string SaveButton => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.SaveButton");
                    public static string TreeSearchText => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.TreeSearchText");
                    public static string UserName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.UserName");

                    /// <summary>
                    /// Nested under ParsecSettingsStrings, with keys that add a
                    /// TerritoriesDownloadingStatus segment below
                    /// Plugins.Integration.Parsec.Settings. Its three properties are three separate
                    /// status texts, and nothing in this class chooses between them.
                    /// </summary>
                    public static class ParsecTerritoryStatusStrings
                    {
                        public static string DownloadingError => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.TerritoriesDownloadingStatus.DownloadingError");
                        public static string DownloadingSuccess => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.TerritoriesDownloadingStatus.DownloadingSuccess");
                        public static string NotDownloaded => LocalizationStore.GetInstance().GetString("Plugins.Integration.Parsec.Settings.TerritoriesDownloadingStatus.NotDownloaded");
                    }
                }
            }

            /// <summary>
            /// Has no properties of its own. Each nested class maps to one key group under
            /// Plugins.Integration.Paxton: Events, EventSubTypes, EventTypeCodes, EventTypes or
            /// Settings.ChannelSettings.
            /// </summary>
            public static class PaxtonStrings
            {
                public static class PaxtonEventStrings
                {
                    public static string AreaName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.AreaName");
                    public static string Details => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.Details");
                    public static string EventName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.EventName");
                    public static string EventSubType => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.EventSubType");
                    /// <summary>
                    /// This reads Paxton.Events.EventType, in the singular Events group. The texts
                    /// in PaxtonEventTypeStrings come from the plural EventTypes group, so the two
                    /// classes never share an entry.
                    /// </summary>
                    public static string EventType => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.EventType");
                    public static string UserName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Events.UserName");
                }

                /// <summary>
                /// Keys sit under Plugins.Integration.Paxton.EventSubTypes. Closed and Opened here
                /// are separate entries from DoorClosed and DoorOpened in PaxtonEventTypeStrings.
                /// </summary>
                public static class PaxtonEventSubTypeStrings
                {
                    public static string Closed => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventSubTypes.Closed");
                    public static string Opened => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventSubTypes.Opened");
                    public static string WithDoorEntrySystem => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventSubTypes.WithDoorEntrySystem");
                    public static string WithNetworkInstruction => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventSubTypes.WithNetworkInstruction");
                }

                /// <summary>
                /// The four texts come from Plugins.Integration.Paxton.EventTypeCodes and are
                /// looked up by name. No numeric value is mapped to them here.
                /// </summary>
                public static class PaxtonEventTypeCodeStrings
                {
                    public static string Alarm => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypeCodes.Alarm");
                    public static string Error => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypeCodes.Error");
                    public static string Information => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypeCodes.Information");
                    public static string Warning => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypeCodes.Warning");
                }

                /// <summary>
                /// Each of the five properties reads one key under
                /// Plugins.Integration.Paxton.EventTypes. For example, DoorOpenedViaAction resolves
                /// to GetString("Plugins.Integration.Paxton.EventTypes.DoorOpenedViaAction").
                /// </summary>
                public static class PaxtonEventTypeStrings
                {
                    public static string DoorClosed => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypes.DoorClosed");
                    public static string DoorNotOpened => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypes.DoorNotOpened");
                    public static string DoorOpened => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypes.DoorOpened");
                    public static string DoorOpenedViaAction => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypes.DoorOpenedViaAction");
                    public static string DoorUnlocked => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.EventTypes.DoorUnlocked");
                }

                public static class PaxtonSettingsStrings
                {
                    /// <summary>
                    /// PaxtonSettingsStrings contains only this nested class, and its keys add
                    /// ChannelSettings below Plugins.Integration.Paxton.Settings. The five section
                    /// names are independent lookups, including AllObjectsRootSectionName.
                    /// </summary>
                    public static class PaxtonChannelSettingsStrings
                    {
                        public static string AllObjectsRootSectionName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Settings.ChannelSettings.AllObjectsRootSectionName");
                        public static string DoorsTreeSectionName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Settings.ChannelSettings.DoorsTreeSectionName");
                        public static string IoBoardsTreeSectionName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Settings.ChannelSettings.IoBoardsTreeSectionName");
                        public static string OperatorsTreeSectionName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Settings.ChannelSettings.OperatorsTreeSectionName");
                        public static string UsersTreeSectionName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Paxton.Settings.ChannelSettings.UsersTreeSectionName");
                    }
                }
            }

            public static class PercoStrings
            {
                /// <summary>
                /// Every key in this class starts with Plugins.Integration.Perco.PercoBridge, so
                /// the class name is repeated as a segment of the key path.
                /// </summary>
                public static class PercoBridgeStrings
                {
                    public static string Close => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Close");
                    public static string Connect => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Connect");
                    public static string Disconnect => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Disconnect");
                    public static string Disconnected => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Disconnected");
                    public static string Host => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Host");
                    public static string Login => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Login");
                    /// <summary>
                    /// McSettingsName and PercoSettingsName are two distinct keys in the same
                    /// PercoBridge group, and each returns its own text.
                    /// </summary>
                    public static string McSettingsName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.McSettingsName");
                    public static string ObjectNotRecognized => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.ObjectNotRecognized");
                    public static string Password => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Password");
                    public static string PercoSettingsName => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.PercoSettingsName");
                    public static string Port => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.Port");
                    /// <summary>
                    /// ReceivingPercoPersonDataError and VerificationErrorMessage are both message
                    /// texts under the same prefix. Each is read fresh from the store on every
                    /// access, like the labels above.
                    /// </summary>
                    public static string ReceivingPercoPersonDataError => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.ReceivingPercoPersonDataError");
                    public static string SettingsWindowTitle => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.SettingsWindowTitle");
                    public static string TestIdSuccessfullyProcessed => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.TestIdSuccessfullyProcessed");
                    public static string VerificationErrorMessage => LocalizationStore.GetInstance().GetString("Plugins.Integration.Perco.PercoBridge.VerificationErrorMessage");
                }
            }

            /// <summary>
            /// DorraTro keys start with "Plugins.Integration.DorraTro", not
            /// "Plugins.Integration.Perco". The two classes read separate groups in the store even
            /// though the names are similar.
            /// </summary>
            public static class DorraTroStrings
            {
                /// <summary>
                /// All thirteen properties read keys under Plugins.Integration.DorraTro.Events.
                /// EventTypeCode and EventTypeNumberCode are separate entries, as are EnterZoneName
                /// and ExitZoneName.
                /// </summary>
                public static class DorraTroEventStrings
                {
                    public static string Car => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.Car");
                    public static string DeviceName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.DeviceName");
                    public static string DeviceResourceName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.DeviceResourceName");
                    public static string EnterZoneName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EnterZoneName");
                    public static string EventCategoryName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventCategoryName");
                    public static string EventName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventName");
                    public static string EventSubCategoryName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventSubCategoryName");
                    public static string EventTypeCode => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventTypeCode");
                    public static string EventTypeDescription => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventTypeDescription");
                    public static string EventTypeNumberCode => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.EventTypeNumberCode");
                    public static string ExitZoneName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.ExitZoneName");
                    public static string UserCredential => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.UserCredential");
                    public static string UserFullName => LocalizationStore.GetInstance().GetString("Plugins.Integration.DorraTro.Events.UserFullName");
                }
            }

            public static partial class PosTerminal
            {
                /// <summary>
                /// ReceiptAmount sits directly under the Plugins.Integration.PosTerminal prefix.
                /// PosSubstringExample.Amount reads ...PosTerminal.Settings.Amount instead, so the
                /// two are different entries that can carry different texts.
                /// </summary>
                public static string ReceiptAmount => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.ReceiptAmount");

                public static class PosReceiptJournalStrings
                {
                    /// <summary>
                    /// Adds the ReceiptJournal segment, resolving to
                    /// GetString("Plugins.Integration.PosTerminal.ReceiptJournal.Title").
                    /// </summary>
                    public static string Title => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.ReceiptJournal.Title");
                }

                public static partial class PosSubstringExample
                {
                    /// <summary>
                    /// The class name does not appear in these keys; all four use the Settings
                    /// segment under Plugins.Integration.PosTerminal. To find or edit these texts
                    /// in the store, search that Settings group rather than a group named after
                    /// this class.
                    /// </summary>
                    public static string Amount => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Settings.Amount");
                    public static string AmountKeyword => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Settings.AmountKeyword");
                    /// <summary>
                    /// ReceiptStart and ReceiptEnd are two independent lookups. This class returns
                    /// each text as the store gives it and does not relate them to Amount or
                    /// AmountKeyword.
                    /// </summary>
                    public static string ReceiptEnd => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Settings.ReceiptEnd");
                    public static string ReceiptStart => LocalizationStore.GetInstance().GetString("Plugins.Integration.PosTerminal.Settings.ReceiptStart");
                }
            }
        }
    }
}
