/*
 * Declares a runner for external face commands. It is set up through one Configure call and then
 * driven by Start, Stop and an async command method.
 */
using System;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.Analysis.FaceRecognition;

namespace FaceStorage
{
    internal interface IExternalFaceCommandRunner
    {
        void Configure(
            FaceRecognition.Settings.ChannelSettings pluginSettings,
            IFaceIndexMapper indexMapper,
            IFaceIndex recognizer,
            GenerateEventDelegate externalGenerateEvent,
            IFaceDataStore storage,
            IVisitorReportBuilder visitorReportProcessor,
            FaceIndexProcessor server,
            Guid currentQueueId,
            bool isDebugMode);

        void Start();
        void Stop();

        /// <summary>
        /// The extractor is passed with each command, not through Configure.
        /// </summary>
        Task<ExternalFaceCommandResult> RunExternalCommandAsync(
            ExternalFaceCommand command, IFaceProcessor extractor);
    }
}
