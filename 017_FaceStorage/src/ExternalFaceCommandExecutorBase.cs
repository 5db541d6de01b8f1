/*
 * Template for external command executors. ExecuteAsync throws ArgumentNullException for a null
 * command or context, then awaits the subclass's ExecuteCore and returns its result unchanged.
 * progressDialog is passed on without a null check, so it may reach ExecuteCore as null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Gardalor.Analysis;
using Gardalor.Analysis.FaceRecognition;
using FaceRecognition.Commands.ExternalFaceCommands;

namespace FaceStorage
{
    abstract class ExternalFaceCommandExecutorBase
    {
        public async Task<ExternalFaceCommandResult> ExecuteAsync(ExternalFaceCommand command, IFaceCommandContext commandExecutionContext, IFaceProcessor progressDialog)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (commandExecutionContext == null)
                throw new ArgumentNullException(nameof(commandExecutionContext));

            var result = await ExecuteCore(command, commandExecutionContext, progressDialog);
            return result;
        }
        
        /// <summary>
        /// Runs only after both argument checks have passed.
        /// </summary>
        protected abstract Task<ExternalFaceCommandResult> ExecuteCore(ExternalFaceCommand command, IFaceCommandContext commandExecutionContext, IFaceProcessor progressDialog);
    }
}
