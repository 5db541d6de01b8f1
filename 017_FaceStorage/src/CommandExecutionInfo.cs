/*
 * Holds immutable storage records and three command handlers that run face commands against the
 * storage, index converter and cache taken from the command context. Each handler first checks for
 * cancellation and then checks that the storage is loaded. AddGroups stamps the groups and stores
 * them. AddPerson also checks the processor and storage capacity, turns each face pattern's index
 * into features, and stores the person with those features. BuildVisitorReport collects the
 * features of recognizable faces of people in the selected groups and passes them to the cache to
 * build the report. Exceptions are logged and turned into failed results rather than rethrown.
 */
using ArchiveSearch;
using Diagnostics2;
using FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using FuzzySharp;
using FaceIndex = Gardalor.Analysis.PlatformExtensions.FaceEngineIndex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace FaceStorage
{
    #region Command execution objects

    /// <summary>
    /// Immutable entity for a group: owner key, timestamp, name, color, alarm value, external ids
    /// and last-modified time, all set once in the constructor. The alarm value is kept as the int
    /// passed in, with no conversion.
    /// </summary>
    class AlarmGroupRecord : Entity
    {
        private readonly KeyEntity _owner;
        private readonly DateTime _timestamp;
        private readonly string _name;
        private readonly int _color;
        private readonly int _isAlarm;
        private readonly string _externalId;
        private readonly string _externalSysId;
        private readonly DateTime _lastModified;

        public AlarmGroupRecord(KeyEntity owner,
           DateTime timestamp,
           string name,
           int color,
           int isAlarm,
           string externalId,
           string externalSysId,
           DateTime lastModified)
        {
            _owner = owner;
            _timestamp = timestamp;
            _name = name;
            _color = color;
            _isAlarm = isAlarm;
            _externalId = externalId;
            _externalSysId = externalSysId;
            _lastModified = lastModified;
        }

        public KeyEntity Owner => _owner;
        public DateTime Timestamp => _timestamp;

        public string Name => _name;
        public int Color => _color;
        public int IsAlarm => _isAlarm;
        public string ExternalId => _externalId;
        public string ExternalSysId => _externalSysId;
        public DateTime LastModified => _lastModified;
    }

    /// <summary>
    /// Immutable entity for a person. The groups and patterns arrays are stored as the references
    /// passed in, so later changes to those arrays by the caller show through this record.
    /// </summary>
    class PersonRecord : Entity
    {
        private readonly KeyEntity _owner;
        private readonly DateTime _timestamp;
        private readonly int _gender;
        private readonly string _lastName;
        private readonly string _firstName;
        private readonly string _patronymic;
        private readonly string _title;
        private readonly byte[] _groups;
        private readonly byte[] _patterns;
        private readonly string _externalId;
        private readonly string _externalSysId;
        private readonly DateTime _lastModified;

        public PersonRecord(KeyEntity owner,
          DateTime timestamp,
          int gender,
          string lastName,
          string firstName,
          string patronymic,
          string title,
          byte[] groups,
          byte[] patterns,
          string externalId,
          string externalSysId,
          DateTime lastModified)
        {
            _owner = owner;
            _timestamp = timestamp;
            _gender = gender;
            _lastName = lastName;
            _firstName = firstName;
            _patronymic = patronymic;
            _title = title;
            _groups = groups;
            _patterns = patterns;
            _externalId = externalId;
            _externalSysId = externalSysId;
            _lastModified = lastModified;
        }

        public KeyEntity Owner => _owner;
        public DateTime Timestamp => _timestamp;
        public int Gender => _gender;

        public string LastName => _lastName;
        public string FirstName => _firstName;
        public string Patronymic => _patronymic;
        public string Title => _title;
        public byte[] Groups => _groups;
        public byte[] Patterns => _patterns;
        public string ExternalId => _externalId;
        public string ExternalSysId => _externalSysId;
        public DateTime LastModified => _lastModified;
    }

    /// <summary>
    /// Minimal entity that carries only an owner key and a timestamp.
    /// </summary>
    class DatedEntry : Entity
    {
        private readonly KeyEntity _owner;
        private readonly DateTime _timestamp;

        public DatedEntry(KeyEntity owner,
          DateTime timestamp)
        {
            _owner = owner;
            _timestamp = timestamp;
        }

        public KeyEntity Owner => _owner;
        public DateTime Timestamp => _timestamp;
    }
    #endregion

    class AddGroupsCommandHandler : FaceCommandExecutorBase
    {
        protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand commandToExecute, IFaceCommandContext context, IFaceProcessor fp)
        {
            try
            {
                // Cancellation is checked before the storage is touched, and it is reported as a
                // module-loading failure with no message.
                if (context.IsCancellationRequested())
                {
                    return new FaceCommandResult(isCommandFail: true, isModuleLoadingFail: true, errorMessage: null);
                }

                // Without loaded storage the command fails with the localized no-transaction
                // message, and nothing is written.
                if (!context.GetStorage().IsLoaded())
                {
                    return new FaceCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: Localization.Resources.AuthorizationMessages.NoTransactionActive());
                }

                // A command of any other type throws here; the catch below turns that into a plain
                // failed result.
                var groups = ((AddGroupsCommand)commandToExecute).Groups;

                // UtcNow is read once per group inside the lambda, so groups in one batch can get
                // slightly different stamps. The stamps are set before the groups are stored.
                groups.ForEach(g => g.ModificationTimeUtc = DateTime.UtcNow);
                await context.GetStorage().AddGroups(groups);

                // isCommandFail: false together with a null error is the success result in these
                // handlers.
                return new FaceCommandResult(errorMessage: null, isCommandFail: false, isModuleLoadingFail: false);
            }
            catch (Exception e)
            {
                // The command's string form is logged with the exception to identify which request
                // failed.
                ErrorLogger.EE(e, commandToExecute.ToString());

                // The exception is logged but the result carries no error text; only isCommandFail:
                // true marks the failure.
                return new FaceCommandResult(errorMessage: null, isCommandFail: true, isModuleLoadingFail: false);
            }
        }
    }

    class AddPersonCommandHandler : FaceCommandExecutorBase
    {
        /// <summary>
        /// Full means the storage already holds at least its capacity in records. A negative
        /// capacity always counts as full, and so does zero, since the count is never below zero.
        /// Example: capacity 100 with 100 records is full, and with 99 records it is not.
        /// </summary>
        private static bool QueueIsFull(IFaceCommandContext context)
        {
            var max_q = context.GetStorage().Capacity();

            if (max_q < 0)
            {
                return true;
            }

            var q_length = context.GetStorage().GetRecords().Count;

            return (q_length >= max_q);
        }

        protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand commandToExecute, IFaceCommandContext context, IFaceProcessor fp)
        {
            try
            {
                if (context.IsCancellationRequested())
                {
                    return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: true, errorMessage: null);
                }

                if (fp == null)
                {
                    return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: "FaceProcessor is null.");
                }

                // The capacity check runs before the loaded check, so Capacity and GetRecords are
                // called even when the storage is not loaded.
                if (QueueIsFull(context))
                {
                    return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: Localization.Resources.QueueIsFull());
                }

                if (!context.GetStorage().IsLoaded())
                {
                    return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: Localization.Resources.AuthorizationMessages.NoTransactionActive());
                }

                var q = (AddPersonCommand)commandToExecute;

                var person = q.Person;

                // The person is stamped before any index work, so a later failure still leaves
                // this new time on the command's person object.
                person.ModificationTimeUtc = DateTime.UtcNow;

                // Формируем список бинарных индексов
                var binary_indices = new List<FaceIndex>();

                for (int i = 0; i < q.FacePatterns.Array.Count; i++)
                {
                    var facePattern = q.FacePatterns.Array[i];
                    var bi = q.Indices[i];

                    try
                    {
                        // A missing index gives the pattern an empty compressed index and adds no
                        // features. After this, the positions in binary_indices no longer match
                        // the positions in the pattern list.
                        if (bi == null)
                        {
                            facePattern.BinaryIndex = new FaceCompressedIndex(null, 1);
                            continue;
                        }

                        FaceIndex binary_index;

                        // A pattern with no stored bytes is built from the supplied index,
                        // converted to features, and converted back into the index saved on the
                        // pattern. A pattern that already has bytes is converted as it is, and the
                        // supplied index is not used.
                        if (facePattern.BinaryIndex.Bytes == null)
                        {
                            var reg_idx = new FaceCompressedIndex(bi, 1);
                            binary_index = context.GetIndexConverter().ToFeatures(reg_idx);
                            facePattern.BinaryIndex = context.GetIndexConverter().ToIndex(binary_index);
                        }
                        else
                        {
                            binary_index = context.GetIndexConverter().ToFeatures(facePattern.BinaryIndex);
                        }

                        // One null conversion aborts the whole command, so the person is not
                        // added. Patterns handled earlier in the loop keep any index already
                        // assigned to them.
                        if (binary_index == null)
                        {
                            ErrorLogger.Info("Failed to create face index: Critical error!");
                            return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: "Critical error!");
                        }

                        binary_indices.Add(binary_index);
                    }
                    catch (Exception e)
                    {
                        var err = "Failed to create face index";
                        ErrorLogger.EE(e, err);

                        return new PersonsCommandResult(isCommandFail: true, isModuleLoadingFail: false, errorMessage: err);
                    }
                }

                // Добавляем персону
                await context.GetStorage().AddRecordAsync(person, q.FacePatterns, binary_indices);

                // Only this point reports success, after the storage has accepted the person.
                return new PersonsCommandResult(errorMessage: null, isModuleLoadingFail: false, isCommandFail: false);
            }
            catch (Exception e)
            {
                // Unlike the group handler, failures here carry the localized generic error
                // message.
                ErrorLogger.EE(e, commandToExecute.ToString());

                return new PersonsCommandResult(errorMessage: Localization.Resources.FaceMessages.ErrorOccured(), isModuleLoadingFail:false, isCommandFail: true);
            }
        }
    }

    class BuildVisitorReportCommandHandler : FaceCommandExecutorBase
    {
        /// <summary>
        /// Формирует список бинарных индексов лиц,
        /// принадлежащих выбранным группам
        /// </summary>
        private static List<FaceIndex> GetBinaryIndices(IFaceIndexMapper indexConverter,
          Dictionary<Guid, List<FaceRecordBinaryData>> personsBinDataNotEmptyGroups,
          Dictionary<Guid, FaceRecord> allPersons,
          List<FaceGroup> selectedGroups)
        {
            var binary_indices = new List<FaceIndex>();

            // A person is selected if any of their groups has the same Id as any selected group.
            // If no groups are selected, the result is an empty list. The check costs persons ×
            // selected groups × each person's groups.
            foreach (var p in allPersons.Values)
            {
                bool in_group = false;

                foreach (var g in selectedGroups)
                {
                    if (p.Groups.Exists(gr => gr.Id == g.Id))
                    {
                        in_group = true;
                        break;
                    }
                }

                if (in_group)
                {
                    // The binary data map is indexed directly. A selected person with no entry
                    // throws KeyNotFoundException, which ExecuteCore turns into a failed report.
                    foreach (var pbd in personsBinDataNotEmptyGroups[p.Id])
                    {
                        // Faces not marked recognizable are skipped. The result is one flat list
                        // with no link back to which person each feature came from.
                        if (pbd.FaceCompressedIndex.IsRecognizableFace)
                        {
                            var lazy_bi = indexConverter.ToFeatures(pbd.FaceCompressedIndex);
                            binary_indices.Add(lazy_bi);
                        }
                    }
                }
            }

            return binary_indices;
        }

        /// <summary>
        /// Everything runs synchronously, and each path wraps its result in a completed task.
        /// </summary>
        protected override Task<FaceCommandResult> ExecuteCore(FaceCommand commandToExecute, IFaceCommandContext context, IFaceProcessor fp)
        {
            FaceCommandResult result;

            // A failed report result: empty collections, an empty Guid and zero.
            BuildVisitorReportCommandResult FailedReport(bool isModuleLoadingFail) => new BuildVisitorReportCommandResult(new List<int>(),
                new Dictionary<FaceGender, int>(), new Dictionary<SelectedAgeRangeUpperValue, int>(), new List<int>(), new Dictionary<FaceGender, int>(),
                new Dictionary<SelectedAgeRangeUpperValue, int>(), new Dictionary<SelectedEmotion, int>(), new Dictionary<SelectedEmotion, int>(),
                false, new Guid(), 0, true, isModuleLoadingFail);

            try
            {
                if (context.IsCancellationRequested())
                {
                    // The cancelled and no-transaction paths return a failed report result with
                    // empty collections; the report result carries no error text.
                    result = FailedReport(true);

                    return Task.FromResult(result);
                }

                if (!context.GetStorage().IsLoaded())
                {
                    result = FailedReport(false);

                    return Task.FromResult(result);
                }

                // A wrong command type throws here and ends in the failed report from the catch.
                var q = (BuildVisitorReportCommand)commandToExecute;

                // Records and binary data are read from the storage in two separate calls, and
                // GetBinaryIndices expects every selected person to appear in both.
                var allPersons = context.GetStorage().GetRecords();
                var personsBinDataNotEmptyGroups = context.GetStorage().GetBinaryData();

                var binaryIndices = GetBinaryIndices(context.GetIndexConverter(), personsBinDataNotEmptyGroups,
                  allPersons, q.SelectedGroups);

                // The cache builds the report from the command and the collected features. This
                // handler does not inspect or change the returned result.
                result = context.GetCache().BuildVisitorReport(q, binaryIndices);
            }
            catch (Exception e)
            {
                ErrorLogger.EE(e, commandToExecute.ToString());

                // On failure the caller gets a failed report result, not an error message.
                result = FailedReport(false);
            }

            // The successful path and the catch path both end here with the single result
            // variable.
            return Task.FromResult(result);
        }
    }
}
