/*
 * Handles an update-record command. It checks cancellation, casts the command to
 * UpdateRecordCommand, stamps the record's modification time and awaits the store's update.
 * Exceptions inside the try block, such as a wrong command type or a store failure, are logged
 * with the command's text. They return a failed result with an error message.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    /// <summary>
    /// Obrabia polecenia aktualizacji rekordu samochodu.
    /// </summary>
    internal class UpdateRecordCommandHandler : CarCommandExecutor
    {
        protected override async Task<CarCommandResult> ExecuteCore(CarCommand command, ICarContext context)
        {
            try
            {
                // Cancellation is reported with isModuleLoadingFail set to true, before the record
                // is touched.
                if (context.IsCancelled())
                    return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: true);

                var realCommand = (UpdateRecordCommand) command;
                var carRecord = realCommand.CarRecord;
                // The timestamp is set in UTC just before the store call, so the record passed to
                // the store carries the time of this update.
                carRecord.ModificationTimeUtc = DateTime.UtcNow;

                await context
                    .Store
                    .UpdateRecordAsync(carRecord);

                return new CarCommandResult(isCommandFail: false);
            }
            catch (Exception e)
            {
                AppEnvironment.LogHelper.Logger.Log(e, command.ToString());
                // Unlike the remove handlers, this failure includes a fixed error message for the
                // caller.
                return new CarCommandResult(isCommandFail: true, isModuleLoadingFail: false, 
                    errorMessage: "An error occurred while updating the car record in the database.");
            }
        }
    }
}
