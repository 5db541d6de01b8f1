/*
 * Asks the face processor to extract face data from the command's face pattern and returns that
 * result. Cancellation, a missing processor or an exception during extraction instead gives empty
 * face data with an error message.
 */
using System;
using FaceRecognition.Commands;
using FaceRecognition.Common;
using static Localization.Resources;

namespace FaceStorage
{
internal class FindFaceDataCommandHandler : FaceCommandExecutorBase
{
protected override async System.Threading.Tasks.Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor processor)
{
try
{
if (context.IsCancellationRequested())
{
return new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true);
}

if (processor == null)
{
return new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true, false, "FaceProcessor is null.");
}

FindFaceDataCommandResult r = null;
FacePattern fp = ((FindFaceDataCommand)command).FacePattern;

try
{
r = processor.FindFaceData(fp);
}
catch (Exception e1)
{
// If FindFaceData throws, r was never assigned, so the message falls back to
// FaceMessages.UnknownError().
var error = r?.ErrorMessage ?? FaceMessages.UnknownError();
Diagnostics2.ErrorLogger.LogException(e1, "Could not create an index for the face recognition module: " + error);
return new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true, false, error);
}

// A null result from the processor becomes empty face data with no message.
return r ?? new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true, false);
}
catch (Exception e2)
{
Diagnostics2.ErrorLogger.LogException(e2, command.ToString());
return new FindFaceDataCommandResult(FaceData.GetEmptyFaceData(), true, false, FaceMessages.CommandFailed());
}
}
}
}
