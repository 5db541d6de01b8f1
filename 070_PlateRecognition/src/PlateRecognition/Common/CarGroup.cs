/*
 * Serializable vehicle group carrying display and behavior flags and optional external
 * identifiers. Groups are equal by Id alone, while Like compares names loosely, ignoring
 * whitespace and letter case.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Markers;

namespace PlateRecognition.Common
{
	/// <summary> Группа авто </summary>
	[Serializable]
	[EventMarker]
	public class CarGroup : IEquatable<CarGroup>
	{
		/// <summary>
		/// Marked optional so that serialized data without these fields still deserializes; a
		/// missing value stays null and the getters map it to empty.
		/// </summary>
		[OptionalField]
		string _externalSysId;

		[OptionalField]
		string _externalId;

		[OptionalField]
		private DateTime _modificationTimeUtc;

		/// <summary>
		/// The parameterless form gives Guid.Empty as the Id, empty strings and zero color.
		/// </summary>
		public CarGroup() : this(Guid.Empty, string.Empty, string.Empty, string.Empty, 0, false, false)
		{
		}

		public CarGroup(Guid id, string name, int color) : this(id, string.Empty, string.Empty, name, color, false, false)
		{
		}

		public CarGroup(Guid id, string name, int color, bool intercept) : this(id, string.Empty, string.Empty, name, color, intercept, false)
		{
		}

		public CarGroup(Guid id, string name, int color, bool intercept, bool openBarrier) : this(id, string.Empty, string.Empty, name, color, intercept, openBarrier)
		{
		}

		public CarGroup(Guid id, string externalId, string externalSysId, string name, int color, bool intercept, bool openBarrier)
		{
			Id = id;
			Name = name;
			Color = color;
			Intercept = intercept;
			OpenBarrier = openBarrier;
			ExternalId = externalId;
			ExternalSysId = externalSysId;
		}


		/// <summary> Уникальный идентификатор группы авто</summary>
		public Guid Id { get; set; }

		/// <summary> Наименование группы авто</summary>
		public string Name { get; set; }

		/// <summary> Цвет рамки выделения</summary>
		public int Color { get; set; }

		/// <summary> Перехватывать ТС в группе на обработку оператором</summary>
		public bool Intercept { get; set; }

		/// <summary> Выдавать сигнал на открытие шлагбаума</summary>
		public bool OpenBarrier { get; set; }

		public string ExternalSysId
		{
			// A null stored value reads back as an empty string.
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
		/// Only Id is compared, so groups with different names but the same Id are equal.
		/// </summary>
		public bool Equals(CarGroup other)
		{
			return other != null && Id == other.Id;
		}

		/// <summary>
		/// Compares after removing whitespace and upper-casing both sides. Example: "vip 1" is like
		/// "VIP1". If either name is null or empty the result is false, so two empty names never
		/// match.
		/// </summary>
		public bool Like(string name)
		{
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(Name))
				return false;

			var thisName = name.Where(c => !char.IsWhiteSpace(c)).Select(char.ToUpperInvariant);
			var otherName = Name.Where(c => !char.IsWhiteSpace(c)).Select(char.ToUpperInvariant);
			return thisName.SequenceEqual(otherName);
		}
	}
}
