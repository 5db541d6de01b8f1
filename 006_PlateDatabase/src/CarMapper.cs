/*
 * Persists vehicle-owner records in the CARS table through the FirebirdRepository hooks: each
 * override writes SQL into the supplied command and then binds parameters. MapCarRecord and
 * MapEntity turn reader rows back into a VehicleOwnerRecord or a bare EntityId. Insert and update
 * share AssignParameters, so both statements rely on the same twenty named parameters, while
 * delete binds only @Id. The SelectColumns list, the INSERT placeholders and the reader ordinals
 * are kept in one order, so a column added to one must be added to all three.
 */
using System;
using FirebirdSql.Data.FirebirdClient;

namespace PlateDatabase {

    internal class CarMapper : FirebirdRepository {

        public CarMapper(FirebirdConnection session) : base(session) { }

        protected override string TableName {
            get { return "CARS"; }
        }

        protected override string DateColumnName {
            get { return "TIMESTMP"; }
        }

        protected override string SelectColumns {
            get { return $"ID, USERID, PLATE, FORMATPLATE, LASTNAME, FIRSTNAME, PATRONYMIC, COMPANYNAME, JOB, PHONE, ADDITIONALINFO, CARVINCODE, CARBRAND, COLOR, GROUPS, {DateColumnName}, EXTERNALID, EXTERNALSYSID, EXTERNALOWNERID, MODIFICATIONTIME"; }
        }

        protected override void SetInsertParameters(Replication.Entity obj, FbCommand c) {
            c.CommandText = $"INSERT INTO {TableName}({SelectColumns}) VALUES (@Id, @UID, @Plate, @PlateFormat, @LastName, @FirstName, @Patronymic, @CompanyName, @Job, @Phone, @AddInfo, @CarVinCode, @CarBrand, @Color, @Groups, @Timestmp, @ExternalId, @ExternalSysId, @ExternalOwnerId, @ModificationTime);";
            var objt = ( VehicleOwnerRecord )obj;
            AssignParameters( objt, c.Parameters );
        }

        protected override void SetDeleteParameters(Replication.EntityKey obj, FbCommand c) {
            c.CommandText = $"DELETE FROM {TableName} WHERE ID=@Id";

            // Deletes address cars by a single GUID, so the key must be an EntityId; any other key
            // type fails this cast with an InvalidCastException before the command runs.
            var objt = ( Replication.EntityId )obj;

            var prmId = new FbParameter("@Id", FbDbType.Guid) { Value = objt.Value };
            c.Parameters.Add(prmId);
        }

        protected override void PrepareReadCommand(FbCommand a) {
            // Only the id is selected here, which matches MapEntity, since it reads nothing past
            // ordinal 0.
            a.CommandText = $"SELECT ID FROM {TableName}";
        }

        protected override void SetUpdateParameters(Replication.Entity a, FbCommand c) {
            // Each stored column except ID is replaced by the record's current value; there is no
            // partial update.
            c.CommandText = $"UPDATE {TableName} SET userid=@UID, plate=@Plate, formatplate=@PlateFormat, lastname=@LastName, firstname=@FirstName, patronymic=@Patronymic, companyname=@CompanyName, job=@Job, phone=@Phone, additionalinfo=@AddInfo, carvincode=@CarVinCode, carbrand=@CarBrand, color=@Color, groups=@Groups, timestmp=@Timestmp, externalid=@ExternalId, externalsysid=@ExternalSysId, externalownerid=@ExternalOwnerId, modificationtime=@ModificationTime WHERE ID=@Id;";
            var objt = ( VehicleOwnerRecord )a;
            AssignParameters( objt, c.Parameters );
        }

        protected override Replication.Entity MapCarRecord(FbDataReader a) {
            var objId = a.GetGuid( 0 );
            var userId = a.GetInt32( 1 );
            var plate = a.GetString( 2 );
            var plateFormat = a.GetString( 3 );
            var lastName = a.GetString( 4 );
            var firstName = a.GetString( 5 );
            var patronymic = a.GetString( 6 );
            var companyName = a.GetString( 7 );
            var job = a.GetString( 8 );
            var phone = a.GetString( 9 );
            var addInfo = a.GetString( 10 );
            var carVinCode = a.GetString( 11 );
            var carBrand = a.GetString( 12 );
            var color = a.GetString( 13 );
            // Reading through GetValue with as turns a GROUPS value that is not a byte array,
            // DBNull included, into null instead of throwing.
            var groups = a.GetValue( 14 ) as byte[];
            var timestamp = a.GetInt64( 15 );
            var externalId = a.GetString( 16 );
            var externalSysId = a.GetString( 17 );
            var externalOwnerId = a.GetString( 18 );
            // SpecifyKind only relabels the value as UTC; the clock reading stored in
            // MODIFICATIONTIME is not shifted, so it is taken to be UTC as stored.
            var modificationTime = DateTime.SpecifyKind( a.GetDateTime( 19 ), DateTimeKind.Utc );

            var id = new Replication.EntityId(objId);
            var ts = ToUtcDateTime(timestamp);
            return new VehicleOwnerRecord(id, ts, userId, plate, plateFormat, lastName, firstName, patronymic, companyName, job, phone, addInfo, carVinCode, carBrand, color, groups, externalId, externalSysId, externalOwnerId, modificationTime);
        }

