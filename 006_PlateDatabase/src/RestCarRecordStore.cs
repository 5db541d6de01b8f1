/*
 * Serves car records and car groups for one channel and one recognition module by sending plugin
 * commands through a REST client. Every request passes through ExecuteCommand, which requires a
 * reply of the expected result type. A missing reply, a module load failure or a command failure
 * becomes a RestUnknownException carrying the reply's error text. Reads download the whole record
 * or group list and then filter or search it in memory, so a lookup by id or filter costs a full
 * fetch each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using Framework;
using PlateRecognition.Common;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    internal class RestCarRecordStore : ICarDatabase
    {
        /// <summary>
        /// The client and both ids are fixed at construction and address every command this store
        /// sends.
        /// </summary>
        private readonly IRestClient restClient;
        private readonly Guid channelGuid;
        private readonly Guid moduleGuid;

        public RestCarRecordStore(IRestClient plugin, Guid channelId, Guid pguid)
        {
            restClient = plugin;
            channelGuid = channelId;
            moduleGuid = pguid;
        }

        #region API methods for work with cars

        public IEnumerable<CarRecord> GetAllRecords()
        {
            var result = ExecuteCommand<GetRecordsComandResult>(new GetRecordsComand());
            // Copies the returned records into a list, so callers do not hold the result object's
            // own collection.
            return result.Records.ToList();
        }

        public IEnumerable<CarRecord> GetRecords(IFilter<CarRecord> re)
        {
            // Filtering happens on the client after the full download; the plugin receives no
            // filter.
            return GetAllRecords().Where(re.Matches2).ToList();
        }

        public CarRecord GetRecord(Guid id)
        {
            // Returns null when no record has this id.
            return GetAllRecords().FirstOrDefault(record => record.Id == id);
        }

        public void AddRecord(CarRecord record)
        {
            var command = new AddRecordCommand(record);
            ExecuteCommand<CarCommandResult>(command);
        }

        public void UpdateRecord(CarRecord record)
        {
            var command = new UpdateRecordCommand(record);
            ExecuteCommand<CarCommandResult>(command);
        }

        public void RemoveRecord(Guid id)
        {
            // Only the Id is set on the record sent for removal, so the command identifies its
            // target by id alone.
            var command = new RemoveRecordCommand(new CarRecord { Id = id });
            ExecuteCommand<CarCommandResult>(command);
        }

        #endregion

        #region API methods for work with groups

        public IEnumerable<CarGroup> GetAllGroups()
        {
            var getCommand = new GetGroupsCommand();
            // Unlike GetAllRecords, the groups collection from the result is returned as is,
            // without a copy.
            return ExecuteCommand<GetGroupsCommandResult>(getCommand).Groups;
        }

        public IEnumerable<CarGroup> GetGroups(IFilter<CarGroup> re)
        {
            return GetAllGroups().Where(re.Matches2).ToList();
        }

        public CarGroup GetGroup(Guid id)
        {
            // Returns null when no group has this id.
            return GetAllGroups().FirstOrDefault(carGroup => carGroup.Id == id);
        }

        public void AddGroup(CarGroup carGroup)
        {
            var command = new AddGroupCommand(carGroup);
            ExecuteCommand<CarCommandResult>(command);
        }

        public void UpdateGroup(CarGroup carGroup)
        {
            var command = new UpdateGroupCommand(carGroup);
            ExecuteCommand<CarCommandResult>(command);
        }

        public void RemoveGroup(Guid id)
        {
            var command = new RemoveGroupCommand(new CarGroup { Id = id });
            ExecuteCommand<CarCommandResult>(command);
        }

        #endregion

        /// <summary>
        /// Sends the command to this channel and module and returns the reply typed as T, or throws
        /// RestUnknownException.
        /// </summary>
        private T ExecuteCommand<T>(CarCommand command) where T : CarCommandResult
        {
            // The as-cast gives null both for no reply and for a reply of another result type, and
            // both cases get the same unknown-error exception.
            var answer = restClient.ExecutePluginCommand(channelGuid, moduleGuid, command) as T;
            if (answer == null) throw new RestUnknownException("Couldn't execute command. Unknown error");

            // A null error message becomes empty, so the exception text never contains the word
            // null.
            var actualErrorMessage = answer.ErrorMessage ?? string.Empty;

            // Module load failure is checked before command failure, so a reply with both flags
            // set is reported as a license error.
            if (answer.IsModuleLoadingFail) throw new RestUnknownException("Couldn't execute command. License error: " + actualErrorMessage);

            if (answer.IsCommandFail) throw new RestUnknownException("Couldn't execute command. Plugin command process error: " + actualErrorMessage);

            return answer;
        }
    }
}
