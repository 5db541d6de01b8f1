/*
 * Classifies mask coverage for each frame. Like the other front ends, it locates the library by
 * GUID, loads the model file "nn8" and builds a TensorRT or Tensorflow IIntBatchInvoker. The
 * invoker returns one class index per frame, in input order, and GetMaskCoverage turns each index
 * into the FaceMaskCoverage member with that numeric value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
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
	public class FaceMaskAnalyzer : IDisposable
	{
		public FaceMaskAnalyzer(ComputeDevice device)
		{
			string text = FrameworkLocator.FindLibraryPath(Guid.Parse("F5F3730A-715B-402D-A660-EAAE2832A613"));
			if (string.IsNullOrEmpty(text))
			{
				isAvailable = false;
				return;
			}
			isAvailable = true;
			byte[] buffer = ModelFileLoader3.LoadModelBytes(text, "nn8");
			switch (FrameworkLocator.GetFramework())
			{
				case FrameworkType.TensorRT:
					invoker = new TensorRtMaskInvoker(buffer, device);
					return;
				case FrameworkType.Tensorflow:
					invoker = new TensorflowMaskInvoker(buffer, device.Name());
					return;
				default:
					throw new ArgumentOutOfRangeException("GetFramework",
						string.Format("Unknown neural network framework: {0}", FrameworkLocator.GetFramework()));
			}
		}

		[SpecialName]
		public StatusCodes GetStatus()
		{
			// NotFound is returned without touching invoker, which was never assigned in that
			// case.
			if (!isAvailable)
			{
				return StatusCodes.NotFound;
			}
			return invoker.Status();
		}

		public void Dispose()
		{
			invoker?.Dispose();
		}

		public List<FaceMaskCoverage> GetMaskCoverage(List<ImageFrame> frames)
		{
			// Cast<FaceMaskCoverage> unboxes each boxed int into the enum, which the runtime
			// allows when the enum's underlying type is int; no check is made that the value is a
			// defined member.
			return invoker.PredictClasses(frames).Cast<FaceMaskCoverage>().ToList();
		}

		private readonly IIntBatchInvoker invoker;

		private readonly bool isAvailable;
	}
}
