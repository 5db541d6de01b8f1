/*
 * Exposes localized UI text as static accessor methods grouped in nested static classes, each
 * returning the string that the shared localization manager holds under one fixed key. Every
 * accessor calls Localization.LocalizationStore.getManager() and then getString with a verbatim
 * literal, so these classes cache no text and each call performs a new lookup against whatever
 * manager getManager returns at that moment. Keys start with "Configurator." followed by dotted
 * segments that mostly follow the class nesting, though each segment is spelled as its literal
 * gives it, not as the class names do. Nothing depends on call order, and the only shared state is
 * the manager reached through LocalizationStore.
 */
namespace Localization {
	public static partial class LocalizedStrings {

        public static partial class BotService {
            public static partial class SubscriptionType {
                /// <summary>
                /// The lookup uses the literal exactly as written, including its "SubscribtionType"
                /// segment, so the names of the classes around this method play no part in which
                /// entry is fetched.
                /// </summary>
                public static System.String SubscriptionSuspended() {
                    // getManager() runs on every invocation and its result is never stored, so if
                    // LocalizationStore hands back a different manager later, the next call uses
                    // that one.
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.BotService.SubscribtionType.Suspended"); 

                }
            }
            /// <summary>
            /// Groups accessors whose keys sit under "Configurator.BotService.UserTable."; the key
            /// segment drops the "Texts" suffix of the class name, so the key path cannot be
            /// rebuilt from the class path by simply copying names.
            /// </summary>
            public static class UserTableTexts {
                /// <summary>
                /// Method and key names need not match: DeleteUser reads the entry ending in
                /// "Delete", EditUser and UserInfo below use the same shortened form, and
                /// InviteAgain keeps its full name in the key.
                /// </summary>
                public static System.String DeleteUser() {
                    // Every accessor has this same single statement and only the key path varies,
                    // so the returned wording is whatever the manager yields for that key and none
                    // of it is held in this code.
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.BotService.UserTable.Delete"); 

                }
                public static System.String EditUser() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.BotService.UserTable.Edit"); 

                }
                public static System.String UserInfo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.BotService.UserTable.Info"); 

                }
                public static System.String InviteAgain() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.BotService.UserTable.InviteAgain"); 

                }
            }
        }
        /// <summary>
        /// Holds accessors keyed under "Configurator.CamDiagnostic.", both directly and through its
        /// nested classes, whose own segments ("ConnectionStatus", "LogVisualizer",
        /// "StreamTypeNames") are appended after that prefix.
        /// </summary>
        public static class CamDiagnosticTexts {
            /// <summary>
            /// ConnectionAttemptName and ConnectionAttemptTryingName read two distinct entries;
            /// neither is built from the other's text, so changing one entry leaves the other
            /// untouched.
            /// </summary>
            public static System.String ConnectionAttemptName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionAttemptName"); 

            }
            public static System.String ConnectionAttemptTryingName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionAttemptTryingName"); 

            }
            /// <summary>
            /// From here the ICMP and packet-loss accessors come in Name/Tip pairs, the two members
            /// of a pair reading keys that differ only in the final "Name" or "Tip" suffix; a new
            /// metric keeps that pairing only if both methods and both keys are added.
            /// </summary>
            public static System.String IcmpAvgReplyTimeName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpAvgReplyTimeName"); 

            }
            public static System.String IcmpAvgReplyTimeTip() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpAvgReplyTimeTip"); 

            }
            public static System.String IcmpMaxReplyTimeName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpMaxReplyTimeName"); 

            }
            public static System.String IcmpMaxReplyTimeTip() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpMaxReplyTimeTip"); 

            }
            public static System.String IcmpPacketLostPercentageName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpPacketLostPercentageName"); 

            }
            public static System.String IcmpPacketLostPercentageTip() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.IcmpPacketLostPercentageTip"); 

            }
            public static System.String PacketLostCountName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.PacketLostCountName"); 

            }
            public static System.String PacketLostCountTip() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.PacketLostCountTip"); 

            }
            /// <summary>
            /// This key is spelled "UnavaliablePortsFound", which differs from the method name;
            /// getString receives the literal as written, so that spelling, not the method name, is
            /// what gets looked up.
            /// </summary>
            public static System.String UnavailablePortsFound() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.UnavaliablePortsFound"); 

            }

            /// <summary>
            /// Connection status texts keyed under "Configurator.CamDiagnostic.ConnectionStatus.";
            /// the methods only return text and hold no mapping from any status value, so choosing
            /// which one to call is left to the caller.
            /// </summary>
            public static class ConnectionStatusTexts {
                public static System.String AuthorizedError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.AuthorizedError"); 

                }
                public static System.String Connected() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.Connected"); 

                }
                public static System.String Connecting() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.Connecting"); 

                }
                public static System.String DeviceUnavailable() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.DeviceUnavailable"); 

                }
                public static System.String PortUnavailableError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.PortUnavailableError"); 

                }
                public static System.String ReceivingFramesError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.ReceivingFramesError"); 

                }
                /// <summary>
                /// This UnknownError reads a ConnectionStatus key; IpAdjustingTexts has a method of
                /// the same name and signature that reads a different key, so the two are not
                /// interchangeable.
                /// </summary>
                public static System.String UnknownError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.ConnectionStatus.UnknownError"); 

                }
            }
            /// <summary>
            /// Advice texts keyed under "Configurator.CamDiagnostic.LogVisualizer."; none of these
            /// methods takes arguments, so each entry is returned exactly as the manager yields it,
            /// with nothing filled in.
            /// </summary>
            public static class LogVisualizerTexts {
                public static System.String ConnectionUnknownErrorAdvice() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.LogVisualizer.ConnectionUnknownErrorAdvice"); 

                }
                public static System.String NextConnectionWillBeAdvice() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.LogVisualizer.NextConnectionWillBeAdvice"); 

                }
                /// <summary>
                /// ReceivingAudioDataUnknownErrorAdvice and ReceivingDataUnknownErrorAdvice read
                /// separate keys, so the audio case can carry wording different from the general
                /// data case.
                /// </summary>
                public static System.String ReceivingAudioDataUnknownErrorAdvice() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.LogVisualizer.ReceivingAudioDataUnknownErrorAdvice"); 

                }
                public static System.String ReceivingDataUnknownErrorAdvice() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.LogVisualizer.ReceivingDataUnknownErrorAdvice"); 

                }
            }
            /// <summary>
            /// The class name drops "Texts" but the key segment is the plural "StreamTypeNames", as
            /// in "Configurator.CamDiagnostic.StreamTypeNames.Alarm"; a new accessor here must use
            /// that plural segment to sit beside the existing keys.
            /// </summary>
            public static class StreamTypeNameTexts {
                public static System.String Alarm() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.Alarm"); 

                }
                /// <summary>
                /// Sound and video each come in Alternative, SecondAlternative and ThirdAlternative
                /// forms with their own keys rather than one shared text with a number inserted, so
                /// a further level would need two more methods and keys.
                /// </summary>
                public static System.String AlternativeSound() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.AlternativeSound"); 

                }
                public static System.String AlternativeVideo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.AlternativeVideo"); 

                }
                public static System.String MainSound() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.MainSound"); 

                }
                public static System.String MainVideo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.MainVideo"); 

                }
                public static System.String MotionDetector() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.MotionDetector"); 

                }
                public static System.String OutputSound() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.OutputSound"); 

                }
                public static System.String SecondAlternativeSound() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.SecondAlternativeSound"); 

                }
                public static System.String SecondAlternativeVideo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.SecondAlternativeVideo"); 

                }
                public static System.String ThirdAlternativeSound() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.ThirdAlternativeSound"); 

                }
                public static System.String ThirdAlternativeVideo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiagnostic.StreamTypeNames.ThirdAlternativeVideo"); 

                }
            }
        }
        /// <summary>
        /// Has no accessors of its own and only nests the four classes below, whose keys all start
        /// with "Configurator.CamDiscovery." followed by the nested class name without its "Texts"
        /// suffix.
        /// </summary>
        public static class CamDiscoveryTexts {

            /// <summary>
            /// Keys here keep the full "CamDiscoveryController" segment, so "CamDiscovery" appears
            /// twice in each key, for example
            /// "Configurator.CamDiscovery.CamDiscoveryController.AutoAdjustAuthError".
            /// </summary>
            public static class CamDiscoveryControllerTexts {
                /// <summary>
                /// The auth and the unknown cases each have a short text and an "Info" companion;
                /// all four keys are independent, so a caller that shows both levels must call both
                /// methods.
                /// </summary>
                public static System.String AutoAdjustAuthError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoAdjustAuthError"); 

                }
                public static System.String AutoAdjustAuthErrorInfo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoAdjustAuthErrorInfo"); 

                }
                public static System.String AutoAdjustUnknownError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoAdjustUnknownError"); 

                }
                public static System.String AutoAdjustUnknownErrorInfo() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoAdjustUnknownErrorInfo"); 

                }
                /// <summary>
                /// Report, SubTitle and Title are three separate entries (the key spells "SubTitle"
                /// with a capital T); the methods do not combine them, so any display showing them
                /// together is assembled by the caller.
                /// </summary>
                public static System.String AutoCamerasAdjustReport() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoCamerasAdjustReport"); 

                }
                public static System.String AutoCamerasAdjustSubTitle() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoCamerasAdjustSubTitle"); 

                }
                public static System.String AutoCamerasAdjustTitle() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.AutoCamerasAdjustTitle"); 

                }
                /// <summary>
                /// Caption and Text come from separate keys, so a two-part prompt needs both calls.
                /// </summary>
                public static System.String InterruptAutoAdjustCaption() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.InterruptAutoAdjustCaption"); 

                }
                public static System.String InterruptAutoAdjustText() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryController.InterruptAutoAdjustText"); 

                }
            }
            /// <summary>
            /// Keys under "Configurator.CamDiscovery.CamDiscoveryViewer."; as with the controller
            /// class, the nested segment repeats "CamDiscovery".
            /// </summary>
            public static class CamDiscoveryViewerTexts {
                /// <summary>
                /// Body and Title are stored apart, matching the Caption/Text split in the
                /// controller texts.
                /// </summary>
                public static System.String AnotherSubnetMessageBody() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryViewer.AnotherSubnetMessageBody"); 

                }
                public static System.String AnotherSubnetMessageTitle() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryViewer.AnotherSubnetMessageTitle"); 

                }
                public static System.String DiscoveryProcessFinished() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryViewer.DiscoveryProcessFinished"); 

                }
                public static System.String OnvifRequestingProcess() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryViewer.OnvifRequestingProcess"); 

                }
                /// <summary>
                /// One entry covers brand and model together; there is no key for an unknown brand
                /// alone or an unknown model alone.
                /// </summary>
                public static System.String UnknownBrandAndModel() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.CamDiscoveryViewer.UnknownBrandAndModel"); 

                }
            }
            /// <summary>
            /// Keys under "Configurator.CamDiscovery.DeviceExploringResult."; some entries come in
            /// count variants, such as OneChannelCreated against SeveralChannelsCreated and
            /// OneStreamFromCamera against TwoStreamsFromCamera, so the caller picks the variant by
            /// count instead of passing a number.
            /// </summary>
            public static class DeviceExploringResultTexts {
                public static System.String AltStreamDescription() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.AltStreamDescription"); 

                }
                public static System.String FramesPerSecond() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.FramesPerSecond"); 

                }
                public static System.String MainStreamDescription() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.MainStreamDescription"); 

                }
                public static System.String OneChannelCreated() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.OneChannelCreated"); 

                }
                public static System.String OneStreamFromCamera() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.OneStreamFromCamera"); 

                }
                public static System.String SeveralChannelsCreated() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.SeveralChannelsCreated"); 

                }
                /// <summary>
                /// The method takes no arguments and returns the stored text unchanged, so any
                /// formatting its name suggests is not applied here and anything the entry expects
                /// to be filled in is supplied by the caller after the call.
                /// </summary>
                public static System.String StreamSettingsFormat() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.StreamSettingsFormat"); 

                }
                public static System.String TwoStreamsFromCamera() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.DeviceExploringResult.TwoStreamsFromCamera"); 

                }
            }
            /// <summary>
            /// Keys under "Configurator.CamDiscovery.IpAdjusting."; several messages are paired
            /// with a "Notify" companion, each under its own key.
            /// </summary>
            public static class IpAdjustingTexts {
                public static System.String AuthDataInput() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.AuthDataInput"); 

                }
                /// <summary>
                /// The method name uses "Dhcp" but the key uses "DHCPChosen"; the literal is passed
                /// as written, so only editing the literal, not renaming the method, changes which
                /// key is requested.
                /// </summary>
                public static System.String DhcpChosen() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.DHCPChosen"); 

                }
                public static System.String EmptySelection() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.EmptySelection"); 

                }
                /// <summary>
                /// GenericError and UnknownError below are distinct keys within this group, so they
                /// can hold different wording and a caller picks one explicitly.
                /// </summary>
                public static System.String GenericError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.GenericError"); 

                }
                public static System.String GroupIpAdjusting() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.GroupIpAdjusting"); 

                }
                public static System.String IpAddressChanged() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.IpAddressChanged"); 

                }
                public static System.String IpAdjustingProcess() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.IpAdjustingProcess"); 

                }
                public static System.String IpConfiguring() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.IpConfiguring"); 

                }
                /// <summary>
                /// IpRangeIsSmall and IpRangeIsSmallNotify read separate entries, and
                /// NoDevicesToAdjust with NoDevicesToAdjustNotify below are paired the same way;
                /// neither member of a pair falls back to the other.
                /// </summary>
                public static System.String IpRangeIsSmall() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.IpRangeIsSmall"); 

                }
                public static System.String IpRangeIsSmallNotify() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.IpRangeIsSmallNotify"); 

                }
                public static System.String NoDevicesToAdjust() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.NoDevicesToAdjust"); 

                }
                public static System.String NoDevicesToAdjustNotify() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.NoDevicesToAdjustNotify"); 

                }
                public static System.String UnknownError() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.UnknownError"); 

                }
                /// <summary>
                /// One entry covers both a wrong login and a wrong password; nothing here tells the
                /// two apart.
                /// </summary>
                public static System.String WrongLoginOrPassword() {
                    return Localization.LocalizationStore.getManager().getString(@"Configurator.CamDiscovery.IpAdjusting.WrongLoginOrPassword"); 

                }
            }
        }
        /// <summary>
        /// Two accessors keyed under "Configurator.CameraBuiltInAnalystsTab."; this key keeps the
        /// plural "Analysts", while the ChannelBalancer key below uses the singular
        /// "CameraBuiltInAnalyst", so the two belong to separate key paths.
        /// </summary>
        public static class CameraBuiltInAnalystsTabTexts {
            public static System.String TabName() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraBuiltInAnalystsTab.TabName"); 

            }
            public static System.String ThermalReceivingAnalystHelpText() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraBuiltInAnalystsTab.ThermalReceivingAnalystHelpText"); 

            }
        }
        /// <summary>
        /// Keys under "Configurator.CameraSettingsEditor."; each button caption, label and title is
        /// a separate entry, and nothing here groups them, so a caller gathers them by calling each
        /// accessor.
        /// </summary>
        public static class CameraSettingsEditorTexts {
            public static System.String ApplyButton() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.ApplyButton"); 

            }
            public static System.String CameraSettingsWarning() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.CameraSettingsWarning"); 

            }
            public static System.String CancelButton() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.CancelButton"); 

            }
            public static System.String CompressionSettings() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.CompressionSettings"); 

            }
            public static System.String DoNotChange() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.DoNotChange"); 

            }
            /// <summary>
            /// FrameRate and FrameRateUnit are split into two keys, so the label and its unit are
            /// fetched separately and joined, if at all, by the caller.
            /// </summary>
            public static System.String FrameRate() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.FrameRate"); 

            }
            public static System.String FrameRateUnit() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.FrameRateUnit"); 

            }
            public static System.String GroupCopyCameras() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.GroupCopyCameras"); 

            }
            /// <summary>
            /// MaxCompressionLabel and MinCompressionLabel are independent keys that carry only
            /// text; no numeric bounds come from these methods.
            /// </summary>
            public static System.String MaxCompressionLabel() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.MaxCompressionLabel"); 

            }
            public static System.String MinCompressionLabel() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.MinCompressionLabel"); 

            }
            /// <summary>
            /// The three "Select" accessors each read their own key; StreamTypeSelect is unrelated
            /// to the StreamTypeNames keys under CamDiagnostic despite the similar name.
            /// </summary>
            public static System.String ResolutionSelect() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.ResolutionSelect"); 

            }
            public static System.String StreamFormatSelect() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.StreamFormatSelect"); 

            }
            public static System.String StreamTypeSelect() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.StreamTypeSelect"); 

            }
            public static System.String WindowTitle() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.CameraSettingsEditor.WindowTitle"); 

            }
        }
        public static partial class ChannelBalancerStrings {
            /// <summary>
            /// The class name ends in "Strings" rather than "Texts", and its key segment drops that
            /// suffix, giving keys such as
            /// "Configurator.ChannelBalancer.AbandonedObjectModuleLicenceExceeded"; each accessor
            /// below reads a key ending in "ModuleLicenceExceeded".
            /// </summary>
            public static System.String AbandonedObjectModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.AbandonedObjectModuleLicenceExceeded"); 

            }
            public static System.String ActivityMonitoringModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.ActivityMonitoringModuleLicenceExceeded"); 

            }
            public static System.String CameraBuiltInAnalystModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.CameraBuiltInAnalystModuleLicenceExceeded"); 

            }
            /// <summary>
            /// CompleteFaceRecognition, LightFaceRecognition and FaceDetection each have their own
            /// key; no shared face-related entry lies behind them.
            /// </summary>
            public static System.String CompleteFaceRecognitionModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.CompleteFaceRecognitionModuleLicenceExceeded"); 

            }
            public static System.String CrowdCounterModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.CrowdCounterModuleLicenceExceeded"); 

            }
            public static System.String FaceDetectionModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.FaceDetectionModuleLicenceExceeded"); 

            }
            public static System.String FishEyeModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.FishEyeModuleLicenceExceeded"); 

            }
            public static System.String HardHatDetectionModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.HardHatDetectionModuleLicenceExceeded"); 

            }
            public static System.String HeatMapModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.HeatMapModuleLicenceExceeded"); 

            }
            public static System.String InteractiveSearchModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.InteractiveSearchModuleLicenceExceeded"); 

            }
            public static System.String LightFaceRecognitionModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.LightFaceRecognitionModuleLicenceExceeded"); 

            }
            /// <summary>
            /// PeopleCounter3D and PeopleCounter are separate entries, so the 3D variant's text is
            /// not derived from the plain one.
            /// </summary>
            public static System.String PeopleCounter3DModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.PeopleCounter3DModuleLicenceExceeded"); 

            }
            public static System.String PeopleCounterModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.PeopleCounterModuleLicenceExceeded"); 

            }
            /// <summary>
            /// The key repeats the full method name after the "ChannelBalancer" segment; another
            /// module joins this pattern only when a method with its own key literal is added.
            /// </summary>
            public static System.String PlateRecognitionAutoMarshalModuleLicenceExceeded() {
                return Localization.LocalizationStore.getManager().getString(@"Configurator.ChannelBalancer.PlateRecognitionAutoMarshalModuleLicenceExceeded"); 

            }
        }
	}
}
