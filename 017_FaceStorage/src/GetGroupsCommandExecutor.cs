/*
 * Returns all groups from storage as an array. An empty array is returned when cancelled, when
 * storage is not loaded, or on any exception, which is logged with the command's text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FaceRecognition.Commands;
using FaceRecognition.Common;

namespace FaceStorage
{
	internal class GetGroupsCommandExecutor : FaceCommandExecutorBase
	{
		protected override async Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext context, IFaceProcessor environment)
		{
			try
			{
				if (context.IsCancellationRequested())
				{
					return new GetGroupsCommandResult(new FaceGroup[0], true, true, "");
				}
				if (!context.GetStorage().IsLoaded())
				{
					return new GetGroupsCommandResult(new FaceGroup[0], true, false, Localization.Resources.AuthorizationMessages.GetStorageNotLoadedMessage());
				}
				// ToArray makes a new array, so later changes to storage's group collection do not
				// alter this result.
				return new GetGroupsCommandResult(context.GetStorage().GetGroups().ToArray(), false, false, "");
			}
			catch (Exception exception)
			{
				Diagnostics2.ErrorLogger.LogError(exception, ((object)command).ToString());
				return new GetGroupsCommandResult(new FaceGroup[0], true, false, "");
			}
		}
	}
}
