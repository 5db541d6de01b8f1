/*
 * Event for an access-control result reported by a camera's built-in analyst. It stores the event
 * type, person and card data, and the combined authentication mode and failure reason as public
 * int and string fields, which the attributes mark as saveable and exposed to the HTTP API.
 * GetLocalizedSpecificDescription builds the text in two steps. First comes the event type text,
 * which for combined authentication is chosen by mode and may carry a failure reason. Then a
 * labelled part is appended for each non-empty person or card field.
 */
using System;
using System.Runtime.InteropServices;

using Gardalor.RealTimeFrameProviding;

using Mp4Boxes;

namespace Basic.Device.Analysts.AccessControl
{
	[EventIsUsedInHttpApiAttribute]
	[EventSaveable( EventSaveMode.Always, "CameraAccessControl", EventGenerationFrequency.Often )]
	[Guid( "377EF127-0444-49A8-967C-8E30F4603D37" )]
	[EventLocalizedName( "Plugins.Cameras.Analysts.Events.AccessControlEvent" )]
	[EventTreePath( new String[] { "EventTree.Device", "EventTree.Signals" } )]
	[ArchiveReadContext.EventRegistrationAttribute]
	[Serializable]
	public class CameraBuiltInAccessControlEvent : CameraBuiltInAnalystEvent
	{
		// The saveable indexes run from 0 to 6 across the fields, one per field.
		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 0, false, true )]
		[EventEnumDescriptionForIntField( typeof( AccessControlEventType ) )]
		[EventFieldLocalizedName( "Plugins.Cameras.Analysts.Events.EventType" )]
		public Int32 EventType;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 1, false, true )]
		[EventFieldLocalizedName( "Plugins.Cameras.Analysts.Events.PersonId" )]
		public String PersonId;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 2, false, true )]
		[EventFieldLocalizedName( "Plugins.Cameras.Analysts.Events.PersonFullName" )]
		public String PersonFullName;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 3, false, true )]
		[EventFieldLocalizedName( "Plugins.Cameras.Analysts.Events.PersonAccessLevel" )]
		public String PersonAccessLevel;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 4, false, true )]
		[EventFieldLocalizedName( "Plugins.Cameras.Analysts.Events.CardNumber" )]
		public String CardNumber;

		// These two fields have no localized name and are left out of the field list in the
		// description. They only affect the event type text.
		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 5, false, true )]
		public Int32 CombinedAuthenticationMode;

		[EventFieldIsUsedInHttpApiAttribute]
		[EventFieldSaveableOrScenariesUsable( 6, false, true )]
		public Int32 CombinedAuthenticationFailureReason;

		// The enum arguments are cast to Int32 so that the stored fields are plain integers.
		public CameraBuiltInAccessControlEvent( AccessControlEventType eventType, string personId, string personFullName, string personAccessLevel,
			string cardNumber, AccessControlCombinedAuthenticationMode combinedAuthenticationMode,
			AccessControlCombinedAuthenticationFailureReason combinedAuthenticationFailureReason ) : base()
		{
			EventType = (int)eventType;
			PersonId = personId;
			PersonFullName = personFullName;
			PersonAccessLevel = personAccessLevel;
			CardNumber = cardNumber;
			CombinedAuthenticationMode = (Int32)combinedAuthenticationMode;
			CombinedAuthenticationFailureReason = (Int32)combinedAuthenticationFailureReason;
		}

		// Example: a type text "T", with PersonId "17" and the other fields null or empty, gives
		// "T. <localized PersonId label>: 17".
		protected override string GetLocalizedSpecificDescription()
		{
			string eventType = GetEventTypeText();

			string personId = GetLocalizedDescriptionPart( PersonId,
				"Plugins.Cameras.Analysts.Events.PersonId" );

			string personFullName = GetLocalizedDescriptionPart( PersonFullName,
				"Plugins.Cameras.Analysts.Events.PersonFullName" );

			string personAccessLevel = GetLocalizedDescriptionPart( PersonAccessLevel,
				"Plugins.Cameras.Analysts.Events.PersonAccessLevel" );

			string cardNumber = GetLocalizedDescriptionPart( CardNumber,
				"Plugins.Cameras.Analysts.Events.CardNumber" );

			return eventType + personId + personFullName + personAccessLevel + cardNumber;
		}

		private string GetEventTypeText()
		{
			// Only the two combined authentication types get a custom text. Any other value is
			// described through its AccessControlEventType enum description.
			if( EventType == (Int32)AccessControlEventType.CombinedAuthenticationPassed )
			{
				return GetPassedCombinedAuthenticationEventTypeText();
			}

			if( EventType == (Int32)AccessControlEventType.CombinedAuthenticationFailed )
			{
				return GetFailedCombinedAuthenticationEventTypeText();
			}

			return EnumExtensions.GetLocalizedDescription( (AccessControlEventType)EventType );
		}

		private string GetPassedCombinedAuthenticationEventTypeText()
		{
			// FaceAndCard uses its own localization key. Any other mode falls back to the generic
			// enum description.
			if( CombinedAuthenticationMode == (Int32)AccessControlCombinedAuthenticationMode.FaceAndCard )
			{
				return StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.AccessControlFaceAndCardAuthPassed" );
			}

			return EnumExtensions.GetLocalizedDescription( AccessControlEventType.CombinedAuthenticationPassed );
		}

		private string GetFailedCombinedAuthenticationEventTypeText()
		{
			string displayedText;

			if( CombinedAuthenticationMode == (Int32)AccessControlCombinedAuthenticationMode.FaceAndCard )
			{
				displayedText = StringTransformerProvider.Transform( "Plugins.Cameras.Analysts.Events.AccessControlFaceAndCardAuthFailed" );
			}
			else
			{
				displayedText = EnumExtensions.GetLocalizedDescription( AccessControlEventType.CombinedAuthenticationFailed );
			}

			string reasonText = String.Empty;

			// NotDefined adds nothing. Any other reason is appended after ". ", giving "<failed
			// text>. <reason text>".
			if( CombinedAuthenticationFailureReason !=
				(Int32)AccessControlCombinedAuthenticationFailureReason.NotDefined )
			{
				string reason = EnumExtensions.GetLocalizedDescription(
					(AccessControlCombinedAuthenticationFailureReason)CombinedAuthenticationFailureReason );

				reasonText = ". " + reason;
			}

			return displayedText + reasonText;
		}

		private string GetLocalizedDescriptionPart( string eventFieldValue, string eventFieldLocalizationKey )
		{
			// Null or empty values give an empty part, so absent fields leave no stray separators
			// or labels.
			if( String.IsNullOrEmpty( eventFieldValue ) )
			{
				return String.Empty;
			}

			string eventFieldLocalizedName = StringTransformerProvider.Transform( eventFieldLocalizationKey );
			return ". " + eventFieldLocalizedName + ": " + eventFieldValue;
		}
	}
}
