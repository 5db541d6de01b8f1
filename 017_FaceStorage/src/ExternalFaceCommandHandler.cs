/*
 * Runs external face commands against a context built from the dependencies passed to Configure.
 * Start and Stop set an active flag on that context and also record it in isStarted, so the calls
 * may come in either order: a Start made before Configure is applied when Configure later creates
 * the context. Each RunExternalCommandAsync call gets a new executor from the factory and awaits
 * it with the current context.
 */
using System;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Analysis;
using Gardalor.Analysis.FaceRecognition;
using FaceRecognition;
using FaceRecognition.Commands.ExternalFaceCommands;

namespace FaceStorage
{
    class ExternalFaceCommandHandler : IExternalFaceCommandRunner
    {
        private bool isStarted;
        private FaceCommandExecutionContext commandExecutionContext;

        public void Configure(FaceRecognition.Settings.ChannelSettings commandOrigin, IFaceIndexMapper indexMapper, IFaceIndex faceIndex, GenerateEventDelegate processEvent, IFaceDataStore dataStore, IVisitorReportBuilder visitorReportBuilder, FaceIndexProcessor indexProcessor, Guid faceListId, bool specialWorkMode)
        {
            // Each Configure call replaces the context and so drops the earlier active flag. The
            // flag is restored from isStarted just below.
            commandExecutionContext = new FaceCommandExecutionContext(indexMapper, faceIndex, dataStore, visitorReportBuilder, indexProcessor, commandOrigin, faceListId, specialWorkMode);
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

        public async Task<ExternalFaceCommandResult> RunExternalCommandAsync(ExternalFaceCommand command, IFaceProcessor progressDialog)
        {
            // Only Configure is required, so a command still runs while the handler is stopped.
            if (commandExecutionContext == null)
            {
                throw new FaceException(
                    $"Unable to execute the FACE command, becauseThere was no initialization yet.");
            }
            var executor = executorsFactory.CreateExecutor(command);
            var result = await executor.ExecuteAsync(command, commandExecutionContext, progressDialog);

            return result;
        }

        private readonly ExternalCommandExecutorFactory executorsFactory = new ExternalCommandExecutorFactory();
    }
}
