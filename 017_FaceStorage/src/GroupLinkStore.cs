/*
 * Keeps the person-to-group link table in step through a caller-supplied command, so its
 * statements run in whatever connection and transaction that command already carries. Both methods
 * leave the command's parameter list empty on return.
 */
using FaceRecognition.Common;
using FirebirdSql.Data.FirebirdClient;
using System;

namespace FaceStorage
{
    static class GroupLinkStore
    {
        /// <summary>
        /// Runs one INSERT per entry in record.Groups, so an empty list writes nothing; the
        /// parameter list must be empty on entry, since all three names are added fresh each pass.
        /// </summary>
        public static void InsertGroupLinks(FbCommand command, FaceRecord record)
        {
            foreach (FaceGroup group in record.Groups)
            {
                command.CommandText = $"INSERT INTO {DbTableNames.GetPersonGroupTableName()} (person_id, group_id, timestmp) VALUES (@pid, @gid, @Timestmp);";

                FbParameter p = new FbParameter("@pid", FbDbType.Guid)
                {
                    Value = record.Id
                };
                command.Parameters.Add(p);
                p = new FbParameter("@gid", FbDbType.Guid)
                {
                    Value = group.Id
                };
                command.Parameters.Add(p);

                p = new FbParameter("@Timestmp", FbDbType.BigInt)
                {
                    Value = DateTime.UtcNow.ToBinary()
                };
                command.Parameters.Add(p);

                command.ExecuteNonQuery();
                // Clearing keeps the next pass from adding second @pid, @gid and @Timestmp
                // parameters.
                command.Parameters.Clear();
            }

        }

        /// <summary>
        /// Removes every link row of the record whatever its group.
        /// </summary>
        public static void DeleteGroupLinks(FbCommand command, FaceRecord record)
        {
            command.CommandText = $"DELETE FROM {DbTableNames.GetPersonGroupTableName()} WHERE person_id=@pid";
            FbParameter p = new FbParameter("@pid", FbDbType.Guid)
            {
                Value = record.Id
            };
            command.Parameters.Add(p);
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }
    }
}
