/*
 * An immutable entity for one vehicle owner row: the constructor copies each argument into a
 * readonly field, and read-only properties return them. The key and timestamp sit alongside these
 * and are exposed through the Entity overrides. No argument is validated, so nulls pass straight
 * through to the properties.
 */
using System;
using Replication;

namespace PlateDatabase
{
    internal class VehicleOwnerRecord : Entity
    {
        private readonly EntityKey _key;
        private readonly DateTime _timestamp;
        private readonly int _id;
        private readonly string _plate;
        private readonly string _region;
        private readonly string _lastName;
        private readonly string _firstName;
        private readonly string _patronymic;
        private readonly string _companyName;
        private readonly string _job;
        private readonly string _phone;
        private readonly string _email;
        private readonly string _carVinCode;
        private readonly string _carBrand;
        private readonly string _color;
        /// <summary>
        /// The array reference is stored as given, not copied. Groups therefore hands out the same
        /// array the caller passed in, and changes to its contents show through.
        /// </summary>
        private readonly byte[] _groups;
        private readonly string _externalId;
        private readonly string _externalSysId;
        /// <summary>
        /// CreatedAt and the timestamp are independent DateTime values, and no DateTimeKind is
        /// enforced on either.
        /// </summary>
        private readonly DateTime _createdAt;
        private readonly string _externalOwnerId;

        /// <summary>
        /// The parameter list puts externalOwnerId before createdAt, the reverse of the field
        /// declarations, so positional callers must follow this list rather than the fields.
        /// </summary>
        public VehicleOwnerRecord(EntityKey key,
            DateTime timestamp,
            int id, 
            string plate,
            string region,
            string lastName,
            string firstName,
            string patronymic,
            string companyName,
            string job,
            string phone,
            string email,
            string carVinCode,
            string carBrand,
            string color,
            byte[] groups,
            string externalId,
            string externalSysId,
            string externalOwnerId,
            DateTime createdAt)
        {
            _key = key;
            _timestamp = timestamp;
            _id = id;
            _plate = plate;
            _region = region;
            _lastName = lastName;
            _firstName = firstName;
            _patronymic = patronymic;
            _companyName = companyName;
            _job = job;
            _phone = phone;
            _email = email;
            _carVinCode = carVinCode;
            _carBrand = carBrand;
            _color = color;
            _groups = groups;
            _externalId = externalId;
            _externalSysId = externalSysId;
            _externalOwnerId = externalOwnerId;
            _createdAt = createdAt;
        }

        /// <summary>
        /// Returns the same key as GetKey.
        /// </summary>
        public EntityKey Entity2() => _key;

        public override EntityKey GetKey() => _key;

        public override DateTime Timestamp() => _timestamp;

        /// <summary>
        /// Id is a separate integer from the EntityKey, and the constructor sets the two
        /// independently.
        /// </summary>
        public int Id => _id;

        public string Plate => _plate;

        public string Region => _region;

        public string LastName => _lastName;

        public string FirstName => _firstName;

        public string Patronymic => _patronymic;

        public string CompanyName => _companyName;

        public string Job => _job;

        public string Phone => _phone;

        public string Email => _email;

        public string CarVinCode => _carVinCode;

        public string CarBrand => _carBrand;

        public string Color => _color;

        public byte[] Groups => _groups;

        public string ExternalId => _externalId;

        public string ExternalSysId => _externalSysId;

        public DateTime CreatedAt => _createdAt;

        public string ExternalOwnerId => _externalOwnerId;
    }
}
