/*
 * Maps each supported command type to the executor type that handles it and builds a new executor
 * for each request. The constructor fills the table once. GetExecutor looks up the command's exact
 * runtime type, so a subclass of a registered command type finds no entry and gets CarException.
 */
using System;
using System.Collections.Generic;

using PlateRecognition;
using PlateRecognition.Commands;

namespace PlateDatabase
{
	sealed class CommandExecutorFactory
	{
	#region Fields

		readonly Dictionary<Type, Type> _commandTypeToExecutorTypeCatalog = new Dictionary<Type, Type>();

	#endregion

	#region Construction and Destruction

		public CommandExecutorFactory()
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so registering one
			// command type twice makes construction fail.
			_commandTypeToExecutorTypeCatalog.Add(typeof(GetGroupsCommand),
				typeof(GetGroupsExecutor));

			_commandTypeToExecutorTypeCatalog.Add(typeof(AddGroupCommand),
				typeof(AddGroupCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(RemoveGroupCommand),
				typeof(RemoveGroupCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(UpdateGroupCommand),
				typeof(UpdateGroupCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(GetRecordsComand),
				typeof(GetRecordsExecutor));

			_commandTypeToExecutorTypeCatalog.Add(typeof(AddRecordCommand),
				typeof(AddRecordCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(RemoveRecordCommand),
				typeof(RemoveRecordCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(UpdateRecordCommand),
				typeof(UpdateRecordCommandHandler));

			_commandTypeToExecutorTypeCatalog.Add(typeof(ManualOpenBarrierCommand),
				typeof(ManualOpenBarrierExecutor));

			_commandTypeToExecutorTypeCatalog.Add(typeof(ManualCloseBarrierCommand),
				typeof(ManualCloseBarrierExecutor));
		}

	#endregion

	#region Public methods

		public CarCommandExecutor GetExecutor(CarCommand carCommand)
		{
			if (!_commandTypeToExecutorTypeCatalog.TryGetValue(carCommand.GetType(), out Type executorType))
			{
				throw new CarException($"No executor for command type {carCommand}");
			}

			// Invokes the first public constructor with no arguments, so each executor type needs
			// a parameterless constructor there. Every call returns a fresh instance.
			return (CarCommandExecutor)executorType.GetConstructors()[0].Invoke(null);
		}

	#endregion
	}
}
