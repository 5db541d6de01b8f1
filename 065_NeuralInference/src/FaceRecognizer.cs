/*
 * Turns embedding vectors, not images, into one gender score each. GenderClassifier loads the
 * model file "nn5" from the GUID-located directory and builds either a TensorRT invoker, keyed by
 * device index, or a Tensorflow invoker, keyed by device name. The Tensorflow path scores
 * embeddings one native call at a time, while the TensorRT path scores the batch through a
 * VectorEmbedder. Both keep only the first output value per vector and preserve input order.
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
	public class GenderClassifier : IDisposable
	{
		public GenderClassifier(ComputeDevice device)
		{
			string s = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
			if (string.IsNullOrEmpty(s))
			{
				isAvailable = false;
				return;
			}
			isAvailable = true;
			var modelData = ModelFileLoader3.LoadModelBytes(s, "nn5");
			switch (FrameworkLocator.GetFramework())
			{
				case FrameworkType.TensorRT:
					// This TensorRT invoker takes the device index, whereas the embedding, mask
					// and landmark TensorRT invokers take the device itself.
					calculator = new TensorRtGenderInvoker(modelData, device.Index());
					return;
				case FrameworkType.Tensorflow:
					calculator = new TensorflowGenderInvoker(modelData, device.Name());
					return;
				default:
					throw new ArgumentOutOfRangeException("GetFramework",
						string.Format("Unknown neural network framework: {0}", FrameworkLocator.GetFramework()));
			}
		}

		[SpecialName]
		public StatusCodes GetStatus()
		{
			if (!isAvailable)
			{
				return StatusCodes.NotFound;
			}
			// calculator is unassigned when the library was not found, so this line is reached
			// only when isAvailable is true.
			return calculator.Status();
		}

		public void Dispose()
		{
			calculator?.Dispose();
		}

		public List<float> PredictGenderScores(List<float[]> embeddings)
		{
			// Returns one score per input embedding, in the same order.
			return calculator.AggregateScores(embeddings);
		}

		private readonly IScoreCalculator calculator;
		private readonly bool isAvailable;
	}

	internal sealed class TensorflowGenderInvoker : IScoreCalculator, IDisposable
	{
		public TensorflowGenderInvoker(byte[] modelData, string deviceName)
		{
			modelCache = new SharedModelCache<GenderNetwork>(modelData, deviceName);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return modelCache.Model.CurrentStatus();
		}

		public List<float> AggregateScores(List<float[]> embeddings)
		{
			// Each embedding is scored by its own native call.
			return embeddings.Select(PredictOne).ToList();
		}

		public void Dispose()
		{
			modelCache.Dispose();
		}

		private float PredictOne(float[] embedding)
		{
			return modelCache.Model.PredictScore(embedding);
		}

		private readonly SharedModelCache<GenderNetwork> modelCache;
	}

	internal class GenderNetwork : NativeModelBase
	{
		public GenderNetwork(byte[] modelData, string deviceName)
			: base(9, modelData, deviceName)
		{
		}

		protected override void OnInitialize()
		{
			// Warm-up call with a zero-filled vector of 512 floats. PredictScore passes the
			// array's own length to native code, so real embeddings are sent at whatever length
			// they have.
			var array = new float[512];
			PredictScore(array);
		}

		public unsafe float PredictScore(float[] embedding)
		{
			// Pinned so native code can read the floats in place for the duration of the call.
			fixed (float* ptr = embedding)
			{
				NativeHandlePair* ptr2 = NativeTfMethods.GetGender(modelHandle, embedding.Length, ptr);
				// The result is checked before its Handle is cast and read.
				NativeTfMethods.CheckResult(ptr2, "F g", true);
				FloatVectorResult* ptr3 = (FloatVectorResult*)(*ptr2).Handle;
				// Only the first value is returned; it is read before both native buffers are freed.
				float score = *(*ptr3).Values;
				NativeTfMethods.FreeFloatVector(ptr3);
				NativeTfMethods.FreeHandlePair(ptr2);
				return score;
			}
		}
	}

	internal class GenderProcessorNative : SplitOutputModel
	{
		public GenderProcessorNative(IntPtr handle, int inputSize, int outputSize)
			: base(ModelType.GenderProcessor, handle, inputSize, outputSize)
		{
		}
	}

	internal sealed class TensorRtGenderInvoker : IScoreCalculator, IDisposable
	{
		public TensorRtGenderInvoker(byte[] modelData, int deviceIndex)
		{
			embedder = new VectorEmbedder<GenderProcessorNative>(modelData, deviceIndex);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return StatusCodes.Initialized;
		}

		public void Dispose()
		{
			this.embedder.Dispose();
		}

		public List<float> AggregateScores(List<float[]> embeddings)
		{
			// VectorEmbedder returns one output array per input, and arr[0] keeps only its first
			// value, the same value the Tensorflow path reads.
			return System.Linq.Enumerable.ToList(
				System.Linq.Enumerable.Select(embedder.EmbedVectors(embeddings), arr => arr[0]));
		}

		private readonly VectorEmbedder<GenderProcessorNative> embedder;
	}
}
