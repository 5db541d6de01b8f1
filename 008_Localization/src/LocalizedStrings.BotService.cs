/*
 * Returns display text looked up by fixed keys that all begin with "Configurator.BotService.",
 * through parameterless static methods grouped in nested static classes under
 * LocalizedStrings.BotService. Each method calls LocalizationStore.GetInstance() and passes one
 * literal key to GetString, returning that result directly. Inside a nested group the key gains a
 * segment for the group, so LocalizedStrings.BotService.Monitoring.Port reads
 * "Configurator.BotService.Monitoring.Port". No field is kept and no call order is needed, because
 * every call makes its own lookup.
 */
namespace Localization
{
    using System.Runtime;
    
    public static partial class LocalizedStrings
    {
        public static partial class BotService
        {
            /// <summary>
            /// Keys at this level have just the prefix and one segment, so IncorrectCredentials()
            /// reads "Configurator.BotService.IncorrectCredentials".
            /// ResponseError.IncorrectCredentials() further down adds the ResponseError segment, so
            /// the two read separate entries even though the method names match.
            /// </summary>
            public static string IncorrectCredentials()
            {
                // GetInstance() runs on every call and nothing is cached, so nothing has to be set
                // up here before the first call. Whatever GetString returns, including for a key
                // the store may not hold, is passed back unchanged.
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.IncorrectCredentials");
            }

            /// <summary>
            /// The literal is the only link between this method and its text. Editing the string
            /// changes which key GetString receives, while renaming the method leaves the lookup as
            /// it was.
            /// </summary>
            public static string IncorrectEmail()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.IncorrectEmail");
            }

            public static string IntegrationWithMessengers()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.IntegrationWithMessengers");
            }

