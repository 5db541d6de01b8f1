/*
 * Supplies localized texts as read-only static properties, each of which passes one fixed dotted
 * key to LocalizationStore.GetInstance().GetString and returns whatever that call gives back,
 * unchanged. Nested static classes only group the properties. Most keys are "Common." followed by
 * the nesting path, with "Strings" dropped from each class name, then the property name. Nothing
 * is cached or stored here, so every read of a property calls into the store again. The class
 * holds no state and needs no call order; callers only pick a property, and the store decides the
 * text.
 */
using System;

namespace Localization
{
    /// <summary>
    /// Being static, the class cannot be instantiated or subclassed; it is reached only through its
    /// type name. Its direct properties use the bare "Common." prefix with no extra segment. For
    /// example, ColorTheme resolves "Common.ColorTheme". To add a text, write one more getter with
    /// a new key literal. Nothing in this class checks at compile time that the literal matches an
    /// entry the store knows, so a typo in a key only shows up in what GetString returns at run
    /// time.
    /// </summary>
    public static class CommonStrings
    {
        /// <summary>
        /// No setter exists, so the only way this value can differ between reads is through what
        /// the store returns. Each access runs GetInstance and GetString again, so two reads mean
        /// two lookups. A caller that needs the same text many times, such as inside a loop, can
        /// keep the returned string in a local.
        /// </summary>
        public static string ColorTheme
        {
            // GetString is called directly on the result of GetInstance, with no null check. If
            // GetInstance ever returned null, this expression would throw NullReferenceException,
            // and the same holds for every getter in the class, since all of them share this exact
            // shape.
            get { return LocalizationStore.GetInstance().GetString("Common.ColorTheme"); }
        }

        /// <summary>
        /// The underscore in the property name stands where the key has a dot. The key is
        /// "Common.GetOutputSoundCodecRequestProcessor.ChannelNotOnServerError", which has two
        /// segments after "Common.". Even so, the property sits directly on CommonStrings rather
        /// than in a nested class, so here the C# path and the key path do not line up the way they
        /// do elsewhere.
        /// </summary>
        public static string GetOutputSoundCodecRequestProcessor_ChannelNotOnServerError
        {
            get { return LocalizationStore.GetInstance().GetString("Common.GetOutputSoundCodecRequestProcessor.ChannelNotOnServerError"); }
        }

        /// <summary>
        /// DialogNoValue, DialogOkValue, DialogTitle and DialogYesValue share a "Dialog" prefix
        /// only in their names. They are flat siblings with keys like "Common.DialogNoValue", not
        /// members of a nested Dialog class, so the grouping exists only in the naming and in
        /// nothing the compiler sees.
        /// </summary>
        public static string DialogNoValue
        {
            get { return LocalizationStore.GetInstance().GetString("Common.DialogNoValue"); }
        }

        /// <summary>
        /// This key, "Common.DialogOkValue", is separate from ActionStrings.OKButton, whose key is
        /// "Common.Action.OKButton". Reading one never gives the other's entry, so two button
        /// captions that should match have to be kept in step in the store, not here.
        /// </summary>
        public static string DialogOkValue
        {
            get { return LocalizationStore.GetInstance().GetString("Common.DialogOkValue"); }
        }

        public static string DialogTitle
        {
            get { return LocalizationStore.GetInstance().GetString("Common.DialogTitle"); }
        }

        public static string DialogYesValue
        {
            get { return LocalizationStore.GetInstance().GetString("Common.DialogYesValue"); }
        }

        /// <summary>
        /// The name says "Title", but the getter does nothing to fit the text for a window caption.
        /// It returns the store's text for "Common.ExportTitle" exactly as given, and any trimming
        /// or formatting is up to the caller.
        /// </summary>
        public static string ExportTitle
        {
            get { return LocalizationStore.GetInstance().GetString("Common.ExportTitle"); }
        }

        /// <summary>
        /// ExtColors, StandardColors-style StandartColors and ColorTheme all have keys directly
        /// under "Common.", not under a nested colors group. Their relation lies only in their
        /// names, and each one is looked up on its own.
        /// </summary>
        public static string ExtColors
        {
            get { return LocalizationStore.GetInstance().GetString("Common.ExtColors"); }
        }

        /// <summary>
        /// Only a localized text comes back for "Common.IpDevicePackVersion". No version number is
        /// read, computed or inserted by this getter, so any numeric part a caller shows beside it
        /// must be supplied separately.
        /// </summary>
        public static string IpDevicePackVersion
        {
            get { return LocalizationStore.GetInstance().GetString("Common.IpDevicePackVersion"); }
        }

        /// <summary>
        /// The members whose names begin with Msg, from here to MsgX64NotAvail, follow the flat
        /// pattern "Common." plus the exact property name. For example, MsgArchiveFilesCorrupted
        /// resolves "Common.MsgArchiveFilesCorrupted". The getters take no arguments, so any detail
        /// a caller wants to add to a message has to be attached outside this class.
        /// </summary>
        public static string MsgAdAuthorizationFailed
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgAdAuthorizationFailed"); }
        }

