/*
 * Returns localized UI text for the configurator's permissions editor, plans editor, plan image
 * editor and plan size dialog, through parameterless static methods grouped in nested static
 * classes. Every method works the same way: it fetches the shared instance from
 * LocalizationStore.GetInstance() and returns whatever GetString gives back for one fixed dotted
 * key. None of these methods caches a result or holds state of its own, so each call goes back to
 * the store, and the only shared state is whatever that instance keeps. This code requires no call
 * order of its own; any setup the store needs, such as loading a language, is the store's concern.
 * The key literal, not the method name, decides which text comes back.
 */
namespace Localization {
    public static partial class LocalizedStrings {
        public static partial class PermissionsEditorStrings {
            /// <summary>
            /// SpecialName sets the specialname metadata flag on each accessor, which tools and
            /// languages may treat differently from an ordinary method. Every accessor in this
            /// class carries it, so a new one added here should carry it too. The key is the prefix
            /// "Configurator.PermissionsEditor." plus a final segment, which usually matches the
            /// method name, so a call site leads straight to its resource entry.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public static string SureRemoveUser() {
                // The store instance is fetched again on every call rather than kept in a field.
                // Whatever GetInstance returns at call time is what the lookup uses, and this
                // class holds no reference of its own.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SureRemoveUser");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string SystemRights() {
                // The lookup uses the key exactly as written, ending in "SystemRigths", which
                // differs from the method name. Renaming the method leaves the lookup unchanged.
                // Changing this literal needs the matching resource entry changed with it, or the
                // two stop lining up.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SystemRigths");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string SystemRights1() {
                // This is a separate entry from SystemRights, with the trailing "1" on both the
                // key and the method. The two texts are looked up independently, and neither
                // method builds on the other's result.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SystemRigths1");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string TimeCreation() {
                // The name suggests a column or field label, but the method only returns the text.
                // Any formatting of an actual creation time is left to whoever calls it.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.TimeCreation");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UnableRemoveGroup() {
                // This pairs with UnableRemoveUser below. Each has its own key, so the group and
                // user messages can be worded differently for each language.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UnableRemoveGroup");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UnableRemoveUser() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UnableRemoveUser");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UnifiedLogAccess() {
                // UnifiedLogAccess and UnifiedLogAccessRight, below, read from two distinct keys.
                // Changing one entry's text does not affect the other.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UnifiedLogAccess");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UnifiedLogAccessRight() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UnifiedLogAccessRight");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string Union() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Union");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UnionUserWillBeRemoved() {
                // This returns a single fixed string with no parameters. If the text needs a user
                // or union name inserted, the caller must do that formatting after the lookup.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UnionUserWillBeRemoved");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserCreatingError() {
                // This is one of several message texts in this class, along with UnableRemoveUser,
                // UserNameAlreadyExist and UserNameIsEmpty. This code only supplies the text; when
                // any of them is shown is decided by the callers.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserCreatingError");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserGroup() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserGroup");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserHeader() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserHeader");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserName() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserName");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserNameAlreadyExist() {
                // The key's final segment is spelled "UserNameAlradyExist", not the method name.
                // The literal must stay as the resource entry spells it for the lookup to hit that
                // entry.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserNameAlradyExist");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserNameIsEmpty() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserNameIsEmpty");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserPassword() {
                // The key segment is "Userpassword" with a lower-case p, unlike the method name.
                // This code does not show whether GetString compares keys case-sensitively, so
                // keep the literal exactly as written.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Userpassword");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserPasswordRepeat() {
                // The key follows the same lower-case "Userpassword" stem as UserPassword above,
                // with "Repeat" added. The two are separate entries that do not depend on each
                // other.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserpasswordRepeat");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string Users() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Users");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string UserType() {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.UserType");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string WatchAndConfigure() {
                // This is the last direct member of PermissionsEditorStrings. The nested classes
                // that follow add one more key segment after "Configurator.PermissionsEditor.".
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.WatchAndConfigure");
            }
            /// <summary>
            /// This class is nested inside PermissionsEditorStrings, so callers reach it through
            /// that class. Its keys add the segment "ArchiveEpisodes." after the editor prefix. It
            /// is not declared partial, so any new member for this group has to go into this
            /// declaration.
            /// </summary>
            public static class ArchiveEpisodesStrings {
                /// <summary>
                /// The seven keys in this group differ only in their last segment. Each is its own
                /// resource entry, and nothing here combines them or ranks one above another. Any
                /// ordering among these access levels is set by the code that displays them.
                /// </summary>
                [System.Runtime.CompilerServices.SpecialName]
                public static string ArchiveEpisodesAccess() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ArchiveEpisodesAccess");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadAllUsers() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadAllUsers");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadAndWriteAllUsers() {
                    // This key and ReadAndWriteAndDeleteAllUsers, below, share a long common stem.
                    // A typo in the shared part would send both lookups to missing entries, so
                    // check the full literal when editing.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadAndWriteAllUsers");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadAndWriteAndDeleteAllUsers() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadAndWriteAndDeleteAllUsers");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadAndWriteAndDeleteOnlySelf() {
                    // The "OnlySelf" keys mirror the "AllUsers" keys above them, segment for
                    // segment. Adding a new level on one side means adding its counterpart literal
                    // by hand, because no code derives one from the other.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadAndWriteAndDeleteOnlySelf");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadAndWriteOnlySelf() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadAndWriteOnlySelf");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ReadOnlySelf() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ArchiveEpisodes.ReadOnlySelf");
                }
            }
            /// <summary>
            /// This class holds the change-password dialog texts, under the key segment
            /// "ChangePassword.". Like the other nested groups it is not partial, so its members
            /// are complete in this one declaration.
            /// </summary>
            public static class ChangePasswordStrings {
                [System.Runtime.CompilerServices.SpecialName]
                public static string Cancel() {
                    // This Cancel text is looked up under its own ChangePassword key. It is
                    // separate from any other cancel caption in the program, so its wording can
                    // differ per dialog.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.Cancel");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ChangePassHeader() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.ChangePassHeader");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ClientChangePassHeader() {
                    // ChangePassHeader and ClientChangePassHeader are two independent headers.
                    // Which one a dialog shows is decided by the caller, not by anything in this
                    // class.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.ClientChangePassHeader");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ConfirmNewPass() {
                    // The key's final segment is "ConfigrmNewPass", which is not the method name
                    // ConfirmNewPass. Lookup depends only on the literal, so it must match the
                    // resource entry character for character.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.ConfigrmNewPass");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string ErrorChangePass() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.ErrorChangePass");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string NewPass() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.NewPass");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Ok() {
                    // This Ok text is separate from OkButton and AcceptButton in
                    // PlansImageEditorStrings. Each reads its own key, so editing one translation
                    // leaves the others untouched.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.Ok");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string OldPassword() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.OldPassword");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string PassSuccessChanged() {
                    // This is the last member of the password group. Both the success text and
                    // ErrorChangePass are plain strings with no placeholders supplied by this
                    // code.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassword.PassSuccessChanged");
                }
            }
            /// <summary>
            /// These six accessors return only display names for PTZ priority levels. No numeric
            /// value or ordering is attached here, so mapping a level to its label is up to
            /// callers. Adding a level needs a new method and key here as well as wherever the
            /// levels are defined.
            /// </summary>
            public static class PtzPriorityStrings {
                [System.Runtime.CompilerServices.SpecialName]
                public static string High() {
                    // The methods are listed alphabetically rather than by rank: High, Low,
                    // Maximal, Medium, Minimal, Technical. Their order in this class has no effect
                    // on lookups.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.High");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Low() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.Low");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Maximal() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.Maximal");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Medium() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.Medium");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Minimal() {
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.Minimal");
                }
                [System.Runtime.CompilerServices.SpecialName]
                public static string Technical() {
                    // Technical sits in the same key group as the ranked levels. This code gives
                    // it no special treatment, and its place among the levels is decided
                    // elsewhere.
                    return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PtzPriority.Technical");
                }
            }
        }
        /// <summary>
        /// This class is a sibling of PermissionsEditorStrings directly under LocalizedStrings, not
        /// nested in it. Its keys use the prefix "Configurator.PlansEditor.". It is not declared
        /// partial, so every plans editor string accessor belongs in this one declaration.
        /// </summary>
        public static class PlansEditorStrings {
            [System.Runtime.CompilerServices.SpecialName]
            public static string AddPlan() {
                // The key is spelled "AddPLan", with a capital L, though the method is AddPlan.
                // The literal, not the method name, has to match the resource entry.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.AddPLan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string AddRelay() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.AddRelay");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonAddPlansFolderToolTip() {
                // The four tooltip accessors starting here each read their own key. Tooltip text
                // for a new button needs its own method and resource entry, since nothing is
                // shared between them.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.ButtonAddPlansFolderToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonAddPlanToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.ButtonAddPlanToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonDeleteToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.ButtonDeleteToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonSecObjHierarchyToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.ButtonSecObjHierarchyToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string CameraAlreadyOnThePlan() {
                // This is one of three duplicate-item messages, along with the relay and sensor
                // ones further down. The camera case has a single key, while relays and sensors
                // each have a caption key and a text key.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.CameraAlreadyOnThePlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string DefaultSearchPlanText() {
                // The name points to placeholder text for a search field. This code only returns
                // the string and does not compare typed input against it.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.DefaultSearchPlanText");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string DeletePlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.DeletePlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string DeletingPlans() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.DeletingPlans");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string InstructionName() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.InstructionName");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string LabelCamerasTree() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.LabelCamerasTree");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string LabelPlans() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.LabelPlans");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string NewPlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.NewPlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string NoPlans() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.NoPlans");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string OpenPlans() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.OpenPlans");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string PlanInstruction() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.PlanInstruction");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string QuestDeletePlans() {
                // QuestDeletePlans and DeletingPlans, above, are separate entries. This code does
                // not decide whether a confirmation comes before a deletion message.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.QuestDeletePlans");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string RelayAlreadyAddedCaption() {
                // This is a caption and text pair: RelayAlreadyAddedCaption and
                // RelayAlreadyAddedText are two lookups a caller would typically use together for
                // one message. Keep both keys in step when renaming.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.RelayAlreadyAddedCaption");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string RelayAlreadyAddedText() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.RelayAlreadyAddedText");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string RenamePlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.RenamePlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string RootPlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.RootPlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string SavePlansImage() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.SavePlansImage");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string SensorAlreadyAddedCaption() {
                // The sensor pair mirrors the relay pair above, with its own caption and text
                // keys. The two pairs are looked up independently, so their wording can differ.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.SensorAlreadyAddedCaption");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string SensorAlreadyAddedText() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansEditor.SensorAlreadyAddedText");
            }
        }
        /// <summary>
        /// This class holds the plan drawing editor texts under the prefix
        /// "Configurator.PlansImageEditor.". It is a direct child of LocalizedStrings and is not
        /// partial, so its member list is complete here.
        /// </summary>
        public static class PlansImageEditorStrings {
            [System.Runtime.CompilerServices.SpecialName]
            public static string AcceptButton() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.AcceptButton");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string AllImages() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.AllImages");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonNewPlanLabel() {
                // The key segment is "ButtNewPlanLabel", while the method is ButtonNewPlanLabel.
                // The lookup follows the literal, so keep it as the resource entry spells it.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtNewPlanLabel");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonCameraToolTip() {
                // The Button...ToolTip accessors from here on each map to their own key, one per
                // drawing tool. Tooltips for pointer, line, rectangle, ellipse, text and erase are
                // not derived from one another.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonCameraToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonChangeSizeLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonChangeSizeLabel");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonChangeSizeToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonChangeSizeToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonCoordLinkToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonCoordLinkToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonEllipseToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonEllipseToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonEraseToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonEraseToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonImageLoadLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonImageLoadLabel");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonImageLoadToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonImageLoadToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonLineToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonLineToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonNewPlanToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonNewPlanToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonOpenImageToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonOpenImageToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonPointerToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonPointerToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonRectToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonRectToolTip");
            }
            /// <summary>
            /// ButtonRedoToolTip and ButtonUndoToolTip are a pair looked up separately. This code
            /// sets up no link between the two texts.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonRedoToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonRedoToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonSelectArea() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonSelectArea");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonTextToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonTextToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ButtonUndoToolTip() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ButtonUndoToolTip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ChangeLinkDist() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ChangeLinkDist");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ChangeTargetPlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ChangeTargetPlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ClearPlanQuestion() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ClearPlanQuestion");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ContextMenuShowVideo() {
                // The method name spells out ContextMenu, but the key uses the short segment
                // "CMShowVideo". Only the key literal matters for the lookup.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.CMShowVideo");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string CoordLinkButtonTooltip() {
                // CoordLinkButtonTooltip and ButtonCoordLinkToolTip, above, read two distinct
                // keys. Callers get different entries depending on which method they pick, even
                // though the names are close.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.CoordLinkButtonTooltip");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string DeleteCamera() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.DeleteCamera");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string Distance() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.Distance");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string EnterTheText() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.EnterTheText");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string HideCameraFieldOfView() {
                // HideCameraFieldOfView and ShowCameraFieldOfView, below, are two separate
                // entries. A toggle choosing between them does so outside this class.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.HideCameraFieldOfView");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string LinkPointetOnto() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.LinkPointetOnto");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string LinksDistMin() {
                // LinksDistMin returns fixed text only. If the text describes a minimum distance,
                // the number itself is not supplied or checked here.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.LinksDistMin");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string MsgAttention() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.MsgAttention");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string MsgChannelNotFound() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.MsgChannelNotFound");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string MsgSetSecondLink() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.MsgSetSecondLink");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ObjectsLengthLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ObjectsLengthLabel");
            }
            /// <summary>
            /// ObjectsLengthLabel and ObjectsWidthLabel are separate entries. Dimension labels for
            /// the plan size dialog come from PlansSizeLabels instead, under a different key
            /// prefix.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public static string ObjectsWidthLabel() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ObjectsWidthLabel");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string OkButton() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.OkButton");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string OpenCamerasWindow() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.OpenCamerasWindow");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string Palette() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.Palette");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string ShowCameraFieldOfView() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.ShowCameraFieldOfView");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string Thickness() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.Thickness");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string TipCamerasDragToPlan() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.TipCamerasDragToPlan");
            }
            [System.Runtime.CompilerServices.SpecialName]
            public static string TTEmptyLink() {
                // This is the last member of the image editor group. The key segment "TTEmptyLink"
                // matches the method name exactly, so no mapping needs remembering.
                return LocalizationStore.GetInstance().GetString("Configurator.PlansImageEditor.TTEmptyLink");
            }
        }
        public static partial class PlansSizeLabels {
            /// <summary>
            /// PlansSizeLabels is declared partial, so the compiler merges it with any other
            /// declaration of the same class. Its keys use the prefix "Configurator.PlansSize.",
            /// which drops the "Labels" part of the class name.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public static string PlansLength() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansSize.PlansLength");
            }
            /// <summary>
            /// PlansSizeTitle, like every accessor here, has no parameters. If the title needs a
            /// plan name or size inserted, the caller must add it after the lookup.
            /// </summary>
            [System.Runtime.CompilerServices.SpecialName]
            public static string PlansSizeTitle() {
                return LocalizationStore.GetInstance().GetString("Configurator.PlansSize.PlansSizeTitle");
            }
        }
    }
}
