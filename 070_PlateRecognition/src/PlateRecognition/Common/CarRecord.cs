/*
 * Serializable vehicle record: plate number, car details, owner names, groups and optional
 * external identifiers. Identity for Equals rests on the plate number, compared without whitespace
 * and letter case, not on Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Markers;

namespace PlateRecognition.Common
{
	/// <summary> Данные авто </summary>
	[Serializable]
	[EventMarker]
	public class CarRecord : IEquatable<CarRecord>
	{
		/// <summary>
		/// Optional so that older serialized data deserializes; a missing value stays null and the
		/// getters return empty instead.
		/// </summary>
		[OptionalField]
		private string _externalOwnerId;

		[OptionalField]
		private string _externalSysId;

		[OptionalField]
		private string _externalId;

		[OptionalField]
		private DateTime _modificationTimeUtc;

		/// <summary>
		/// Each new record gets a fresh Guid. All strings start empty, so Like and
		/// GetLicensePlateNumberWithOutWhitespace don't hit null on a fresh object.
		/// </summary>
		public CarRecord()
		{
			Id = Guid.NewGuid();
			CarColor = string.Empty;
			CarOwnerSecondName = string.Empty;
			CarOwnerThirdName = string.Empty;
			LicensePlateNumber = string.Empty;
			CarModel = string.Empty;
			CarOwnerFirstName = string.Empty;
			Groups = new List<CarGroup>();
			AdditionalInfo = string.Empty;
		}

		/// <summary> уникальный идентификатор </summary>
		public Guid Id { get; set; }

		/// <summary> номер </summary>
		public string LicensePlateNumber { get; set; }

		/// <summary> модель </summary>
		public string CarModel { get; set; }

		/// <summary> цвет </summary>
		public string CarColor { get; set; }

		/// <summary> Фамилия владельца </summary>
		public string CarOwnerFirstName { get; set; }

		/// <summary> Имя владельца </summary>
		public string CarOwnerSecondName { get; set; }

		/// <summary> Отчество владельца </summary>
		public string CarOwnerThirdName { get; set; }

		/// <summary> группы </summary>
		public List<CarGroup> Groups { get; set; }

		/// <summary> дополнительная информация </summary>
		public string AdditionalInfo { get; set; }

		public string ExternalOwnerId
		{
			get { return _externalOwnerId ?? string.Empty; }
			set { _externalOwnerId = value; }
		}

		public string ExternalSysId
		{
			get { return _externalSysId ?? string.Empty; }
			set { _externalSysId = value; }
		}

		public string ExternalId
		{
			get { return _externalId ?? string.Empty; }
			set { _externalId = value; }
		}

		public DateTime ModificationTimeUtc
		{
			get => _modificationTimeUtc;
			set => _modificationTimeUtc = value;
		}

		/// <summary>
		/// Two records with different Ids but plates "AB 123" and "ab123" are equal.
		/// </summary>
		public bool Equals(CarRecord other)
		{
			return other != null && Like(other.LicensePlateNumber);
		}

		/// <summary>
		/// Unlike CarGroup.Like, two empty plates match. A null argument makes the Where call throw
		/// ArgumentNullException.
		/// </summary>
		public bool Like(string licensePlateNumber)
		{
			var thisName = LicensePlateNumber.Where(c => !char.IsWhiteSpace(c)).Select(char.ToUpperInvariant);
			var otherName = licensePlateNumber.Where(c => !char.IsWhiteSpace(c)).Select(char.ToUpperInvariant);
			return thisName.SequenceEqual(otherName);
		}

		/// <summary>
		/// Strips all whitespace, then upper-cases. Example: " a 123 bc " becomes "A123BC".
		/// </summary>
		public string GetLicensePlateNumberWithOutWhitespace()
		{
			return new string(LicensePlateNumber.ToCharArray().Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant();
		}
	}
}
