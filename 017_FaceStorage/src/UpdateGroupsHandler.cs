/*
 * Stamps every group in an update-groups command with the current UTC time, then passes the list
 * to the storage's RemoveGroups. Results follow the same flag pattern as the other handlers: early
 * exit on cancellation or unloaded storage, and a logged failure on any exception.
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
    using FaceRecognition.Commands;
    using Localization;

    internal class UpdateGroupsHandler : FaceCommandExecutorBase
    {
        protected override async Task<FaceCommandResult> ExecuteCore(
            FaceCommand command,
            IFaceCommandContext context,
            IFaceProcessor processor
            )
        {
            try
            {
                if (context.IsCancellationRequested())
                    return new FaceCommandResult(true, true, null);

                if (!context.GetStorage().IsLoaded())
                    return new FaceCommandResult(true, false, Resources.AuthorizationMessages.GetLicenseError());

                List<FaceGroup> groups = ((UpdateGroupsCommand)command).Groups;
                // The command's own group objects are changed in place. DateTime.UtcNow is read
                // once for each group, so groups in one batch can get slightly different times.
                groups.ForEach(group =>
                {
                    group.ModificationTimeUtc = DateTime.UtcNow;
                });

                // The whole list goes to storage, including groups whose ids are not stored yet.
                await context.GetStorage().RemoveGroups(groups);
                return new FaceCommandResult(false, false, null);
            }
            catch (Exception ex)
            {
                Diagnostics2.ErrorLogger.LogError(ex, command.ToString());
                return new FaceCommandResult(true, false, null);
            }
        }
    }
}
