/*
 * Removes persons by id, first from storage and then one by one from the person store. The early
 * exits and error handling use the same result flags as the other group and person handlers.
 */
#pragma warning disable

namespace FaceStorage
{
    using System;
    using System.Threading.Tasks;

    using Localization;
    using FaceRecognition.Commands;
    using FaceRecognition;

    internal class RemovePersonsHandler : FaceCommandExecutorBase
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

                var rc = (RemovePersonsCommand)command;

                // Storage is awaited first; if it throws, the catch runs and the person store is
                // left unchanged.
                await context.GetStorage().RemoveRecords(rc.PersonIds);

                // Each id is removed separately, so a duplicated id leads to two Remove calls on
                // the person store.
                foreach (var personId in rc.PersonIds)
                    context.GetPersonStore().Remove(personId);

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
