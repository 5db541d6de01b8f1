/*
 * Handles a manual open request by queuing a barrier-up event when the context is ready. Only
 * IsReady is checked, not the cancellation flag.
 */
using System;

using PlateRecognition.Commands;

namespace PlateDatabase
{
	sealed class ManualOpenBarrierExecutor : CarCommandExecutor
	{
		protected override async System.Threading.Tasks.Task<CarCommandResult> ExecuteCore(CarCommand carCommand,
			ICarContext commandExecutionContext)
		{
			try
			{
				if (commandExecutionContext.IsReady)
				{
					AutoVPRSPlugin.CmdUpBarrierEvent barrierEvent = new AutoVPRSPlugin.CmdUpBarrierEvent("Manual Open: Gardalor Client", false);
					commandExecutionContext.BarrierQueue.Enqueue(barrierEvent);
				}

				return new CarCommandResult(false);
			}
			catch (Exception exc)
			{
				// Exceptions are logged with the command text and turned into a result with the
				// error flag set.
				AppEnvironment.LogHelper.Logger.Exception(exc, carCommand.ToString());

				return new CarCommandResult(true);
			}
		}
	}
}
