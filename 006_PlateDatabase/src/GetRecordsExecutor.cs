/*
 * Returns every record from the context's store as an array, in the same shape as the group query.
 * A cancelled context yields an empty result with the flags true, true. An exception is logged and
 * yields an empty result with true, false.
 */
using System;
using System.Linq;

using PlateRecognition.Commands;
using PlateRecognition.Common;

namespace PlateDatabase
{
	sealed class GetRecordsExecutor : CarCommandExecutor
	{
		protected override async System.Threading.Tasks.Task<CarCommandResult> ExecuteCore(CarCommand carCommand,
			ICarContext commandExecutionContext)
		{
			try
			{
				if (commandExecutionContext.IsCancelled())
				{
					return new GetRecordsComandResult(new CarRecord[]{}, true, true);
				}

				return new GetRecordsComandResult(commandExecutionContext.Store.GetRecords().ToArray(),
					false,
					false);
			}
			catch (Exception exc)
			{
				AppEnvironment.LogHelper.Logger.Exception(exc, carCommand.ToString());

				return new GetRecordsComandResult(new CarRecord[]{}, true, false);
			}
		}
	}
}
