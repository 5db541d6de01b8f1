/*
 * Sends car commands to per-type executors and gives each one the current execution context.
 * Initialize builds that context and must run before ExecuteAsync; without it, ExecuteAsync logs
 * and throws CarException. Stop disables the current context and sets a flag, so any context a
 * later Initialize builds also starts disabled.
 */
using System;
using System.Threading.Tasks;
using PlateRecognition;
using PlateRecognition.Commands;

namespace PlateDatabase
{
	sealed class CarBarrierController : ICarCommandProcessor
	{
		private bool _lastFrameLock;

		private BarrierExecutionContext _commandExecutionContext;

		private readonly CommandExecutorFactory _carCommandExecutorsFactory = new CommandExecutorFactory();

		public void Initialize(AutoVPRSPlugin.ChannelSettings channelSettings,
			ICarStore deviceSettings,
			CommonTools.DataQueue.DataQueue<AutoVPRSPlugin.CmdBarrierEvent> barrierEventsQueue)
		{
			// Barrier events are queued only when settings exist and both plugin control and
			// manual control are enabled.
			bool pluginBarrierControlEnabled = channelSettings != null
												&& channelSettings.PluginBarrierControlEnabled
												&& channelSettings.PluginBarrierManualControlEnabled;

			_commandExecutionContext = new BarrierExecutionContext(deviceSettings,
				pluginBarrierControlEnabled,
				barrierEventsQueue);

			if (_lastFrameLock)
			{
				_commandExecutionContext.SetBarrierDisabled(true);
			}
		}

		public void Stop()
		{
			if (_commandExecutionContext != null)
			{
				_commandExecutionContext.SetBarrierDisabled(true);
			}

			_lastFrameLock = true;
		}

		public async Task<CarCommandResult> ExecuteAsync(CarCommand carCommand)
		{
			// Reads the field once, so the null check and the execution use the same context even
			// if Initialize replaces it in the meantime.
			BarrierExecutionContext executionContext = _commandExecutionContext;

			if (executionContext == null)
			{
				string error = "It is not possible to execute the Car command. There was no initialization.";

				AppEnvironment.LogHelper.Logger.Error(error);

				throw new CarException(error);
			}

			return await _carCommandExecutorsFactory.GetExecutor(carCommand)
				.ExecuteAsync(carCommand, executionContext);
		}
	}
}
