using System;
using System.Collections.Generic;
using ModelInvokers;
#pragma warning disable 108

namespace NeuralInference
{
    /// <summary>
    /// Invokers own native resources, so each is IDisposable and must be disposed by whoever
    /// creates it; Status reports load state as combinable flags.
    /// </summary>
    internal interface IFloatArrayStreamInvoker : IDisposable
	{
		/// <summary>
		/// Results are produced lazily as the sequence is enumerated, so inference runs only while
		/// the caller iterates.
		/// </summary>
		IEnumerable<float[]> InferEmbeddingStream(List<ImageTypes.ImageFrame> frames);
		StatusCodes Status { get; }
	}
    internal interface IObjectColorInvoker : IDisposable
	{
		/// <summary>
		/// One colour result per input frame is expected, in frame order.
		/// </summary>
		List<Gardalor.Analysis.ObjectColor> InferColors(List<ImageTypes.ImageFrame> frames);
		StatusCodes Status { get; }
	}
    internal interface IResultListInvoker : IDisposable
    {
        List<PoseSkeleton> InferSkeletons(List<ImageTypes.ImageFrame> frames);
        StatusCodes Status { get; }
    }
    internal interface IIntBatchInvoker : IDisposable
	{
		/// <summary>
		/// Batch results line up with the input list by index.
		/// </summary>
		List<int> InferValues(List<ImageTypes.ImageFrame> frames);
		StatusCodes Status { get; }
	}
    internal interface IBoolBatchInvoker : IDisposable
	{
		List<bool> InferFlags(List<ImageTypes.ImageFrame> frames);
		StatusCodes Status { get; }
	}
    internal interface ISingleFloatArrayInvoker : IDisposable
	{
		/// <summary>
		/// Single-frame variant: takes one frame, not a batch.
		/// </summary>
		float[] InferEmbedding(ImageTypes.ImageFrame frame);
		StatusCodes Status { get; }
	}
    internal interface IFloatArrayEnumerableInvoker : IDisposable
    {
        IEnumerable<float[]> InferEmbeddingsStream(List<ImageTypes.ImageFrame> frames);
        StatusCodes Status { get; }
    }
    internal interface IFloatArrayBatchInvoker : IDisposable
    {
        List<float[]> InferEmbeddings(List<ImageTypes.ImageFrame> frames);
        StatusCodes Status { get; }
    }
}
