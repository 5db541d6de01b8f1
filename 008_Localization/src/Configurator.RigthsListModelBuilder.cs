/*
 * Serves the configurator's permissions editor text through parameterless static methods, each of
 * which asks the shared LocalizationStore instance for one fixed key and returns the result. Every
 * key is the prefix "Configurator.PermissionsEditor." followed by the exact name of the method
 * that holds it, so a method and its resource entry are found under the same spelling. Nothing is
 * cached or held in fields, so every call does a fresh lookup. Callers need no setup beyond
 * whatever LocalizationStore.GetInstance itself requires. Both enclosing classes are static
 * partial, so other source files can add members to them, and each method name must stay unique
 * across all parts.
 */
namespace Localization
{
    public static partial class LocalizedStrings
    {
        public static partial class PermissionsEditorStrings
        {
            /// <summary>
            /// All accessors in this class share one shape: no arguments, a call to
            /// LocalizationStore.GetInstance() on every invocation instead of a stored reference,
            /// and a direct return of what GetString yields. To add a string, copy this pattern and
            /// make the key suffix equal to the new method name, so the two stay easy to find
            /// together.
            /// </summary>
            public static string CanRemoveBlurring()
            {
                // The key is a plain literal, so the compiler cannot check it against the resource
                // data. The part after "Configurator.PermissionsEditor." must match the stored
                // entry character for character, including letter case, for the lookup to reach
                // the intended text.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanRemoveBlurring");
            }

            public static string CanRunUserScenarios()
            {
                // The string is returned exactly as GetString produces it. No formatting, trimming
                // or argument substitution happens here, so any shaping of the text is left to the
                // caller.
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanRunUserScenarios");
            }

            public static string CanTransmitSound()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanTransmitSound");
            }

            public static string CanUseArchiveExport()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanUseArchiveExport");
            }

