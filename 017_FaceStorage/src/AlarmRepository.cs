/*
 * Maps alarm group records to rows of the table named by DbTableNames.GetGroupsTableName. It
 * supplies the SQL text, parameters and row readers that FirebirdRepositoryBase runs for paging,
 * counting, key listing and batch insert, update and delete. Rows are keyed by a single GUID in
 * ID. TIMESTMP holds the record's Timestamp as a DateTime.ToBinary long, so the base class can
 * compare and order it as a number, while MODIFICATIONTIME holds LastModified as a native
 * timestamp. Insert and update share AddParameters, so both bind the same eight named values.
 */
using System;
using System.Data.Common;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    internal class AlarmRepository : FirebirdRepositoryBase
    {
        public AlarmRepository( FirebirdConnectionWrapper connectionWrapper ) : base( connectionWrapper )
        {
        }


        protected override string TableName()
        {
            return DbTableNames.GetGroupsTableName();
        }

        protected override string TimestampColumn()
        {
            return "TIMESTMP";
        }

        protected override string ColumnList()
        {
            // Column order here fixes the reader indices in ReadRecord (ID is 0, TIMESTMP is 7)
            // and is reused as the INSERT column list, so reordering or adding a column means
            // changing both places together.
            return "ID, NAME, COLOR, ISALARM, EXTERNALID, EXTERNALSYSID, MODIFICATIONTIME, TIMESTMP";
        }

        protected override void SetSelectKeyText( FbCommand command )
        {
            command.CommandText = "SELECT ID FROM " + TableName();
        }

        protected override ArchiveSearch.KeyEntity ReadKey( FbDataReader reader )
        {
            return new ArchiveSearch.EntityId( reader.GetGuid( 0 ) );
        }

        protected override void SetInsertCommand( ArchiveSearch.Entity entity, FbCommand command )
        {
            command.CommandText =
                "INSERT INTO " + TableName() + "(" + ColumnList() + ") " +
                "VALUES (@Id, @Name, @Color, @IsAlarm, @ExternalId, @ExternalSysId, @ModificationTime, @Timestmp);";

            // The cast throws InvalidCastException when the base class hands in an entity that is
            // not an AlarmGroupRecord.
            AddParameters( ( AlarmGroupRecord ) entity, command.Parameters );
        }

        protected override void SetUpdateCommand( ArchiveSearch.Entity entity, FbCommand command )
        {
            command.CommandText =
                "UPDATE " + TableName() + " SET NAME=@Name, COLOR=@Color, ISALARM=@IsAlarm, EXTERNALID=@ExternalId, EXTERNALSYSID=@ExternalSysId, MODIFICATIONTIME=@ModificationTime, TIMESTMP=@Timestmp " +
                "WHERE ID=@Id;";

            // Binds the same parameter set as insert, with @Id used only in the WHERE clause; an
            // ID with no matching row updates nothing, and the base class does not check the
            // affected-row count.
            AddParameters( ( AlarmGroupRecord ) entity, command.Parameters );
        }

        protected override void SetDeleteCommand( ArchiveSearch.KeyEntity key, FbCommand command )
        {
            command.CommandText = "DELETE FROM " + TableName() + " WHERE ID=@Id";

            // Only EntityId keys are accepted here; any other KeyEntity type fails this cast.
            var id = ( ArchiveSearch.EntityId ) key;

            var pId = new FbParameter( "@Id", FbDbType.Guid )
            {
                Value = id.jgGlwGXDsGA
            };

            command.Parameters.Add( pId );
        }

        protected override ArchiveSearch.Entity ReadRecord( FbDataReader reader )
        {
            var globalId = reader.GetGuid( 0 );
            var name = reader.GetString( 1 );
            var color = reader.GetInt32( 2 );
            var isAlarm = reader.GetInt32( 3 );
            var externalId = reader.GetString( 4 );
            var externalSysId = reader.GetString( 5 );
            var eventTimeUtc = reader.GetDateTime( 6 );
            var timestampVal = reader.GetInt64( 7 );

            var id = new ArchiveSearch.EntityId( globalId );

            // TIMESTMP is read back through ToUtcDateTime, the inverse of the ToBinary call in
            // AddParameters, so a Utc timestamp written by this class comes back as the same
            // instant.
            var timestamp = FirebirdRepositoryBase.ToUtcDateTime( timestampVal );

            return new AlarmGroupRecord(
                id,
                timestamp,
                name,
                color,
                isAlarm,
                externalId,
                externalSysId,
                eventTimeUtc
            );
        }

        private static void AddParameters(
            AlarmGroupRecord record,
            FbParameterCollection parameters
        )
        {
            // Owner carries the record's key, which for an alarm group is an EntityId alone.
            var id = ( ArchiveSearch.EntityId )record.Owner;

            var pId = new FbParameter( "@Id", FbDbType.Guid, 16 )
            {
                Value = id.jgGlwGXDsGA
            };
            parameters.Add( pId );

            var pName = new FbParameter( "@Name", FbDbType.VarChar, 64 )
            {
                Value = record.Name
            };
            parameters.Add( pName );

            var pColor = new FbParameter( "@Color", FbDbType.Integer )
            {
                Value = record.Color
            };
            parameters.Add( pColor );

            var pIsAlarm = new FbParameter( "@IsAlarm", FbDbType.Integer )
            {
                Value = record.IsAlarm
            };
            parameters.Add( pIsAlarm );

            var pExternalId = new FbParameter( "@ExternalId", FbDbType.VarChar, 36 )
            {
                Value = record.ExternalId
            };
            parameters.Add( pExternalId );

            var pExternalSysId = new FbParameter( "@ExternalSysId", FbDbType.VarChar, 64 )
            {
                Value = record.ExternalSysId
            };
            parameters.Add( pExternalSysId );

            var pEventTime = new FbParameter( "@ModificationTime", FbDbType.TimeStamp )
            {
                Value = record.LastModified
            };
            parameters.Add( pEventTime );

            // Stored as a ToBinary long rather than a SQL timestamp so GetLastTimestamp,
            // CountSince and GetPage in the base class can filter and sort on it numerically.
            var pTimestamp = new FbParameter( "@Timestmp", FbDbType.BigInt )
            {
                Value = record.Timestamp.ToBinary()
            };
            parameters.Add( pTimestamp );
        }
    }
}