        public static string MsgArchiveFilesCorrupted
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgArchiveFilesCorrupted"); }
        }

        public static string MsgConfigSyncProblemDetected
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgConfigSyncProblemDetected"); }
        }

        public static string MsgCouldNotInitKey
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgCouldNotInitKey"); }
        }

        public static string MsgFileNotExists
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgFileNotExists"); }
        }

        public static string MsgHttpConnectionsDeny
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgHttpConnectionsDeny"); }
        }

        public static string MsgIncorrectConfig
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgIncorrectConfig"); }
        }

        /// <summary>
        /// MsgIncorrectLicense and MsgIncorrectLicenseFile are two independent keys, even though
        /// one name is a prefix of the other. The store receives the whole literal, so reading the
        /// first never falls back to, or partly matches, the second.
        /// </summary>
        public static string MsgIncorrectLicense
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgIncorrectLicense"); }
        }

        public static string MsgIncorrectLicenseFile
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgIncorrectLicenseFile"); }
        }

        public static string MsgIncorrectProductEdition
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgIncorrectProductEdition"); }
        }

        public static string MsgIncorrectProductType
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgIncorrectProductType"); }
        }

        public static string MsgKeyAndLicenceMismatch
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgKeyAndLicenceMismatch"); }
        }

        /// <summary>
        /// GetString resolves the key literal, and the property name takes no part in the lookup.
        /// Here the key's last segment, "MsgKeyTimeLimitExceded", is spelled differently from the
        /// property name. A text search for the property name therefore will not find the resource
        /// key, and any edit to this literal must match the store's entry rather than the C# name.
        /// </summary>
        public static string MsgKeyTimeLimitExceeded
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgKeyTimeLimitExceded"); }
        }

        /// <summary>
        /// MsgNoKeyOrIncorrectKey and MsgNoUSBKeyOrIncorrectKey, further down, are separate
        /// entries. Neither getter consults the other, so if one key is absent from the store, its
        /// result is whatever GetString gives for an unknown key, not the sibling's text.
        /// </summary>
        public static string MsgNoKeyOrIncorrectKey
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNoKeyOrIncorrectKey"); }
        }

        public static string MsgNoLicFileFound
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNoLicFileFound"); }
        }

        public static string MsgNoSoftKeyFound
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNoSoftKeyFound"); }
        }

        /// <summary>
        /// Unlike MsgKeyTimeLimitExceeded, this key repeats the property name character for
        /// character after "Common.". The same goes for MsgWrongAuthentificate, StandartColors and
        /// ActionStrings.SmtpServerAdress, so a search for any of those names also finds its key
        /// literal.
        /// </summary>
        public static string MsgNotAuthorizated
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNotAuthorizated"); }
        }

        public static string MsgNotConfigured
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNotConfigured"); }
        }

        public static string MsgNotEnoughInterserverReservingLicenses
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNotEnoughInterserverReservingLicenses"); }
        }

        public static string MsgNoUSBKeyOrIncorrectKey
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgNoUSBKeyOrIncorrectKey"); }
        }

        /// <summary>
        /// This getter does nothing but the store lookup. Whether any text can be produced under
        /// low-memory conditions depends entirely on GetInstance and GetString, since no
        /// preallocated fallback string is held in this class.
        /// </summary>
        public static string MsgOutOfMemory
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgOutOfMemory"); }
        }

        public static string MsgPlansCorrupted
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgPlansCorrupted"); }
        }

        public static string MsgPortAlreadyUsed
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgPortAlreadyUsed"); }
        }

        public static string MsgSauUnavailable
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgSauUnavailable"); }
        }

        public static string MsgServerActive
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgServerActive"); }
        }

        public static string MsgServerUnavailable
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgServerUnavailable"); }
        }

        public static string MsgWrongAuthentificate
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgWrongAuthentificate"); }
        }

        public static string MsgX64NotAvail
        {
            get { return LocalizationStore.GetInstance().GetString("Common.MsgX64NotAvail"); }
        }

        /// <summary>
        /// StandartColors is the last direct property of CommonStrings. Every member declared after
        /// it belongs to a nested static class, and that nesting both lengthens the C# access path
        /// and, in most cases, adds a segment to the key.
        /// </summary>
        public static string StandartColors
        {
            get { return LocalizationStore.GetInstance().GetString("Common.StandartColors"); }
        }

        /// <summary>
        /// Keys in this nested class add the segment "Action", which is the class name without
        /// "Strings". Its direct members therefore resolve "Common.Action.&lt;Name&gt;", and its
        /// two nested classes extend the path once more. Nesting only changes how callers write the
        /// access, for example CommonStrings.ActionStrings.AddMailer. The getters share no state
        /// and do not call each other.
        /// </summary>
        public static class ActionStrings
        {
            /// <summary>
            /// AddMailer is declared ahead of the two nested classes, while every other direct
            /// member of ActionStrings comes after them. In C# the order of member declarations has
            /// no effect on lookup or behavior, so this placement can change freely without
            /// altering any key.
            /// </summary>
            public static string AddMailer
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.AddMailer"); }
            }

            /// <summary>
            /// Keys here are "Common.Action.HttpRequestAction.&lt;Name&gt;", built from both
            /// enclosing class names with "Strings" removed. For example, Post resolves
            /// "Common.Action.HttpRequestAction.Post". The class holds only label and message
            /// texts, and it sends no request of any kind.
            /// </summary>
            public static class HttpRequestActionStrings
            {
                public static string ActionName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.ActionName"); }
                }

                /// <summary>
                /// BasicAuth, Password and UserName return label texts only. No credential value
                /// passes through this class, because each getter's single input is its fixed key
                /// literal.
                /// </summary>
                public static string BasicAuth
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.BasicAuth"); }
                }

                /// <summary>
                /// Delete, Get, Patch, Post and Put each have their own key, so every one of these
                /// captions is localized on its own. None is derived from another or from a verb
                /// string at run time, and a caller turning a method choice into a caption has to
                /// pick the matching property itself.
                /// </summary>
                public static string Delete
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Delete"); }
                }

                /// <summary>
                /// The property is named Get, and its own accessor is the keyword get. C# keeps the
                /// two apart: the accessor keyword is contextual and the property identifier is an
                /// ordinary name. Callers write HttpRequestActionStrings.Get to read the text
                /// stored under "...HttpRequestAction.Get".
                /// </summary>
                public static string Get
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Get"); }
                }

                public static string HttpBody
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.HttpBody"); }
                }

                /// <summary>
                /// IncorrectUrlError, NotResponseError and UnknownError return fixed texts. Because
                /// the getters take no parameters, any detail such as the URL involved or a status
                /// code has to be combined with the text by the caller.
                /// </summary>
                public static string IncorrectUrlError
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.IncorrectUrlError"); }
                }

                /// <summary>
                /// Json, Text and Xml are three separate keys whose results are localized captions.
                /// Nothing in this class ties them to a media type or to how a body is serialized.
                /// </summary>
                public static string Json
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Json"); }
                }

                public static string NotResponseError
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.NotResponseError"); }
                }

                public static string Password
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Password"); }
                }

                public static string Patch
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Patch"); }
                }

                public static string Post
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Post"); }
                }

                public static string Put
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Put"); }
                }

                /// <summary>
                /// Status and Test are ordinary one-segment entries under the HttpRequestAction
                /// path. Like their siblings, they resolve "Common.Action.HttpRequestAction.Status"
                /// and "Common.Action.HttpRequestAction.Test" and perform no test or status query
                /// themselves.
                /// </summary>
                public static string Status
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Status"); }
                }

                public static string Test
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Test"); }
                }

                public static string Text
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Text"); }
                }

                public static string UnknownError
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.UnknownError"); }
                }

                public static string UserName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.UserName"); }
                }

                public static string Xml
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.HttpRequestAction.Xml"); }
                }
            }

            /// <summary>
            /// This second nested class inside ActionStrings resolves keys under
            /// "Common.Action.SystemAction.". It holds two members, both of which relate by name to
            /// email server notices, yet they stay apart from the Email members declared directly
            /// on ActionStrings.
            /// </summary>
            public static class SystemActionStrings
            {
                public static string EmailServerInfo
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.SystemAction.EmailServerInfo"); }
                }

                /// <summary>
                /// The key ends in "EmailServerNotifySubject".
                /// ActionStrings.EmailServerNotifyTheme, below, uses a different key under
                /// "Common.Action.". The two getters read different entries even if their texts are
                /// meant to serve a similar role, so changing one leaves the other untouched.
                /// </summary>
                public static string EmailServerNotifySubject
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Action.SystemAction.EmailServerNotifySubject"); }
                }
            }


            /// <summary>
            /// This is the first of the direct ActionStrings members that follow the nested
            /// classes. From here to Xlsx, every key is "Common.Action." plus the exact property
            /// name, for example "Common.Action.AddToDoorphoneEventsLogAction".
            /// </summary>
            public static string AddToDoorphoneEventsLogAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.AddToDoorphoneEventsLogAction"); }
            }

            public static string Amount
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.Amount"); }
            }

            public static string ApplicationsDialogFilter
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ApplicationsDialogFilter"); }
            }

            public static string AttachFrameToEmail
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.AttachFrameToEmail"); }
            }

            /// <summary>
            /// CameraOutputNumber, CameraOutputValue, CameraOutputValueActivated and
            /// CameraOutputValueDeactivated are four independent keys. No output number or state is
            /// read here, and choosing between the Activated and Deactivated texts is left to the
            /// caller.
            /// </summary>
            public static string CameraOutputNumber
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.CameraOutputNumber"); }
            }

            public static string CameraOutputValue
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.CameraOutputValue"); }
            }

            public static string CameraOutputValueActivated
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.CameraOutputValueActivated"); }
            }

            public static string CameraOutputValueDeactivated
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.CameraOutputValueDeactivated"); }
            }

            public static string CancelButton
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.CancelButton"); }
            }

            public static string ChangeArchiveStreamAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ChangeArchiveStreamAction"); }
            }

            public static string ChangeStreamBackIntervalText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ChangeStreamBackIntervalText"); }
            }

            public static string ChannelsGroupName
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ChannelsGroupName"); }
            }

            /// <summary>
            /// DaysLower, HoursLower and MinutesLower are separate keys, one for each unit. No
            /// getter chooses a unit from a duration, so code showing an interval has to pick the
            /// matching property itself.
            /// </summary>
            public static string DaysLower
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.DaysLower"); }
            }

            public static string DisableArchiveRecordTempAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.DisableArchiveRecordTempAction"); }
            }

            /// <summary>
            /// DisableArchiveRecordTempParameterLabel and EnableArchiveRecordTempParameterLabel,
            /// further down, are distinct entries. The same is true of the
            /// DisableArchiveRecordTempAction and EnableArchiveRecordTempAction captions, so each
            /// of the four can differ in wording in the store.
            /// </summary>
            public static string DisableArchiveRecordTempParameterLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.DisableArchiveRecordTempParameterLabel"); }
            }

            public static string DisableRecAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.DisableRecAction"); }
            }

            /// <summary>
            /// EmailAddServerHint, EmailEditServerHint and EmailRemoveServerHint are three hint
            /// texts with separate keys. Each getter resolves only its own literal, for example
            /// "Common.Action.EmailEditServerHint".
            /// </summary>
            public static string EmailAddServerHint
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailAddServerHint"); }
            }

            public static string EmailChannelInfo
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailChannelInfo"); }
            }

            public static string EmailEditServerHint
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailEditServerHint"); }
            }

            public static string EmailFromLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailFromLabel"); }
            }

            public static string EmailRemoveServerHint
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailRemoveServerHint"); }
            }

            public static string EmailReportSubject
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailReportSubject"); }
            }

            public static string EmailSend
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailSend"); }
            }

            public static string EmailSendError
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailSendError"); }
            }

            public static string EmailServerLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailServerLabel"); }
            }

            /// <summary>
            /// EmailServerNameEmptyError and EmailServerPortEmptyError only supply message texts.
            /// No server name or port is inspected in this class, so whatever decides that a field
            /// is empty lies outside these getters.
            /// </summary>
            public static string EmailServerNameEmptyError
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailServerNameEmptyError"); }
            }

            /// <summary>
            /// Compare this key, "Common.Action.EmailServerNotifyTheme", with
            /// SystemActionStrings.EmailServerNotifySubject, whose key is
            /// "Common.Action.SystemAction.EmailServerNotifySubject". They are different entries at
            /// different depths.
            /// </summary>
            public static string EmailServerNotifyTheme
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailServerNotifyTheme"); }
            }

            public static string EmailServerPortEmptyError
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailServerPortEmptyError"); }
            }

            public static string EmailText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailText"); }
            }

            public static string EmailToLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailToLabel"); }
            }

            /// <summary>
            /// EmailValidationResultEmpty and EmailValidationResultNotValid return fixed texts. No
            /// address is checked in this class, and each getter's result depends only on the
            /// store's entry for its key.
            /// </summary>
            public static string EmailValidationResultEmpty
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailValidationResultEmpty"); }
            }

            public static string EmailValidationResultNotValid
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EmailValidationResultNotValid"); }
            }

            public static string EnableArchiveRecordTempAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EnableArchiveRecordTempAction"); }
            }

            public static string EnableArchiveRecordTempParameterLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EnableArchiveRecordTempParameterLabel"); }
            }

            public static string EnableRecAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.EnableRecAction"); }
            }

            public static string ErrorLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ErrorLabel"); }
            }

            public static string ExternalApplicationArguments
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ExternalApplicationArguments"); }
            }

            public static string ExternalApplicationPath
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ExternalApplicationPath"); }
            }

            public static string ExternalAppPathHelpButtonText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ExternalAppPathHelpButtonText"); }
            }

            public static string ExternalAppPathHelpText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ExternalAppPathHelpText"); }
            }

            public static string ForChannel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ForChannel"); }
            }

            public static string From
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.From"); }
            }

            public static string GenerateAlarm
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.GenerateAlarm"); }
            }

            public static string GenerateAlarmActionActivateViewer
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.GenerateAlarmActionActivateViewer"); }
            }

            public static string HoursLower
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.HoursLower"); }
            }

            public static string Image
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.Image"); }
            }

            public static string MailSent
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.MailSent"); }
            }

            public static string MinutesLower
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.MinutesLower"); }
            }

            public static string MobilePushActionText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.MobilePushActionText"); }
            }

            public static string MobilePushReceiversLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.MobilePushReceiversLabel"); }
            }

            public static string MobilePushServiceAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.MobilePushServiceAction"); }
            }

            /// <summary>
            /// This key is "Common.Action.OKButton", and CancelButton above uses
            /// "Common.Action.CancelButton". Neither is linked to CommonStrings.DialogOkValue, so
            /// the captions of the two OK buttons come from separate store entries.
            /// </summary>
            public static string OKButton
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.OKButton"); }
            }

            public static string PauseAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.PauseAction"); }
            }

            /// <summary>
            /// PauseAction and PauseActionInterval are separate keys for the caption and for the
            /// interval label. No interval length is held or formatted here.
            /// </summary>
            public static string PauseActionInterval
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.PauseActionInterval"); }
            }

            public static string PortWarning
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.PortWarning"); }
            }

            /// <summary>
            /// Only a label comes back for "Common.Action.PresetNumberLabel". No preset number is
            /// inserted, and the same applies to the SetCameraPresetAction caption further down.
            /// </summary>
            public static string PresetNumberLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.PresetNumberLabel"); }
            }

            public static string RecTimeLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.RecTimeLabel"); }
            }

            /// <summary>
            /// ReportActionAnalystNotAttachedWarning, ReportActionChannelsWarning and
            /// ReportActionModulesWarning are three warning texts with their own keys. The getters
            /// decide nothing about when a warning applies; they only supply the text for it.
            /// </summary>
            public static string ReportActionAnalystNotAttachedWarning
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ReportActionAnalystNotAttachedWarning"); }
            }

            public static string ReportActionChannelsWarning
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ReportActionChannelsWarning"); }
            }

            public static string ReportActionModulesWarning
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.ReportActionModulesWarning"); }
            }

            public static string RunExternalApplicationAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.RunExternalApplicationAction"); }
            }

            public static string RunWasherAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.RunWasherAction"); }
            }

            public static string SaveFrameAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SaveFrameAction"); }
            }

            /// <summary>
            /// This warning text resolves "Common.Action.SaveFrameActionOpenFolderDialogWarning".
            /// It sits beside SaveFrameFormat, SaveFramePath and SetFramePathHint, none of which
            /// holds a path or a format value, only the localized labels.
            /// </summary>
            public static string SaveFrameActionOpenFolderDialogWarning
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SaveFrameActionOpenFolderDialogWarning"); }
            }

            public static string SaveFrameFormat
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SaveFrameFormat"); }
            }

            public static string SaveFramePath
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SaveFramePath"); }
            }

            public static string SendEmailAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SendEmailAction"); }
            }

            public static string SendingMail
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SendingMail"); }
            }

            public static string SendingSMS
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SendingSMS"); }
            }

            public static string SendReportAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SendReportAction"); }
            }

            public static string SendSMSAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SendSMSAction"); }
            }

            public static string SetAutoFocusAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetAutoFocusAction"); }
            }

            public static string SetCameraOutputAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetCameraOutputAction"); }
            }

            public static string SetCameraPresetAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetCameraPresetAction"); }
            }

            public static string SetExternalApplicationButtonHint
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetExternalApplicationButtonHint"); }
            }

            public static string SetFramePathHint
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetFramePathHint"); }
            }

            /// <summary>
            /// The name mentions a size in megabytes, but the getter returns only the label text
            /// for "Common.Action.SetMaxFramesSizeMb". No number or unit conversion happens in this
            /// class.
            /// </summary>
            public static string SetMaxFramesSizeMb
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetMaxFramesSizeMb"); }
            }

            public static string SetServer
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetServer"); }
            }

            public static string SetServerManually
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SetServerManually"); }
            }

            /// <summary>
            /// The SMS members from here to SMSText each resolve "Common.Action." plus their exact
            /// name, for example "Common.Action.SMSAddGSMModem". They are texts only, and none of
            /// them talks to a modem or a serial port.
            /// </summary>
            public static string SMSAddGSMModem
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSAddGSMModem"); }
            }

            public static string SMSComPortsNotFound
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSComPortsNotFound"); }
            }

            public static string SMSDefaultModemName
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSDefaultModemName"); }
            }

            public static string SMSEditGSMModem
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSEditGSMModem"); }
            }

            public static string SMSGSMModemLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSGSMModemLabel"); }
            }

            /// <summary>
            /// SMSModemParityControlItem1 to SMSModemParityControlItem5 are five independent keys.
            /// No indexer or array maps a number to them, so a caller filling a list by position
            /// must reference each property by name. Adding a sixth item means adding a sixth
            /// getter here and a matching store entry.
            /// </summary>
            public static string SMSModemParityControlItem1
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemParityControlItem1"); }
            }

            public static string SMSModemParityControlItem2
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemParityControlItem2"); }
            }

            public static string SMSModemParityControlItem3
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemParityControlItem3"); }
            }

            public static string SMSModemParityControlItem4
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemParityControlItem4"); }
            }

            public static string SMSModemParityControlItem5
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemParityControlItem5"); }
            }

            /// <summary>
            /// SMSModemSettingsTitle1 and SMSModemSettingsTitle2 are two separate keys, as are
            /// SmtpServerSettingsTitle1 and SmtpServerSettingsTitle2 below. The numeric suffix is
            /// part of each key literal, not an argument.
            /// </summary>
            public static string SMSModemSettingsTitle1
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemSettingsTitle1"); }
            }

            public static string SMSModemSettingsTitle2
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSModemSettingsTitle2"); }
            }

            public static string SMSRemoveGSMModem
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSRemoveGSMModem"); }
            }

            public static string SMSSend
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSSend"); }
            }

            public static string SMSSendError
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSSendError"); }
            }

            public static string SMSTelephoneNumber
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSTelephoneNumber"); }
            }

            public static string SMSText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SMSText"); }
            }

            /// <summary>
            /// The labels SmtpServerAdress, SmtpServerAuthLabel, SmtpServerPassword, SmtpServerPort
            /// and SmtpServerUserName carry no server settings. Each getter returns the text for
            /// its own "Common.Action.Smtp..." key and nothing else.
            /// </summary>
            public static string SmtpServerAdress
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerAdress"); }
            }

            public static string SmtpServerAuthLabel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerAuthLabel"); }
            }

            public static string SmtpServerPassword
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerPassword"); }
            }

            public static string SmtpServerPort
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerPort"); }
            }

            public static string SmtpServerSettingsTitle1
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerSettingsTitle1"); }
            }

            public static string SmtpServerSettingsTitle2
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerSettingsTitle2"); }
            }

            public static string SmtpServerUserName
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SmtpServerUserName"); }
            }

            public static string SSLSetting
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.SSLSetting"); }
            }

            public static string To
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.To"); }
            }

            /// <summary>
            /// TotalForChannel and ForChannel are separate keys, so one never contains the other's
            /// text. Each one resolves its own "Common.Action." literal.
            /// </summary>
            public static string TotalForChannel
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.TotalForChannel"); }
            }

            public static string UseFrameFromArchive
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.UseFrameFromArchive"); }
            }

            /// <summary>
            /// UseFrameFromArchive, UseFrameFromArchiveToolTipCaption and
            /// UseFrameFromArchiveToolTipText are three keys for one option's caption and tooltip.
            /// They are independent, so any one of them can be changed in the store without
            /// affecting the others.
            /// </summary>
            public static string UseFrameFromArchiveToolTipCaption
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.UseFrameFromArchiveToolTipCaption"); }
            }

            public static string UseFrameFromArchiveToolTipText
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.UseFrameFromArchiveToolTipText"); }
            }

            /// <summary>
            /// Xlsx is the last member of ActionStrings. Like the rest, it returns the store's text
            /// for its key, here "Common.Action.Xlsx", and does not produce or describe any file.
            /// </summary>
            public static string Xlsx
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Action.Xlsx"); }
            }
        }

        /// <summary>
        /// Keys here add the segment "Analysis", so CamPosStreet resolves
        /// "Common.Analysis.CamPosStreet". The class holds seven CamPos texts, and no camera
        /// position value is computed or checked in it.
        /// </summary>
        public static class AnalysisStrings
        {
            public static string CamPosBigRoomHorizontal
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosBigRoomHorizontal"); }
            }

            public static string CamPosRoom
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosRoom"); }
            }

            public static string CamPosRoomVertical
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosRoomVertical"); }
            }

            public static string CamPosSmallRoomHorizontal
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosSmallRoomHorizontal"); }
            }

            public static string CamPosStreet
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosStreet"); }
            }

            public static string CamPosStreetHorizontal
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosStreetHorizontal"); }
            }

            public static string CamPosStreetVertical
            {
                get { return LocalizationStore.GetInstance().GetString("Common.Analysis.CamPosStreetVertical"); }
            }

        }

        /// <summary>
        /// This class has no properties of its own, only one nested class, so no key has the form
        /// "Common.Archiving.&lt;Name&gt;". It adds "Archiving" to the path of its nested class's
        /// keys.
        /// </summary>
        public static class ArchivingStrings
        {
            /// <summary>
            /// Here the class name does not give the key segment: keys use "ArchiveEvents", plural,
            /// so FrameSavedFromCellEventName resolves
            /// "Common.Archiving.ArchiveEvents.FrameSavedFromCellEventName". A key cannot be worked
            /// out from this class name by dropping "Strings", and the literal is what counts.
            /// </summary>
            public static class ArchiveEventStrings
            {
                public static string FrameSavedFromCellEventName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Archiving.ArchiveEvents.FrameSavedFromCellEventName"); }
                }

                /// <summary>
                /// The type is string, like every other member. The name mentions an index, but the
                /// getter only returns the store's text; if a caller needs a number from it, the
                /// caller must parse it, and this class does no parsing.
                /// </summary>
                public static string MotionObjectsEventColIndex
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Archiving.ArchiveEvents.MotionObjectsEventColIndex"); }
                }

            }

        }


        /// <summary>
        /// The key segment is "CommandLineArgs" rather than "CommandLineArg", so IncorrectArgs
        /// resolves "Common.CommandLineArgs.IncorrectArgs". The getter returns text only, and no
        /// arguments are examined here.
        /// </summary>
        public static class CommandLineArgStrings
        {
            public static string IncorrectArgs
            {
                get { return LocalizationStore.GetInstance().GetString("Common.CommandLineArgs.IncorrectArgs"); }
            }

        }
        /// <summary>
        /// ConfigStrings has no direct members. It groups three nested classes whose keys all begin
        /// with "Common.Config.", followed by a segment that in two of the three cases is not just
        /// the class name without "Strings".
        /// </summary>
        public static class ConfigStrings
        {
            public static class CommonConfigStrings
            {
                /// <summary>
                /// DefaultAdminsGroupName and DefaultName return localized texts. Any default name
                /// built from them depends on what the store returns at the time of the read. A
                /// second read made when the store answers differently yields a different string,
                /// because nothing is captured here.
                /// </summary>
                public static string DefaultAdminsGroupName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.CommonConfig.DefaultAdminsGroupName"); }
                }

                public static string DefaultName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.CommonConfig.DefaultName"); }
                }

            }

            /// <summary>
            /// Keys use the plural segment "GridTypes", so GridType4 resolves
            /// "Common.Config.GridTypes.GridType4". Each GridType member has a GridTypeShort member
            /// with the same suffix, for example GridType12X11 and GridTypeShort12X11. Keeping that
            /// pairing means adding both getters, and both store entries, whenever a new suffix is
            /// introduced.
            /// </summary>
            public static class GridTypeStrings
            {
                /// <summary>
                /// No number-to-property mapping exists here. Code that holds a grid identifier has
                /// to select the property by name, since the suffix is part of the property name
                /// and of the key literal, not a parameter.
                /// </summary>
                public static string GridType1
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType1"); }
                }

                public static string GridType10
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType10"); }
                }

                public static string GridType100
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType100"); }
                }

                public static string GridType110
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType110"); }
                }

                public static string GridType12
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType12"); }
                }

                public static string GridType12X11
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType12X11"); }
                }

                public static string GridType13
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType13"); }
                }

                public static string GridType150
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType150"); }
                }

                public static string GridType16
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType16"); }
                }

                public static string GridType168
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType168"); }
                }

                public static string GridType17
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType17"); }
                }

                public static string GridType182
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType182"); }
                }

                /// <summary>
                /// Here the separator is a lowercase x, in both the property name and the key
                /// "GridType1x4". Its short counterpart GridTypeShort1x4 matches that casing.
                /// </summary>
                public static string GridType1x4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType1x4"); }
                }

                public static string GridType2
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType2"); }
                }

                public static string GridType20
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType20"); }
                }

                public static string GridType204
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType204"); }
                }

                public static string GridType224
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType224"); }
                }

                public static string GridType24
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType24"); }
                }

                public static string GridType240
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType240"); }
                }

                public static string GridType25
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType25"); }
                }

                public static string GridType256
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType256"); }
                }

                public static string GridType262
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType262"); }
                }

                /// <summary>
                /// The long form uses an uppercase X, in "GridType2X4", while its counterpart
                /// GridTypeShort2x4 uses a lowercase x. The store receives each literal exactly as
                /// written, so the two keys differ in case as well as in the "Short" part.
                /// </summary>
                public static string GridType2X4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType2X4"); }
                }

                public static string GridType3
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType3"); }
                }

                public static string GridType30
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType30"); }
                }

                public static string GridType36
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType36"); }
                }

                public static string GridType4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType4"); }
                }

                public static string GridType42
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType42"); }
                }

                public static string GridType49
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType49"); }
                }

                public static string GridType56
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType56"); }
                }

                public static string GridType6
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType6"); }
                }

                public static string GridType64
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType64"); }
                }

                public static string GridType7
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType7"); }
                }

                public static string GridType8
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType8"); }
                }

                public static string GridType81
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType81"); }
                }

                public static string GridType9
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridType9"); }
                }

                /// <summary>
                /// The GridTypeShort members begin here. There are as many of them as GridType
                /// members, and each resolves
                /// "Common.Config.GridTypes.GridTypeShort&lt;suffix&gt;", for example
                /// "Common.Config.GridTypes.GridTypeShort9" for GridTypeShort9.
                /// </summary>
                public static string GridTypeShort1
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort1"); }
                }

                public static string GridTypeShort10
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort10"); }
                }

                public static string GridTypeShort100
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort100"); }
                }

                public static string GridTypeShort110
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort110"); }
                }

                public static string GridTypeShort12
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort12"); }
                }

                public static string GridTypeShort12X11
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort12X11"); }
                }

                public static string GridTypeShort13
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort13"); }
                }

                public static string GridTypeShort150
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort150"); }
                }

                public static string GridTypeShort16
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort16"); }
                }

                public static string GridTypeShort168
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort168"); }
                }

                public static string GridTypeShort17
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort17"); }
                }

                public static string GridTypeShort182
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort182"); }
                }

                public static string GridTypeShort1x4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort1x4"); }
                }

                public static string GridTypeShort2
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort2"); }
                }

                public static string GridTypeShort20
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort20"); }
                }

                public static string GridTypeShort204
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort204"); }
                }

                public static string GridTypeShort224
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort224"); }
                }

                public static string GridTypeShort24
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort24"); }
                }

                public static string GridTypeShort240
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort240"); }
                }

                public static string GridTypeShort25
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort25"); }
                }

                public static string GridTypeShort256
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort256"); }
                }

                public static string GridTypeShort262
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort262"); }
                }

                /// <summary>
                /// The lowercase x matches the key literal "GridTypeShort2x4", not the uppercase X
                /// used by GridType2X4. A caller that builds one name from the other by inserting
                /// "Short" would not reproduce this casing.
                /// </summary>
                public static string GridTypeShort2x4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort2x4"); }
                }

                public static string GridTypeShort3
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort3"); }
                }

                public static string GridTypeShort30
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort30"); }
                }

                public static string GridTypeShort36
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort36"); }
                }

                public static string GridTypeShort4
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort4"); }
                }

                public static string GridTypeShort42
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort42"); }
                }

                public static string GridTypeShort49
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort49"); }
                }

                public static string GridTypeShort56
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort56"); }
                }

                public static string GridTypeShort6
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort6"); }
                }

                public static string GridTypeShort64
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort64"); }
                }

                public static string GridTypeShort7
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort7"); }
                }

                public static string GridTypeShort8
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort8"); }
                }

                public static string GridTypeShort81
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort81"); }
                }

                public static string GridTypeShort9
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.GridTypes.GridTypeShort9"); }
                }

            }

            /// <summary>
            /// Keys here add "SecChannel" after "Config", so DefaultZoneName resolves
            /// "Common.Config.SecChannel.DefaultZoneName". Apart from that one zone name, the class
            /// holds only rotation mode labels.
            /// </summary>
            public static class SecChannelStrings
            {
                public static string DefaultZoneName
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.SecChannel.DefaultZoneName"); }
                }

                /// <summary>
                /// RotationModeBy180Degree, RotationModeBy90AntiClockwiseDegree,
                /// RotationModeBy90ClockwiseDegree and RotationModeNone are label texts. No angle
                /// is stored or applied here, and choosing the label for a given mode is up to the
                /// caller.
                /// </summary>
                public static string RotationModeBy180Degree
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.SecChannel.RotationModeBy180Degree"); }
                }

                public static string RotationModeBy90AntiClockwiseDegree
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.SecChannel.RotationModeBy90AntiClockwiseDegree"); }
                }

                public static string RotationModeBy90ClockwiseDegree
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.SecChannel.RotationModeBy90ClockwiseDegree"); }
                }

                public static string RotationModeNone
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Config.SecChannel.RotationModeNone"); }
                }

            }

        }

        /// <summary>
        /// This class has only one nested class. Its keys read
        /// "Common.DigitalSignature.FileSignatureStatus.&lt;Name&gt;", which is two segments below
        /// "Common.", each taken from a class name without "Strings".
        /// </summary>
        public static class DigitalSignatureStrings
        {
            public static class FileSignatureStatusStrings
            {
                public static string CorruptedSignature
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.DigitalSignature.FileSignatureStatus.CorruptedSignature"); }
                }

                public static string DataFileNotFound
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.DigitalSignature.FileSignatureStatus.DataFileNotFound"); }
                }

                public static string InvalidHash
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.DigitalSignature.FileSignatureStatus.InvalidHash"); }
                }

                public static string UntrustedCertificate
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.DigitalSignature.FileSignatureStatus.UntrustedCertificate"); }
                }

                /// <summary>
                /// Valid returns a status label only. No signature, hash or certificate is checked
                /// in this class, and the same is true of CorruptedSignature, DataFileNotFound,
                /// InvalidHash and UntrustedCertificate.
                /// </summary>
                public static string Valid
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.DigitalSignature.FileSignatureStatus.Valid"); }
                }

            }
        }
        /// <summary>
        /// Although this is a sibling of DigitalSignatureStrings, its keys sit under their own
        /// "Common.ExportedFilesSigning." prefix. CertificateSelectorTitle therefore resolves
        /// "Common.ExportedFilesSigning.CertificateSelectorTitle", and no certificate is selected
        /// or read here.
        /// </summary>
        public static class ExportedFilesSigningStrings
        {
            public static string CertificateSelectorMessage
            {
                get { return LocalizationStore.GetInstance().GetString("Common.ExportedFilesSigning.CertificateSelectorMessage"); }
            }

            public static string CertificateSelectorTitle
            {
                get { return LocalizationStore.GetInstance().GetString("Common.ExportedFilesSigning.CertificateSelectorTitle"); }
            }
        }

        /// <summary>
        /// The key prefix is "Common.JoystickDefinitions.", which does not come from this class's
        /// name. ZoomInJoystickAction, for example, resolves
        /// "Common.JoystickDefinitions.ZoomInJoystickAction". Renaming the class leaves every key
        /// unchanged, and changing the prefix means editing every literal in this class.
        /// </summary>
        public static class JoystickActionStrings
        {
            public static string ArchiveNextFrameJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ArchiveNextFrameJoystickAction"); }
            }

            public static string ArchivePrevFrameJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ArchivePrevFrameJoystickAction"); }
            }

            public static string ArchiveStartStopAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ArchiveStartStopAction"); }
            }

            public static string AutoFocusJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.AutoFocusJoystickAction"); }
            }

            /// <summary>
            /// The four ChangeChannelSelection getters, for Down, Left, Right and Up, are separate
            /// keys, as are the four Move getters further down. No direction value selects among
            /// them, so a caller maps each direction to its property.
            /// </summary>
            public static string ChangeChannelSelectionDownJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ChangeChannelSelectionDownJoystickAction"); }
            }

            public static string ChangeChannelSelectionLeftJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ChangeChannelSelectionLeftJoystickAction"); }
            }

            public static string ChangeChannelSelectionRightJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ChangeChannelSelectionRightJoystickAction"); }
            }

            public static string ChangeChannelSelectionUpJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ChangeChannelSelectionUpJoystickAction"); }
            }

            /// <summary>
            /// FocusFarJoystickAction and FocusNearJoystickAction, like ZoomInJoystickAction and
            /// ZoomOutJoystickAction, are caption pairs with independent keys. No camera command
            /// runs in these getters.
            /// </summary>
            public static string FocusFarJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.FocusFarJoystickAction"); }
            }

            public static string FocusNearJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.FocusNearJoystickAction"); }
            }

            public static string FullscreenModeJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.FullscreenModeJoystickAction"); }
            }

            public static string MoveDownJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.MoveDownJoystickAction"); }
            }

            public static string MoveLeftJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.MoveLeftJoystickAction"); }
            }

            public static string MoveRightJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.MoveRightJoystickAction"); }
            }

            public static string MoveUpJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.MoveUpJoystickAction"); }
            }

            public static string PlayArchiveBackwardJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.PlayArchiveBackwardJoystickAction"); }
            }

            public static string PlayArchiveForwardJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.PlayArchiveForwardJoystickAction"); }
            }

            public static string PresetJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.PresetJoystickAction"); }
            }

            public static string SecMapSwitcherJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.SecMapSwitcherJoystickAction"); }
            }

            public static string SetTourJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.SetTourJoystickAction"); }
            }

            public static string SwitchChannelModeJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.SwitchChannelModeJoystickAction"); }
            }

            public static string SwitchManualRecordJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.SwitchManualRecordJoystickAction"); }
            }

            public static string SwitchModeJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.SwitchModeJoystickAction"); }
            }

            public static string UserAlarmJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.UserAlarmJoystickAction"); }
            }

            public static string ZoomInJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ZoomInJoystickAction"); }
            }

            public static string ZoomOutJoystickAction
            {
                get { return LocalizationStore.GetInstance().GetString("Common.JoystickDefinitions.ZoomOutJoystickAction"); }
            }
        }



        /// <summary>
        /// The segment is "McLogger", kept exactly as in the class name without "Strings", so
        /// LogError resolves "Common.McLogger.LogError". The getter returns text only and writes no
        /// log entry itself.
        /// </summary>
        public static class McLoggerStrings
        {
            public static string LogError
            {
                get { return LocalizationStore.GetInstance().GetString("Common.McLogger.LogError"); }
            }

        }


        /// <summary>
        /// This class has no direct members. It holds two nested classes whose keys start with
        /// "Common.RealTimeFrameProviding.", and one of those nests a further level.
        /// </summary>
        public static class RealTimeFrameProvidingStrings
        {
            /// <summary>
            /// Keys here read "Common.RealTimeFrameProviding.RealTimeFrameReceiver.&lt;Name&gt;".
            /// The four members are StreamMain and StreamAlternative, plus StreamTypeSound and
            /// StreamTypeVideo, each a separate entry.
            /// </summary>
            public static class RealTimeFrameReceiverStrings
            {
                public static string StreamAlternative
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.RealTimeFrameReceiver.StreamAlternative"); }
                }

                public static string StreamMain
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.RealTimeFrameReceiver.StreamMain"); }
                }

                /// <summary>
                /// StreamTypeSound and StreamTypeVideo are not the same entries as the StreamType
                /// members of SdkStrings. Those resolve keys under "Common.SDK.", so changing one
                /// group's texts leaves the other unchanged.
                /// </summary>
                public static string StreamTypeSound
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.RealTimeFrameReceiver.StreamTypeSound"); }
                }

                public static string StreamTypeVideo
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.RealTimeFrameReceiver.StreamTypeVideo"); }
                }

            }
            /// <summary>
            /// The segment is the plural "SystemEventClasses", which does not match this class's
            /// name without "Strings". It sits between "RealTimeFrameProviding" and "ExternalEvent"
            /// in every key of the nested class.
            /// </summary>
            public static class SystemEventClassStrings
            {
                /// <summary>
                /// This is the deepest level in the file. The access path is
                /// CommonStrings.RealTimeFrameProvidingStrings.SystemEventClassStrings.ExternalEventStrings,
                /// and each key has four segments after "Common.", ending in
                /// "ExternalEvent.&lt;Name&gt;".
                /// </summary>
                public static class ExternalEventStrings
                {
                    public static string Description
                    {
                        // The full key is
                        // "Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.Description".
                        // Description, EventCode, ExternalEventName, Information and SystemName
                        // return labels only, and no event data passes through them.
                        get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.Description"); }
                    }

                    public static string EventCode
                    {
                        get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.EventCode"); }
                    }

                    public static string ExternalEventName
                    {
                        get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.ExternalEventName"); }
                    }

                    public static string Information
                    {
                        get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.Information"); }
                    }

                    public static string SystemName
                    {
                        get { return LocalizationStore.GetInstance().GetString("Common.RealTimeFrameProviding.SystemEventClasses.ExternalEvent.SystemName"); }
                    }

                }

            }

        }

        /// <summary>
        /// Keys use "SDK" in capitals, though the class is named SdkStrings. AlarmColumn, for
        /// example, resolves "Common.SDK.AlarmColumn", so the segment's case has to be copied from
        /// the literals rather than from the class name.
        /// </summary>
        public static class SdkStrings
        {
            /// <summary>
            /// AlarmColumn, ChannelColumn, CommentColumn and EventTimeColumn return plain texts. No
            /// column order, width or data binding is defined in this class.
            /// </summary>
            public static string AlarmColumn
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.AlarmColumn"); }
            }

            public static string ChannelColumn
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.ChannelColumn"); }
            }

            public static string CommentColumn
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.CommentColumn"); }
            }

            public static string EventTimeColumn
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.EventTimeColumn"); }
            }

            /// <summary>
            /// The four StreamType members here, Alternative, Main, SecondAlternative and
            /// ThirdAlternative, each have their own key. The receiver class above has only
            /// StreamMain and StreamAlternative, so the two groups do not line up one to one.
            /// </summary>
            public static string StreamTypeAlternative
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.StreamTypeAlternative"); }
            }

            public static string StreamTypeMain
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.StreamTypeMain"); }
            }

            public static string StreamTypeSecondAlternative
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.StreamTypeSecondAlternative"); }
            }

            public static string StreamTypeThirdAlternative
            {
                get { return LocalizationStore.GetInstance().GetString("Common.SDK.StreamTypeThirdAlternative"); }
            }

        }



        /// <summary>
        /// TrackerStrings has no direct members. Its two nested classes resolve keys under
        /// "Common.Tracker.AnalystResult." and "Common.Tracker.TrackerUtils." respectively.
        /// </summary>
        public static class TrackerStrings
        {
            public static class AnalystResultStrings
            {
                public static string TrackingAlert
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.AnalystResult.TrackingAlert"); }
                }

            }
            /// <summary>
            /// Keys here read "Common.Tracker.TrackerUtils.&lt;Name&gt;". The class holds AlertType
            /// captions, Description texts and PeopleCounting labels, all fixed strings with no
            /// tracking logic.
            /// </summary>
            public static class TrackerUtilsStrings
            {
                public static string AlertTypeLineIntersection
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.AlertTypeLineIntersection"); }
                }

                public static string AlertTypePeopleCounting
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.AlertTypePeopleCounting"); }
                }

                public static string AlertTypeZone
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.AlertTypeZone"); }
                }

                /// <summary>
                /// DescriptionBothDirection, DescriptionDirectionOne and DescriptionDirectionSecond
                /// are three separate keys. No direction value is mapped to them here, so a caller
                /// picks the matching property for the case at hand.
                /// </summary>
                public static string DescriptionBothDirection
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionBothDirection"); }
                }

                public static string DescriptionDirectionOne
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionDirectionOne"); }
                }

                public static string DescriptionDirectionSecond
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionDirectionSecond"); }
                }

                public static string DescriptionLineIntersection
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionLineIntersection"); }
                }

                public static string DescriptionLongTimeZoneMoving
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionLongTimeZoneMoving"); }
                }

                public static string DescriptionMovingInZone
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionMovingInZone"); }
                }

                public static string DescriptionPeopleCounting
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionPeopleCounting"); }
                }

                public static string DescriptionStoppedObject
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.DescriptionStoppedObject"); }
                }

                /// <summary>
                /// PeopleCountingOpticalFlow and PeopleCountingOpticalFlowCV are distinct keys,
                /// even though one name is a prefix of the other, because GetString receives the
                /// whole literal. PeopleCountingTracking, the last getter in the file, is a third
                /// independent entry.
                /// </summary>
                public static string PeopleCountingOpticalFlow
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.PeopleCountingOpticalFlow"); }
                }

                public static string PeopleCountingOpticalFlowCV
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.PeopleCountingOpticalFlowCV"); }
                }

                public static string PeopleCountingTracking
                {
                    get { return LocalizationStore.GetInstance().GetString("Common.Tracker.TrackerUtils.PeopleCountingTracking"); }
                }

            }
        }
    }
}
