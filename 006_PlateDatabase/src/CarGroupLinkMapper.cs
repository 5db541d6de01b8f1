/*
 * Reads and writes the C_X_G rows that link a car GUID to a group GUID, each stamped with a BIGINT
 * timestamp, by filling in the SQL hooks of FirebirdRepository. Insert and update both go through
 * AssignParameters, which adds the key parameters before @Timestmp. Delete binds only the key, and
 * the read command returns just the two ids that MapEntity turns into a CarGroupKey.
 */
using FirebirdSql.Data.FirebirdClient;

namespace PlateDatabase {

    internal partial class CarGroupLinkMapper : FirebirdRepository {

        public CarGroupLinkMapper(FirebirdConnection session) : base(session) { }

        protected override string TableName {
            get { return "C_X_G"; }
        }

        protected override string DateColumnName {
            get { return "TIMESTMP"; }
        }

        protected override string SelectColumns {
            get { return $"CAR_ID, GROUP_ID, {DateColumnName}"; }
        }

        protected override void SetInsertParameters(Replication.Entity a, FbCommand c) {
            c.CommandText = $"INSERT INTO {TableName}({SelectColumns}) VALUES (@cid, @gid, @Timestmp);";
            AssignParameters( a, c.Parameters );
        }

        protected override void SetDeleteParameters(Replication.EntityKey a, FbCommand c) {
            c.CommandText = $"DELETE FROM {TableName} WHERE CAR_ID=@cid AND GROUP_ID=@gid ";
            AssignKeyParameters(a, c.Parameters);
        }

        protected override void PrepareReadCommand(FbCommand a) {
            a.CommandText = $"SELECT CAR_ID, GROUP_ID FROM {TableName}";
        }

        protected override void SetUpdateParameters(Replication.Entity a, FbCommand c) {
            // The two ids make up the whole key and TIMESTMP is the only other column, so an
            // update can change nothing but the stamp.
            c.CommandText = $"UPDATE {TableName} SET {DateColumnName}=@Timestmp WHERE CAR_ID=@cid AND GROUP_ID=@gid;";
            AssignParameters(a, c.Parameters);
        }

        protected override Replication.Entity MapCarRecord(FbDataReader a) {
            var carId = a.GetGuid( 0 );
            var groupId = a.GetGuid( 1 );
            // Ordinal 2 exists only when the query uses SelectColumns; the ids-only read command
            // returns two columns.
            var timestamp = a.GetInt64( 2 );
            var key = new Replication.CarGroupKey(carId, groupId);
            var ts = ToUtcDateTime(timestamp);
            return new RecordStamp(key, ts);
        }

        protected override Replication.EntityKey MapEntity(FbDataReader a) {
            var carId = a.GetGuid( 0 );
            var groupId = a.GetGuid( 1 );
            return new Replication.CarGroupKey(carId, groupId);
        }

        private void AssignParameters(Replication.Entity a, FbParameterCollection c) {
            AssignKeyParameters(a.GetKey(), c);
            var prmTimestmp = new FbParameter("@Timestmp", FbDbType.BigInt) { Value = a.Timestamp().ToBinary() };
            c.Add(prmTimestmp);
        }
    }
}
