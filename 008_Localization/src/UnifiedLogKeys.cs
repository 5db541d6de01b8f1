/*
 * Maps fixed resource keys to localized text for a unified log of events, with one parameterless
 * static method per key. Each method builds no key at run time: it passes a literal to
 * LocalizationStore.GetInstance().GetString and returns that result unchanged. Top-level methods
 * read keys under the "UnifiedLog." prefix, such as column headers, event names, event info type
 * names and initiator names. The nested EventDescriptionKeys class reads keys under
 * "UnifiedLog.EventDescriptions." for the longer event description texts. Nothing here is cached
 * or stored, so every call asks the store again and gets whatever text it holds at that moment.
 */
namespace Localization
{
	/// <summary>
	/// Holds no fields and no state; every member is a static method or the nested static class, so
	/// callers need no setup or call order on this side. Because each key is a string literal, a
	/// misspelled key is not caught by the compiler and only shows up at run time, in whatever
	/// GetString returns for an unknown key.
	/// </summary>
	public static class UnifiedLogKeys
	{
		/// <summary>
		/// Reads "UnifiedLog.AcceptedSslCertificateEventName"; the matching long text is a separate
		/// key, EventDescriptionKeys.AcceptedSslCertificateDescription, so the name and its
		/// description can be translated independently.
		/// </summary>
		public static string AcceptedSslCertificateEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.AcceptedSslCertificateEventName");
		}

