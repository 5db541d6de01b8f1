/*
 * Finds the stored groups whose ids appear in a remove-groups command and hands them to the
 * storage's UpdateGroups. Cancellation and unloaded storage return early, each with its own flags,
 * and any exception is logged and turned into a failure result.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using FaceRecognition;
    using FaceRecognition.Common;
    using MacroscopSdk;
    using FaceRecognition.Commands;
    using Localization;

    internal class RemoveGroupsHandler : FaceCommandExecutorBase
    {
        protected override async Task<FaceCommandResult> ExecuteCore(
            FaceCommand command,
            IFaceCommandContext context,
            IFaceProcessor processor
            )
        {
            try
            {
                // Across these results the first flag is set on every failure path and clear on
                // success; the second is set only when cancellation stopped the command.
                if (context.IsCancellationRequested())
                    return new FaceCommandResult(true, true, null);

                if (!context.GetStorage().IsLoaded())
                    return new FaceCommandResult(true, false, Resources.AuthorizationMessages.GetLicenseError());

                RemoveGroupsCommand cc = (RemoveGroupsCommand)command;
                // Only groups already in storage are kept, so ids in the command that match no
                // stored group are silently dropped.
                List<FaceGroup> groupsToRemove = context.GetStorage()
                    .GetGroups()
                    .Where(group => cc.Groups.Contains(group.Id))
                    .ToList();

                // The filtered list may be empty and is still passed on.
                await context.GetStorage().UpdateGroups(groupsToRemove);
                return new FaceCommandResult(false, false, null);
            }
            catch (Exception ex)
            {
                // Logging the command text records which ids were involved.
                Diagnostics2.ErrorLogger.LogError(ex, command.ToString());
                return new FaceCommandResult(true, false, null);
            }
        }
    }
}
