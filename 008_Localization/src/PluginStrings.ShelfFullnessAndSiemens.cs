/*
 * Serves localized display strings for two plugin areas through static methods, each returning the
 * text stored under one fixed dotted key in the LocalizationStore instance. The nested static
 * classes group the methods so that a call path such as
 * PluginStrings.ShelfFullnessKeys.ReportKeys.Day() follows the segments of its key. Every method
 * gets the store through GetInstance and calls GetString with a literal key on each call. Nothing
 * here caches a result or keeps state between calls, so the methods can be called in any order.
 */
namespace Localization {
    public static partial class PluginStrings {
        public static partial class ShelfFullnessKeys {
            /// <summary>
            /// Keys in this group begin with "Plugins.ShelfFullness.", and that prefix is written
            /// by hand into each literal rather than built from the class name. Moving a method to
            /// another class leaves its key unchanged. Editing a literal changes which store entry
            /// every caller of that method receives.
            /// </summary>
            public static string SettingsNotSetError() {
                // The store is fetched through GetInstance on every call rather than kept in a
                // field, so each call repeats both the instance lookup and the key lookup and
                // returns whatever GetString yields at that moment.
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.SettingsNotSetError");
            }
            
            /// <summary>
            /// ShelfAlertEventName and ShelfStateEventName below are separate keys, so a caller
            /// picks the event text by choosing the method; no argument selects between them.
            /// </summary>
            public static string ShelfAlertEventName() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfAlertEventName");
            }
            
            /// <summary>
            /// ShelfImageIsNotActual and ShelfImageIsNotActualAdditional are two separate keys, and
            /// this code does not append one to the other. A caller that wants both texts calls
            /// both methods and joins them itself.
            /// </summary>
            public static string ShelfImageIsNotActual() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfImageIsNotActual");
            }
            
