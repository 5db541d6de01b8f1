/*
 * Person record with names, groups, free-form info, external ids and creation and modification
 * times, identified by a Guid assigned at construction. Optional fields let streams without them
 * deserialize, and the OnDeserialized hook then fills the creation time from the modification
 * time. Equality and hashing rest on Id alone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FaceRecord
    {
        public FaceRecord()
        {
            Id = Guid.NewGuid();
            LastName = string.Empty;
            FirstName = string.Empty;
            Patronymic = string.Empty;
            Groups = new List<FaceGroup>();
            AdditionalInfo = string.Empty;
            CreationTimeUtc = DateTime.UtcNow;
        }

        [OptionalField]
        private string _externalSysId;

        [OptionalField]
        private string _externalId;

        [OptionalField]
        private DateTime _modificationTimeUtc;

        [OptionalField]
        private DateTime? _creationTimeUtc;

        #region Properties

        public Guid Id { get; set; }

        public int UserId { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string Patronymic { get; set; }

        public List<FaceGroup> Groups { get; set; }

        public string AdditionalInfo { get; set; }

        public string ExternaSyslId
        {
            get => _externalSysId ?? string.Empty;
            set => _externalSysId = value;
        }

        public string ExternalId
        {
            get => _externalId ?? string.Empty;
            set => _externalId = value;
        }

        public DateTime ModificationTimeUtc
        {
            get => _modificationTimeUtc;
            set => _modificationTimeUtc = value;
        }

        public DateTime CreationTimeUtc
        {
            get => _creationTimeUtc ?? DateTime.MinValue;
            set => _creationTimeUtc = value;
        }

        /// <summary>
        /// Parts are joined with single spaces and only outer spaces are trimmed: "A", "B", ""
        /// gives "A B", while "A", "", "C" gives "A  C" with two inner spaces.
        /// </summary>
        public string FullName => (LastName + " " + FirstName + " " + Patronymic).Trim(' ');

        #endregion

        /// <summary>
        /// Another FaceRecord matches on Id; any other object, null included, fails the base
        /// reference check.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FaceRecord frObj)
            {
                return Id == frObj.Id;
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// A constant hash agrees with the Id-based Equals for any pair of records.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            if (!_creationTimeUtc.HasValue)
                _creationTimeUtc = _modificationTimeUtc;
        }
    }
}
