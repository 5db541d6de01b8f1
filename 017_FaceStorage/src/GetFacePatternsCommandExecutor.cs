/*
 * Loads stored face patterns for each person id in the command and returns them keyed by id. It
 * first checks for cancellation and that storage is loaded. Persons are loaded one at a time. A
 * failed load is logged and that person is left out while the rest are still returned. Any other
 * exception gives an empty result flagged like the not-loaded case, without a message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	internal class GetFacePatternsCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor environment)
		{
			try
			{
				if (context.IsCancellationRequested())
				{
					return new GetFacePatternsCommandResult(new Dictionary<Guid, FacePatterns>(), true, true, "");
				}
				if (!context.GetStorage().IsLoaded())
				{
					return new GetFacePatternsCommandResult(new Dictionary<Guid, FacePatterns>(), true, false, Localization.Resources.AuthorizationMessages.GetStorageNotLoadedMessage());
				}
				GetFacePatternsCommand getFacePatternsCommand = (GetFacePatternsCommand)command;
				Dictionary<Guid, FacePatterns> facePatternsDictionary = new Dictionary<Guid, FacePatterns>();
				foreach (Guid personId in getFacePatternsCommand.PersonPersonIds)
				{
					try
					{
						FacePatterns value = await context.GetStorage().LoadPatternsAsync(personId);
						// A person id listed twice makes Add throw. The inner catch logs it, and
						// the first loaded value stays.
						facePatternsDictionary.Add(personId, value);
					}
					catch (Exception exception)
					{
						Diagnostics2.ErrorLogger.LogError(exception, $"GetFacePatternsAsync{personId}");
					}
				}
				return new GetFacePatternsCommandResult(facePatternsDictionary, false, false, "");
			}
			catch (Exception exception)
			{
				Diagnostics2.ErrorLogger.LogError(exception, ((object)command).ToString());
				return new GetFacePatternsCommandResult(new Dictionary<Guid, FacePatterns>(), true, false, "");
			}
		}
	}
}
