/*
 * Follows the same flow as the group handler, but for a car record: a cancellation check, a cast
 * to AddRecordCommand, a UTC modification stamp, then AddRecordAsync on the store.
 */
using System.Threading.Tasks;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    internal class AddRecordCommandHandler : CarCommandExecutor
    {
        protected override async Task<CarCommandResult> ExecuteCore(CarCommand command, ICarContext database)
        {
            try
            {
                if (database.IsCancelled())
                    return new CarCommandResult(true, true, null);

                // The cast throws if another command type arrives, and the catch below logs it and
                // returns the failure result.
                var serverCommand = (AddRecordCommand)command;
                var record = serverCommand.CarRecord;
                // Overwrites whatever modification time the caller had set.
                record.ModificationTimeUtc = System.DateTime.UtcNow;

                await database.Store.AddRecordAsync(record);
                return new CarCommandResult(false, false, null);
            }
            catch (System.Exception ex)
            {
                AppEnvironment.LogHelper.Logger.Error(ex, command.ToString());
                return new CarCommandResult(true, false, "An error occurred while adding a car record in to the database.");
            }
        }
    }
}
