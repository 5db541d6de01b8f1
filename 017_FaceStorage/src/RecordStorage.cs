/*
 * Stores face records in a Firebird persons table and keeps a separate person-group link table in
 * step with each record's group list. FaceRecordCommandBuilder fills a command with SQL text and
 * parameters. FaceRecordRepository opens a connection per operation and runs the builder's
 * statement and the GroupLinkStore statements through one command object inside one transaction,
 * then commits. Because that command object is shared, its parameters are cleared between
 * statements. Reads rebuild FaceRecord objects, resolving stored group ids against a
 * caller-supplied group list, and the change query resumes after a lost connection by skipping
 * rows already read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ArchiveSearch;
using Diagnostics2;
using FaceRecognition;
using FaceRecognition.Common;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage
{
	/// <summary>
	/// Each Build method sets CommandText and appends parameters without clearing first, so the
	/// command must hold no parameters beforehand.
	/// </summary>
	internal class FaceRecordCommandBuilder
	{
		/// <summary>
		/// Size given to the VarChar text parameters; ExternalId uses a fixed size of 36 instead.
		/// </summary>
		readonly int maxStringLength;


		public FaceRecordCommandBuilder(int maxLength)
		{
			maxStringLength = maxLength;
		}

		public void BuildInsertCommand(FbCommand command, FaceRecord record, FacePatterns patterns)
		{
			command.CommandText = String.Concat("INSERT INTO ", DbTableNames.GetPersonsTableName(), " (TIMESTMP, ID, USERID, LASTNAME, FIRSTNAME, PATRONYMIC, COMPANYNAME, JOB, PHONE, ADDITIONALINFO, GROUPS, PATTERNS, EXTERNALID, MODIFICATIONTIME, EXTERNALSYSID, CREATIONTIME) VALUES (@Ts, @Id, @UID, @LastName, @FirstName, @Patronymic, @CompanyName, @Job, @Phone, @AddInfo, @Groups, @Patterns, @ExternalId, @ModificationTime, @ExternalSysId, @CreationTime);");
		// TIMESTMP holds DateTime.UtcNow.ToBinary() as a long, the encoding GetRecordsChangedSince
		// compares against and GetLastModifiedTime decodes.
		FbParameter tsParam = new FbParameter("@Ts", FbDbType.BigInt);
		tsParam.Value = DateTime.UtcNow.ToBinary();
		command.Parameters.Add(tsParam);
		FbParameter idParam = new FbParameter("@Id", FbDbType.Guid);
		idParam.Value = record.Id;
		command.Parameters.Add(idParam);
		// USERID is written as 0 on every insert, and neither update statement touches it.
		FbParameter userIdParam = new FbParameter("@UID", FbDbType.BigInt);
		userIdParam.Value = 0;
		command.Parameters.Add(userIdParam);
		AddCommonParameters(command, record);
		FbParameter groupsParam = new FbParameter("@Groups", FbDbType.Array);
		MemoryStream stream = new MemoryStream();
		// Groups are stored as a serialized List<Guid> of group ids, alongside the link-table
		// rows; GetRecordsChangedSince rebuilds groups from this column, not from the link table.
		BinarySerializer.Serialize(stream, Enumerable.Select<FaceGroup, Guid>(record.Groups, (FaceGroup group) => group.Id).ToList<Guid>());
		groupsParam.Value = stream.ToArray();
		command.Parameters.Add(groupsParam);
		FbParameter patternsParam = new FbParameter("@Patterns", FbDbType.Array);
		stream = new MemoryStream();
		// The serialized FacePatterns bytes go into PATTERNS, a column no read in this repository
		// selects.
		BinarySerializer.Serialize(stream, patterns);
		patternsParam.Value = stream.ToArray();
		command.Parameters.Add(patternsParam);
		}

		/// <summary>
		/// Rewrites every column except USERID, matched on id; if no row has that id, no row
		/// changes and no error is raised.
		/// </summary>
		public void BuildUpdateCommand(FbCommand command, FaceRecord record, FacePatterns patterns)
		{
			command.CommandText = String.Concat("UPDATE ", DbTableNames.GetPersonsTableName(), " SET timestmp=@Ts, lastname=@LastName, firstname=@FirstName, patronymic=@Patronymic, companyname=@CompanyName, job=@Job, phone=@Phone, additionalinfo=@AddInfo, groups=@Groups, patterns=@Patterns, externalid=@ExternalId, modificationtime=@ModificationTime, externalsysid=@ExternalSysId, creationTime=@creationTime WHERE id=@Id;");
		FbParameter tsParam = new FbParameter("@Ts", FbDbType.BigInt);
		tsParam.Value = DateTime.UtcNow.ToBinary();
		command.Parameters.Add(tsParam);
		FbParameter idParam = new FbParameter("@Id", FbDbType.Guid);
		idParam.Value = record.Id;
		command.Parameters.Add(idParam);
		AddCommonParameters(command, record);
		FbParameter groupsParam = new FbParameter("@Groups", FbDbType.Array);
		MemoryStream stream = new MemoryStream();
		BinarySerializer.Serialize(stream, Enumerable.Select<FaceGroup, Guid>(record.Groups, (FaceGroup group) => group.Id).ToList<Guid>());
		groupsParam.Value = stream.ToArray();
		command.Parameters.Add(groupsParam);
		FbParameter patternsParam = new FbParameter("@Patterns", FbDbType.Array);
		stream = new MemoryStream();
		BinarySerializer.Serialize(stream, patterns);
		patternsParam.Value = stream.ToArray();
		command.Parameters.Add(patternsParam);
		}

		/// <summary>
		/// Same as BuildUpdateCommand except that PATTERNS is left out, so stored face data stays
		/// as it is while the personal fields and groups change.
		/// </summary>
		public void BuildUpdateInfoCommand(FbCommand command, FaceRecord record)
		{
			command.CommandText = String.Concat("UPDATE ", DbTableNames.GetPersonsTableName(), " SET timestmp=@Ts, lastname=@LastName, firstname=@FirstName, patronymic=@Patronymic, companyname=@CompanyName, job=@Job, phone=@Phone, additionalinfo=@AddInfo, groups=@Groups, externalid=@ExternalId, modificationtime=@ModificationTime, externalsysid=@ExternalSysId WHERE id=@Id;");
		FbParameter tsParam = new FbParameter("@Ts", FbDbType.BigInt);
		tsParam.Value = DateTime.UtcNow.ToBinary();
		command.Parameters.Add(tsParam);
		FbParameter idParam = new FbParameter("@Id", FbDbType.Guid);
		idParam.Value = record.Id;
		command.Parameters.Add(idParam);
		AddCommonParameters(command, record);
		FbParameter groupsParam = new FbParameter("@Groups", FbDbType.Array);
		MemoryStream stream = new MemoryStream();
		BinarySerializer.Serialize(stream, Enumerable.Select<FaceGroup, Guid>(record.Groups, (FaceGroup group) => group.Id).ToList<Guid>());
		groupsParam.Value = stream.ToArray();
		command.Parameters.Add(groupsParam);
		}

		/// <summary>
		/// Adds the personal-field parameters shared by all three statements; CompanyName, Job and
		/// Phone are always bound to NULL, so those columns are cleared on every write.
		/// </summary>
		void AddCommonParameters(FbCommand command, FaceRecord record)
		{
			FbParameter lastNameParam = new FbParameter("@LastName", FbDbType.VarChar, maxStringLength);
			lastNameParam.Value = record.LastName;
		command.Parameters.Add(lastNameParam);
		FbParameter firstNameParam = new FbParameter("@FirstName", FbDbType.VarChar, maxStringLength);
		firstNameParam.Value = record.FirstName;
		command.Parameters.Add(firstNameParam);
		FbParameter patronymicParam = new FbParameter("@Patronymic", FbDbType.VarChar, maxStringLength);
		patronymicParam.Value = record.Patronymic;
		command.Parameters.Add(patronymicParam);
		FbParameter companyNameParam = new FbParameter("@CompanyName", FbDbType.VarChar, maxStringLength);
		companyNameParam.Value = DBNull.Value;
		command.Parameters.Add(companyNameParam);
		FbParameter jobParam = new FbParameter("@Job", FbDbType.VarChar, maxStringLength);
		jobParam.Value = DBNull.Value;
		command.Parameters.Add(jobParam);
		FbParameter phoneParam = new FbParameter("@Phone", FbDbType.VarChar, maxStringLength);
		phoneParam.Value = DBNull.Value;
		command.Parameters.Add(phoneParam);
		FbParameter addInfoParam = new FbParameter("@AddInfo", FbDbType.VarChar, maxStringLength);
		addInfoParam.Value = record.AdditionalInfo;
		command.Parameters.Add(addInfoParam);
		FbParameter externalIdParam = new FbParameter("@ExternalId", FbDbType.VarChar, 36);
		externalIdParam.Value = record.ExternalId;
		command.Parameters.Add(externalIdParam);
		// The timestamp columns take the record's DateTime values directly, unlike TIMESTMP, which
		// holds a binary-encoded long.
		FbParameter modificationTimeParam = new FbParameter("@ModificationTime", FbDbType.TimeStamp);
		modificationTimeParam.Value = record.ModificationTimeUtc;
		command.Parameters.Add(modificationTimeParam);
		FbParameter externalSysIdParam = new FbParameter("@ExternalSysId", FbDbType.VarChar, maxStringLength);
		externalSysIdParam.Value = record.ExternaSyslId;
		command.Parameters.Add(externalSysIdParam);
		FbParameter creationTimeParam = new FbParameter("@CreationTime", FbDbType.TimeStamp);
		creationTimeParam.Value = record.CreationTimeUtc;
		command.Parameters.Add(creationTimeParam);
		}
	}

	/// <summary>
	/// Each operation opens its own connection from the factory; the offset field is the only state
	/// kept between calls.
	/// </summary>
	internal class FaceRecordRepository
	{
		readonly FirebirdConnectionFactory connectionFactory;
		readonly FaceRecordCommandBuilder commandBuilder;

		/// <summary>
		/// Count of rows read so far by the current or last GetRecordsChangedSince call, used as
		/// the SKIP value when that query is re-issued.
		/// </summary>
		int offset;

		public FaceRecordRepository(FirebirdConnectionFactory factory, int maxStringLength)
		{
			connectionFactory = factory;
			commandBuilder = new FaceRecordCommandBuilder(maxStringLength);
		}

		public int GetOffset()
		{
			return offset;
		}

		void SetOffset(int value)
		{
			offset = value;
		}

		/// <summary>
		/// Writes the record row and its group links in one transaction; exceptions are not caught,
		/// so a failure propagates before Commit is reached, and a normal return is always true.
		/// </summary>
		public bool InsertRecord(FaceRecord record, FacePatterns patterns)
		{
			using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
		{
			using (FbTransaction fbTransaction = fbConnection.BeginTransaction())
			{
				using (FbCommand fbCommand = new FbCommand(string.Empty, fbConnection, fbTransaction))
				{
					this.ExecuteInsert(record, patterns, fbCommand);
				}
				fbTransaction.Commit();
			}
		}
		return true;
		}

		/// <summary>
		/// Same transaction pattern as InsertRecord, rewriting the row, patterns included, and its
		/// links.
		/// </summary>
		public bool UpdateRecord(FaceRecord record, FacePatterns patterns)
		{
			using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
		{
			using (FbTransaction fbTransaction = fbConnection.BeginTransaction())
			{
				using (FbCommand fbCommand = new FbCommand(string.Empty, fbConnection, fbTransaction))
				{
					this.ExecuteUpdate(record, patterns, fbCommand);
				}
				fbTransaction.Commit();
			}
		}
		return true;
		}

		/// <summary>
		/// Unlike InsertRecord and UpdateRecord, failures are logged and reported as false instead
		/// of thrown.
		/// </summary>
		public bool UpdateRecordInfo(FaceRecord record)
		{
			try
			{
				using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
				{
					using (FbTransaction fbTransaction = fbConnection.BeginTransaction())
					{
						using (FbCommand fbCommand = new FbCommand(string.Empty, fbConnection, fbTransaction))
						{
							this.ExecuteUpdateInfo(record, fbCommand);
						}
						fbTransaction.Commit();
					}
				}
			}
			catch (Exception exception)
			{
				ErrorLogger.LogError(exception, string.Empty);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Deletes each id's person row and its link rows in one transaction; a failure on any id
		/// means Commit is not reached and the method logs it and returns false, while an empty
		/// list commits nothing and returns true.
		/// </summary>
		public bool DeleteRecords(List<Guid> ids)
		{
			try
			{
				using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
				{
					using (FbTransaction fbTransaction = fbConnection.BeginTransaction())
					{
						using (FbCommand fbCommand = new FbCommand(string.Empty, fbConnection, fbTransaction))
						{
							foreach (Guid guid in ids)
							{
								fbCommand.CommandText = "DELETE FROM " + DbTableNames.GetPersonsTableName() + " WHERE id=@Id";
								// Clearing first keeps a single @Id parameter across iterations.
								fbCommand.Parameters.Clear();
								FbParameter p = new FbParameter("@Id", FbDbType.Guid)
								{
									Value = guid
								};
								fbCommand.Parameters.Add(p);
								fbCommand.ExecuteNonQuery();
								// The link delete reuses the @Id parameter bound above; only the
								// text changes.
								fbCommand.CommandText = "DELETE FROM " + DbTableNames.GetPersonGroupTableName() + " WHERE person_id=@Id";
								fbCommand.ExecuteNonQuery();
							}
						}
						fbTransaction.Commit();
					}
				}
			}
			catch (Exception exception)
			{
				ErrorLogger.LogError(exception, string.Empty);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Returns every record whose TIMESTMP is at or after since, retrying across lost
		/// connections. The connection is reopened whenever it is not open, which includes the
		/// first pass because the new FbConnection starts closed, and the query is re-issued with
		/// SKIP set to the rows already collected: after 40 rows and a drop, the next query starts
		/// with SKIP 40.
		/// </summary>
		public List<FaceRecord> GetRecordsChangedSince(List<FaceGroup> groups, DateTime since)
		{
			this.SetOffset(0);
			bool flag = true;
			int num = 0;
			List<FaceRecord> list = new List<FaceRecord>();
			// ToBinary packs the DateTimeKind into its top bits, so since should have the same
			// kind as the UtcNow values written for the comparison to work on ticks alone.
			long num2 = since.ToBinary();
			int millisecondsTimeout = 5000;
			FbConnection fbConnection = new FbConnection();
			FbCommand fbCommand = null;
			FbDataReader fbDataReader = null;
			while (flag)
			{
				try
				{
					if (!fbConnection.State.HasFlag(ConnectionState.Open))
					{
						fbConnection.Dispose();
						fbConnection = this.connectionFactory.OpenConnection(1, 30);
						if (fbCommand != null)
						{
							fbCommand.Dispose();
						}
						fbCommand = new FbCommand(string.Empty, fbConnection);
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.Append(string.Format("SELECT SKIP {0}", this.GetOffset()));
						stringBuilder.Append(" id, userid, lastname, firstname, patronymic, companyname, job, phone, additionalinfo, groups, externalid, modificationtime, externalsysid, creationtime");
						stringBuilder.AppendFormat(" FROM {0}", DbTableNames.GetPersonsTableName());
						stringBuilder.AppendFormat(" WHERE TIMESTMP >= {0}", num2);
						fbCommand.CommandText = stringBuilder.ToString();
						if (fbDataReader != null)
						{
							fbDataReader.Dispose();
						}
						fbDataReader = fbCommand.ExecuteReader();
					}
					// The reader comes from the latest successful reopen; a read that throws
					// leaves the loop through a catch and forces a new query.
					while (fbDataReader.Read())
					{
						FaceRecord faceRecord = new FaceRecord
						{
							Id = fbDataReader.GetGuid(0),
							LastName = fbDataReader.GetString(2),
							FirstName = fbDataReader.GetString(3),
							Patronymic = fbDataReader.GetString(4),
							Groups = new List<FaceGroup>(),
							AdditionalInfo = fbDataReader.GetString(8),
							ExternalId = fbDataReader.GetString(10),
							ExternaSyslId = fbDataReader.GetString(12)
						};
						// The values are marked UTC to match the Utc-suffixed properties they
						// fill.
						DateTime dateTime = fbDataReader.GetDateTime(11);
						faceRecord.ModificationTimeUtc = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
						DateTime dateTime2 = fbDataReader.GetDateTime(13);
						faceRecord.CreationTimeUtc = DateTime.SpecifyKind(dateTime2, DateTimeKind.Utc);
						// A NULL groups column leaves Groups empty, and ids with no match in the
						// caller's list are dropped, so Groups holds only groups the caller knows.
						byte[] buffer = fbDataReader.GetValue(9) as byte[];
						if (buffer != null)
						{
							using (MemoryStream memoryStream = new MemoryStream(buffer))
							{
								using (List<Guid>.Enumerator enumerator = BinarySerializer.Deserialize<List<Guid>>(memoryStream).GetEnumerator())
								{
									while (enumerator.MoveNext())
									{
										Guid gid = enumerator.Current;
										FaceGroup faceGroup = groups.FirstOrDefault((FaceGroup group) => group.Id == gid);
										if (faceGroup != null)
										{
											faceRecord.Groups.Add(faceGroup);
										}
									}
								}
							}
						}
						list.Add(faceRecord);
						// Advancing per row makes a restart skip exactly as many rows as list
						// already holds.
						int num3 = this.GetOffset();
						this.SetOffset(num3 + 1);
					}
					// Reaching this point means the reader ran to its end, which ends the loop and
					// resets the failure count.
					flag = false;
					millisecondsTimeout = 5000;
					num = 0;
				}
				catch (FbException exception)
				{
					// Database errors close the connection and wait 5 seconds; they do not count
					// toward the limit, so this branch keeps retrying until the database answers.
					FirebirdConnectionFactory.CloseConnection(fbConnection);
					flag = true;
					ErrorLogger.LogError(exception, "DB connection was lost during getting person data");
					Thread.Sleep(millisecondsTimeout);
				}
				catch (FaceException)
				{
					FirebirdConnectionFactory.CloseConnection(fbConnection);
					flag = true;
					// FaceException is counted for the whole call: the 25th one raises num to 25,
					// past 24, and the command, reader and connection are disposed before
					// rethrowing.
					num++;
					if (num > 24)
					{
						fbConnection.Dispose();
						if (fbCommand != null)
						{
							fbCommand.Dispose();
						}
						if (fbDataReader != null)
						{
							fbDataReader.Dispose();
						}
						throw;
					}
					Thread.Sleep(millisecondsTimeout);
				}
			}
			// Normal exit: the loop ended with a finished read, so the reader is non-null here.
			FirebirdConnectionFactory.CloseConnection(fbConnection);
			fbConnection.Dispose();
			if (fbCommand != null)
			{
				fbCommand.Dispose();
			}
			fbDataReader.Dispose();
			return list;
		}


		/// <summary>
		/// Reads every id in the persons table without a filter; an empty table yields an empty
		/// list.
		/// </summary>
		public List<Guid> GetAllRecordIds()
		{
			List<Guid> list = new List<Guid>();
			using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
		{
			using (FbCommand fbCommand = new FbCommand(string.Empty, fbConnection))
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append("SELECT");
				stringBuilder.Append(" id");
				stringBuilder.AppendFormat(" FROM {0}", DbTableNames.GetPersonsTableName());
				fbCommand.CommandText = stringBuilder.ToString();
				using (FbDataReader fbDataReader = fbCommand.ExecuteReader())
				{
					while (fbDataReader.Read())
					{
						Guid guid = fbDataReader.GetGuid(0);
						list.Add(guid);
					}
				}
			}
		}
		return list;
		}

		public DateTime GetLastModifiedTime()
		{
			using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
		{
			string commandText = "SELECT MAX(TIMESTMP) FROM " + DbTableNames.GetPersonsTableName();
			object obj;
			using (FbCommand fbCommand = new FbCommand(commandText, fbConnection))
			{
				obj = fbCommand.ExecuteScalar();
			}
			// MAX over an empty table comes back as DBNull, which is reported as
			// DateTime.MinValue.
			if (obj is DBNull)
			{
				return DateTime.MinValue;
			}
			long num = (long)obj;
			// FromBinary followed by SpecifyKind turns a value written from DateTime.UtcNow back
			// into that same instant, marked UTC.
			DateTime result = DateTime.FromBinary(num);
			return DateTime.SpecifyKind(result, DateTimeKind.Utc);
		}
		}

		public int GetRecordCount()
		{
			using (FbConnection fbConnection = this.connectionFactory.OpenConnection(1, 30))
		{
			string commandText = "SELECT COUNT(*) FROM " + DbTableNames.GetPersonsTableName();
			int result;
			using (FbCommand fbCommand = new FbCommand(commandText, fbConnection))
			{
				// Convert.ToInt32 accepts whatever integral type the driver returns for COUNT.
				result = Convert.ToInt32(fbCommand.ExecuteScalar());
			}
			return result;
		}
		}

		/// <summary>
		/// Parameters are cleared after the record statement because InsertGroupLinks adds its own
		/// to the same command and expects it empty.
		/// </summary>
		void ExecuteInsert(FaceRecord record, FacePatterns patterns, FbCommand command)
		{
			this.commandBuilder.BuildInsertCommand(command, record, patterns);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
			GroupLinkStore.InsertGroupLinks(command, record);
		}

		/// <summary>
		/// Links are deleted and reinserted rather than compared, so the link table ends up
		/// matching record.Groups exactly, all within the caller's transaction.
		/// </summary>
		void ExecuteUpdate(FaceRecord record, FacePatterns patterns, FbCommand command)
		{
			this.commandBuilder.BuildUpdateCommand(command, record, patterns);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
			GroupLinkStore.DeleteGroupLinks(command, record);
			GroupLinkStore.InsertGroupLinks(command, record);
		}

		/// <summary>
		/// Same sequence as ExecuteUpdate, using the statement that leaves PATTERNS alone.
		/// </summary>
		void ExecuteUpdateInfo(FaceRecord record, FbCommand command)
		{
			this.commandBuilder.BuildUpdateInfoCommand(command, record);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
			GroupLinkStore.DeleteGroupLinks(command, record);
			GroupLinkStore.InsertGroupLinks(command, record);
		}
	}
}