            /// <summary>
            /// Only the stored text for this key comes back. No date is read, computed or formatted
            /// here, so any value shown next to it has to be supplied by the caller.
            /// </summary>
            public static string LicenceExpirationDate()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.LicenceExpirationDate");
            }

            /// <summary>
            /// LinkToBot returns the stored text for its key and builds no link. ShareLink below
            /// works the same way.
            /// </summary>
            public static string LinkToBot()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.LinkToBot");
            }

            public static string LoginInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.LoginInfo");
            }

            public static string Logout()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Logout");
            }

            /// <summary>
            /// The key repeats the method name letter for letter, LogoutAccoutQuestion included. A
            /// search on either spelling finds the other, but an edit to one is not carried over to
            /// the other.
            /// </summary>
            public static string LogoutAccoutQuestion()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.LogoutAccoutQuestion");
            }

            public static string BrirarelUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.BrirarelUser");
            }

            /// <summary>
            /// MaxUsersCount returns text only. No number is read or counted here, and
            /// RegistredUsersCount below works the same way.
            /// </summary>
            public static string MaxUsersCount()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.MaxUsersCount");
            }

            public static string Messenger()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Messenger");
            }

            public static string MessengerNotAttached()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.MessengerNotAttached");
            }

            public static string MessengerUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.MessengerUser");
            }

            public static string Name()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Name");
            }

            public static string NameInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NameInfo");
            }

            public static string NoAccount()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NoAccount");
            }

            public static string NoMessengerSelectedError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NoMessengerSelectedError");
            }

            public static string NotDeletedUserMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotDeletedUserMessage");
            }

            public static string NotEditedUserMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotEditedUserMessage");
            }

            /// <summary>
            /// NotInvitedUserMessage and NotInvitedUsersMessage differ by one letter in both name
            /// and key, so they read two distinct entries. Calling the wrong one still compiles but
            /// shows the other text.
            /// </summary>
            public static string NotInvitedUserMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotInvitedUserMessage");
            }

            public static string NotInvitedUsersMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotInvitedUsersMessage");
            }

            public static string NotNecessary()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotNecessary");
            }

            /// <summary>
            /// No values are passed along with any key in this class, so these methods cannot put
            /// numbers, names or counts into the text. A caller that needs such values must combine
            /// them with the returned string itself.
            /// </summary>
            public static string NotRegisteredUsersLicenseForbiddenMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotRegisteredUsersLicenseForbiddenMessage");
            }

            public static string NotRegisteredUsersMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.NotRegisteredUsersMessage");
            }

            public static string OnSendCode()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.OnSendCode");
            }

            /// <summary>
            /// Password() returns the stored text for its key and reads no credential.
            /// </summary>
            public static string Password()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Password");
            }

            /// <summary>
            /// ProxySettingsWindowTitle here and Monitoring.ProxySetting below are separate
            /// entries. The first key has no group segment, and the second puts "Monitoring."
            /// before ProxySetting.
            /// </summary>
            public static string ProxySettingsWindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.ProxySettingsWindowTitle");
            }

            public static string PublicAccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.PublicAccess");
            }

            /// <summary>
            /// RefreshSubscriptionParameters only fetches text and triggers no refresh. The same
            /// holds for RegisterRequest and UpdateUserList.
            /// </summary>
            public static string RefreshSubscriptionParameters()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RefreshSubscriptionParameters");
            }

            public static string RegisterRequest()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RegisterRequest");
            }

            public static string RegisterWindowHeader()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RegisterWindowHeader");
            }

            public static string RegistrationInfo()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RegistrationInfo");
            }

            public static string RegistredUsersCount()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RegistredUsersCount");
            }

            public static string RegistringSuccessfull()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RegistringSuccessfull");
            }

            /// <summary>
            /// Remove() is a plain lookup and removes nothing. The call does nothing besides the
            /// two store calls.
            /// </summary>
            public static string Remove()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Remove");
            }

            public static string RequestError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.RequestError");
            }

            public static string SelectUser()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SelectUser");
            }

            public static string SendCodeForConfirm()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendCodeForConfirm");
            }

            public static string SendEmailError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendEmailError");
            }

            public static string SendEmailSuccess()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendEmailSuccess");
            }

            /// <summary>
            /// SendInvite, SendToEmail and SendToMessengerAction below only fetch text, and none of
            /// them sends anything.
            /// </summary>
            public static string SendInvite()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendInvite");
            }

            public static string SendToEmail()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendToEmail");
            }

            public static string SendToMessengerAction()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SendToMessengerAction");
            }

            public static string SettingButton()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SettingButton");
            }

            public static string SettingsWindowTitle()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.SettingsWindowTitle");
            }

            public static string ShareLink()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.ShareLink");
            }

            /// <summary>
            /// Telegram and Viber are fetched through the store instead of being written inline, so
            /// their displayed form is whatever text the store holds for these keys.
            /// </summary>
            public static string Telegram()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Telegram");
            }

            /// <summary>
            /// UpdateSubscriptionParamsAndUserList is its own key. It does not call UpdateUserList
            /// or join its text with the shorter one's.
            /// </summary>
            public static string UpdateSubscriptionParamsAndUserList()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UpdateSubscriptionParamsAndUserList");
            }

            public static string UpdateUserList()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UpdateUserList");
            }

            public static string UpdatingLicenseSettingsError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UpdatingLicenseSettingsError");
            }

            public static string UserAdding()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UserAdding");
            }

            public static string UserGroup()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UserGroup");
            }

            public static string UsersListUpdateError()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UsersListUpdateError");
            }

            public static string UserSuccessfullyInvitedMessage()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.UserSuccessfullyInvitedMessage");
            }

            public static string Viber()
            {
                return LocalizationStore.GetInstance().GetString("Configurator.BotService.Viber");
            }
            /// <summary>
            /// Groups four lookups whose keys add the EmailValidationResult segment, for example
            /// "Configurator.BotService.EmailValidationResult.NotCorrectEmail". No address is
            /// checked anywhere in this class; it only returns stored text.
            /// </summary>
            public static class EmailValidationResult
            {
                public static string EmailAlreadyRegistred()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.EmailValidationResult.EmailAlreadyRegistred");
                }

                /// <summary>
                /// EnteredDuplicateEmails takes no list and finds no duplicates. It returns
                /// whatever the store holds for its key.
                /// </summary>
                public static string EnteredDuplicateEmails()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.EmailValidationResult.EnteredDuplicateEmails");
                }

                public static string NotCorrectEmail()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.EmailValidationResult.NotCorrectEmail");
                }

                /// <summary>
                /// Valid returns text like its siblings. It tests nothing and returns a string, not
                /// a boolean.
                /// </summary>
                public static string Valid()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.EmailValidationResult.Valid");
                }
            }
            
            /// <summary>
            /// Adds the MessengerState segment, so Authorized() reads
            /// "Configurator.BotService.MessengerState.Authorized". The three methods hold no
            /// messenger state, and each call is an independent lookup.
            /// </summary>
            public static class MessengerState
            {
                public static string Authorized()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.MessengerState.Authorized");
                }

                public static string Inactive()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.MessengerState.Inactive");
                }

                /// <summary>
                /// NotAuthorized and Authorized are separate keys. "Not" is part of the literal,
                /// not a negation applied in code.
                /// </summary>
                public static string NotAuthorized()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.MessengerState.NotAuthorized");
                }
            }
            
            /// <summary>
            /// Nine lookups keyed under "Configurator.BotService.Monitoring.". Port(), Server() and
            /// User() return text only and read no port number, host or user value.
            /// </summary>
            public static class Monitoring
            {
                public static string AddUser()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.AddUser");
                }

                /// <summary>
                /// Info here and MonitoringInfo below read different keys in the same group,
                /// Monitoring.Info versus Monitoring.MonitoringInfo. The repeated word in the
                /// second is part of its key.
                /// </summary>
                public static string Info()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.Info");
                }

                /// <summary>
                /// The key segment is the method name as written, MonitiringNoCommunicationWarning,
                /// which does not share the Monitoring spelling used by MonitoringWarning next to
                /// it. A text search on one spelling will not find the other.
                /// </summary>
                public static string MonitiringNoCommunicationWarning()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.MonitiringNoCommunicationWarning");
                }

                public static string MonitoringInfo()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.MonitoringInfo");
                }

                public static string MonitoringWarning()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.MonitoringWarning");
                }

                public static string Port()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.Port");
                }

                public static string ProxySetting()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.ProxySetting");
                }

                public static string Server()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.Server");
                }

                /// <summary>
                /// This User key is Monitoring.User, separate from MessengerUser and UserGroup in
                /// the outer class, which have no group segment.
                /// </summary>
                public static string User()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Monitoring.User");
                }
            }
            
            /// <summary>
            /// Sixteen lookups keyed under "Configurator.BotService.Registration.". None of them
            /// validates codes or passwords or sends anything; each returns stored text.
            /// </summary>
            public static class Registration
            {
                /// <summary>
                /// Code() returns the text for Registration.Code. It neither creates nor holds a
                /// confirmation code.
                /// </summary>
                public static string Code()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.Code");
                }

                public static string CodeIsInactive()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.CodeIsInactive");
                }

                public static string Completion()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.Completion");
                }

                /// <summary>
                /// Completion and CompletionLater differ only by suffix and read separate entries,
                /// with no fallback from one to the other.
                /// </summary>
                public static string CompletionLater()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.CompletionLater");
                }

                public static string Confirm()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.Confirm");
                }

                public static string ConfirmAccount()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.ConfirmAccount");
                }

                public static string ConfirmCode()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.ConfirmCode");
                }

                public static string ForRegistration()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.ForRegistration");
                }

                public static string HelpResetPassword()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.HelpResetPassword");
                }

                public static string LoginWithNewPassord()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.LoginWithNewPassord");
                }

                /// <summary>
                /// PasswordDoNotMatch only returns text. No two passwords are compared here.
                /// </summary>
                public static string PasswordDoNotMatch()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.PasswordDoNotMatch");
                }

                /// <summary>
                /// Register() carries the Registration segment, so it is separate from the outer
                /// RegisterRequest and RegisterWindowHeader keys, which have none.
                /// </summary>
                public static string Register()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.Register");
                }

                public static string ResetPassword()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.ResetPassword");
                }

                /// <summary>
                /// SendAgain triggers no resend. Like every method in this group, it is a read
                /// through GetString.
                /// </summary>
                public static string SendAgain()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.SendAgain");
                }

                public static string SuccessfulRegistration()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.SuccessfulRegistration");
                }

                public static string Verification()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.Registration.Verification");
                }
            }
            
            /// <summary>
            /// Twenty-seven lookups keyed under "Configurator.BotService.ResponseError.". No method
            /// here takes a status code, response or exception, so matching a failure to one of
            /// these strings is not done in this class.
            /// </summary>
            public static class ResponseError
            {
                public static string AccountRegistrationConflict()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.AccountRegistrationConflict");
                }

                public static string AccountRegistrationNotModified()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.AccountRegistrationNotModified");
                }

                public static string AuthorizationFailed()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.AuthorizationFailed");
                }

                public static string BadRequestMessage()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.BadRequestMessage");
                }

                public static string BotUsersListLoadingError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.BotUsersListLoadingError");
                }

                public static string ChangePasswordNotModified()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ChangePasswordNotModified");
                }

                public static string ConditionFailedMessage()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ConditionFailedMessage");
                }

                public static string ConnectionError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ConnectionError");
                }

                public static string CreateConfirmationCodeBadRequest()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.CreateConfirmationCodeBadRequest");
                }

                public static string CreateConfirmationLoginBadRequest()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.CreateConfirmationLoginBadRequest");
                }

                /// <summary>
                /// CreateConfirmationLoginBadRequest and CreateConfirmationLoginFailConnectionError
                /// share a prefix but are separate keys. The text of one is never returned in place
                /// of the other.
                /// </summary>
                public static string CreateConfirmationLoginFailConnectionError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.CreateConfirmationLoginFailConnectionError");
                }

                public static string DataConflictMessage()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.DataConflictMessage");
                }

                public static string DataForbiddenMessage()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.DataForbiddenMessage");
                }

                public static string DataNotModifiedMessege()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.DataNotModifiedMessege");
                }

                public static string DeleteUserNotFound()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.DeleteUserNotFound");
                }

                /// <summary>
                /// Inside ResponseError, an unqualified call to IncorrectCredentials() binds to
                /// this member, because C# looks in the nearest enclosing class first. Code in
                /// BotService or outside it must write ResponseError.IncorrectCredentials() to
                /// reach this entry.
                /// </summary>
                public static string IncorrectCredentials()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.IncorrectCredentials");
                }

                public static string LicenceParametersForbidden()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.LicenceParametersForbidden");
                }

                public static string ResourceNotFoundMessege()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ResourceNotFoundMessege");
                }

                public static string SendInviteForbidden()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.SendInviteForbidden");
                }

                public static string SendInviteNotFound()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.SendInviteNotFound");
                }

                public static string SendInviteServerError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.SendInviteServerError");
                }

                public static string ServerError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ServerError");
                }

                /// <summary>
                /// ServerError and UnknownError are ordinary keyed lookups. Neither is used as a
                /// default when another key fails, because no method here inspects what GetString
                /// returns.
                /// </summary>
                public static string UnknownError()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.UnknownError");
                }

                public static string UpdateUserNotFound()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.UpdateUserNotFound");
                }

                public static string UpdateUserNotModified()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.UpdateUserNotModified");
                }

                public static string ValidateConfirmationCodeBadRequest()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ValidateConfirmationCodeBadRequest");
                }

                /// <summary>
                /// ValidateConfirmationCodeBadRequest and ValidateConfirmationCodeConditionsFailed
                /// read two different keys. They sit next to ConditionFailedMessage but share no
                /// text with it.
                /// </summary>
                public static string ValidateConfirmationCodeConditionsFailed()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.ResponseError.ValidateConfirmationCodeConditionsFailed");
                }
            }
            
            public static partial class SubscriptionType
            {
                /// <summary>
                /// The key segment here is SubscribtionType while the class is named
                /// SubscriptionType, so keys in this group are not built from the class name.
                /// Active() reads "Configurator.BotService.SubscribtionType.Active", and renaming
                /// the class or editing the literal leaves the other unchanged.
                /// </summary>
                public static string Active()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.SubscribtionType.Active");
                }

                /// <summary>
                /// Uses the same SubscribtionType segment as Active, giving
                /// "Configurator.BotService.SubscribtionType.LicenceNotInstalled". It checks no
                /// licence and only returns the stored text.
                /// </summary>
                public static string LicenceNotInstalled()
                {
                    return LocalizationStore.GetInstance().GetString("Configurator.BotService.SubscribtionType.LicenceNotInstalled");
                }
            }
        }
    }
}
