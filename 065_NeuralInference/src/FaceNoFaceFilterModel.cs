/*
 * Implements the two mask-class back ends used by FaceMaskAnalyzer. The Tensorflow invoker embeds
 * frames one at a time through a cached MaskNetwork and keeps the index of the highest score for
 * each frame. The TensorRT invoker embeds the whole batch through a SequenceEmbedder over the
 * FaceNFilter model type and applies the same argmax to each output vector. Both invokers return
 * one index per frame, in input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using AnalyseTools.NeuralNetworks;
using CommonTools;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;
using ModelInvokers;
using StatusCodes = ModelInvokers.StatusCodes;

namespace NeuralInference
{
	internal sealed class TensorflowMaskInvoker : IIntBatchInvoker, IDisposable
	{
		public TensorflowMaskInvoker(byte[] modelData, string deviceName)
		{
			this.modelCache = new SharedModelCache<MaskNetwork>(modelData, deviceName);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return this.modelCache.Model.CurrentStatus();
		}

		public List<int> PredictClasses(List<ImageFrame> frames)
		{
			// Each frame is a separate model call, so this path does no batching.
			return frames.Select(new Func<ImageFrame, int>(this.FindMaxIndex)).ToList<int>();
		}

		public void Dispose()
		{
			this.modelCache.Dispose();
		}

		public int FindMaxIndex(ImageFrame frame)
		{
			float[] array = this.modelCache.Model.Embed(frame);
			// Argmax with a strict comparison, so the first index wins on ties; e.g. [0.1, 0.7,
			// 0.7] yields 1. If no element exceeds float.MinValue, as with an empty or all-NaN
			// vector, int.MinValue is returned.
			int result = int.MinValue;
			float num = float.MinValue;
			for (int i = 0; i < array.Length; i++)
			{
				float num2 = array[i];
				if (num2 > num)
				{
					num = num2;
					result = i;
				}
			}
			return result;
		}

		private readonly SharedModelCache<MaskNetwork> modelCache;
	}

	internal class MaskNetwork : EmbeddingModel
	{
		public MaskNetwork(byte[] modelData, string deviceName)
			: base(13, modelData, deviceName, 96, 96)
		{
		}
	}

	internal class FaceFilterNative : ChunkedOutputModel
	{
		public FaceFilterNative(IntPtr handle, int inputSize, int outputSize)
			: base(ModelType.FaceNFilter, handle, inputSize, outputSize)
		{
		}
	}

	internal class TensorRtMaskInvoker : IIntBatchInvoker, IDisposable
	{
		public TensorRtMaskInvoker(byte[] modelData, ComputeDevice device)
		{
			this.embedder = new SequenceEmbedder<FaceFilterNative>(modelData, device);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			// Always reports Initialized, because a failed construction surfaces as an exception
			// from the constructor rather than as a status.
			return StatusCodes.Initialized;
		}

		public void Dispose()
		{
			this.embedder.Dispose();
		}

		public List<int> PredictClasses(List<ImageFrame> frames)
		{
			// EmbedBatch yields one output vector per frame, and each vector collapses to its
			// argmax index.
			return new System.Collections.Generic.List<int>(
				embedder.EmbedBatch(frames).Select(ArgMax));
		}

		private static int ArgMax(float[] values)
		{
			// Same rule as FindMaxIndex: the first maximum wins, and int.MinValue is returned when
			// nothing exceeds float.MinValue.
			int result = int.MinValue;
			float num = float.MinValue;
			for (int i = 0; i < values.Length; i++)
			{
				float num2 = values[i];
				if (num2 > num)
				{
					num = num2;
					result = i;
				}
			}
			return result;
		}

		private readonly SequenceEmbedder<FaceFilterNative> embedder;
	}
}
