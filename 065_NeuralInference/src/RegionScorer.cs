/*
 * Scores fire regions using a model found under its own identifier. Its weights are read by
 * ModelBytesLoader, which decrypts them with ModelKeyDeriver. TensorRT builds FireDetectorModel
 * from the numeric device index, and Tensorflow builds RegionScorerModel from the device name,
 * both behind IRegionEmbedder. ScoreRegions passes frames and rectangles through to it, and a
 * missing folder yields NotFound.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NeuralInference
{
    /// <summary>
    /// C#-класс для обращения к SDK brirarel_neural_invokers 
    /// </summary>
    public class RegionScorer : IDisposable
    {
        /// <summary>
        /// Null when the folder is missing; ScoreRegions would then throw.
        /// </summary>
        private readonly IRegionEmbedder embedder;
        private readonly bool isFound;

        ///<summary>
        ///Пытается загрузить модуль для детекции огня. 
        ///</summary>
        public RegionScorer(ComputeDevice device)
        {
            var path = FrameworkLocator.FindLibraryPath(Guid.Parse("F41B3543-2738-4D8B-9FCE-E2399A7E9220"));
            if (string.IsNullOrEmpty(path))
            {
                isFound = false;
                return;
            }
            isFound = true;

            var weights = ModelBytesLoader.ReadModelBytes(path, "nn1");

            switch (FrameworkLocator.GetFramework())
            {
                case AnalyseTools.NeuralNetworks.FrameworkType.TensorRT:
                    // The TensorRT path needs device.Index(), while the Tensorflow path uses
                    // device.Name().
                    embedder = new FireDetectorModel(weights, device.Index());
                    break;
                case AnalyseTools.NeuralNetworks.FrameworkType.Tensorflow:
                    embedder = new RegionScorerModel(weights, device.Name());
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(FrameworkLocator.GetFramework),
                        $"Unknown neural network framework: {FrameworkLocator.GetFramework()}");
            }
        }

        ///<summary>
        ///Получить статус загрузки библиотеки
        ///</summary>
        public ModelInvokers.StatusCodes Status
        {
            get
            {
                if (!isFound) return ModelInvokers.StatusCodes.NotFound;
                return embedder.Status();
            }
        }

        ///<summary>
        ///Освободить объект
        ///</summary>
        public void Dispose()
        {
            embedder?.Dispose();
        }

        ///<summary>
        ///Вычислить прогнозы наличия огня
        ///</summary>
        ///<param name="images">Список обрабатываемых кадров</param>
        ///<returns>Список предсказаний наличия огня</returns>
        public float[] ScoreRegions(List<Gardalor.Common.FrameData> images, List<Rectangle> rois)
        {
            // rois matter only on the Tensorflow path, where RunPatches returns null unless
            // exactly nine frames are given. FireDetectorModel ignores rois.
            return embedder.EmbedRegions(images, rois);
        }
    }
}
