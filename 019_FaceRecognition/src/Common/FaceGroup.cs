/*
 * Face group identified by Id, with a name, an integer color, an intercept flag and external ids.
 * Equality compares Id only, so List<FaceGroup> lookups such as Contains match groups whose other
 * fields differ.
 */
using System;
using System.Runtime.Serialization;

namespace FaceRecognition.Common
{
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class FaceGroup : IEquatable<FaceGroup>
    {
        /// <summary>
        /// OptionalField lets streams lacking these fields still deserialize; the getters below
        /// then turn a null id into an empty string.
        /// </summary>
        [OptionalField]
        private string _externalSysId;

        [OptionalField]
        private string _externalId;

        [OptionalField]
        private DateTime _modificationTimeUtc;

        /// <summary>
        /// ModificationTimeUtc is not set here and stays default(DateTime) until assigned.
        /// </summary>
        public FaceGroup(Guid id, string externalId, string name, int color, bool intercept = false,
           string externalSysId = "")
        {
            Id = id;
            Name = name;
            Color = color;
            Intercept = intercept;
            ExternalId = externalId;
            ExternalSysId = externalSysId;
        }

        #region Properties

        public Guid Id { get; set; }
        
        public string Name { get; set; }

        public int Color { get; set; }

        public bool Intercept { get; set; }

        public string ExternalSysId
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

        #endregion

        public bool Equals(FaceGroup other) => other != null && Id == other.Id;
    }
}
