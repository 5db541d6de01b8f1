/*
 * Provides two interchangeable back ends that turn a batch of image frames into one float vector
 * per frame, both exposed through IVectorBatchProvider. The Tensorflow path keeps an
 * EmbeddingNetwork inside a SharedModelCache and forwards status queries and inference to it on
 * every call. The TensorRT path drives a SequenceEmbedder over the FaceEmbeddingLight model type
 * and fixes its status once, at construction. Whichever back end is created must be disposed to
 * release its cache or embedder.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using AnalyseTools.NeuralNetworks;
using AnalyseTools.NeuralNetworks.Invokers.FaceComplete.Mask;
using CommonTools;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;
using ModelInvokers;
using StatusCodes = ModelInvokers.StatusCodes;

namespace NeuralInference
{
	internal sealed class TensorflowEmbedderInvoker : IVectorBatchProvider, IDisposable
	{
		public TensorflowEmbedderInvoker(byte[] modelData, string deviceName)
		{
			modelCache = new SharedModelCache<EmbeddingNetwork>(modelData, deviceName);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			// Status is read live from the cached model on each call, unlike the TensorRT invoker
			// below, which stores it once.
			return modelCache.Model.CurrentStatus();
		}

		public void Dispose()
		{
			modelCache.Dispose();
		}

		public IReadOnlyList<float[]> ComputeEmbeddings(List<ImageFrame> frames)
		{
			return modelCache.Model.Infer(frames);
		}

		private readonly SharedModelCache<EmbeddingNetwork> modelCache;
	}

	internal class EmbeddingNetwork : EmbeddingModelBase
	{
		public EmbeddingNetwork(byte[] modelData, string deviceName)
			: base(15, modelData, deviceName)
		{
		}

		[SpecialName]
		protected override int GetInputSize()
		{
			return 96;
		}
	}

	internal class FaceEmbeddingLightNative : ChunkedOutputModel
	{
		public FaceEmbeddingLightNative(IntPtr handle, int inputSize, int outputSize)
			: base(ModelType.FaceEmbeddingLight, handle, inputSize, outputSize)
		{
		}
	}

	internal sealed class TensorRtEmbedderInvoker : IVectorBatchProvider, IDisposable
	{
		public TensorRtEmbedderInvoker(byte[] modelData, ComputeDevice device)
		{
			try
			{
				embedder = new SequenceEmbedder<FaceEmbeddingLightNative>(modelData, device);
				// Status() still returns the field's default at this point, so Initialized is ORed
				// onto that default value.
				status = Status() | StatusCodes.Initialized;
			}
			catch (Exception)
			{
				// Any exception from building the embedder is caught and recorded as
				// InitializeFail, and embedder stays null; Dispose therefore uses the
				// null-conditional call.
				status = Status() | StatusCodes.InitializeFail;
			}
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return status;
		}

		public IReadOnlyList<float[]> ComputeEmbeddings(List<ImageFrame> frames)
		{
			return embedder.EmbedBatch(frames);
		}

		public void Dispose()
		{
			// embedder is null when construction failed, so the null check is required here.
			embedder?.Dispose();
		}

		private readonly SequenceEmbedder<FaceEmbeddingLightNative> embedder;
		private readonly StatusCodes status;
	}
}
