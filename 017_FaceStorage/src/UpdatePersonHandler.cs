/*
 * Rebuilds the engine features for each face pattern of a person and then writes the person to
 * storage, or removes the record if nothing is left. Patterns are paired by position with the
 * command's raw indices: a null index marks the pattern as deleted, a pattern with no bytes is
 * built from its raw index, and any other pattern is converted from its stored bytes. The person
 * and patterns carried by the command are changed in place, before storage is written.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using FaceRecognition;
    using FaceRecognition.Common;
    using FaceRecognition.Commands;
    using Localization;
    using MacroscopSdk;

    internal class UpdatePersonHandler : FaceCommandExecutorBase
    {
        protected override async Task<FaceCommandResult> ExecuteCore(
            FaceCommand originalCommand,
            IFaceCommandContext faceProcessor,
            IFaceProcessor faceProcessorInternal
            )
        {
            try
            {
                if (faceProcessor.IsCancellationRequested())
                    return new PersonsCommandResult(true, true, null);

                // Unlike the other handlers, this one returns PersonsCommandResult and needs the
                // processor argument to be present.
                if (faceProcessorInternal == null)
                    return new PersonsCommandResult(true, false, "FaceProcessor is null.");

                if (!faceProcessor.GetStorage().IsLoaded())
                    return new PersonsCommandResult(true, false, Resources.AuthorizationMessages.GetLicenseError());

                UpdatePersonCommand command = (UpdatePersonCommand)originalCommand;

                var indexies = new List<Gardalor.Analysis.PlatformExtensions.FaceEngineIndex>();

                var person = command.Person;

               
                // The timestamp is set before any pattern is checked, so it stays on the person
                // even when a later step aborts.
                person.ModificationTimeUtc = DateTime.UtcNow;

                var isAnyDeleted = false;


                // The loop counts over FacePatterns.Array and reads Indices by the same position,
                // so Indices must have at least as many entries. Reading past its end throws
                // outside the inner try, so the outer catch reports an invalid data format.
                for (int i = 0; i < command.FacePatterns.Array.Count; i++)
                {

                    var indexC = command.FacePatterns.Array[i];

                    var indexIC = command.Indices[i];
                    Diagnostics2.IndexDiagnostics autoFaceIndex = null;

                    try
                    {
                        // A null raw index replaces the pattern's binary index with an empty
                        // compressed index. The pattern adds no features but still marks the
                        // person for update.
                        if (indexIC == null)
                        {
                            indexC.BinaryIndex =
                                new FaceRecognition.Common.FaceCompressedIndex(
                                    null, (byte)1);

                            isAnyDeleted = true;
                            continue;
                        }
                        else
                        {

                            Gardalor.Analysis.PlatformExtensions.FaceEngineIndex packedIndex;

                            // A pattern without bytes is built from the raw index, converted to
                            // features, and converted back so the pattern keeps a binary form. The
                            // features themselves come from the first conversion.
                            if (indexC.BinaryIndex.Bytes == null)
                            {
                                var autoIndex =
                                    new FaceCompressedIndex(
                                        indexIC,
                                        1
                                    );

                                packedIndex = faceProcessor.GetIndexConverter()
                                    .ToFeatures(autoIndex);

                                indexC.BinaryIndex = faceProcessor.GetIndexConverter().ToIndex(packedIndex);
                            }
                            else
                            {
                                packedIndex = faceProcessor.GetIndexConverter()
                                    .ToFeatures(indexC.BinaryIndex);
                            }

                            // A failed conversion stops the whole command. Patterns already
                            // rewritten in earlier passes keep their new binary index.
                            if (packedIndex == null)
                            {
                                Diagnostics2.ErrorLogger
                                    .LogMessage(
                                        "Failed to create a person index: Critical Error!");

                                return new PersonsCommandResult(true, false, $"Critical error!");
                            }

                            indexies.Add(packedIndex);
                        }
                    }
                    catch (Exception ex)
                    {
                        var packedIndexInfo = autoFaceIndex?.GetInfo();

                        Diagnostics2.ErrorLogger
                            .LogError(
                                ex,
                                $"Could not create an index for the face recognition module: {packedIndexInfo}");

                        return new PersonsCommandResult(true, false, packedIndexInfo);
                    }
                }

                // Example: with raw indices [null, x, null] there is one feature list and a
                // deletion, so the record is updated. With no patterns at all the list is empty
                // and nothing is marked deleted, so the record is removed.
                if (indexies.Count > 0 || isAnyDeleted)
                    await faceProcessor.GetStorage().UpdateRecord(person, command.FacePatterns, indexies);
                else
                    await faceProcessor.GetStorage().RemoveRecord(person);

                return new PersonsCommandResult(false, false, null);
            }
            catch (Exception ex)
            {
                // Errors outside a single pattern's conversion end up here and are reported as an
                // invalid data format.
                Diagnostics2.ErrorLogger.LogError(ex, originalCommand.ToString());
                return new PersonsCommandResult(true, false, Localization.Resources.FaceMessages.GetInvalidDataFormat());
            }
        }
    }
}
