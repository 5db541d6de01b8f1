/*
 * Maps parameterless, typed accessors onto keyed lookups in a shared string store, so callers
 * write a dotted member path instead of a raw key. Each method here asks
 * LocalizationStore.GetInstance() for the store and returns GetString of one literal key. Nothing
 * is cached or held in fields, so each call does a fresh lookup and returns whatever the store
 * gives at that moment. The nesting of static classes mirrors the key: "Configurator." followed by
 * the nested class names and then the method name, with ActiveDirectoryStrings contributing the
 * segment "ActiveDirectory". The accessors share no state beyond the store's singleton accessor
 * and can be called in any order.
 */
namespace Localization {
    public static partial class LocalizedStrings {
		/// <summary>
		/// Top-level accessors sit directly under the root prefix, so their keys have no class
		/// segment: HelpText() reads "Configurator.HelpText". The trailing comment on each
		/// declaration pairs the method name with the key it reads. The code never consults it, so
		/// keeping it in step with the literal is done by hand.
		/// </summary>
		public static string HelpText() { //HelpText-Configurator.HelpText
        		// GetInstance() is fetched on each call rather than stored in a field, so this
        		// class never keeps a reference to the store. Whatever GetString returns is handed
        		// back unchanged, with no fallback or formatting added here.
        		return LocalizationStore.GetInstance().GetString("Configurator.HelpText");
        	}
		/// <summary>
		/// HelpTitle and HelpText share only a key prefix; nothing here ties the two calls
		/// together, so a caller that shows both makes two independent lookups.
		/// </summary>
		public static string HelpTitle() { //HelpTitle-Configurator.HelpTitle
        		return LocalizationStore.GetInstance().GetString("Configurator.HelpTitle");
        	}
		/// <summary>
		/// NoRights reads "Configurator.NoRights". Like its neighbours it takes no parameters, so
		/// it cannot insert any detail, such as which action was refused, into the text.
		/// </summary>
		public static string NoRights() { //NoRights-Configurator.NoRights
        		return LocalizationStore.GetInstance().GetString("Configurator.NoRights");
        	}
        /// <summary>
        /// The class name carries a Strings suffix that the keys omit: members here read keys that
        /// begin "Configurator.ActiveDirectory.", so the class path and the key path differ by that
        /// suffix. Renaming this class leaves every lookup as it is, because the keys are literals.
        /// </summary>
        public static class ActiveDirectoryStrings {
            /// <summary>
            /// Worked example of the key rule: EnterUserCredentialsDialog.Username() is
            /// "Configurator." + "ActiveDirectory." + "EnterUserCredentialsDialog." + "Username",
            /// which gives "Configurator.ActiveDirectory.EnterUserCredentialsDialog.Username".
            /// </summary>
            public static class EnterUserCredentialsDialog {
                /// <summary>
                /// Cancel, OK and Title also appear under SelectDomainUserWindow. The two sets read
                /// different keys because the dialog segment differs, so callers must qualify the
                /// call with the nested class to get the right text.
                /// </summary>
                public static string Cancel() { //Cancel-Configurator.ActiveDirectory.EnterUserCredentialsDialog.Cancel
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.Cancel");
        	}
        public static string EnterCredentials() { //EnterCredentials-Configurator.ActiveDirectory.EnterUserCredentialsDialog.EnterCredentials
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.EnterCredentials");
        	}
        /// <summary>
        /// OK here and Ok under ArchiveEpisodes are distinct members whose keys differ in letter
        /// case as well as in their class segment. Matching a new accessor to an existing entry
        /// means copying the key's exact casing.
        /// </summary>
        public static string OK() { //OK-Configurator.ActiveDirectory.EnterUserCredentialsDialog.OK
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.OK");
        	}
        public static string Password() { //Password-Configurator.ActiveDirectory.EnterUserCredentialsDialog.Password
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.Password");
        	}
        public static string Title() { //Title-Configurator.ActiveDirectory.EnterUserCredentialsDialog.Title
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.Title");
        	}
        public static string Username() { //Username-Configurator.ActiveDirectory.EnterUserCredentialsDialog.Username
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.Username");
        	}
        /// <summary>
        /// UsernameToolTip reads its own key rather than being built from Username, so a label and
        /// its tooltip can be translated separately.
        /// </summary>
        public static string UsernameToolTip() { //UsernameToolTip-Configurator.ActiveDirectory.EnterUserCredentialsDialog.UsernameToolTip
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.EnterUserCredentialsDialog.UsernameToolTip");
        	}
            }
            /// <summary>
            /// Each of the three accessors reads one key under
            /// "Configurator.ActiveDirectory.SearchSettingsControl.". No constant holds that shared
            /// prefix, so a new accessor must repeat it in full inside its literal.
            /// </summary>
            public static class SearchSettingsControl {
                public static string Description() { //Description-Configurator.ActiveDirectory.SearchSettingsControl.Description
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SearchSettingsControl.Description");
        	}
        public static string Filter() { //Filter-Configurator.ActiveDirectory.SearchSettingsControl.Filter
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SearchSettingsControl.Filter");
        	}
        public static string Name() { //Name-Configurator.ActiveDirectory.SearchSettingsControl.Name
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SearchSettingsControl.Name");
        	}
            }
            /// <summary>
            /// The window's failure messages are separate accessors. A caller picks the text for
            /// its own error case, because this class does no mapping from errors to messages.
            /// </summary>
            public static class SelectDomainUserWindow {
                public static string ADUserSearch() { //ADUserSearch-Configurator.ActiveDirectory.SelectDomainUserWindow.ADUserSearch
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.ADUserSearch");
        	}
        public static string Cancel() { //Cancel-Configurator.ActiveDirectory.SelectDomainUserWindow.Cancel
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.Cancel");
        	}
        /// <summary>
        /// The three FailedToLoadAdUsers accessors differ only in the last key segment:
        /// ServerUnavailable, UnknownError and WrongCredentials. None takes the error itself, so
        /// this code inserts no server name or exception detail into the text.
        /// </summary>
        public static string FailedToLoadAdUsersServerUnavailable() { //FailedToLoadAdUsersServerUnavailable-Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersServerUnavailable
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersServerUnavailable");
        	}
        public static string FailedToLoadAdUsersUnknownError() { //FailedToLoadAdUsersUnknownError-Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersUnknownError
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersUnknownError");
        	}
        public static string FailedToLoadAdUsersWrongCredentials() { //FailedToLoadAdUsersWrongCredentials-Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersWrongCredentials
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.FailedToLoadAdUsersWrongCredentials");
        	}
        /// <summary>
        /// Tooltips and object-type labels come in user and group pairs
        /// (GroupIconTooltip/UserIconTooltip, GroupObjectType/UserObjectType), each with its own
        /// key, so the two kinds can be worded separately.
        /// </summary>
        public static string GroupIconTooltip() { //GroupIconTooltip-Configurator.ActiveDirectory.SelectDomainUserWindow.GroupIconTooltip
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.GroupIconTooltip");
        	}
        public static string GroupObjectType() { //GroupObjectType-Configurator.ActiveDirectory.SelectDomainUserWindow.GroupObjectType
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.GroupObjectType");
        	}
        public static string ObjectTypeColumn() { //ObjectTypeColumn-Configurator.ActiveDirectory.SelectDomainUserWindow.ObjectTypeColumn
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.ObjectTypeColumn");
        	}
        public static string OK() { //OK-Configurator.ActiveDirectory.SelectDomainUserWindow.OK
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.OK");
        	}
        public static string SearchObjectType() { //SearchObjectType-Configurator.ActiveDirectory.SelectDomainUserWindow.SearchObjectType
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.SearchObjectType");
        	}
        /// <summary>
        /// SelectAll and Unselect read distinct keys, so neither caption is derived from the other.
        /// </summary>
        public static string SelectAll() { //SelectAll-Configurator.ActiveDirectory.SelectDomainUserWindow.SelectAll
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.SelectAll");
        	}
        public static string StartSearch() { //StartSearch-Configurator.ActiveDirectory.SelectDomainUserWindow.StartSearch
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.StartSearch");
        	}
        public static string Title() { //Title-Configurator.ActiveDirectory.SelectDomainUserWindow.Title
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.Title");
        	}
        public static string Unselect() { //Unselect-Configurator.ActiveDirectory.SelectDomainUserWindow.Unselect
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.Unselect");
        	}
        public static string UserIconTooltip() { //UserIconTooltip-Configurator.ActiveDirectory.SelectDomainUserWindow.UserIconTooltip
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.UserIconTooltip");
        	}
        public static string UserObjectType() { //UserObjectType-Configurator.ActiveDirectory.SelectDomainUserWindow.UserObjectType
        		return LocalizationStore.GetInstance().GetString("Configurator.ActiveDirectory.SelectDomainUserWindow.UserObjectType");
        	}
            }
        }
        /// <summary>
        /// ApplyCommonConfigForm sits directly under the root, so its keys are
        /// "Configurator.ApplyCommonConfigForm." plus the method name. For example, UnknownError()
        /// reads "Configurator.ApplyCommonConfigForm.UnknownError", which is a different entry from
        /// the SelectDomainUserWindow failure text despite the similar name.
        /// </summary>
        public static class ApplyCommonConfigForm {
            public static string ApplyConfigToServerError() { //ApplyConfigToServerError-Configurator.ApplyCommonConfigForm.ApplyConfigToServerError
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ApplyConfigToServerError");
        	}
        public static string ApplyingConfigError() { //ApplyingConfigError-Configurator.ApplyCommonConfigForm.ApplyingConfigError
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ApplyingConfigError");
        	}
        public static string ApplyingConfigIsDone() { //ApplyingConfigIsDone-Configurator.ApplyCommonConfigForm.ApplyingConfigIsDone
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ApplyingConfigIsDone");
        	}
        public static string ApplyingProcess() { //ApplyingProcess-Configurator.ApplyCommonConfigForm.ApplyingProcess
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ApplyingProcess");
        	}
        /// <summary>
        /// The method name and the key share the same wording, but they are linked only by the
        /// literal written inside. Renaming the method leaves the lookup as it is, while editing
        /// the literal changes which entry is read.
        /// </summary>
        public static string ChangedWasMade() { //ChangedWasMade-Configurator.ApplyCommonConfigForm.ChangedWasMade
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ChangedWasMade");
        	}
        public static string CloseConfiguratorConfirm() { //CloseConfiguratorConfirm-Configurator.ApplyCommonConfigForm.CloseConfiguratorConfirm
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.CloseConfiguratorConfirm");
        	}
        public static string ConfigIsAppliedToServer() { //ConfigIsAppliedToServer-Configurator.ApplyCommonConfigForm.ConfigIsAppliedToServer
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ConfigIsAppliedToServer");
        	}
        public static string ErrorsFound() { //ErrorsFound-Configurator.ApplyCommonConfigForm.ErrorsFound
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ErrorsFound");
        	}
        public static string ServerIsUnavailable() { //ServerIsUnavailable-Configurator.ApplyCommonConfigForm.ServerIsUnavailable
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.ServerIsUnavailable");
        	}
        public static string UnknownError() { //UnknownError-Configurator.ApplyCommonConfigForm.UnknownError
        		return LocalizationStore.GetInstance().GetString("Configurator.ApplyCommonConfigForm.UnknownError");
        	}
        }
        /// <summary>
        /// DriveTypeLocal, DriveTypeNetwork and DriveTypeUnknown are three fixed keys. A caller
        /// maps its own drive kind onto one of them, and a kind outside these three needs a new
        /// accessor and key.
        /// </summary>
        public static class ArchiveDriveDataSource {
            public static string DisableDriveWarning() { //DisableDriveWarning-Configurator.ArchiveDriveDataSource.DisableDriveWarning
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveDriveDataSource.DisableDriveWarning");
        	}
        public static string DriveTypeLocal() { //DriveTypeLocal-Configurator.ArchiveDriveDataSource.DriveTypeLocal
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveDriveDataSource.DriveTypeLocal");
        	}
        public static string DriveTypeNetwork() { //DriveTypeNetwork-Configurator.ArchiveDriveDataSource.DriveTypeNetwork
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveDriveDataSource.DriveTypeNetwork");
        	}
        public static string DriveTypeUnknown() { //DriveTypeUnknown-Configurator.ArchiveDriveDataSource.DriveTypeUnknown
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveDriveDataSource.DriveTypeUnknown");
        	}
        public static string NetworkDriveChosenWarning() { //NetworkDriveChosenWarning-Configurator.ArchiveDriveDataSource.NetworkDriveChosenWarning
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveDriveDataSource.NetworkDriveChosenWarning");
        	}
        }
        /// <summary>
        /// These accessors come largely in success and failure pairs (ApplyDriveSettings,
        /// ChangePassword, CheckConnection). Each side has a separate key, so the caller decides
        /// which outcome text to fetch.
        /// </summary>
        public static class ArchiveEpisodes {
            public static string ApplyDriveSettingsErrorMessage() { //ApplyDriveSettingsErrorMessage-Configurator.ArchiveEpisodes.ApplyDriveSettingsErrorMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ApplyDriveSettingsErrorMessage");
        	}
        public static string ApplyDriveSettingsSuccessMessage() { //ApplyDriveSettingsSuccessMessage-Configurator.ArchiveEpisodes.ApplyDriveSettingsSuccessMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ApplyDriveSettingsSuccessMessage");
        	}
        public static string ApplyingSettings() { //ApplyingSettings-Configurator.ArchiveEpisodes.ApplyingSettings
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ApplyingSettings");
        	}
        public static string ArchiveEpisodesSettingsWindowHeader() { //ArchiveEpisodesSettingsWindowHeader-Configurator.ArchiveEpisodes.ArchiveEpisodesSettingsWindowHeader
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ArchiveEpisodesSettingsWindowHeader");
        	}
        public static string ArchiveEpisodesTitle() { //ArchiveEpisodesTitle-Configurator.ArchiveEpisodes.ArchiveEpisodesTitle
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ArchiveEpisodesTitle");
        	}
        public static string ChangePasswordFailureMessage() { //ChangePasswordFailureMessage-Configurator.ArchiveEpisodes.ChangePasswordFailureMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ChangePasswordFailureMessage");
        	}
        public static string ChangePasswordSuccessMessage() { //ChangePasswordSuccessMessage-Configurator.ArchiveEpisodes.ChangePasswordSuccessMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ChangePasswordSuccessMessage");
        	}
        public static string ChangePasswordWindowHeader() { //ChangePasswordWindowHeader-Configurator.ArchiveEpisodes.ChangePasswordWindowHeader
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ChangePasswordWindowHeader");
        	}
        public static string CheckConnectionFailureMessage() { //CheckConnectionFailureMessage-Configurator.ArchiveEpisodes.CheckConnectionFailureMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.CheckConnectionFailureMessage");
        	}
        /// <summary>
        /// This is a third connection outcome alongside the general failure and success texts.
        /// Because it reads its own key, a password-related failure can use different wording from
        /// CheckConnectionFailureMessage.
        /// </summary>
        public static string CheckConnectionPasswordFailureMessage() { //CheckConnectionPasswordFailureMessage-Configurator.ArchiveEpisodes.CheckConnectionPasswordFailureMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.CheckConnectionPasswordFailureMessage");
        	}
        public static string CheckConnectionSuccessMessage() { //CheckConnectionSuccessMessage-Configurator.ArchiveEpisodes.CheckConnectionSuccessMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.CheckConnectionSuccessMessage");
        	}
        public static string ErrorGetArchiveEpisodesSettings() { //ErrorGetArchiveEpisodesSettings-Configurator.ArchiveEpisodes.ErrorGetArchiveEpisodesSettings
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.ErrorGetArchiveEpisodesSettings");
        	}
        /// <summary>
        /// None and NotFound are short labels read through the same path as the longer messages;
        /// the accessor treats a one-word entry no differently from a sentence.
        /// </summary>
        public static string None() { //None-Configurator.ArchiveEpisodes.None
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.None");
        	}
        public static string NotFound() { //NotFound-Configurator.ArchiveEpisodes.NotFound
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.NotFound");
        	}
        public static string Ok() { //Ok-Configurator.ArchiveEpisodes.Ok
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveEpisodes.Ok");
        	}
        }
        /// <summary>
        /// The five accessors here share the prefix "Configurator.ArchiveMarksConfigEditor."
        /// followed by the method name, for example
        /// "Configurator.ArchiveMarksConfigEditor.SaveCategoryButton".
        /// </summary>
        public static class ArchiveMarksConfigEditor {
            public static string AddCategoryButtonHint() { //AddCategoryButtonHint-Configurator.ArchiveMarksConfigEditor.AddCategoryButtonHint
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveMarksConfigEditor.AddCategoryButtonHint");
        	}
        public static string ArchiveMarksTitle() { //ArchiveMarksTitle-Configurator.ArchiveMarksConfigEditor.ArchiveMarksTitle
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveMarksConfigEditor.ArchiveMarksTitle");
        	}
        /// <summary>
        /// This accessor only returns text; it carries no flag or check about which categories may
        /// be edited.
        /// </summary>
        public static string EditingOfDefaultCategoriesForbiddenHint() { //EditingOfDefaultCategoriesForbiddenHint-Configurator.ArchiveMarksConfigEditor.EditingOfDefaultCategoriesForbiddenHint
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveMarksConfigEditor.EditingOfDefaultCategoriesForbiddenHint");
        	}
        public static string RemoveCategoryButtonHint() { //RemoveCategoryButtonHint-Configurator.ArchiveMarksConfigEditor.RemoveCategoryButtonHint
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveMarksConfigEditor.RemoveCategoryButtonHint");
        	}
        public static string SaveCategoryButton() { //SaveCategoryButton-Configurator.ArchiveMarksConfigEditor.SaveCategoryButton
        		return LocalizationStore.GetInstance().GetString("Configurator.ArchiveMarksConfigEditor.SaveCategoryButton");
        	}
        }
        /// <summary>
        /// One member here writes AutoDistribution with a capital D while the class segment does
        /// not. Each method's key literal uses the same casing as its own name, so each accessor
        /// stays consistent with itself.
        /// </summary>
        public static class Autodistribution {
            public static string AutodistributionErrorsHeader() { //AutodistributionErrorsHeader-Configurator.Autodistribution.AutodistributionErrorsHeader
        		return LocalizationStore.GetInstance().GetString("Configurator.Autodistribution.AutodistributionErrorsHeader");
        	}
        public static string AutodistributionErrorSource() { //AutodistributionErrorSource-Configurator.Autodistribution.AutodistributionErrorSource
        		return LocalizationStore.GetInstance().GetString("Configurator.Autodistribution.AutodistributionErrorSource");
        	}
        public static string AutoDistributionWaitDialogMessage() { //AutoDistributionWaitDialogMessage-Configurator.Autodistribution.AutoDistributionWaitDialogMessage
        		return LocalizationStore.GetInstance().GetString("Configurator.Autodistribution.AutoDistributionWaitDialogMessage");
        	}
        }
        /// <summary>
        /// The single accessor reads "Configurator.AutomationTab.PluginOnLinuxWarning", formed by
        /// the same rule as every other key here. It returns a warning text only and makes no
        /// platform check itself.
        /// </summary>
        public static class AutomationTab {
            public static string PluginOnLinuxWarning() { //PluginOnLinuxWarning-Configurator.AutomationTab.PluginOnLinuxWarning
        		return LocalizationStore.GetInstance().GetString("Configurator.AutomationTab.PluginOnLinuxWarning");
        	}
        }
        public static partial class BotService {
            /// <summary>
            /// BotService is declared partial, so its members may be spread over more than one
            /// declaration. An accessor added to it needs a name unique across all of them and
            /// should keep the "Configurator.BotService." key prefix used here.
            /// </summary>
            public static string Account() { //Account-Configurator.BotService.Account
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Account");
        	}
        /// <summary>
        /// The spelling AccountAlreadyRegistred appears in both the method name and the key
        /// literal. Changing only the name alters how callers reach the text, and changing only the
        /// literal alters which entry is read.
        /// </summary>
        public static string AccountAlreadyRegistred() { //AccountAlreadyRegistred-Configurator.BotService.AccountAlreadyRegistred
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AccountAlreadyRegistred");
        	}
        public static string Action() { //Action-Configurator.BotService.Action
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Action");
        	}
        public static string Add() { //Add-Configurator.BotService.Add
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Add");
        	}
        public static string AddBotUserEmailInfo() { //AddBotUserEmailInfo-Configurator.BotService.AddBotUserEmailInfo
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AddBotUserEmailInfo");
        	}
        public static string AddBotUserInfoHeader() { //AddBotUserInfoHeader-Configurator.BotService.AddBotUserInfoHeader
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AddBotUserInfoHeader");
        	}
        public static string AddingUser() { //AddingUser-Configurator.BotService.AddingUser
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AddingUser");
        	}
        public static string AddUser() { //AddUser-Configurator.BotService.AddUser
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AddUser");
        	}
        /// <summary>
        /// AddUser and AddUsers read keys that differ by one trailing letter. Singular and plural
        /// captions are therefore separate entries, and no count is passed in to choose between
        /// them.
        /// </summary>
        public static string AddUsers() { //AddUsers-Configurator.BotService.AddUsers
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AddUsers");
        	}
        public static string AlreadyAuthorized() { //AlreadyAuthorized-Configurator.BotService.AlreadyAuthorized
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AlreadyAuthorized");
        	}
        public static string Apply() { //Apply-Configurator.BotService.Apply
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Apply");
        	}
        public static string Authorization() { //Authorization-Configurator.BotService.Authorization
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Authorization");
        	}
        public static string AuthorizeRequest() { //AuthorizeRequest-Configurator.BotService.AuthorizeRequest
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AuthorizeRequest");
        	}
        public static string AuthorizeWindowHeader() { //AuthorizeWindowHeader-Configurator.BotService.AuthorizeWindowHeader
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AuthorizeWindowHeader");
        	}
        /// <summary>
        /// AvailabledCamerasGroup keeps its name as it stands, and its key repeats that spelling
        /// after the BotService prefix.
        /// </summary>
        public static string AvailabledCamerasGroup() { //AvailabledCamerasGroup-Configurator.BotService.AvailabledCamerasGroup
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.AvailabledCamerasGroup");
        	}
        public static string BeginRegistration() { //BeginRegistration-Configurator.BotService.BeginRegistration
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.BeginRegistration");
        	}
        public static string ChangePassword() { //ChangePassword-Configurator.BotService.ChangePassword
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ChangePassword");
        	}
        /// <summary>
        /// ChangePassword and ChangePasswordFail are separate keys. The failure text is not built
        /// from the caption, so each is translated on its own.
        /// </summary>
        public static string ChangePasswordFail() { //ChangePasswordFail-Configurator.BotService.ChangePasswordFail
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ChangePasswordFail");
        	}
        public static string ChangeUserData() { //ChangeUserData-Configurator.BotService.ChangeUserData
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ChangeUserData");
        	}
        /// <summary>
        /// The confirmation-code accessors (CheckConfirmationCode, CodeIsActive,
        /// CreateConfirmationCode, EmptyConfirmationCode) each read one fixed key. None accepts the
        /// code or its state, so the caller must add any value shown beside the text.
        /// </summary>
        public static string CheckConfirmationCode() { //CheckConfirmationCode-Configurator.BotService.CheckConfirmationCode
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CheckConfirmationCode");
        	}
        public static string ChooseMessenger() { //ChooseMessenger-Configurator.BotService.ChooseMessenger
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ChooseMessenger");
        	}
        public static string CodeIsActive() { //CodeIsActive-Configurator.BotService.CodeIsActive
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CodeIsActive");
        	}
        public static string CommonSettings() { //CommonSettings-Configurator.BotService.CommonSettings
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CommonSettings");
        	}
        /// <summary>
        /// CompanyAlias, CompanyAlreadyExist, CompanyIdentifier and CompanyStatus are keyed
        /// individually. A new company label follows the same pattern of one method with one
        /// literal key.
        /// </summary>
        public static string CompanyAlias() { //CompanyAlias-Configurator.BotService.CompanyAlias
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CompanyAlias");
        	}
        public static string CompanyAlreadyExist() { //CompanyAlreadyExist-Configurator.BotService.CompanyAlreadyExist
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CompanyAlreadyExist");
        	}
        public static string CompanyIdentifier() { //CompanyIdentifier-Configurator.BotService.CompanyIdentifier
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CompanyIdentifier");
        	}
        public static string CompanyStatus() { //CompanyStatus-Configurator.BotService.CompanyStatus
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CompanyStatus");
        	}
        public static string ConfirmPassword() { //ConfirmPassword-Configurator.BotService.ConfirmPassword
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ConfirmPassword");
        	}
        public static string ControlMessenger() { //ControlMessenger-Configurator.BotService.ControlMessenger
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.ControlMessenger");
        	}
        public static string Copy() { //Copy-Configurator.BotService.Copy
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Copy");
        	}
        public static string CreateConfirmationCode() { //CreateConfirmationCode-Configurator.BotService.CreateConfirmationCode
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CreateConfirmationCode");
        	}
        /// <summary>
        /// The key extends the CreateConfirmationCode key with a LoginFail suffix, yet the store
        /// treats the two as unrelated entries. Dropping the suffix would return the caption
        /// instead of the failure text.
        /// </summary>
        public static string CreateConfirmationCodeLoginFail() { //CreateConfirmationCodeLoginFail-Configurator.BotService.CreateConfirmationCodeLoginFail
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.CreateConfirmationCodeLoginFail");
        	}
        /// <summary>
        /// Delete and DeleteUser, like Add and AddUser, pair a generic caption with a specific one
        /// under the same prefix, so one word can be phrased differently in each place.
        /// </summary>
        public static string Delete() { //Delete-Configurator.BotService.Delete
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Delete");
        	}
        public static string DeleteUser() { //DeleteUser-Configurator.BotService.DeleteUser
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.DeleteUser");
        	}
        public static string DoLogout() { //DoLogout-Configurator.BotService.DoLogout
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.DoLogout");
        	}
        public static string Edit() { //Edit-Configurator.BotService.Edit
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Edit");
        	}
        public static string EmptyConfirmationCode() { //EmptyConfirmationCode-Configurator.BotService.EmptyConfirmationCode
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.EmptyConfirmationCode");
        	}
        /// <summary>
        /// Enter, EnterAccount and EnterEmailAddress read three unrelated keys; the longer captions
        /// are not built by appending to Enter.
        /// </summary>
        public static string Enter() { //Enter-Configurator.BotService.Enter
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Enter");
        	}
        public static string EnterAccount() { //EnterAccount-Configurator.BotService.EnterAccount
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.EnterAccount");
        	}
        /// <summary>
        /// EnteredAs takes no account name, so the caller must join any name shown with this text;
        /// the accessor returns only the stored string.
        /// </summary>
        public static string EnteredAs() { //EnteredAs-Configurator.BotService.EnteredAs
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.EnteredAs");
        	}
        public static string EnterEmailAddress() { //EnterEmailAddress-Configurator.BotService.EnterEmailAddress
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.EnterEmailAddress");
        	}
        public static string Facebook() { //Facebook-Configurator.BotService.Facebook
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.Facebook");
        	}
        /// <summary>
        /// Like the other accessors, GetLink returns only the stored text for
        /// "Configurator.BotService.GetLink"; it builds or fetches no link itself.
        /// </summary>
        public static string GetLink() { //GetLink-Configurator.BotService.GetLink
        		return LocalizationStore.GetInstance().GetString("Configurator.BotService.GetLink");
        	}
        }
    }
}
