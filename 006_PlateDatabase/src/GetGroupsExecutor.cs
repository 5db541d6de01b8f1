/*
 * Returns all groups from the context's store as an array. A cancelled context gives an empty
 * array with the flags true, true. Any exception is logged with the command text and gives an
 * empty array with true, false.
 */
using System;
using System.Linq;

using PlateRecognition.Commands;
using PlateRecognition.Common;

namespace PlateDatabase
{
	sealed class GetGroupsExecutor : CarCommandExecutor
	{
		protected override async System.Threading.Tasks.Task<CarCommandResult> ExecuteCore(CarCommand carCommand,
			ICarContext commandExecutionContext)
		{
			try
			{
				if (commandExecutionContext.IsCancelled())
				{
					return new GetGroupsCommandResult(new CarGroup[]{}, true, true);
				}

				return new GetGroupsCommandResult(commandExecutionContext.Store.GetGroups().ToArray(),
					false,
					false);
			}
			catch (Exception exc)
			{
				AppEnvironment.LogHelper.Logger.Exception(exc, carCommand.ToString());

				return new GetGroupsCommandResult(new CarGroup[]{}, true, false);
			}
		}
	}
}
