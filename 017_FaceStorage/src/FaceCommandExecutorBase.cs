/*
 * Template for internal command executors, mirroring the external base. ExecuteAsync throws
 * ArgumentNullException for a null command or context, then awaits ExecuteCore and returns its
 * result as is. progressDialog is not checked.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FaceRecognition;
using FaceRecognition.Commands;

namespace FaceStorage
{
    abstract class FaceCommandExecutorBase
    {
        public async Task<FaceCommandResult> ExecuteAsync(FaceCommand command, IFaceCommandContext commandExecutionContext, IFaceProcessor progressDialog)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));
            if (commandExecutionContext == null)
                throw new ArgumentNullException(nameof(commandExecutionContext));

            var result = await ExecuteCore(command, commandExecutionContext, progressDialog);
            return result;
        }
        
        /// <summary>
        /// Subclasses hold the command-specific work and are created by CommandExecutorFactory.
        /// </summary>
        protected abstract Task<FaceCommandResult> ExecuteCore(FaceCommand command, IFaceCommandContext commandExecutionContext, IFaceProcessor progressDialog);
    }
}