        protected override Replication.EntityKey MapEntity(FbDataReader a) {
            var objId = a.GetGuid( 0 );
            return new Replication.EntityId(objId);
        }

        private void AssignParameters(VehicleOwnerRecord a, FbParameterCollection c) {
            // The GUID for @Id comes from Entity2(), cast to EntityId, rather than from the
            // record's Id, which feeds @UID.
            var objId = ( Replication.EntityId )a.Entity2();
            var prmId = new FbParameter("@Id", FbDbType.Guid) { Value = objId.Value };
            c.Add(prmId);

            // USERID is written from the record's Id; it is read back as an Int32.
            var prmUID = new FbParameter("@UID", FbDbType.BigInt) { Value = a.Id };
            c.Add(prmUID);

            var prmPlate = new FbParameter("@Plate", FbDbType.VarChar, 64) { Value = a.Plate };
            c.Add(prmPlate);

            // FORMATPLATE is filled from the record's Region, and further down ADDITIONALINFO is
            // filled from Email and MODIFICATIONTIME from CreatedAt; the reader passes those
            // columns back as plateFormat, addInfo and modificationTime.
            var prmPlateFormat = new FbParameter("@PlateFormat", FbDbType.VarChar, 64) { Value = a.Region };
            c.Add(prmPlateFormat);

            var prmLastName = new FbParameter("@LastName", FbDbType.VarChar, 64) { Value = a.LastName };
            c.Add(prmLastName);

            var prmFirstName = new FbParameter("@FirstName", FbDbType.VarChar, 64) { Value = a.FirstName };
            c.Add(prmFirstName);

            var prmPatronymic = new FbParameter("@Patronymic", FbDbType.VarChar, 64) { Value = a.Patronymic };
            c.Add(prmPatronymic);

            var prmCompanyName = new FbParameter("@CompanyName", FbDbType.VarChar, 64) { Value = a.CompanyName };
            c.Add(prmCompanyName);

            var prmJob = new FbParameter("@Job", FbDbType.VarChar, 64) { Value = a.Job };
            c.Add(prmJob);

            var prmPhone = new FbParameter("@Phone", FbDbType.VarChar, 64) { Value = a.Phone };
            c.Add(prmPhone);

            var prmAddInfo = new FbParameter("@AddInfo", FbDbType.VarChar, 64) { Value = a.Email };
            c.Add(prmAddInfo);

            var prmCarVinCode = new FbParameter("@CarVinCode", FbDbType.VarChar, 64) { Value = a.CarVinCode };
            c.Add(prmCarVinCode);

            var prmCarBrand = new FbParameter("@CarBrand", FbDbType.VarChar, 64) { Value = a.CarBrand };
            c.Add(prmCarBrand);

            var prmColor = new FbParameter("@Color", FbDbType.VarChar, 64) { Value = a.Color };
            c.Add(prmColor);

            // GROUPS is bound as a Firebird array, while MapCarRecord reads the same column back
            // as a byte array.
            var prmGroups = new FbParameter("@Groups", FbDbType.Array) { Value = a.Groups };
            c.Add(prmGroups);

            // ToBinary packs the DateTimeKind into the top bits with the ticks below, so for a UTC
            // time the stored BIGINT is not a plain tick count; values read back go through
            // ToUtcDateTime.
            var prmTimestmp = new FbParameter("@Timestmp", FbDbType.BigInt) { Value = a.Timestamp().ToBinary() };
            c.Add(prmTimestmp);

            var prmExternalId = new FbParameter("@ExternalId", FbDbType.VarChar, 36) { Value = a.ExternalId };
            c.Add(prmExternalId);

            var prmExternalSysId = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) { Value = a.ExternalSysId };
            c.Add(prmExternalSysId);

            var prmExternalOwnerId = new FbParameter("@ExternalOwnerId", FbDbType.VarChar, 64) { Value = a.ExternalOwnerId };
            c.Add(prmExternalOwnerId);

            var prmModificationTime = new FbParameter("@ModificationTime", FbDbType.TimeStamp) { Value = a.CreatedAt };
            c.Add(prmModificationTime);
        }
    }
}
