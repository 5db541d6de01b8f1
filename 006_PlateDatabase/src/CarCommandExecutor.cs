/*
 * Base for command executors: ExecuteAsync rejects a null command or context with
 * ArgumentNullException, then passes both to the subclass's ExecuteCore and returns its result.
 */
using System;

using PlateRecognition.Commands;

namespace PlateDatabase
{
	abstract class CarCommandExecutor
	{
		/// <summary>
		/// Implementations receive arguments that have already been checked for null.
		/// </summary>
		protected abstract System.Threading.Tasks.Task<CarCommandResult> ExecuteCore(CarCommand carCommand,
			ICarContext commandExecutionContext);

		public async System.Threading.Tasks.Task<CarCommandResult> ExecuteAsync(CarCommand carCommand,
			ICarContext commandExecutionContext)
		{
			if (carCommand == null)
			{
				throw new ArgumentNullException(nameof(carCommand));
			}

			if (commandExecutionContext == null)
			{
				throw new ArgumentNullException(nameof(commandExecutionContext));
			}

			return await ExecuteCore(carCommand, commandExecutionContext);
		}
	}
}
