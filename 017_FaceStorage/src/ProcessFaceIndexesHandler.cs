/*
 * Forwards a face-index notification from an external command to the index updater, together with
 * the current processing-enabled flag, and finishes synchronously with no result.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using FaceRecognition;
    using FaceRecognition.Common;
    using MacroscopSdk;
    using Gardalor.Analysis.FaceRecognition;
    using FaceRecognition.Commands.ExternalFaceCommands;

    using FaceRecognition.Events;

    internal class ProcessFaceIndexesHandler : ExternalFaceCommandExecutorBase
    {
        protected override Task<ExternalFaceCommandResult> ExecuteCore(
            ExternalFaceCommand command,
            IFaceCommandContext context,
            IFaceProcessor processor
            )
        {
            // The cast assumes the command is a ProcessFaceIndexiesCommand; any other type throws
            // here, and this method has no catch.
            FaceDetectedIndexiesNotifyEvent notifyEvent = ((ProcessFaceIndexiesCommand)command).FaceDetectedIndexiesNotifyEvent;
            DateTime ts = notifyEvent.FrameTimeStamp;
            List<FaceRecognition.Common.ProcessedIndex> indexes = notifyEvent.ProcessedIndexies;
            context.GetIndexUpdater().ProcessFaceIndex(ts, indexes, context.IsProcessingEnabled());

            // The work above runs synchronously, so an already-completed task with a null result
            // is returned.
            return Task.FromResult((ExternalFaceCommandResult)null);
        }
    }
}