            public static string ShelfImageIsNotActualAdditional() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfImageIsNotActualAdditional");
            }
            
            /// <summary>
            /// ShelfImageIsSmall and ShelfImageSidesRatioIsInvalid only look up message text; no
            /// image size or side ratio is measured or compared here, so any such check and its
            /// limits live with the caller.
            /// </summary>
            public static string ShelfImageIsSmall() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfImageIsSmall");
            }
            
            public static string ShelfImageSidesRatioIsInvalid() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfImageSidesRatioIsInvalid");
            }
            
            /// <summary>
            /// ShelfIsEmpty and ZoneIsEmpty resolve distinct keys under the same prefix, so their
            /// wording can differ even though both report emptiness.
            /// </summary>
            public static string ShelfIsEmpty() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfIsEmpty");
            }
            
            public static string ShelfName() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfName");
            }
            
            public static string ShelfStateEventName() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ShelfStateEventName");
            }
            
            /// <summary>
            /// Threshold20 through Threshold80 are four sibling keys that differ only in the
            /// numeric suffix of the key. No method takes that number as a parameter, so a caller
            /// choosing among them must branch to one of the four. Adding another step means adding
            /// a method and a store entry under the matching key.
            /// </summary>
            public static string Threshold20() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Threshold20");
            }
            
            public static string Threshold40() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Threshold40");
            }
            
            public static string Threshold60() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Threshold60");
            }
            
            public static string Threshold80() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Threshold80");
            }
            
            /// <summary>
            /// Time resolves "Plugins.ShelfFullness.Time", which sits at the same level as the
            /// event-name texts and not under the Report segment used by the nested class below.
            /// </summary>
            public static string Time() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Time");
            }
            
            /// <summary>
            /// UpdateEmptyShelfHeader returns only the header text; it reads and changes no shelf
            /// state.
            /// </summary>
            public static string UpdateEmptyShelfHeader() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.UpdateEmptyShelfHeader");
            }
            
            public static string ZoneIsEmpty() {
                return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.ZoneIsEmpty");
            }
            
            /// <summary>
            /// ReportKeys sits inside ShelfFullnessKeys and adds a "Report." segment, so Day()
            /// resolves "Plugins.ShelfFullness.Report.Day". Unlike its enclosing class, it is not
            /// declared partial, so all of its members are in this one declaration.
            /// </summary>
            public static class ReportKeys {
                public static string Day() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.Day");
                }
                
                /// <summary>
                /// DayStepDescription and HourStepDescription are fixed texts per unit; the step
                /// size a report uses is not passed in, so any number shown alongside them comes
                /// from the caller.
                /// </summary>
                public static string DayStepDescription() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.DayStepDescription");
                }
                
                /// <summary>
                /// FromTo returns the stored text as it is. No formatting happens here, so any
                /// range values the caller wants shown must be inserted by the caller after the
                /// lookup.
                /// </summary>
                public static string FromTo() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.FromTo");
                }
                
                /// <summary>
                /// Hour and Hours, like Minute and Minutes further down, are separate keys. Nothing
                /// here chooses a form from a count, so the caller decides which one to call.
                /// </summary>
                public static string Hour() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.Hour");
                }
                
                public static string Hours() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.Hours");
                }
                
                public static string HourStepDescription() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.HourStepDescription");
                }
                
                /// <summary>
                /// MessageStepError only supplies text; it raises nothing and checks no step value,
                /// so validating a step and deciding to show this message both happen in the
                /// caller.
                /// </summary>
                public static string MessageStepError() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.MessageStepError");
                }
                
                public static string Minute() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.Minute");
                }
                
                public static string Minutes() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.Minutes");
                }
                
                /// <summary>
                /// NoDataForPeriod takes no period, so the returned text cannot name the dates
                /// involved unless the caller adds them.
                /// </summary>
                public static string NoDataForPeriod() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.NoDataForPeriod");
                }
                
                /// <summary>
                /// SearchForCamerasAndShelves returns a label string and performs no search itself.
                /// </summary>
                public static string SearchForCamerasAndShelves() {
                    return LocalizationStore.GetInstance().GetString("Plugins.ShelfFullness.Report.SearchForCamerasAndShelves");
                }
            }
        }

        public static partial class SiemensKeys {
            /// <summary>
            /// ConfigureToolKeys uses the prefix "Plugins.Siemens.ConfigureTool.". It is declared
            /// as a plain static class inside the partial SiemensKeys, so its members are all in
            /// this declaration.
            /// </summary>
            public static class ConfigureToolKeys {
                public static string ChannelsTree() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ChannelsTree");
                }
                
                /// <summary>
                /// ConnectionMessage, LostSiemensConnection, ServerConnectionException and
                /// ServerNotAuth are separate message keys. Which one is shown for a given
                /// connection outcome is decided outside these methods.
                /// </summary>
                public static string ConnectionMessage() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ConnectionMessage");
                }
                
                /// <summary>
                /// The method name and the last key segment are the same word here, but the method
                /// name plays no part in the lookup. Renaming the method keeps the key, and only an
                /// edit to the literal changes which entry is read.
                /// </summary>
                public static string ConnectToBrirarel() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ConnectToBrirarel");
                }
                
                /// <summary>
                /// ExpiredDemoVersion supplies text only and checks no licence or date.
                /// </summary>
                public static string ExpiredDemoVersion() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ExpiredDemoVersion");
                }
                
                /// <summary>
                /// IpAddress and Port return label text and read no address or port value.
                /// </summary>
                public static string IpAddress() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.IpAddress");
                }
                
                /// <summary>
                /// LastUpdated returns a label and carries no timestamp; the time shown next to it
                /// comes from the caller.
                /// </summary>
                public static string LastUpdated() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.LastUpdated");
                }
                
                public static string LostSiemensConnection() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.LostSiemensConnection");
                }
                
                public static string Port() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.Port");
                }
                
                /// <summary>
                /// SaveChanges only looks up a caption; it saves nothing.
                /// </summary>
                public static string SaveChanges() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.SaveChanges");
                }
                
                public static string ServerConnectionException() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ServerConnectionException");
                }
                
                public static string ServerNotAuth() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.ServerNotAuth");
                }
                
                public static string SiemensNotFound() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.SiemensNotFound");
                }
                
                /// <summary>
                /// UserName and UserPassword return the localized texts under those keys and do not
                /// hold or read any account data.
                /// </summary>
                public static string UserName() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.UserName");
                }
                
                public static string UserPassword() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.UserPassword");
                }
                
                /// <summary>
                /// WindowTitle is looked up afresh on each call, so a caller that sets a title once
                /// keeps that text until it calls again.
                /// </summary>
                public static string WindowTitle() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.ConfigureTool.WindowTitle");
                }
            }

            public static partial class OpcCodeKeys {
                /// <summary>
                /// Keys in this group use the segment "OpcCodes", while the class is named
                /// OpcCodeKeys. This shows that the key segments are chosen independently of type
                /// names, and that a class rename does not move the entries.
                /// </summary>
                public static string AccessControl() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AccessControl");
                }
                
                public static string Active() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Active");
                }
                
                /// <summary>
                /// ActiveAck, ActiveUnAck and ActiveUnReset show a pattern that many stems below
                /// follow. A stem such as Alarm, Fault or Tamper is combined with Ack, UnAck or
                /// UnReset, and each combination is its own key. No method builds a key from a stem
                /// and a suffix at run time, so a caller mapping a state to text must pick the
                /// exact method.
                /// </summary>
                public static string ActiveAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ActiveAck");
                }
                
                public static string ActiveUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ActiveUnAck");
                }
                
                public static string ActiveUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ActiveUnReset");
                }
                
                public static string AlarmAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmAck");
                }
                
                /// <summary>
                /// The AlarmFault and AlarmTamper keys are separate from the Alarm, Fault and
                /// Tamper keys. For example, AlarmFaultAck reads a different entry than AlarmAck or
                /// FaultAck.
                /// </summary>
                public static string AlarmFaultAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmFaultAck");
                }
                
                public static string AlarmFaultUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmFaultUnAck");
                }
                
                public static string AlarmFaultUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmFaultUnReset");
                }
                
                public static string AlarmTamperAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmTamperAck");
                }
                
                public static string AlarmTamperUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmTamperUnAck");
                }
                
                public static string AlarmTamperUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmTamperUnReset");
                }
                
                public static string AlarmUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmUnAck");
                }
                
                public static string AlarmUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlarmUnReset");
                }
                
                /// <summary>
                /// The lookup uses the literal shown on the return line, whatever the method is
                /// called.
                /// </summary>
                public static string AlignmentInProgress() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AlignmentinProgress");
                }
                
                public static string AnomalyAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AnomalyAck");
                }
                
                public static string AnomalyUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AnomalyUnAck");
                }
                
                public static string AnomalyUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.AnomalyUnReset");
                }
                
                /// <summary>
                /// Armed and Disarmed are plain state keys beside the suffixed sets. The suffixed
                /// keys use the stem Disarm, not Disarmed, so a plain key cannot be turned into its
                /// suffixed form just by appending a suffix.
                /// </summary>
                public static string Armed() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Armed");
                }
                
                /// <summary>
                /// Blocked exists both on its own and with the three suffixes, and the plain key is
                /// a distinct entry from BlockedAck, BlockedUnAck and BlockedUnReset.
                /// </summary>
                public static string Blocked() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Blocked");
                }
                
                public static string BlockedAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.BlockedAck");
                }
                
                public static string BlockedUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.BlockedUnAck");
                }
                
                public static string BlockedUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.BlockedUnReset");
                }
                
                public static string DisarmAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisarmAck");
                }
                
                public static string Disarmed() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Disarmed");
                }
                
                public static string DisarmUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisarmUnAck");
                }
                
                public static string DisarmUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisarmUnReset");
                }
                
                /// <summary>
                /// Disconnected follows the same layout as Blocked, with one plain key plus Ack,
                /// UnAck and UnReset variants, each read separately.
                /// </summary>
                public static string Disconnected() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Disconnected");
                }
                
                public static string DisconnectedAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisconnectedAck");
                }
                
                public static string DisconnectedUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisconnectedUnAck");
                }
                
                public static string DisconnectedUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.DisconnectedUnReset");
                }
                
                public static string FaultAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.FaultAck");
                }
                
                public static string FaultUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.FaultUnAck");
                }
                
                public static string FaultUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.FaultUnReset");
                }
                
                /// <summary>
                /// Fire, Gas, Hardware, InputOutput, Intrusion, Management and SystemServices each
                /// resolve a single key with no suffix.
                /// </summary>
                public static string Fire() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Fire");
                }
                
                public static string Gas() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Gas");
                }
                
                public static string Hardware() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Hardware");
                }
                
                public static string InputOutput() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.InputOutput");
                }
                
                public static string Intrusion() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Intrusion");
                }
                
                public static string Management() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Management");
                }
                
                /// <summary>
                /// Manual, like Blocked and Disconnected, has a plain key beside its three suffixed
                /// keys.
                /// </summary>
                public static string Manual() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Manual");
                }
                
                public static string ManualAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ManualAck");
                }
                
                public static string ManualUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ManualUnAck");
                }
                
                public static string ManualUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.ManualUnReset");
                }
                
                public static string NotAligned() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.NotAligned");
                }
                
                /// <summary>
                /// Keys with the PreAlarm stem are separate from the Alarm keys: PreAlarmAck and
                /// AlarmAck read different entries, and PreAlarmFault forms its own set again.
                /// </summary>
                public static string PreAlarmAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmAck");
                }
                
                public static string PreAlarmFaultAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmFaultAck");
                }
                
                public static string PreAlarmFaultUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmFaultUnAck");
                }
                
                public static string PreAlarmFaultUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmFaultUnReset");
                }
                
                public static string PreAlarmUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmUnAck");
                }
                
                public static string PreAlarmUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.PreAlarmUnReset");
                }
                
                /// <summary>
                /// Quiet and Quiet1 resolve two different keys. This code gives no link between
                /// them, so each caller must name the one it wants.
                /// </summary>
                public static string Quiet() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Quiet");
                }
                
                public static string Quiet1() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Quiet1");
                }
                
                public static string SystemServices() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.SystemServices");
                }
                
                public static string TamperAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperAck");
                }
                
                public static string TamperFaultAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperFaultAck");
                }
                
                public static string TamperFaultUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperFaultUnAck");
                }
                
                public static string TamperFaultUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperFaultUnReset");
                }
                
                public static string TamperUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperUnAck");
                }
                
                public static string TamperUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TamperUnReset");
                }
                
                /// <summary>
                /// Test comes with TestAck and TestUnAck, while TestActive and TestAlarm each have
                /// Ack, UnAck and UnReset forms. Test is part of each key, so TestActiveAck is a
                /// separate entry from ActiveAck.
                /// </summary>
                public static string Test() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.Test");
                }
                
                public static string TestAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestAck");
                }
                
                public static string TestActive() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestActive");
                }
                
                public static string TestActiveAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestActiveAck");
                }
                
                public static string TestActiveUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestActiveUnAck");
                }
                
                public static string TestActiveUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestActiveUnReset");
                }
                
                public static string TestAlarmAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestAlarmAck");
                }
                
                public static string TestAlarmUnAck() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestAlarmUnAck");
                }
                
                public static string TestAlarmUnReset() {
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestAlarmUnReset");
                }
                
                public static string TestUnAck() {
                    // Like every accessor here, this one does not check that the key exists; the
                    // caller receives whatever GetString returns for this literal.
                    return LocalizationStore.GetInstance().GetString("Plugins.Siemens.OpcCodes.TestUnAck");
                }
            }
        }
    }
}
