/*
 * Declares the invoker contracts: each takes frames and returns one result shape, such as class
 * indices, flags, colours, pose skeletons or float arrays. Every contract also exposes Status,
 * which returns StatusCodes flags, and is disposable, so callers should dispose an invoker when
 * done with it.
 */
using System;
using System.Collections.Generic;
using ModelInvokers;
#pragma warning disable 108

namespace NeuralInference
{
    internal interface IFloatArrayStreamInvoker : IDisposable
	{
		/// <summary>
		/// Returning IEnumerable lets an implementation yield arrays one at a time rather than
		/// building a full list first.
		/// </summary>
		IEnumerable<float[]> InferEmbeddingStream(List<Gardalor.Common.FrameData> frames);
		StatusCodes Status();
	}
    internal interface IObjectColorInvoker : IDisposable
	{
		List<Gardalor.Analysis.ObjectColor> InferColors(List<Gardalor.Common.FrameData> frames);
		StatusCodes Status();
	}
    internal interface IResultListInvoker : IDisposable
    {
        List<PoseSkeleton> Detect(List<Gardalor.Common.FrameData> frames);
        StatusCodes Status();
    }
    internal interface IIntBatchInvoker : IDisposable
	{
		List<int> PredictClasses(List<Gardalor.Common.FrameData> frames);
		StatusCodes Status();
	}
    internal interface IBoolBatchInvoker : IDisposable
	{
		List<bool> InferFlags(List<Gardalor.Common.FrameData> frames);
		StatusCodes Status();
	}
    internal interface ISingleFloatArrayInvoker : IDisposable
	{
		/// <summary>
		/// Unlike the batch contracts, this takes one frame and returns one array.
		/// </summary>
		float[] InferEmbedding(Gardalor.Common.FrameData frame);
		StatusCodes Status();
	}
    internal interface IFloatArrayEnumerableInvoker : IDisposable
    {
        IEnumerable<float[]> InferEmbeddingsStream(List<Gardalor.Common.FrameData> frames);
        StatusCodes Status();
    }
    internal interface IFloatArrayBatchInvoker : IDisposable
    {
        List<float[]> InferEmbeddings(List<Gardalor.Common.FrameData> frames);
        StatusCodes Status();
    }
}
