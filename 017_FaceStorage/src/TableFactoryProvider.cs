/*
 * Tells the table-search layer which three tables exist and builds a repository for each one by
 * name. GetTableDescriptors lists groups, persons and the person-group link with the numbers 0, 1
 * and 2. CreateTable looks the name up in tableFactories and calls the matching factory with the
 * connection.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace FaceStorage {

internal class TableFactoryProvider : ArchiveSearch.IStorageContext
    {

    public IEnumerable<ArchiveSearch.TableDescriptor> GetTableDescriptors()
            {
            return new List<ArchiveSearch.TableDescriptor>
                     {new ArchiveSearch.TableDescriptor(DbTableNames.GetGroupsTableName(),0),new ArchiveSearch.TableDescriptor(DbTableNames.GetPersonsTableName(),1),

                              new ArchiveSearch.TableDescriptor(DbTableNames.GetPersonGroupTableName(),2)

                              };
            }

    public ArchiveSearch.Repository CreateTable(string tableName,ArchiveSearch.IDatabaseReference database)
        {

        // The cast throws InvalidCastException for any other IDatabaseReference implementation,
        // and the indexer below throws KeyNotFoundException for a name outside the three tables.
        FirebirdConnectionWrapper connectionWrapper = (FirebirdConnectionWrapper)database;

        return tableFactories[tableName].Invoke(connectionWrapper);

        }

    /// <summary>
    /// The keys come from DbTableNames, so they stay in line with the descriptors, and each call to
    /// a factory builds a new repository.
    /// </summary>
    private readonly Dictionary<string,Func<FirebirdConnectionWrapper,ArchiveSearch.Repository>> tableFactories = new Dictionary<string,Func<FirebirdConnectionWrapper,ArchiveSearch.Repository>>
                                   {

                                   {
                                   DbTableNames.GetGroupsTableName(),connectionWrapper => new AlarmRepository(connectionWrapper)}, {DbTableNames.GetPersonsTableName(),

                                   connectionWrapper => new UserRepository(connectionWrapper)

                                   }, {

                                     DbTableNames.GetPersonGroupTableName(),

                                     connectionWrapper =>new PersonGroupRepository(connectionWrapper)

                                   }
                                   };

    }

}
