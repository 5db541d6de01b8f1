/*
 * Returns every person record from storage keyed by id. It follows the same order of checks as the
 * other read executors: cancellation first, then whether storage is loaded, then the read itself.
 * Any exception is logged and gives an empty dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	internal class GetPersonsCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor environment)
		{
			try
			{
				if (context.IsCancellationRequested())
				{
					return new GetPersonsCommandResult(new System.Collections.Generic.Dictionary<System.Guid, FaceRecord>(), true, true, "");
				}
				if (!context.GetStorage().IsLoaded())
				{
					return new GetPersonsCommandResult(new System.Collections.Generic.Dictionary<System.Guid, FaceRecord>(), true, false, Localization.Resources.AuthorizationMessages.GetStorageNotLoadedMessage());
				}
				// The dictionary from GetRecords is passed on as it is, with no copy made here.
				return new GetPersonsCommandResult(context.GetStorage().GetRecords(), false, false, "");
			}
			catch (Exception exception)
			{
				Diagnostics2.ErrorLogger.LogError(exception, ((object)command).ToString());
				return new GetPersonsCommandResult(new Dictionary<Guid, FaceRecord>(), true, false, "");
			}
		}
	}
}
