/*
 * Declares an interop struct, passed by value to TRTPredict, that holds Count and a pointer to
 * that many PackedHeader inputs, plus a disposable contract that reduces a list of float arrays to
 * a list of floats.
 */
using System;

namespace NeuralInference {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 8)]
    internal unsafe struct PredictionRequest {
        /// <summary>Количество массивов данных в массиве <see cref="Inputs"/>.</summary>
        public int Count;
        /// <summary>Массив входных данных.</summary>
        public unsafe PackedHeader* Inputs;
    }
}
namespace NeuralInference {
    internal interface IScoreCalculator : System.IDisposable {

        System.Collections.Generic.List<float> AggregateScores(System.Collections.Generic.List<float[]> vectors);
        ModelInvokers.StatusCodes Status();
    }
}
