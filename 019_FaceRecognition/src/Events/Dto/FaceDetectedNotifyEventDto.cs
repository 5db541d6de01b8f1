/*
 * Transfer object for a face-detected event, filled by the event converter with names, identity,
 * similarity, the group list, a Base64 image and the face rectangle.
 */
using System;
using System.Collections.Generic;
using Gardalor.Events.Dto;

namespace FaceRecognition.Events.Dto
{
	[Serializable]
	[MustHavePointer]
	internal class FaceDetectedNotifyEventDto : EventDtoBase
	{
        public FaceDetectedNotifyEventDto() : base(nameof(FaceDetectedNotifyEvent))
        {

        }
        public Guid FaceId { get; set; }
		public DateTime EventTime { get; set; }
		public bool IsIdentified { get; set; }
		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string Patronymic { get; set; }
        public string AdditionalInfo { get; set; }
        public int Age { get; set; }
		/// <summary>
		/// Gender and Emotion are the integer values of the event's enum-derived fields.
		/// </summary>
		public int Gender { get; set; }
		public double Similarity { get; set; }
		public List<string> Groups { get; set; }
		public string FaceImageBase64 { get; set; }
		/// <summary>
		/// The Rec fields hold the event's FaceTop, FaceLeft, FaceWidth and FaceHeight unchanged.
		/// </summary>
		public double RecTop { get; set; }
		public double RecLeft { get; set; }
		public double RecWidth { get; set; }
		public double RecHeight { get; set; }
		public int Emotion { get; set; }
	}
}
