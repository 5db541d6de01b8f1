/*
 * Handles two face lookups against storage. FindSimilarRecordsCommandHandler asks the face
 * processor which stored records resemble the given indexes, and on failure returns an empty id
 * set with a message. GetFaceCommandHandler returns a face's image and, when a record exists, the
 * person's first and last name. It looks in the storage's in-memory binary data first and loads
 * saved patterns only when the id is absent. Cancellation, unloaded storage, a missing image or
 * any exception yields a result holding only the requested id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.Analysis.FaceRecognition;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using static Localization.Resources;

namespace FaceStorage
{
internal class FindSimilarRecordsCommandHandler : FaceCommandExecutorBase
{
protected override async System.Threading.Tasks.Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor processor)
{
try
{
if (context.IsCancellationRequested())
{
// Unlike the other early exits, cancellation carries no error message.
return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), true, true, null);
}

if (processor == null)
{
return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), true, false, "FaceProcessor is null.");
}

FindSimilarRecordsCommandResult r = null;

try
{
// A MinSimilarityPercent of 0 or below falls back to the logger's UnknownFaceThreshold, while a
// value such as 80 is used as given.
var s = ((FindSimilarRecordsCommand)command).MinSimilarityPercent > 0
? ((FindSimilarRecordsCommand)command).MinSimilarityPercent
: context.GetLogger().UnknownFaceThreshold;

r = processor.FindSimilarRecords(((FindSimilarRecordsCommand)command).Indexes, s, context.GetPersonStore());
}
catch (Exception e1)
{
var error = r?.ErrorMessage ?? FaceMessages.UnknownError();
Diagnostics2.ErrorLogger.LogException(e1, "Failed to find similar records: " + error);
return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), true, false, error);
}

return r ?? new FindSimilarRecordsCommandResult(new HashSet<Guid>(), true, false, null);
}
catch (Exception e2)
{
Diagnostics2.ErrorLogger.LogException(e2, command.ToString());
return new FindSimilarRecordsCommandResult(new HashSet<Guid>(), true, false, FaceMessages.CommandFailed());
}
}
}
}

namespace FaceStorage
{
    internal class GetFaceCommandHandler : ExternalFaceCommandExecutorBase
    {
        protected override async Task<Gardalor.Analysis.FaceRecognition.ExternalFaceCommandResult> ExecuteCore(Gardalor.Analysis.FaceRecognition.ExternalFaceCommand command, IFaceCommandContext context, IFaceProcessor processor)
        {
            // The id is read before the try so that every result, including the one from the
            // catch, can echo it back.
            System.Guid guid = ((Gardalor.Analysis.FaceRecognition.GetFaceCommand)command).FaceId;
            try
            {
                if (context.IsCancellationRequested())
                    return new GetFaceCommandResult(guid);
                if (!context.GetStorage().IsLoaded())
                    return new GetFaceCommandResult(guid);

                // The cached lookup comes first, so the asynchronous pattern load runs only on a
                // miss.
                if (!TryGetCachedFaceImage(context, guid, out ImageCompressed24Bit image))
                {
                    image = await LoadFaceImageAsync(context, guid);
                }

                if (image == null)
                    return new GetFaceCommandResult(guid);

                var data = context.GetStorage().GetRecords();

                FaceRecord res = null;
                if (data.ContainsKey(guid))
                    res = data[guid];

                if (res == null)
                    return new GetFaceCommandResult(guid, image.Data);
                else
                    return new GetFaceCommandResult(guid, image.Data, res.FirstName, res.LastName);
            }
            catch (Exception e1)
            {
                Diagnostics2.ErrorLogger.LogException(e1, command.ToString());
                return new GetFaceCommandResult(guid);
            }
        }

        private static async Task<ImageCompressed24Bit> LoadFaceImageAsync(IFaceCommandContext context, Guid faceId)
        {
            var fp = await context.GetStorage().LoadPatternsAsync(faceId);
            // Takes the compressed frame of the first loaded pattern; a null pattern set, array or
            // first element gives a null image.
            return fp?.Array?.FirstOrDefault()?.CompressedFrame;
        }

        private static bool TryGetCachedFaceImage(IFaceCommandContext context, Guid faceId, out ImageCompressed24Bit image)
        {
            image = null;

            var data = context.GetStorage().GetBinaryData();

            if (!data.ContainsKey(faceId))
                return false;
         
            // Only the first entry stored for the id is used; an empty entry list makes First
            // throw, and the caller's catch turns that into an id-only result.
            var fr = data[faceId].First();
            image = fr.FaceImage;
            return true;
        }
    }
}
