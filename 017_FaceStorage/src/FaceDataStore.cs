/*
 * Implements a face-record and face-group repository on top of a command channel. Every operation
 * builds a FaceRecognition command and sends it through the shared CommandSender, with the channel
 * and analyst ids fixed at construction. Execute then unwraps the typed result and turns a
 * missing, mistyped or failed result into a RestUnknownException. Nothing is cached, so each
 * lookup or filter fetches the full person or group list and searches it in memory. Writing a
 * person first resolves face data for its patterns, one command per pattern, and then sends those
 * data alongside the patterns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Rest.Exceptions;
using ArchiveQueries;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
    internal class FaceDataStore : IFaceRepository
    {
        private readonly CommandSender _commandSender;
        /// <summary>
        /// Both ids are passed unchanged to every SendCommand call in Execute; the constructor
        /// takes the channel id before the analyst id.
        /// </summary>
        private readonly Guid _analystId;
        private readonly Guid _channelId;

        public FaceDataStore(CommandSender commandSender, Guid channelId, Guid analystId)
        {
            _commandSender = commandSender;
            _analystId = analystId;
            _channelId = channelId;
        }

        public IList<FaceRecord> GetAllRecords()
        {
            // Persons is read through its Values, so only the records are returned and their order
            // follows that collection's enumeration.
            var persons = Execute<GetPersonsCommandResult>(new GetPersonsCommand()).Persons;
            return persons.Values.ToList<FaceRecord>();
        }

        public IList<FaceRecord> FindRecords(IRecordFilter<FaceRecord> filter)
        {
            var matching = new List<FaceRecord>();
            // Filtering happens in memory after fetching every record, so each call costs one full
            // GetPersonsCommand round trip however few records match.
            foreach (var record in GetAllRecords())
            {
                if (filter.Matches2(record))
                {
                    matching.Add(record);
                }
            }
            return matching;
        }

        public PatternedFaceRecord GetRecord(Guid personId)
        {
            // When no person has the id, this returns null without sending the patterns command.
            var record = GetAllRecords().FirstOrDefault(person => person.Id == personId);
            if (record == null)
            {
                return null;
            }

            // A second command fetches patterns for this single id, and the first entry of the
            // returned map is taken as this person's patterns.
            var patternsResult = Execute<GetFacePatternsCommandResult>(
                new GetFacePatternsCommand(new List<Guid> { record.Id }));
            var patterns = patternsResult.FacePatternsMap.FirstOrDefault();

            // Fields are copied one by one, so a property not listed here or set just below is
            // absent from the returned record.
            var patterned = new PatternedFaceRecord
            {
                Id = record.Id,
                ExternaSyslId = record.ExternaSyslId,
                ExternalId = record.ExternalId,
                FirstName = record.FirstName,
                LastName = record.LastName,
                Patronymic = record.Patronymic,
                AdditionalInfo = record.AdditionalInfo,
                Groups = record.Groups,
                UserId = record.UserId
            };
            patterned.SetPatterns(patterns.Value);
            patterned.ModificationTimeUtc = record.ModificationTimeUtc;
            patterned.CreationTimeUtc = record.CreationTimeUtc;
            return patterned;
        }

        public void SetRecordEnabled(PatternedFaceRecord record, bool ignoreMissingFaceData)
        {
            // Face data are resolved before the command is built, so a failed lookup with
            // ignoreMissingFaceData false throws before any add-person command is sent.
            var faceData = CollectFaceData(record.GetPatterns(), ignoreMissingFaceData);
            var command = new AddPersonCommand(record, record.GetPatterns(), faceData);
            Execute<FaceCommandResult>(command);
        }

        public void SetRecordVisible(PatternedFaceRecord record, bool ignoreMissingFaceData)
        {
            var faceData = CollectFaceData(record.GetPatterns(), ignoreMissingFaceData);
            // Same steps as SetRecordEnabled, but the collected data go out in an update-person
            // command.
            var command = new UpdatePersonCommand(record, record.GetPatterns(), faceData);
            Execute<FaceCommandResult>(command);
        }

        public void DeleteRecord(Guid personId)
        {
            // The single id is wrapped in a list because the remove command takes a batch of ids.
            Execute<FaceCommandResult>(new RemovePersonsCommand(new List<Guid> { personId }));
        }

        public IList<FaceGroup> GetAllGroups()
        {
            return Execute<GetGroupsCommandResult>(new GetGroupsCommand()).Groups;
        }

        public IList<FaceGroup> FindGroups(IRecordFilter<FaceGroup> filter)
        {
            var matching = new List<FaceGroup>();
            // As with records, groups are filtered in memory after one full GetGroupsCommand.
            foreach (var group in GetAllGroups())
            {
                if (filter.Matches2(group))
                {
                    matching.Add(group);
                }
            }
            return matching;
        }

        public FaceGroup GetGroup(Guid groupId)
        {
            // Returns null when no group has the id.
            return GetAllGroups().FirstOrDefault(group => group.Id == groupId);
        }

        public void AddGroup(FaceGroup group)
        {
            Execute<FaceCommandResult>(new AddGroupsCommand(new List<FaceGroup> { group }));
        }

        public void UpdateGroup(FaceGroup group)
        {
            Execute<FaceCommandResult>(new UpdateGroupsCommand(new List<FaceGroup> { group }));
        }

        public void DeleteGroup(Guid groupId)
        {
            Execute<FaceCommandResult>(new RemoveGroupsCommand(new List<Guid> { groupId }));
        }

        /// <summary>
        /// Returns one entry per pattern in the order of patterns.Array, so entry i belongs to
        /// pattern i; the list is sized to that count up front.
        /// </summary>
        private List<byte[]> CollectFaceData(FacePatterns patterns, bool ignoreMissingFaceData)
        {
            var faceData = new List<byte[]>(patterns.Array.Count);
            foreach (FacePattern pattern in patterns.Array)
            {
                var command = new FindFaceDataCommand(pattern);
                byte[] index;
                // Any exception from the lookup lands in the catch below, including the
                // RestUnknownException raised by Execute.
                try
                {
                    index = Execute<FindFaceDataCommandResult>(command).FaceData.Index;
                }
                catch (Exception)
                {
                    if (!ignoreMissingFaceData)
                    {
                        // The bare throw keeps the original stack trace. When missing data are
                        // tolerated, a null placeholder is added instead so positions stay
                        // aligned. For example, three patterns whose second lookup fails give
                        // [data, null, data].
                        throw;
                    }
                    index = null;
                }
                faceData.Add(index);
            }
            return faceData;
        }

        private TResult Execute<TResult>(FaceCommand command) where TResult : FaceCommandResult
        {
            // The as-cast yields null both when the sender returns nothing and when it returns a
            // different result type, and both cases raise the generic error below.
            var result = _commandSender.SendCommand(_channelId, _analystId, command) as TResult;
            if (result == null)
            {
                throw new RestUnknownException("Couldn't execute command. Unknown error");
            }

            // A missing error message becomes empty, so the exception text simply ends after the
            // colon.
            var errorMessage = result.ErrorMessage ?? string.Empty;
            // The module-loading flag is checked before the command-failure flag, so a result with
            // both set reports the license message.
            if (result.IsModuleLoadingFail)
            {
                throw new RestUnknownException("Couldn't execute command. License error: " + errorMessage);
            }

            if (result.IsCommandFail)
            {
                throw new RestUnknownException("Couldn't execute command. Plugin command process error: " + errorMessage);
            }

            return result;
        }
    }
}
