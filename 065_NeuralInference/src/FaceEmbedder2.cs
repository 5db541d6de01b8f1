/*
 * Front end for frame embeddings. It looks up a library directory by a fixed GUID, loads the model
 * file "nn2" from it, and wraps the bytes in the TensorRT or Tensorflow invoker, depending on the
 * framework reported at runtime. When no directory is found, the object has no invoker and
 * GetStatus reports NotFound instead of calling into one.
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
	public class FaceEmbedder2 : IDisposable
	{
		public FaceEmbedder2(ComputeDevice device)
		{
			string s = FrameworkLocator.FindLibraryPath(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240"));
			if (string.IsNullOrEmpty(s))
			{
				isAvailable = false;
				return;
			}
			isAvailable = true;
			// The bytes are loaded once, before the framework is known, and whichever back end is
			// chosen receives the same buffer.
			byte[] buffer = ModelFileLoader3.LoadModelBytes(s, "nn2");
			switch (FrameworkLocator.GetFramework())
			{
				case FrameworkType.TensorRT:
					invoker = new TensorRtEmbedderInvoker(buffer, device);
					return;
				case FrameworkType.Tensorflow:
					invoker = new TensorflowEmbedderInvoker(buffer, device.Name());
					return;
				default:
					// Any framework other than the two handled cases aborts construction with this
					// exception.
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
			return invoker.Status();
		}

		public void Dispose()
		{
			// invoker is null when the library directory was not found, so the null-conditional
			// call is required.
			invoker?.Dispose();
		}

		public IEnumerable<float[]> ComputeEmbeddings(List<ImageFrame> frames)
		{
			// Callers should check GetStatus first, because invoker is null when the library
			// directory was not found.
			return invoker.ComputeEmbeddings(frames);
		}

		private readonly IVectorBatchProvider invoker;
		private readonly bool isAvailable;
	}
}
