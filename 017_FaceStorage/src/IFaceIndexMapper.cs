using FaceIndex = Gardalor.Analysis.PlatformExtensions.FaceEngineIndex;

namespace FaceStorage
{
    /// <summary>Содержит инструменты для обработки индексов сравнения</summary>
    public interface IFaceIndexMapper
    {
        /// <summary>Сжимает указанный индекс</summary>
        /// <param name="index">Индекс, который нужно сжать</param>
        /// <returns>Сжатый объект индекса</returns>
        FaceRecognition.Common.FaceCompressedIndex ToIndex(FaceIndex index);
        /// <summary>Распаковывает указанный объект</summary>
        /// <param name="compressedIndex">Сжатый объект индекса, который нужно разжать</param>
        /// <returns>Распакованный индекс</returns>
        FaceIndex ToFeatures(FaceRecognition.Common.FaceCompressedIndex compressedIndex);
    }
}
