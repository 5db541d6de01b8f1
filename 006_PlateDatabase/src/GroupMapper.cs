/*
 * Stores alarm-zone group records in the GROUPS table through the FirebirdRepository hooks,
 * setting SQL text on the supplied command before binding parameters. Insert and update both cast
 * the entity to AlarmZoneRecord and share the static AssignParameters. Delete and read deal only
 * in the ID GUID, and MapCarRecord rebuilds a full record from columns taken in SelectColumns
 * order.
 */
using System;
using FirebirdSql.Data.FirebirdClient;

namespace PlateDatabase {

    internal class GroupMapper : FirebirdRepository {

        public GroupMapper(FirebirdConnection session) : base(session) { }

        protected override string TableName {
            get { return "GROUPS"; }
        }

        protected override string DateColumnName {
            get { return "TIMESTMP"; }
        }

        protected override string SelectColumns {
            get { return $"ID, NAME, COLOR, ISALARM, ISBARRIER, {DateColumnName}, EXTERNALID, EXTERNALSYSID, MODIFICATIONTIME"; }
        }

        protected override void SetInsertParameters(Replication.Entity a, FbCommand c) {
            c.CommandText = $"INSERT INTO {TableName}({SelectColumns}) VALUES (@Id, @Name, @Color, @IsAlarm, @IsBarrier, @Timestmp, @ExternalId, @ExternalSysId, @ModificationTime);";
            // An entity that is not an AlarmZoneRecord fails this cast before any parameter is
            // bound, although CommandText has already been set.
            AssignParameters((AlarmZoneRecord)a, c.Parameters);
        }

        protected override void SetDeleteParameters(Replication.EntityKey a, FbCommand c) {
            c.CommandText = $"DELETE FROM {TableName} WHERE ID=@Id";

            var objU = ( Replication.EntityId )a;

            var prmId = new FbParameter( "@Id", FbDbType.Guid ) { Value = objU.Value };
            c.Parameters.Add(prmId);
        }

        protected override void PrepareReadCommand(FbCommand a) {
            a.CommandText = $"SELECT ID FROM {TableName}";
        }

        protected override void SetUpdateParameters(Replication.Entity a, FbCommand c) {
            // All columns except ID are replaced, and the WHERE clause depends on @Id being bound
            // by AssignParameters along with the rest.
            c.CommandText = $"UPDATE {TableName} SET NAME=@Name, COLOR=@Color, ISALARM=@IsAlarm, ISBARRIER=@IsBarrier, TIMESTMP=@Timestmp, EXTERNALID=@ExternalId, EXTERNALSYSID=@ExternalSysId, MODIFICATIONTIME=@ModificationTime WHERE ID=@Id;";
            AssignParameters((AlarmZoneRecord)a, c.Parameters);
        }

        protected override Replication.Entity MapCarRecord(FbDataReader a) {
            var objId = a.GetGuid( 0 );
            var name = a.GetString( 1 );
            // COLOR, ISALARM and ISBARRIER are read as Int32 and passed through unchanged,
            // matching the Integer parameters they are written with.
            var color = a.GetInt32( 2 );
            var isAlarm = a.GetInt32( 3 );
            var isBarrier = a.GetInt32( 4 );
            var timestamp = a.GetInt64( 5 );
            var externalId = a.GetString( 6 );
            var externalSysId = a.GetString( 7 );
            // The stored time is only relabelled as UTC, not converted.
            var modificationTime = DateTime.SpecifyKind( a.GetDateTime( 8 ), DateTimeKind.Utc );

            var id = new Replication.EntityId(objId);
            // TIMESTMP holds the ToBinary form written by AssignParameters, so it is decoded by
            // ToUtcDateTime rather than read as a date.
            var ts = ToUtcDateTime(timestamp);
            return new AlarmZoneRecord(id, ts, name, color, isAlarm, isBarrier, externalId, externalSysId, modificationTime);
        }

        protected override Replication.EntityKey MapEntity(FbDataReader a) {
            var objId = a.GetGuid( 0 );
            return new Replication.EntityId(objId);
        }

        private static void AssignParameters(AlarmZoneRecord a, FbParameterCollection c) {
            var objId = ( Replication.EntityId )a.Entity3();
            var prmId = new FbParameter("@Id", FbDbType.Guid, 16) { Value = objId.Value };
            c.Add(prmId);

            var prmName = new FbParameter("@Name", FbDbType.VarChar, 64) { Value = a.Name };
            c.Add(prmName);

            var prmColor = new FbParameter("@Color", FbDbType.Integer) { Value = a.Color };
            c.Add(prmColor);

            var prmIsAlarm = new FbParameter("@IsAlarm", FbDbType.Integer) { Value = a.IsAlarm };
            c.Add(prmIsAlarm);

            var prmIsBarrier = new FbParameter("@IsBarrier", FbDbType.Integer) { Value = a.IsBarrier };
            c.Add(prmIsBarrier);

            var prmTimestmp = new FbParameter("@Timestmp", FbDbType.BigInt) { Value = a.Timestamp().ToBinary() };
            c.Add(prmTimestmp);

            var prmExternalId = new FbParameter("@ExternalId", FbDbType.VarChar, 36) { Value = a.ExternalId };
            c.Add(prmExternalId);

            var prmExternalSysId = new FbParameter("@ExternalSysId", FbDbType.VarChar, 64) { Value = a.ExternalSysId };
            c.Add(prmExternalSysId);

            var prmModificationTime = new FbParameter("@ModificationTime", FbDbType.TimeStamp) { Value = a.UpdatedAt };
            // MODIFICATIONTIME is written from UpdatedAt here.
            c.Add(prmModificationTime);
        }
    }
}
