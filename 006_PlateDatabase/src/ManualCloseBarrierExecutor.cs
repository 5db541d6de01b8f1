/*
 * Handles a manual close request by queuing a barrier-down event on the context's queue, but only
 * when the context is ready. If it is not ready, nothing is queued and the result still reports no
 * error.
 */
using System;

using PlateRecognition.Commands;

namespace PlateDatabase
{
	sealed class ManualCloseBarrierExecutor : CarCommandExecutor
	{
		protected override async System.Threading.Tasks.Task<CarCommandResult> ExecuteCore(CarCommand carCommand,
			ICarContext commandExecutionContext)
		{
			try
			{
				if (commandExecutionContext.IsReady)
				{
					AutoVPRSPlugin.CmdDownBarrierEvent barrierEvent = new AutoVPRSPlugin.CmdDownBarrierEvent("Manual Close: Gardalor Client", false);
					commandExecutionContext.BarrierQueue.Enqueue(barrierEvent);
				}

				return new CarCommandResult(false);
			}
			catch (Exception exc)
			{
				// An enqueue failure is logged and reported as an error result instead of being
				// thrown.
				AppEnvironment.LogHelper.Logger.Exception(exc, carCommand.ToString());

				return new CarCommandResult(true);
			}
		}
	}
}
