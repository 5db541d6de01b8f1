/*
 * Declares the runner for FaceCommand requests. Its Configure, Start and Stop match
 * IExternalFaceCommandRunner.
 */
using Gardalor.Action_;
using System;

namespace FaceStorage
{
    internal interface IFaceCommandRunner
    {
        /// <summary>
        /// Takes an index, a mapper and a report builder of the same types IFaceRecognitionEngine
        /// returns, plus the data store and queue id.
        /// </summary>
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

        System.Threading.Tasks.Task<FaceRecognition.Commands.FaceCommandResult>
            RunCommandAsync(
                FaceRecognition.Commands.FaceCommand command, IFaceProcessor extractor);
    }
}
