/*
 * Runs the shared SQL workflow behind table repositories: FirebirdRepositoryBase builds and
 * executes counting, key listing, paging and batch write queries, and each subclass supplies table
 * name, timestamp column, column list, command text, parameters and row readers through the
 * abstract hooks. Every command takes its connection from the shared FirebirdConnectionWrapper at
 * the moment it is built. Timestamps live in BIGINT columns as DateTime.ToBinary values, so
 * GetLastTimestamp, CountSince and GetPage work by numeric comparison, with DateTime.MinValue
 * meaning no lower bound. Batch writes run one command per item inside a single transaction that
 * is committed only after the last item.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
    /// <summary>
    /// Readers are read by position, so a subclass must keep ReadRecord's indices in step with
    /// ColumnList and ReadKey's indices in step with the columns SetSelectKeyText selects.
    /// </summary>
    internal abstract class FirebirdRepositoryBase : ArchiveSearch.Repository
    {
        /// <summary>
        /// The wrapper is held instead of a connection, so Connection() asks it afresh for each
        /// command; the batch methods depend on it returning the same connection the transaction
        /// was begun on.
        /// </summary>
        private readonly FirebirdConnectionWrapper connectionWrapper;

        protected abstract string TableName();

        protected abstract string TimestampColumn();

        protected abstract string ColumnList();

        protected abstract void SetSelectKeyText( FbCommand command );

        protected abstract ArchiveSearch.KeyEntity ReadKey( FbDataReader reader );

        protected abstract void SetInsertCommand( ArchiveSearch.Entity entity, FbCommand command );

        protected abstract void SetUpdateCommand( ArchiveSearch.Entity entity, FbCommand command );

        protected abstract void SetDeleteCommand( ArchiveSearch.KeyEntity key, FbCommand command );

        protected abstract ArchiveSearch.Entity ReadRecord( FbDataReader reader );


        protected FirebirdRepositoryBase( FirebirdConnectionWrapper connectionWrapper )
        {
            this.connectionWrapper = connectionWrapper;
        }

        private FbConnection Connection()
        {
            return connectionWrapper.GetConnection();
        }

        public DateTime GetLastTimestamp()
        {
            using ( var command = new FbCommand(
                "SELECT MAX(" + TimestampColumn() + ") FROM " + TableName(),
                Connection()
            ) )
            {
                var value = command.ExecuteScalar();

                // MAX over an empty table yields NULL, which arrives as DBNull and becomes
                // DateTime.MinValue; passing that result to CountSince or GetPage turns off their
                // WHERE filter, so they then cover every row.
                if ( value is DBNull )
                    return DateTime.MinValue;

                // This unboxing cast works only when the scalar is a boxed long, as a BIGINT
                // timestamp column gives.
                return ToUtcDateTime( ( long )value );
            }
        }

        public int GetRecordsCount()
        {
            using ( var command = new FbCommand(
                "SELECT COUNT(*) FROM " + TableName(),
                Connection()
            ) )
            {
                // Convert.ToInt32 accepts whatever numeric type the driver returns for COUNT(*),
                // which a direct unboxing cast to int would not.
                return Convert.ToInt32( command.ExecuteScalar() );
            }
        }

        public IEnumerable<ArchiveSearch.KeyEntity> GetAllKeys()
        {
            var keys = new List<ArchiveSearch.KeyEntity>();

            // The command starts with empty text, and SetSelectKeyText must fill in CommandText
            // before ExecuteReader runs.
            using ( var command = new FbCommand( string.Empty, Connection() ) )
            {
                SetSelectKeyText( command );

                using ( var reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        var key = ReadKey( reader );
                        keys.Add( key );
                    }
                }
            }

            // Keys are gathered into a list first, so the reader and command are already closed
            // when the caller enumerates the result.
            return keys;
        }

        public void InsertAll( IEnumerable<ArchiveSearch.Entity> entities )
        {
            // One transaction spans the whole batch: if any insert throws, the using block
            // disposes the transaction without Commit, which rolls back the rows already inserted
            // in this call. An empty sequence just commits an empty transaction.
            using ( var transaction = Connection().BeginTransaction() )
            {
                foreach ( var entity in entities )
                {
                    // A fresh command per entity keeps each one's parameters separate, since
                    // SetInsertCommand adds to the collection rather than replacing it.
                    using ( var command = new FbCommand( string.Empty, Connection(), transaction ) )
                    {
                        SetInsertCommand( entity, command );

                        command.ExecuteNonQuery();
                    }
                }

                transaction.Commit();
            }
        }

        public void UpdateAll( IEnumerable<ArchiveSearch.Entity> entities )
        {
            // Same all-or-nothing pattern as InsertAll; an update that matches no row affects
            // nothing and goes unreported, as the ExecuteNonQuery count is discarded.
            using ( var transaction = Connection().BeginTransaction() )
            {
                foreach ( var entity in entities )
                {
                    using ( var command = new FbCommand( string.Empty, Connection(), transaction ) )
                    {
                        SetUpdateCommand( entity, command );

                        command.ExecuteNonQuery();
                    }
                }

                transaction.Commit();
            }
        }

        public void DeleteAll( IEnumerable<ArchiveSearch.KeyEntity> keys )
        {
            // Deleting a key that no longer exists succeeds silently, while an exception on any
            // key rolls back the whole batch.
            using ( var transaction = Connection().BeginTransaction() )
            {
                foreach ( var key in keys )
                {
                    using ( var command = new FbCommand( string.Empty, Connection(), transaction ) )
                    {
                        SetDeleteCommand( key, command );

                        command.ExecuteNonQuery();
                    }
                }

                transaction.Commit();
            }
        }

        public int CountSince( DateTime since )
        {
            var query = "SELECT count(*) FROM " + TableName();

            // DateTime.MinValue, as GetLastTimestamp returns for an empty table, means no filter,
            // so every row is counted.
            if ( since > DateTime.MinValue )
            {
                // since goes into the SQL as its ToBinary number, matching how the stored values
                // were written; >= keeps rows exactly at since. The numbers follow the underlying
                // ticks when both sides share a DateTimeKind, for example both Utc.
                query += string.Format( " WHERE {0} >= {1}", TimestampColumn(), since.ToBinary() );
            }

            using ( var command = new FbCommand( query, Connection() ) )
            {
                return Convert.ToInt32( command.ExecuteScalar() );
            }
        }

        public IEnumerable<ArchiveSearch.Entity> GetPage( DateTime since, int skip, int count )
        {
            // FIRST and SKIP are Firebird row-limiting clauses applied after ORDER BY: with skip
            // 20 and count 10 the call returns the 21st to 30th matching rows in ascending
            // timestamp order. Selecting ColumnList keeps ReadRecord's indices valid.
            var query =
                string.Format( "SELECT FIRST {0} SKIP {1} {2} ", count, skip, ColumnList() ) +
                "FROM " + TableName();

            if ( since > DateTime.MinValue )
            {
                // Same filter as CountSince, so CountSince(since) gives the total that successive
                // GetPage(since, ...) pages add up to.
                query += string.Format( " WHERE {0} >= {1}", TimestampColumn(), since.ToBinary() );
            }

            // Appended last because ORDER BY must follow the optional WHERE clause.
            query += " ORDER BY " + TimestampColumn();

            var records = new List<ArchiveSearch.Entity>();

            using ( var command = new FbCommand( query, Connection() ) )
            {
                using ( var reader = command.ExecuteReader() )
                {
                    while ( reader.Read() )
                    {
                        var record = ReadRecord( reader );
                        records.Add( record );
                    }
                }
            }

            return records;
        }

        protected static DateTime ToUtcDateTime( long value )
        {
            // FromBinary restores the DateTime encoded by ToBinary, and SpecifyKind then labels it
            // Utc without shifting its clock value, so a value encoded with another kind comes
            // back relabeled rather than converted.
            return DateTime.SpecifyKind( DateTime.FromBinary( value ), DateTimeKind.Utc );
        }
    }

    internal class UserRepository : FirebirdRepositoryBase
    {
        /// <summary>
        /// Persons are keyed by a GUID in ID, and TIMESTMP is first in ColumnList, so it is reader
        /// index 0 in ReadRecord and ID is index 1.
        /// </summary>
        public UserRepository( FirebirdConnectionWrapper connectionWrapper ) : base( connectionWrapper )
        {
        }


        protected override string TableName()
        {
            return DbTableNames.GetPersonsTableName();
        }

        protected override string TimestampColumn()
        {
            return "TIMESTMP";
        }

        protected override string ColumnList()
        {
            return
                "TIMESTMP, ID, USERID, LASTNAME, FIRSTNAME, PATRONYMIC, ADDITIONALINFO, GROUPS, PATTERNS, EXTERNALID, EXTERNALSYSID, MODIFICATIONTIME";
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
                "VALUES (@Timestmp, @Id, @UID, @LastName, @FirstName, @Patronymic, @AddInfo, @Groups, @Patterns, @ExternalId, @ExternalSysId, @ModificationTime);";

            // The cast requires a PersonRecord, and any other Entity type throws.
            AddParameters( ( PersonRecord )entity, command.Parameters );
        }

        protected override void SetUpdateCommand( ArchiveSearch.Entity entity, FbCommand command )
        {
            // Every column except ID is overwritten; ID is only matched in the WHERE clause.
            command.CommandText =
                "UPDATE " + TableName() + " SET TIMESTMP=@Timestmp, USERID=@UID, LASTNAME=@LastName, FIRSTNAME=@FirstName, PATRONYMIC=@Patronymic, ADDITIONALINFO=@AddInfo, GROUPS=@Groups, PATTERNS=@Patterns, EXTERNALID=@ExternalId, EXTERNALSYSID=@ExternalSysId, MODIFICATIONTIME=@ModificationTime " +
                "WHERE ID=@Id;";

            AddParameters( ( PersonRecord )entity, command.Parameters );
        }

        protected override void SetDeleteCommand( ArchiveSearch.KeyEntity key, FbCommand command )
        {
            command.CommandText = "DELETE FROM " + TableName() + " WHERE ID=@Id";

            var id = ( ArchiveSearch.EntityId )key;

            var pId = new FbParameter( "@Id", FbDbType.Guid )
            {
                Value = id.jgGlwGXDsGA
            };

            command.Parameters.Add( pId );
        }

        protected override ArchiveSearch.Entity ReadRecord( FbDataReader reader )
        {
            var timestampVal = reader.GetInt64( 0 );
            var globalId = reader.GetGuid( 1 );
            var uid = reader.GetInt32( 2 );
            var lastName = reader.GetString( 3 );
            var firstName = reader.GetString( 4 );
            var patronymic = reader.GetString( 5 );
            var addInfo = reader.GetString( 6 );
            // GROUPS and PATTERNS are read as objects and converted with as, so a NULL column
            // (DBNull) or any value that is not a byte array gives null instead of throwing.
            var groups = reader.GetValue( 7 ) as byte[];
            var patterns = reader.GetValue( 8 ) as byte[];
            var externalId = reader.GetString( 9 );
            var externalSysId = reader.GetString( 10 );
            // MODIFICATIONTIME is relabeled Utc with SpecifyKind, which keeps the clock value the
            // database returned.
            var modificationTimeUtc = DateTime.SpecifyKind( reader.GetDateTime( 11 ), DateTimeKind.Utc );

            var id = new ArchiveSearch.EntityId( globalId );

            var timestamp = ToUtcDateTime( timestampVal );

            return new PersonRecord(
                id,
                timestamp,
                uid,
                lastName,
                firstName,
                patronymic,
                addInfo,
                groups,
                patterns,
                externalId,
                externalSysId,
                modificationTimeUtc
            );
        }

        private static void AddParameters(
            PersonRecord record,
            FbParameterCollection parameters
        )
        {
            // TIMESTMP holds Timestamp.ToBinary, which ReadRecord turns back into a DateTime
            // through ToUtcDateTime.
            var pTimestamp = new FbParameter( "@Timestmp", FbDbType.BigInt )
            {
                Value = record.Timestamp.ToBinary()
            };
            parameters.Add( pTimestamp );

            var id = ( ArchiveSearch.EntityId )record.Owner;

            var pId = new FbParameter( "@Id", FbDbType.Guid )
            {
                Value = id.jgGlwGXDsGA
            };
            parameters.Add( pId );

            var pUid = new FbParameter( "@UID", FbDbType.BigInt )
            {
                Value = record.Gender
            };
            parameters.Add( pUid );

            var pLastName = new FbParameter( "@LastName", FbDbType.VarChar, 64 )
            {
                Value = record.LastName
            };
            parameters.Add( pLastName );

            var pFirstName = new FbParameter( "@FirstName", FbDbType.VarChar, 64 )
            {
                Value = record.FirstName
            };
            parameters.Add( pFirstName );

            var pPatronymic = new FbParameter( "@Patronymic", FbDbType.VarChar, 64 )
            {
                Value = record.Patronymic
            };
            parameters.Add( pPatronymic );

            var pAddInfo = new FbParameter( "@AddInfo", FbDbType.VarChar, 64 )
            {
                Value = record.Title
            };
            parameters.Add( pAddInfo );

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

            var pModificationTime = new FbParameter( "@ModificationTime", FbDbType.TimeStamp )
            {
                Value = record.LastModified
            };
            parameters.Add( pModificationTime );

            var pGroups = new FbParameter( "@Groups", FbDbType.Array )
            {
                Value = record.Groups
            };
            parameters.Add( pGroups );

            var pPatterns = new FbParameter( "@Patterns", FbDbType.Array )
            {
                Value = record.Patterns
            };
            parameters.Add( pPatterns );
        }
    }

    internal partial class PersonGroupRepository : FirebirdRepositoryBase
    {
        /// <summary>
        /// Link rows between persons and groups have no single ID; each row is identified by the
        /// PERSON_ID and GROUP_ID pair held in a PersonGroupKey.
        /// </summary>
        public PersonGroupRepository( FirebirdConnectionWrapper connectionWrapper ) : base( connectionWrapper )
        {
        }


        protected override string TableName()
        {
            return DbTableNames.GetPersonGroupTableName();
        }

        protected override string TimestampColumn()
        {
            return "TIMESTMP";
        }

        protected override string ColumnList()
        {
            return "PERSON_ID, GROUP_ID, TIMESTMP";
        }

        protected override void SetSelectKeyText( FbCommand command )
        {
            // Selects both key columns in the order ReadKey reads them, person at index 0 and
            // group at index 1.
            command.CommandText = "SELECT PERSON_ID, GROUP_ID FROM " + TableName();
        }

        protected override ArchiveSearch.KeyEntity ReadKey( FbDataReader reader )
        {
            var personId = reader.GetGuid( 0 );
            var groupId = reader.GetGuid( 1 );

            return new ArchiveSearch.PersonGroupKey( personId, groupId );
        }

        protected override void SetInsertCommand( ArchiveSearch.Entity entity, FbCommand command )
        {
            command.CommandText =
                "INSERT INTO " + TableName() + "(" + ColumnList() + ") " +
                "VALUES (@PersonId, @GroupId, @Timestmp);";

            AddParameters( entity, command.Parameters );
        }

        protected override void SetUpdateCommand( ArchiveSearch.Entity entity, FbCommand command )
        {
            // Only the timestamp can change, since the ID pair is the row's identity; moving a
            // link to another person or group therefore takes a delete and an insert.
            command.CommandText =
                "UPDATE " + TableName() + " SET TIMESTMP=@Timestmp " +
                "WHERE PERSON_ID=@PersonId AND GROUP_ID=@GroupId;";

            AddParameters( entity, command.Parameters );
        }

        protected override void SetDeleteCommand( ArchiveSearch.KeyEntity key, FbCommand command )
        {
            command.CommandText = "DELETE FROM " + TableName() + " WHERE PERSON_ID=@PersonId AND GROUP_ID=@GroupId ";

            AddLinkKeyParameters( key, command.Parameters );
        }

        protected override ArchiveSearch.Entity ReadRecord( FbDataReader reader )
        {
            var personId = reader.GetGuid( 0 );
            var groupId = reader.GetGuid( 1 );
            var timestamp = reader.GetInt64( 2 );

            var id = new ArchiveSearch.PersonGroupKey( personId, groupId );

            var personGroupTimeUtc = ToUtcDateTime( timestamp );

            // The row carries nothing beyond its key pair and timestamp, so it is returned as a
            // DatedEntry.
            return new DatedEntry( id, personGroupTimeUtc );
        }

        private static void AddParameters(
            ArchiveSearch.Entity entity,
            FbParameterCollection parameters
        )
        {
            // Owner must be a PersonGroupKey; because insert, update and delete all go through
            // AddLinkKeyParameters, they bind the same two key parameters.
            AddLinkKeyParameters( entity.Owner, parameters );

            var pTimestamp = new FbParameter( "@Timestmp", FbDbType.BigInt )
            {
                Value = entity.Timestamp.ToBinary()
            };

            parameters.Add( pTimestamp );
        }

        /// <summary>
        /// @PersonId and @GroupId from a link row's key.
        /// </summary>
        private static void AddLinkKeyParameters( ArchiveSearch.KeyEntity key, FbParameterCollection parameters )
        {
            // Any other KeyEntity type, such as an EntityId, fails this cast with
            // InvalidCastException.
            var link = ( ArchiveSearch.PersonGroupKey )key;

            parameters.Add( new FbParameter( "@PersonId", FbDbType.Guid ) { Value = link.PersonId } );
            parameters.Add( new FbParameter( "@GroupId", FbDbType.Guid ) { Value = link.GroupId } );
        }
    }
}
