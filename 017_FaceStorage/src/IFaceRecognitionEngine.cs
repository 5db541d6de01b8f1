/*
 * Declares a disposable engine that is initialized with an id, name, face settings and options. It
 * then hands out index, mapper, processor and debugger objects.
 */
using System;

namespace FaceStorage
{
    /// <summary>Занимается инициализацией всего необходимого для работы распознавания лиц</summary>
    public interface IFaceRecognitionEngine : IDisposable 
    {
        void Initialize(Guid brickId, string brickName, FaceRecognition.Settings.FaceSettings settings, ArchiveQueries.EngineOptions options);

        IFaceIndex GetFaceIndex();
        IFaceIndexMapper GetIndexMapper();
        IFaceProcessor GetCommandContext();
        IFaceDebugger GetStorageContext();
        /// <summary>
        /// The mapper and index are arguments, so callers can pass those from GetIndexMapper and
        /// GetFaceIndex.
        /// </summary>
        IVisitorReportBuilder CreateReportBuilder(Gardalor.Common.IArchiveService archiveReader, IFaceIndexMapper indexMapper, IFaceIndex faceIndex);
        FaceRecognition.Settings.ChannelSettings GetSourceImage();

        int ThreadCount { get; }
        Guid SessionId { get; }
    }
}
