/*
 * Handles an update-group command. It checks cancellation, casts the command to
 * UpdateGroupCommand, stamps the group's modification time and awaits the store's update.
 * Exceptions inside the try block, such as a wrong command type or a store failure, are logged
 * with the command's text. They come back as a failed result that carries an error message.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    /// <summary>
    /// Obrabia polecenia aktualizacji grupy.
    /// </summary>
    internal class UpdateGroupCommandHandler : CarCommandExecutor
    {
        protected override async Task<CarCommandResult> ExecuteCore(CarCommand command, ICarContext context)
        {
            try
            {
                // Cancellation is reported with isModuleLoadingFail set to true, before any change
                // is made to the group.
                if (context.IsCancelled())
                    return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: true);

                var realCommand = (UpdateGroupCommand) command;
                var carGroup = realCommand.Group;
                // The timestamp is set in UTC just before the store call, so the group passed to
                // the store carries the time of this update.
                carGroup.ModificationTimeUtc = DateTime.UtcNow;

                await context
                    .Store
                    .UpdateGroupAsync(carGroup);

                return new CarCommandResult(isCommandFail: false);
            }
            catch (Exception e)
            {
                AppEnvironment.LogHelper.Logger.Log(e, command.ToString());
                // Unlike the remove handlers, this failure includes a fixed error message for the
                // caller.
                return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: false, 
                    errorMessage: "An error occurred while updating the group in to the database.");
            }
        }
    }
}
