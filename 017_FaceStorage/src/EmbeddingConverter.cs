using System;
using System.Collections.Generic;
using ArchiveQueries;
using Diagnostics2;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
    /// <summary>
    /// Операции по индексированию.
    /// </summary>
    public static class EmbeddingConverter
    {
        /// <summary>
        /// Обновить точки на карточках указанных записей.
        /// </summary>
        /// <param name="analystId">id аналитика.</param>
        /// <param name="channelId">id канала.</param>
        /// <param name="commandSender"></param>
        /// <param name="idsToUpdate">id онлайн-записей, на карточках которых нужно обновить точки</param>
        public static int? UpdateComplete(Guid analystId, Guid channelId, CommandSender commandSender, List<Guid> idsToUpdate)
        {
            return UpdateCompleteEmbeddings(analystId, channelId, commandSender, idsToUpdate);
        }

        /// <summary>
        /// Получить записи
        /// </summary>
        /// <param name="analystId"></param>
        /// <param name="channelId"></param>
        /// <param name="commandSender"></param>
        /// <returns></returns>
        private static Dictionary<Guid, FaceRecord> GetPersons(Guid analystId, Guid channelId, CommandSender commandSender)
        {
            var getPersonsCommand = new GetPersonsCommand();

            if (!TryExecuteCommand(analystId, channelId, commandSender, getPersonsCommand,
                out GetPersonsCommandResult getPersonsCommandResult))
            {
                return null;
            }

            return getPersonsCommandResult.Persons;
        }

        /// <summary>
        /// Получить лица записи.
        /// </summary>
        /// <param name="analystId"></param>
        /// <param name="channelId"></param>
        /// <param name="commandSender"></param>
        /// <param name="recordId"></param>
        /// <returns></returns>
        private static FacePatterns GetFacePatterns(Guid analystId, Guid channelId, CommandSender commandSender, Guid recordId)
        {
            var facesInRecordsCommand = new GetFacePatternsCommand(new List<Guid> { recordId });

            if (!TryExecuteCommand(analystId, channelId, commandSender, facesInRecordsCommand,
                out GetFacePatternsCommandResult getFacesInRecordsResult))
            {
                return null;
            }

            // Throws if the result has no entry for recordId; the caller catches it and aborts the
            // whole run.
            return getFacesInRecordsResult.FacePatternsMap[recordId];
        }

        /// <summary>
        /// Обновить точки на карточках указанных записей.
        /// </summary>
        /// <param name="analystId">id аналитика.</param>
        /// <param name="channelId">id канала.</param>
        /// <param name="commandSender"></param>
        /// <param name="idsToUpdate">id онлайн-записей, на карточках которых нужно обновить точки</param>
        private static int? UpdateCompleteEmbeddings(Guid analystId, Guid channelId, CommandSender commandSender, List<Guid> idsToUpdate)
        {
            var persons = GetPersons(analystId, channelId, commandSender);
            var completeCountUpdated = 0;

            if (persons == null)
            {
                return null;
            }

            foreach (var id in idsToUpdate)
            {
                try
                {
                    // Throws if an id is not among the fetched persons; this ends the loop and
                    // returns null.
                    var person = persons[id];

                    var patterns = GetFacePatterns(analystId, channelId, commandSender, person.Id);

                    // Инициализация обновлённого набора лиц.
                    var updatedPatterns = new FacePatterns { PortraitIndex = patterns.PortraitIndex };

                    // Список индексов фреймов
                    var indexes = new List<byte[]>(3);

                    var isUpdateCompleted = true;

                    // Индекс уже в нужном формате - переносим как есть
                    foreach (var pattern in patterns.Array)
                    {
                        // Patterns already at Version1 are kept unchanged together with their
                        // existing index bytes.
                        if (pattern.BinaryIndex.Version == IndexVersion.Version1)
                        {
                            indexes.Add(pattern.BinaryIndex.Bytes);
                            updatedPatterns.Array.Add(pattern);
                            continue;
                        }

                        // Для получения индекса используем встроенный в модуль сервис метод.
                        var idxv2 = new FaceCompressedIndex(null, 1);

                        // The new pattern keeps the compressed frame but starts with an empty
                        // index that the module fills in.
                        var pattTmp = new FacePattern(pattern.CompressedFrame, idxv2);

                        var findFaceDataCommand = new FindFaceDataCommand(pattTmp);

                        if (!TryExecuteCommand(analystId, channelId, commandSender, findFaceDataCommand,
                            out FindFaceDataCommandResult findFaceDataCommandResult))
                        {
                            // A failed lookup keeps the pattern with a null index so positions in
                            // indexes still match updatedPatterns; the record is then not counted
                            // as complete.
                            indexes.Add(null);
                            updatedPatterns.Array.Add(pattTmp);
                            isUpdateCompleted = false;
                            continue;
                        }

                        // Полученный индекс выгружаем в колекцию индексов
                        var indexv2 = findFaceDataCommandResult.FaceData.Index;
                        indexes.Add(indexv2);
                        updatedPatterns.Array.Add(pattTmp);
                    }

                    // Счетчик обновлений записей с положительным результатом
                    if (isUpdateCompleted)
                        completeCountUpdated ++;

                    // Records are written even when some patterns failed, so partly converted data
                    // is saved.
                    var updateCommand = new UpdatePersonCommand(person, updatedPatterns, indexes);

                    // Выполнить обновление данных по записи в БД.
                    if (!TryExecuteCommand(analystId, channelId, commandSender, updateCommand,
                        out PersonsCommandResult updateResult))
                    {
                        ErrorLogger.AddEmergencyMessage("Failed to execute command UpdatePersonCommand");
                        // Any failed save or exception returns null, losing the count of records
                        // already updated, though those updates stay in place.
                        return null;
                    }

                }
                catch (Exception ex)
                {
                    ErrorLogger.AddErrorException(ex, "Failed to update Complete embeddings");
                    return null;
                }
            }

            // Number of records whose every pattern now has a Version1 index; null means the run
            // stopped early.
            return completeCountUpdated;
        }

        /// <summary>
        /// Выполнить команду.
        /// </summary>
        /// <typeparam name="TCommandResult"></typeparam>
        /// <param name="analystId"></param>
        /// <param name="channelId"></param>
        /// <param name="commandSender"></param>
        /// <param name="command"></param>
        /// <param name="commandResult"></param>
        /// <returns></returns>
        private static bool TryExecuteCommand<TCommandResult>(Guid analystId, Guid channelId, CommandSender commandSender,
            FaceCommand command, out TCommandResult commandResult)
            where TCommandResult : FaceCommandResult
        {
            var result = commandSender.SendCommand(channelId, analystId, command);
            commandResult = result as TCommandResult;

            // A reply of the wrong type, a module load failure, a command failure or any error
            // message all count as failure.
            if (commandResult == null || commandResult.IsModuleLoadingFail || commandResult.IsCommandFail || !string.IsNullOrEmpty(commandResult.ErrorMessage))
            {
                return false;
            }

            return true;
        }
    }
}
