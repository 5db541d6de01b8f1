/*
 * Handles a remove-record command by checking cancellation, casting the command to
 * RemoveRecordCommand and awaiting removal of its car record from the context's store. Exceptions
 * inside the try block, including a wrong command type, are logged with the command's text and
 * returned as a failed result.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    /// <summary>
    /// Obrabia polecenia usunięcia rekordu samochodu.
    /// </summary>
    internal class RemoveRecordCommandHandler : CarCommandExecutor
    {
        protected override async Task<CarCommandResult> ExecuteCore(CarCommand command, ICarContext context)
        {
            try
            {
                // A cancelled context fails with isModuleLoadingFail set to true, whereas an
                // exception below sets it to false.
                if (context.IsCancelled())
                    return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: true);

                var realCommand = (RemoveRecordCommand)command;

                await context
                    .Store
                    .RemoveRecordAsync(realCommand.CarRecord);

                return new CarCommandResult(isCommandFail: false);
            }
            catch (Exception e)
            {
                AppEnvironment.LogHelper.Logger.Log(e, command.ToString());
                // No error message is attached, unlike the update handlers.
                return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: false);
            }
        }
    }
}
