/*
 * Runs internal face commands the same way ExternalFaceCommandHandler runs external ones.
 * Configure builds the shared context, and Start and Stop toggle its active flag. RunCommandAsync
 * asks CommandExecutorFactory for a new executor per command and awaits it with that context.
 */
using System;
using FaceRecognition.Commands;
using FaceRecognition;
using System.Threading.Tasks;
using Gardalor.Action_;

namespace FaceStorage
{
    class FaceCommandHandler : IFaceCommandRunner
    {
        private bool isStarted;
        private FaceCommandExecutionContext commandExecutionContext;

        public void Configure(FaceRecognition.Settings.ChannelSettings commandOrigin, IFaceIndexMapper indexMapper, IFaceIndex faceIndex, GenerateEventDelegate processEvent, IFaceDataStore dataStore, IVisitorReportBuilder visitorReportBuilder, FaceIndexProcessor indexProcessor, Guid faceListId, bool specialWorkMode)
        {
            commandExecutionContext = new FaceCommandExecutionContext(indexMapper, faceIndex, dataStore, visitorReportBuilder, indexProcessor, commandOrigin, faceListId, specialWorkMode);
            // Restores the active state on the new context if Start ran earlier, including a Start
            // made before the first Configure.
            if (isStarted)
            {
                commandExecutionContext.SetActive(true);
            }
        }

        public void Start()
        {
            commandExecutionContext?.SetActive(true);
            isStarted = true;
        }

        public void Stop()
        {
            commandExecutionContext?.SetActive(false);
            isStarted = false;
        }

        public async Task<FaceCommandResult> RunCommandAsync(FaceCommand command, IFaceProcessor progressDialog)
        {
            // Fails with FaceException until Configure has run. The started state is not checked.
            if (commandExecutionContext == null)
            {
                throw new FaceException(
                    $"Unable to execute the FACE command, becauseThere was no initialization yet.");
            }
            FaceCommandExecutorBase executor = executorsFactory.CreateExecutor(command);
            FaceCommandResult result = await executor.ExecuteAsync(command, commandExecutionContext, progressDialog);
            return result;
        }

        /// <summary>
        /// Each handler has its own factory, created along with the handler, and the factory's
        /// registration table is filled in its constructor.
        /// </summary>
        readonly CommandExecutorFactory executorsFactory = new CommandExecutorFactory();
    }
}
