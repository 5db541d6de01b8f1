/*
 * Handles a remove-group command by checking cancellation, casting the command to
 * RemoveGroupCommand and awaiting removal of its group from the context's store. Exceptions thrown
 * inside the try block, including a failed cast, are logged with the command's text and returned
 * as a failed result.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    /// <summary>
    /// Obrabia polecenia usunięcia grupy.
    /// </summary>
    internal class RemoveGroupCommandHandler : CarCommandExecutor
    {
        protected override async Task<CarCommandResult> ExecuteCore(CarCommand command, ICarContext context)
        {
            try
            {
                // Cancellation sets isModuleLoadingFail to true, which tells it apart from the
                // ordinary failure in the catch below, where that flag is false.
                if (context.IsCancelled())
                    return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: true);

                var realCommand = (RemoveGroupCommand) command;

                await context
                    .Store
                    .RemoveGroupAsync(realCommand.CarGroup);

                return new CarCommandResult(isCommandFail: false);
            }
            catch (Exception e)
            {
                AppEnvironment.LogHelper.Logger.Log(e, command.ToString());
                // No error message is attached here, unlike the update handlers.
                return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: false);
            }
        }
    }
}