            public static string CanUseDatabase()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanUseDatabase");
            }

            /// <summary>
            /// This key differs from CanUseDatabase only by the "Hint" suffix. The two are separate
            /// lookups with separate resource entries, so changing one text leaves the other as it
            /// was.
            /// </summary>
            public static string CanUseDatabaseHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanUseDatabaseHint");
            }

            public static string CanUseDeferredReload()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanUseDeferredReload");
            }

            public static string CanWorkWithCell()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CanWorkWithCell");
            }

            /// <summary>
            /// ChangePassRight and ChangePasswordAction below are two distinct keys, not one text
            /// reached by two names. Each must exist under its own spelling in the resource data.
            /// </summary>
            public static string ChangePassRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePassRight");
            }

            public static string ChangePasswordAction()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangePasswordAction");
            }

            /// <summary>
            /// ChangeToAd and ChangeToMc differ only in their last two letters. Swapping the two
            /// literals would still compile and would quietly return the other entry's text, so
            /// check the suffix against the method name when editing either one.
            /// </summary>
            public static string ChangeToAd()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangeToAd");
            }

            public static string ChangeToMc()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChangeToMc");
            }

            public static string ChatAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChatAccess");
            }

            public static string ChooseAccessType()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChooseAccessType");
            }

            public static string ChooseChannelsForConfigure()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChooseChannelsForConfigure");
            }

            public static string ChooseServersForConfigure()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ChooseServersForConfigure");
            }

            public static string ClientAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ClientAccess");
            }

            public static string CloneGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.CloneGroup");
            }

            /// <summary>
            /// Comment and GroupComment further down are separate keys. Renaming or deleting one
            /// does not affect lookups for the other.
            /// </summary>
            public static string Comment()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Comment");
            }

            public static string ConfigureChannelPermission()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ConfigureChannelPermission");
            }

            public static string ConfigureHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ConfigureHeader");
            }

            public static string Delete()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Delete");
            }

            /// <summary>
            /// DeleteGroupConfirm, DeleteGroupHint and the later SureRemoveGroup and RemoveGroup
            /// each use their own key. Removing any one of them does not redirect its callers to a
            /// neighbour; those callers simply stop compiling.
            /// </summary>
            public static string DeleteGroupConfirm()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.DeleteGroupConfirm");
            }

            public static string DeleteGroupHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.DeleteGroupHint");
            }

            public static string DeleteUserHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.DeleteUserHint");
            }

            public static string DemoPermissionsRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.DemoPermissionsRights");
            }

            /// <summary>
            /// Edit, EditButtonText and EditGroup are three independent keys. Their shared prefix
            /// means nothing to the lookup, which matches the full literal only.
            /// </summary>
            public static string Edit()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Edit");
            }

            public static string EditButtonText()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditButtonText");
            }

            /// <summary>
            /// The key suffix is spelled exactly as the method name is. If the method is renamed,
            /// this literal must stay as it is unless the resource entry is renamed to match, or
            /// the call will look up a key that holds no stored text.
            /// </summary>
            public static string EditCamerasRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditCamerasRigths");
            }

            public static string EditGridsRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditGridsRigths");
            }

            public static string EditGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditGroup");
            }

            public static string EditingCameraRigthsHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditingCameraRigthsHeader");
            }

            public static string EditingSystemRigthsHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditingSystemRigthsHeader");
            }

            public static string EditingUserHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditingUserHeader");
            }

            public static string EditRightToCamera()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditRightToCamera");
            }

            public static string EditSecMapsRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditSecMapsRigths");
            }

            public static string EditSystemRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditSystemRigths");
            }

            public static string EditUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.EditUser");
            }

            /// <summary>
            /// ExpandedButtonTextCollaps and ExpandedButtonTextExpand form a pair with a common
            /// prefix. Each call makes its own lookup, so a caller that toggles between them reads
            /// the store once per toggle.
            /// </summary>
            public static string ExpandedButtonTextCollaps()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ExpandedButtonTextCollaps");
            }

            public static string ExpandedButtonTextExpand()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ExpandedButtonTextExpand");
            }

            /// <summary>
            /// ExternalAccess, FullAccess and the later NoAccess are looked up one at a time. A
            /// caller that shows several of them calls GetInstance once per string.
            /// </summary>
            public static string ExternalAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ExternalAccess");
            }

            public static string FullAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.FullAccess");
            }

            public static string GridsRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GridsRigths");
            }

            public static string GroupArchiveAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupArchiveAccess");
            }

            /// <summary>
            /// GroupComment has its own key; see Comment above for the ungrouped counterpart.
            /// </summary>
            public static string GroupComment()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupComment");
            }

            public static string GroupCreatingError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupCreatingError");
            }

            public static string GroupEditingHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupEditingHeader");
            }

            public static string GroupMainPermissions()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupMainPermissions");
            }

            public static string GroupMembership()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupMembership");
            }

            /// <summary>
            /// GroupName, GroupNameIsAlreadyExist and GroupNameIsEmpty only return text. No name is
            /// checked here, and the result does not depend on any argument because these methods
            /// take none.
            /// </summary>
            public static string GroupName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupName");
            }

            public static string GroupNameIsAlreadyExist()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupNameIsAlreadyExist");
            }

            public static string GroupNameIsEmpty()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupNameIsEmpty");
            }

            public static string GroupRealtimeVideoAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupRealtimeVideoAccess");
            }

            public static string Groups()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Groups");
            }

            public static string GroupSecMapsAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupSecMapsAccess");
            }

            public static string GroupSettings()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupSettings");
            }

            /// <summary>
            /// No trimming is applied, so any leading or trailing whitespace in the stored entry
            /// reaches the caller as it is.
            /// </summary>
            public static string GroupWithSpace()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.GroupWithSpace");
            }

            /// <summary>
            /// The key keeps the same capital letters as the method name, "HEaderRigths". Whether
            /// case matters in the lookup depends on LocalizationStore, so changing the case in the
            /// literal alone may change which entry is found.
            /// </summary>
            public static string HEaderRigths()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.HEaderRigths");
            }

            public static string IsSecMapsBindingGroupEnabled()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.IsSecMapsBindingGroupEnabled");
            }

            public static string JuniourAdmin()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.JuniourAdmin");
            }

            public static string LimitOfClientConnectionsPerUserRight()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.LimitOfClientConnectionsPerUserRight");
            }

            /// <summary>
            /// This key is the label key above with "Hint" appended. The pairing exists only in the
            /// spelling, and each is fetched on its own.
            /// </summary>
            public static string LimitOfClientConnectionsPerUserRightHint()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.LimitOfClientConnectionsPerUserRightHint");
            }

            /// <summary>
            /// Brirarel follows the same rule as every other member: its key suffix is the method
            /// name word for word.
            /// </summary>
            public static string Brirarel()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Brirarel");
            }

            /// <summary>
            /// MessengerCanReceiveMessages and MessengerCanSendMessages differ only in the verb.
            /// The verb is part of the key literal, so each reaches a different entry.
            /// </summary>
            public static string MessengerCanReceiveMessages()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.MessengerCanReceiveMessages");
            }

            public static string MessengerCanSendMessages()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.MessengerCanSendMessages");
            }

            public static string ModifyAnaliticsRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ModifyAnaliticsRights");
            }

            public static string ModifyPlansRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ModifyPlansRights");
            }

            public static string ModifyServersRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ModifyServersRights");
            }

            /// <summary>
            /// MoveDownUser and MoveUpUser are mirror keys. Keep each literal matched to its own
            /// method when editing, because a swap would still compile.
            /// </summary>
            public static string MoveDownUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.MoveDownUser");
            }

            public static string MoveUpUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.MoveUpUser");
            }

            /// <summary>
            /// Name and NameAndRole are distinct keys. The second is not built from the first; it
            /// is a separate lookup.
            /// </summary>
            public static string Name()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Name");
            }

            public static string NameAndRole()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NameAndRole");
            }

            /// <summary>
            /// Only the message text is returned. No validation of names happens in this class.
            /// </summary>
            public static string NameContainsInvalidCharacters()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NameContainsInvalidCharacters");
            }

            /// <summary>
            /// Default names come from a lookup made at call time, not when the class is loaded. A
            /// value taken from here is whatever GetString returns at the moment of the call.
            /// </summary>
            public static string NewGroupDefaultName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NewGroupDefaultName");
            }

            public static string NewUserDefaultName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NewUserDefaultName");
            }

            public static string NextButton()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NextButton");
            }

            public static string NoAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NoAccess");
            }

            public static string NoUsersSelected()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.NoUsersSelected");
            }

            public static string ObjectsAndCamerasHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ObjectsAndCamerasHeader");
            }

            /// <summary>
            /// The key suffix OneRigthRealTimeAndArchive is used verbatim, as the method name is. A
            /// lookup under any other spelling does not reach this entry.
            /// </summary>
            public static string OneRigthRealTimeAndArchive()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OneRigthRealTimeAndArchive");
            }

            public static string OnlyAdd()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OnlyAdd");
            }

            public static string OnlyCurrentUserInUnifiedLog()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OnlyCurrentUserInUnifiedLog");
            }

            public static string OnlyModify()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OnlyModify");
            }

            public static string OnlyReadingMessages()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OnlyReadingMessages");
            }

            public static string OnlyWatch()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OnlyWatch");
            }

            public static string Operator()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Operator");
            }

            /// <summary>
            /// OperatorUnchangablePermission is separate from Operator above. Removing either one
            /// has no effect on the other.
            /// </summary>
            public static string OperatorUnchangablePermission()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.OperatorUnchangablePermission");
            }

            public static string ParkingZoneCountChange()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ParkingZoneCountChange");
            }

            public static string Pass()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Pass");
            }

            /// <summary>
            /// PasswordApplied, PasswordAreNotEquals, PasswordEmptyError and PasswordsMismatch are
            /// four separate keys. PasswordAreNotEquals and PasswordsMismatch are not aliases of
            /// each other; each needs its own stored entry.
            /// </summary>
            public static string PasswordApplied()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PasswordApplied");
            }

            public static string PasswordAreNotEquals()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PasswordAreNotEquals");
            }

            public static string PasswordEmptyError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PasswordEmptyError");
            }

            public static string PasswordsMismatch()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PasswordsMismatch");
            }

            public static string PlanAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PlanAccess");
            }

            /// <summary>
            /// PlansRightsName and PlansStageName share a stem but are separate keys, and the same
            /// holds for ServersRightsName and ServersStageName further down.
            /// </summary>
            public static string PlansRightsName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PlansRightsName");
            }

            public static string PlansStageName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.PlansStageName");
            }

            public static string Profiles()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Profiles");
            }

            public static string ReadAndWriteAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ReadAndWriteAccess");
            }

            /// <summary>
            /// RealTime and RealTmeAndArchve are different keys. The second literal must keep its
            /// exact letters to match its entry.
            /// </summary>
            public static string RealTime()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RealTime");
            }

            public static string RealTmeAndArchve()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RealTmeAndArchve");
            }

            public static string RemoveGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RemoveGroup");
            }

            public static string RemoveUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RemoveUser");
            }

            public static string ReportAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ReportAccess");
            }

            public static string RigthOnSystemRigth()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RigthOnSystemRigth");
            }

            /// <summary>
            /// Role and RoleToolTip are fetched on their own. The tooltip key is the label key with
            /// "ToolTip" appended.
            /// </summary>
            public static string Role()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.Role");
            }

            public static string RoleToolTip()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.RoleToolTip");
            }

            public static string SaveEditing()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SaveEditing");
            }

            public static string SearchAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SearchAccess");
            }

            /// <summary>
            /// SearchAccess and SearchUsersAndGroups share only a prefix. Each call resolves its
            /// own full literal.
            /// </summary>
            public static string SearchUsersAndGroups()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SearchUsersAndGroups");
            }

            public static string SecMapsHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SecMapsHeader");
            }

            public static string SecMapsRights()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SecMapsRights");
            }

            /// <summary>
            /// ServersRightsName and ServersStageName follow the same pairing as the plans keys
            /// above. Each reads a separate entry.
            /// </summary>
            public static string ServersRightsName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ServersRightsName");
            }

            public static string ServersStageName()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ServersStageName");
            }

            public static string ShowGroups()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.ShowGroups");
            }

            /// <summary>
            /// SureRemoveGroup is the last accessor in this part of PermissionsEditorStrings. New
            /// entries belong inside this nested class so that their keys keep the
            /// "Configurator.PermissionsEditor." prefix used throughout.
            /// </summary>
            public static string SureRemoveGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.PermissionsEditor.SureRemoveGroup");
            }
        }
    }
}