		/// <summary>
		/// First of three info type names: Alarm, Error and Info. All three share the
		/// "EventInfoTypeName" key suffix, so adding another type means adding both a resource
		/// entry and a method that follows the same pattern.
		/// </summary>
		public static string AlarmEventInfoTypeName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.AlarmEventInfoTypeName");
		}

		/// <summary>
		/// Its key ends in "Event", while EventDescriptionKeys.ChangeUserPasswordFromClient reads
		/// "UnifiedLog.EventDescriptions.ChangeUserPasswordFromClient"; the differing prefix makes
		/// these two distinct entries even though the names overlap.
		/// </summary>
		public static string ChangeUserPasswordFromClientEvent()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ChangeUserPasswordFromClientEvent");
		}

		/// <summary>
		/// One of five header keys in this outer class: Channels, Events, InfoTypes, Initiators and
		/// Time. Each reads "UnifiedLog." plus its own method name, for example
		/// "UnifiedLog.ChannelsHeader".
		/// </summary>
		public static string ChannelsHeader()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ChannelsHeader");
		}

		/// <summary>
		/// Short event name whose long text lives under
		/// EventDescriptionKeys.DetectedProblemsWithFunctioningHddsEventDescription; the two keys
		/// differ only in prefix and in the final "Name" versus "Description" word.
		/// </summary>
		public static string DetectedProblemsWithFunctioningHddsEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.DetectedProblemsWithFunctioningHddsEventName");
		}

		/// <summary>
		/// First of four video wall event names, covering Enter and Leave for both Configure and
		/// Control. Each has a description counterpart in EventDescriptionKeys with "Description"
		/// in place of "EventName".
		/// </summary>
		public static string EnterVideowallConfigureEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.EnterVideowallConfigureEventName");
		}

		public static string EnterVideowallControlEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.EnterVideowallControlEventName");
		}

		/// <summary>
		/// The outer key is "UnifiedLog.EpisodeCreatedEventName", while the nested class reads
		/// "UnifiedLog.EventDescriptions.EpisodeCreated" with no suffix, so the method names alone
		/// do not show which key each returns.
		/// </summary>
		public static string EpisodeCreatedEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.EpisodeCreatedEventName");
		}

		public static string ErrorEventInfoTypeName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ErrorEventInfoTypeName");
		}

		public static string EventsHeader()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.EventsHeader");
		}

		/// <summary>
		/// First of five initiator names: External, Scenary, Scheduler, System and User. Each reads
		/// "UnifiedLog." followed by the method name, such as
		/// "UnifiedLog.ExternalEventInitiatorName".
		/// </summary>
		public static string ExternalEventInitiatorName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ExternalEventInitiatorName");
		}

		/// <summary>
		/// Unlike most event names here, this key has no "Name" suffix; its description counterpart
		/// is EventDescriptionKeys.HttpRequestDescription.
		/// </summary>
		public static string HttpRequestEvent()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.HttpRequestEvent");
		}

		public static string InfoEventInfoTypeName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.InfoEventInfoTypeName");
		}

		public static string InfoTypesHeader()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.InfoTypesHeader");
		}

		public static string InitiatorsHeader()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.InitiatorsHeader");
		}

		public static string LeaveVideowallConfigureEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.LeaveVideowallConfigureEventName");
		}

		public static string LeaveVideowallControlEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.LeaveVideowallControlEventName");
		}

		/// <summary>
		/// Motion end and start names form a pair; their descriptions are MotionEndEventDescription
		/// and MotionStartEventDescription in the nested class.
		/// </summary>
		public static string MotionEndEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.MotionEndEventName");
		}

		public static string MotionStartEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.MotionStartEventName");
		}

		/// <summary>
		/// The only tooltip key in this class; like the rest it passes a fixed literal and does no
		/// formatting of its own.
		/// </summary>
		public static string NewItemsToolTip()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.NewItemsToolTip");
		}

		/// <summary>
		/// Outer name key for the start of reserving; the nested ReservingStarted reads a different
		/// key, "UnifiedLog.EventDescriptions.ReservingStarted", so the two can hold different
		/// texts.
		/// </summary>
		public static string ReservingStartedEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ReservingStartedEventName");
		}

		public static string ReservingStoppedEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ReservingStoppedEventName");
		}

		/// <summary>
		/// The literal uses "Scenary", while the nested description key uses "Scenario"; the lookup
		/// matches the exact literal, so changing the spelling of either literal changes which
		/// entry is read.
		/// </summary>
		public static string ScenaryEventInitiatorName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.ScenaryEventInitiatorName");
		}

		/// <summary>
		/// Scheduler initiator name; its description counterpart is
		/// EventDescriptionKeys.SchedulerEventInitiatorDescription.
		/// </summary>
		public static string SchedulerEventInitiatorName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.SchedulerEventInitiatorName");
		}

		/// <summary>
		/// First of three SSL certificate event names after the accepted one: changed, expired and
		/// was reset. Each pairs with a nested description key ending in "Description".
		/// </summary>
		public static string SslCertificateChangedEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.SslCertificateChangedEventName");
		}

		public static string SslCertificateExpiredEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.SslCertificateExpiredEventName");
		}

		public static string SslCertificateWasResetEventName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.SslCertificateWasResetEventName");
		}

		/// <summary>
		/// System initiator name; unlike Scenary, Scheduler and User, it has no matching initiator
		/// description method in the nested class.
		/// </summary>
		public static string SystemEventInitiatorName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.SystemEventInitiatorName");
		}

		/// <summary>
		/// Last of the five header keys; reads "UnifiedLog.TimeHeader".
		/// </summary>
		public static string TimeHeader()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.TimeHeader");
		}

		/// <summary>
		/// Method name and key literal are spelled the same; renaming the method leaves the key
		/// unchanged, while editing the literal points it at another entry.
		/// </summary>
		public static string UnfindedZoneName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.UnfindedZoneName");
		}

		/// <summary>
		/// User initiator name; the nested class holds three user initiator texts:
		/// UserInitiatorDescription, UserInitiatorAdditionalDescription and
		/// UserInitiatorShortAdditionalDescription.
		/// </summary>
		public static string UserEventInitiatorName()
		{
			return LocalizationStore.GetInstance().GetString("UnifiedLog.UserEventInitiatorName");
		}

		/// <summary>
		/// Groups the description keys under the longer "UnifiedLog.EventDescriptions." prefix. The
		/// nesting only changes how callers name the method, as
		/// UnifiedLogKeys.EventDescriptionKeys.X; it shares no state with the outer class. For
		/// example, Reason() reads "UnifiedLog.EventDescriptions.Reason".
		/// </summary>
		public static class EventDescriptionKeys
		{
			/// <summary>
			/// Alarm descriptions come in Accepted, New and Lost forms, each also with a
			/// "UserScenarios" variant, so six separate keys cover the alarm lifecycle texts.
			/// </summary>
			public static string AcceptedAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AcceptedAlarmDescription");
			}

			public static string AcceptedSslCertificateDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AcceptedSslCertificateDescription");
			}

			public static string AcceptedUserScenariosAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AcceptedUserScenariosAlarmDescription");
			}

			/// <summary>
			/// Connected and disconnected analog camera texts are two separate keys, not one text
			/// with a state inserted here.
			/// </summary>
			public static string AnalogCameraConnectedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AnalogCameraConnectedDescription");
			}

			public static string AnalogCameraDisconnectedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AnalogCameraDisconnectedDescription");
			}

			public static string ArchiveExportDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveExportDescription");
			}

			public static string ArchiveMarkDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveMarkDescription");
			}

			/// <summary>
			/// One of several keys in this class without a "Description" suffix, like Reason,
			/// UnknownError and NotEnoughSpaceError; callers cannot infer a key's suffix from the
			/// class name.
			/// </summary>
			public static string ArchiveNotFound()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveNotFound");
			}

			/// <summary>
			/// One of two "ReservingReason" keys, with ServerNotRespondingReservingReason; the
			/// generic word itself is the separate Reason key.
			/// </summary>
			public static string ArchiveProblemReservingReason()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveProblemReservingReason");
			}

			/// <summary>
			/// Archive and core subsystem texts are separate keys, ArchiveSubSystemDescription and
			/// CoreSubSystemDescription.
			/// </summary>
			public static string ArchiveSubSystemDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveSubSystemDescription");
			}

			public static string ArchiveWriteSpeedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ArchiveWriteSpeedDescription");
			}

			public static string AuthorizationDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AuthorizationDescription");
			}

			/// <summary>
			/// Uses the "TaskName" suffix, unlike the DisableRecordDescription and
			/// EnableRecordDescription keys read below.
			/// </summary>
			public static string AutomaticDisableRecordTaskName()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.AutomaticDisableRecordTaskName");
			}

			public static string ChangeUserPasswordFromClient()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ChangeUserPasswordFromClient");
			}

			public static string ClientMonitorDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ClientMonitorDescription");
			}

			public static string CloseClientDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CloseClientDescription");
			}

			/// <summary>
			/// First of four barrier command keys, Down and Up each in Automatic and Manual form;
			/// every combination has its own literal rather than one key plus a parameter.
			/// </summary>
			public static string CmdDownBarrierAutomaticDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CmdDownBarrierAutomaticDescription");
			}

			public static string CmdDownBarrierManualDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CmdDownBarrierManualDescription");
			}

			public static string CmdUpBarrierAutomaticDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CmdUpBarrierAutomaticDescription");
			}

			public static string CmdUpBarrierManualDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CmdUpBarrierManualDescription");
			}

			/// <summary>
			/// Common and server configuration apply texts are separate keys; the server one is
			/// ServerConfigApplyDescription.
			/// </summary>
			public static string CommonConfigApplyDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CommonConfigApplyDescription");
			}

			public static string CoreSubSystemDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.CoreSubSystemDescription");
			}

			public static string DetectedProblemsWithFunctioningHddsEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DetectedProblemsWithFunctioningHddsEventDescription");
			}

			/// <summary>
			/// The literal spells "Continious" exactly as the method name does; the key must match
			/// the resource entry character for character.
			/// </summary>
			public static string DeviceContiniousNoConnectionDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DeviceContiniousNoConnectionDescription");
			}

			public static string DeviceDoorphoneCallDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DeviceDoorphoneCallDescription");
			}

			public static string DeviceEstablishedDataConnectionDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DeviceEstablishedDataConnectionDescription");
			}

			public static string DeviceInputSignalLevelChangedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DeviceInputSignalLevelChangedDescription");
			}

			public static string DeviceNoDataConnectionDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DeviceNoDataConnectionDescription");
			}

			/// <summary>
			/// Disable and enable record texts are separate keys, and enabling also has three
			/// time-unit variants below.
			/// </summary>
			public static string DisableRecordDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.DisableRecordDescription");
			}

			public static string EnableRecordDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnableRecordDescription");
			}

			/// <summary>
			/// Hours, minutes and seconds each get their own key, so each unit has its own
			/// translated text rather than a single text with the unit chosen in code.
			/// </summary>
			public static string EnableRecordHoursDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnableRecordHoursDescription");
			}

			public static string EnableRecordMinutesDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnableRecordMinutesDescription");
			}

			public static string EnableRecordSecondsDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnableRecordSecondsDescription");
			}

			/// <summary>
			/// First of a run of "Enter" description keys for client views such as archive, client
			/// grid, client map, expert mode, multipicture mode, plan window, realtime and the
			/// unified log itself.
			/// </summary>
			public static string EnterArchiveDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterArchiveDescription");
			}

			public static string EnterArchiveDeviceDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterArchiveDeviceDescription");
			}

			public static string EnterClientGridDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterClientGridDescription");
			}

			/// <summary>
			/// The map has both an automatic and a plain enter key, read from two different
			/// entries.
			/// </summary>
			public static string EnterClientMapAutomaticDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterClientMapAutomaticDescription");
			}

			public static string EnterClientMapDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterClientMapDescription");
			}

			public static string EnterExpertModeDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterExpertModeDescription");
			}

			public static string EnterMultipictureModeDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterMultipictureModeDescription");
			}

			public static string EnterPlanWindowDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterPlanWindowDescription");
			}

			public static string EnterRealtimeDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterRealtimeDescription");
			}

			public static string EnterUnifiedLogDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterUnifiedLogDescription");
			}

			/// <summary>
			/// Video wall enter and leave descriptions pair with the four outer "EventName" keys of
			/// the same wording.
			/// </summary>
			public static string EnterVideowallConfigureDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterVideowallConfigureDescription");
			}

			public static string EnterVideowallControlDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EnterVideowallControlDescription");
			}

			/// <summary>
			/// Episode texts here are EpisodeCreated, EpisodeSaved and EpisodeSaveFailed, with
			/// LostEpisodeServiceError further down; none carries a "Description" suffix.
			/// </summary>
			public static string EpisodeCreated()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EpisodeCreated");
			}

			public static string EpisodeSaved()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EpisodeSaved");
			}

			public static string EpisodeSaveFailed()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.EpisodeSaveFailed");
			}

			/// <summary>
			/// External alarm end and start are separate keys and read independently of the outer
			/// ExternalEventInitiatorName.
			/// </summary>
			public static string ExternalAlarmEndDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ExternalAlarmEndDescription");
			}

			public static string ExternalAlarmStartDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ExternalAlarmStartDescription");
			}

			public static string FaceDetectedNotifyDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.FaceDetectedNotifyDescription");
			}

			public static string FrameSavedFromCellEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.FrameSavedFromCellEventDescription");
			}

			public static string GoHomePtzDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.GoHomePtzDescription");
			}

			public static string HttpRequestDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.HttpRequestDescription");
			}

			public static string InteractiveSearchDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.InteractiveSearchDescription");
			}

			/// <summary>
			/// A one-word key, "UnifiedLog.EventDescriptions.Intercept", with no suffix.
			/// </summary>
			public static string Intercept()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.Intercept");
			}

			public static string LeaveVideowallConfigureDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.LeaveVideowallConfigureDescription");
			}

			public static string LeaveVideowallControlDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.LeaveVideowallControlDescription");
			}

			public static string LostAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.LostAlarmDescription");
			}

			public static string LostEpisodeServiceError()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.LostEpisodeServiceError");
			}

			public static string LostUserScenariosAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.LostUserScenariosAlarmDescription");
			}

			public static string MotionEndEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.MotionEndEventDescription");
			}

			public static string MotionStartEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.MotionStartEventDescription");
			}

			public static string NewAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.NewAlarmDescription");
			}

			public static string NewUserScenariosAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.NewUserScenariosAlarmDescription");
			}

			public static string NotEnoughSpaceError()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.NotEnoughSpaceError");
			}

			/// <summary>
			/// Orion and plate recognition texts come from two separate keys.
			/// </summary>
			public static string OrionRecognizedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.OrionRecognizedDescription");
			}

			public static string PauseDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.PauseDescription");
			}

			public static string PlateRecognizedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.PlateRecognizedDescription");
			}

			/// <summary>
			/// Reads the single word entry "Reason"; the reserving-specific reasons have their own
			/// keys above and below.
			/// </summary>
			public static string Reason()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.Reason");
			}

			public static string ReLoginDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ReLoginDescription");
			}

			/// <summary>
			/// Started and stopped reserving texts are a pair; the outer class reads distinct
			/// "EventName" keys for the same events.
			/// </summary>
			public static string ReservingStarted()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ReservingStarted");
			}

			public static string ReservingStopped()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ReservingStopped");
			}

			public static string RunExternalApplicationDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.RunExternalApplicationDescription");
			}

			public static string RunWasherDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.RunWasherDescription");
			}

			public static string SaveFrameDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SaveFrameDescription");
			}

			/// <summary>
			/// Scenario, scheduler and user scenario initiator descriptions are three separate
			/// keys; the outer initiator name for scenarios uses "Scenary" instead.
			/// </summary>
			public static string ScenarioEventInitiatorDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ScenarioEventInitiatorDescription");
			}

			public static string SchedulerEventInitiatorDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SchedulerEventInitiatorDescription");
			}

			public static string SendEmailEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SendEmailEventDescription");
			}

			public static string SendSmsDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SendSmsDescription");
			}

			public static string ServerConfigApplyDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ServerConfigApplyDescription");
			}

			public static string ServerNotRespondingReservingReason()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ServerNotRespondingReservingReason");
			}

			/// <summary>
			/// Server started and stopping texts are a pair, read from separate entries.
			/// </summary>
			public static string ServerStartedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ServerStartedDescription");
			}

			public static string ServerStoppingDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.ServerStoppingDescription");
			}

			public static string SetAutoFocusDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SetAutoFocusDescription");
			}

			public static string SetCameraOutputDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SetCameraOutputDescription");
			}

			public static string SetCameraPresetInternalDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SetCameraPresetInternalDescription");
			}

			/// <summary>
			/// SSL description keys for changed, expired and was reset pair with the outer event
			/// names that share their wording.
			/// </summary>
			public static string SslCertificateChangedDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SslCertificateChangedDescription");
			}

			public static string SslCertificateExpiredDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SslCertificateExpiredDescription");
			}

			public static string SslCertificateWasResetDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.SslCertificateWasResetDescription");
			}

			/// <summary>
			/// Client type has two keys, TypeOfClient and UserClientTypeDescription, read
			/// independently.
			/// </summary>
			public static string TypeOfClient()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.TypeOfClient");
			}

			public static string UnknownError()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UnknownError");
			}

			public static string UserAlarmDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserAlarmDescription");
			}

			public static string UserClientTypeDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserClientTypeDescription");
			}

			public static string UserGroupChangedRightsDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserGroupChangedRightsDescription");
			}

			/// <summary>
			/// Three user initiator texts: additional, plain and short additional, each with its
			/// own key and no fallback from one to another in this code.
			/// </summary>
			public static string UserInitiatorAdditionalDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserInitiatorAdditionalDescription");
			}

			public static string UserInitiatorDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserInitiatorDescription");
			}

			public static string UserInitiatorShortAdditionalDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserInitiatorShortAdditionalDescription");
			}

			public static string UserScenarioDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserScenarioDescription");
			}

			public static string UserScenarioEventInitiatorDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.UserScenarioEventInitiatorDescription");
			}

			/// <summary>
			/// Watchdog not responding and reset invoked are a pair of separate keys.
			/// </summary>
			public static string WatchdogNotRespondEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.WatchdogNotRespondEventDescription");
			}

			/// <summary>
			/// Last description key; like every method in this class it calls GetInstance afresh,
			/// so nothing is kept from earlier calls.
			/// </summary>
			public static string WatchdogResetInvokedEventDescription()
			{
				return LocalizationStore.GetInstance().GetString("UnifiedLog.EventDescriptions.WatchdogResetInvokedEventDescription");
			}
		}
	}
}
