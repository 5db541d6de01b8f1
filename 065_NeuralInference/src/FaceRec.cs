/*
 * Produces one landmark vector per face frame. FaceLandmarker loads the model file "nn1" from the
 * directory found by GUID and picks a TensorRT or Tensorflow extractor. The Tensorflow path packs
 * all frames into one contiguous pixel buffer, makes a single native batch call, then splits the
 * flat float result evenly across the frames. The TensorRT path hands the list to a
 * SequenceEmbedder over the landmarks-processor model type. OnInitialize pushes one blank 192x192
 * frame through the same batch path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using AnalyseTools.NeuralNetworks;
using CommonTools;
using ImageTypes;
using ImageFrame = Gardalor.Common.FrameData;
using IImageProcessor = Gardalor.Common.IImageScaler;
using ModelInvokers;
using StatusCodes = ModelInvokers.StatusCodes;

namespace NeuralInference
{
	public class FaceLandmarker : IDisposable
	{
		public FaceLandmarker(ComputeDevice device)
		{
			// This is the same GUID the mask analyzer uses, so both load from one directory and
			// differ only in file name.
			string s = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
			if (string.IsNullOrEmpty(s))
			{
				isAvailable = false;
				return;
			}
			isAvailable = true;
			byte[] buffer = ModelFileLoader3.LoadModelBytes(s, "nn1");
			switch (FrameworkLocator.GetFramework())
			{
				case FrameworkType.TensorRT:
					extractor = new TensorRtLandmarkInvoker(buffer, device);
					return;
				case FrameworkType.Tensorflow:
					extractor = new TensorflowLandmarkInvoker(buffer, device.Name());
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
			// extractor is unassigned when isAvailable is false, which is why that case returns
			// before this call.
			return extractor.Status();
		}

		public void Dispose()
		{
			extractor?.Dispose();
		}

		public IEnumerable<float[]> ComputeLandmarks(List<ImageFrame> frames)
		{
			// The Tensorflow extractor returns a fully built list, so enumerating the result makes
			// no further model calls.
			return extractor.ExtractBatchFeatures(frames);
		}

		private readonly IBatchFeatureExtractor extractor;
		private readonly bool isAvailable;
	}

	internal sealed class TensorflowLandmarkInvoker : IBatchFeatureExtractor, IDisposable
	{
		public TensorflowLandmarkInvoker(byte[] modelData, string deviceName)
		{
			modelCache = new SharedModelCache<TensorflowLandmarkNetwork>(modelData, deviceName);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return modelCache.Model.CurrentStatus();
		}

		public void Dispose()
		{
			modelCache.Dispose();
		}

		public IEnumerable<float[]> ExtractBatchFeatures(List<ImageFrame> frames)
		{
			return modelCache.Model.PredictLandmarks(frames);
		}

		private readonly SharedModelCache<TensorflowLandmarkNetwork> modelCache;
	}

	internal class TensorflowLandmarkNetwork : NativeModelBase
	{
		public TensorflowLandmarkNetwork(byte[] modelData, string deviceName)
			: base(10, modelData, deviceName)
		{
		}

		protected override void OnInitialize()
		{
			// Warm-up input in the fixed 192x192 size that PredictLandmarks assumes.
			var item = new ImageFrame(192, 192, DateTime.Now, 24, 0);
			PredictLandmarks(new List<ImageFrame>
				{
					item
				});
		}

		public unsafe List<float[]> PredictLandmarks(List<ImageFrame> frames)
		{
			// 110592 equals 192 * 192 * 3 bytes per frame, matching the header's Width, Height and
			// Length = 3. Each frame's pixel data must hold at least this many bytes, or BlockCopy
			// throws.
			int num = 110592;
			int count = frames.Count;
			var array = new byte[num * count];
			for (int i = 0; i < count; i++)
			{
				// Frame i occupies bytes from i * 110592 up to the start of the next frame; e.g.
				// frame 2 starts at 221184.
				Buffer.BlockCopy(frames[i].GetPixelData(), 0, array, i * num, num);
			}
			// Pinning keeps the buffer's address fixed while native code reads through Data.
			fixed (byte* ptr = array)
			{
				// The batch size is passed to native code in the Version field.
				WrappedHeader header = new WrappedHeader
				{
					Header = new PackedHeader
					{
						Width = 192,
						Height = 192,
						Data = ptr,
						Length = 3
					},
					Version = count
				};
				NativeHandlePair* ptr2 = NativeTfMethods.PredictBatch(modelHandle, header);
				// The result is validated before its Handle is cast and dereferenced.
				NativeTfMethods.CheckResult(ptr2, "FaceLandmarks", true);
				FloatVectorResult* ptr3 = (FloatVectorResult*)(*ptr2).Handle;
				// Values are copied into managed arrays before both native buffers are freed, so
				// the returned list does not depend on native memory.
				List<float[]> result = TensorflowLandmarkNetwork.SplitResults(ptr3, count);
				NativeTfMethods.FreeFloatVector(ptr3);
				NativeTfMethods.FreeHandlePair(ptr2);
				return result;
			}
		}

		private static unsafe List<float[]> SplitResults(FloatVectorResult* results, int batchSize)
		{
			// Integer division gives each frame an equal share; e.g. 20 values over 2 frames gives
			// 10 each. Any remainder is ignored.
			int itemLength = (*results).Length / batchSize;
			var list = new List<float[]>();
			for (int i = 0; i < batchSize; i++)
			{
				var array = new float[itemLength];
				// Frame i's slice starts at itemLength * i in the flat output.
				int num = itemLength * i;
				for (int j = 0; j < itemLength; j++)
				{
					array[j] = (*results).Values[num + j];
				}
				list.Add(array);
			}
			return list;
		}
	}

	internal class LandmarkProcessorNative : ChunkedOutputModel
	{
		public LandmarkProcessorNative(IntPtr handle, int inputSize, int outputSize)
			: base(ModelType.FaceLandmarksProcessor, handle, inputSize, outputSize)
		{
		}
	}

	internal sealed class TensorRtLandmarkInvoker : IBatchFeatureExtractor, IDisposable
	{
		public TensorRtLandmarkInvoker(byte[] modelData, ComputeDevice device)
		{
			this.embedder = new SequenceEmbedder<LandmarkProcessorNative>(modelData, device);
		}

		[SpecialName]
		public StatusCodes Status()
		{
			return StatusCodes.Initialized;
		}

		public void Dispose()
		{
			embedder.Dispose();
		}

		public IEnumerable<float[]> ExtractBatchFeatures(List<ImageFrame> frames)
		{
			return embedder.EmbedBatch(frames);
		}

		private readonly SequenceEmbedder<LandmarkProcessorNative> embedder;
	}
}
