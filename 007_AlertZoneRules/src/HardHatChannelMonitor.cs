/*
 * Runs the gear models for one camera channel and turns each frame's person detections into
 * FrameDetection records. A gear type is enabled if any alert in the channel asks for it, and
 * models are built only for enabled gear, so model fields may stay null. ProcessFrame keeps
 * person-labelled objects that pass the tilt threshold, then enlarges, maps to pixels, crops and
 * scores each one. IsInitialized reports whether the needed models are ready.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using Gardalor.Analysis;
using HardHatDetection.Common;
using ModelInvokers;
using IFrameSource = ColorTools.IFrameSource;

namespace AlertZoneRules
{
	internal class HardHatChannelMonitor : IDisposable
	{
		private readonly string _extractPath;
		private readonly HeadRegionEstimator _classifier;
		private readonly HeadDetectionModel _detectionEngineInstance;
		private readonly SafetyVestModel _detectionEngineInstanceVest;
		/// <summary>
		/// Passed to PassedThreshold; objects failing it are skipped.
		/// </summary>
		private readonly float _cameraTiltModelThreshold = 0.4f;
		private readonly bool _detectHardHats;
		private readonly bool _detectSafetyVests;
		private readonly bool _detectClothesColor;

		public HardHatChannelMonitor(IFrameSource frameSource, ChannelSpecificSettings settings)
		{
			var result = DebugHelper.ReadDebugConfig();
			_extractPath = result.Item2;

			_detectHardHats = settings.AlertInfos.Any(info => info.DetectHardHats);
			_detectSafetyVests = settings.AlertInfos.Any(info => info.DetectSafetyVests);
			_detectClothesColor = settings.AlertInfos.Any(info => info.DetectClothesColor);

			var access = new ModelSessionFactory(Guid.Parse("AC4507D5-3F91-43B2-BD43-7832E7A984AD"), true).GetAccess();
			if (_detectHardHats)
			{
				_classifier = new HeadRegionEstimator();
				_detectionEngineInstance = new HeadDetectionModel(access);
			}

			if (_detectSafetyVests)
			{
				_detectionEngineInstanceVest = new SafetyVestModel(access, frameSource);
			}
		}

		public bool IsInitialized
		{
			get
			{
				// A missing model counts as ready only when its gear is not needed; an existing
				// one must report the Initialized flag.
				var hardHatModelReady = _detectionEngineInstance == null
					? !_detectHardHats
					: _detectionEngineInstance.ExceptionCode.HasFlag(StatusCodes.Initialized);
				if (!hardHatModelReady)
				{
					return false;
				}

				return _detectionEngineInstanceVest == null
					? !_detectSafetyVests
					: _detectionEngineInstanceVest.ExceptionCode.HasFlag(StatusCodes.Initialized);
			}
		}

		/// <summary>
		/// Null-conditional because each model exists only when its gear is enabled.
		/// </summary>
		public void Dispose()
		{
			_detectionEngineInstance?.Dispose();
			_detectionEngineInstanceVest?.Dispose();
		}

		public IReadOnlyList<FrameDetection> ProcessFrame(
			VideoFrame frame,
			IReadOnlyList<DetectedObject> personObjectsData,
			Dictionary<DetectedObject, IReadOnlyList<ObjectColor>> colors,
			Dictionary<DetectedObject, HeadInfo> properties)
		{
			var result = new List<FrameDetection>();

			foreach (var objectData in personObjectsData)
			{
				if (objectData.Label == "person")
				{
					// The indexer needs a HeadInfo entry for every person object; a missing key
					// throws.
					if (properties[objectData].PassedThreshold(_cameraTiltModelThreshold))
					{
						// The box is enlarged by factors 1.2 and 1.3, then scaled to pixels with
						// truncation. For example, X 100 with coefficient 1.5 gives 150.
						Rect personRect = RectMath.IncreaseByScale((Rect)objectData, 1.2, 1.3);

						var relPersonX = (int)(personRect.X * frame.XRelCoefficient);
						var relPersonY = (int)(personRect.Y * frame.YRelCoefficient);
						var relPersonWidth = (int)(personRect.Width * frame.XRelCoefficient);
						var relPersonHeight = (int)(personRect.Height * frame.YRelCoefficient);

						var personRelRect = new Rectangle(relPersonX, relPersonY, relPersonWidth, relPersonHeight);
						VideoFrame personFrame = FrameCropper.CropFrame(frame, personRelRect);

						var personProperties = HeadInfo.CloneWithScale(properties[objectData], (Rect)objectData, personRect, frame.XRelCoefficient, frame.YRelCoefficient);

						// Defaults kept when hard hat detection is off.
						var faceDetectorInfo = new HeadCandidate(VideoFrame.Empty, Rectangle.Empty);
						var headDetectionResult = HeadDetectionResultType.Undefined;
						if (_detectHardHats)
						{
							faceDetectorInfo = _classifier.EstimateHeadRegion(personProperties, personRelRect, frame);
							float hatVale = _detectionEngineInstance.GetValueByImage(faceDetectorInfo.Frame);
							headDetectionResult = GetHeadDetectionResultType(hatVale);
						}

						var safetyVestResult = SafetyVestResultType.Undefined;
						if (_detectSafetyVests)
						{
							float vestValue = _detectionEngineInstanceVest.GetValueByImage(personFrame, personProperties);
							safetyVestResult = GetSafetyVestResultType(vestValue);
						}

						Color negativelyClassifiedClothesColor = Color.Empty;
						if (_detectClothesColor)
						{
							// The object's first color is used, so its list must be non-empty.
							// Each channel is multiplied by 255 and truncated, e.g. 0.5 becomes
							// 127.
							negativelyClassifiedClothesColor = Color.FromArgb(255, (byte)(colors[objectData][0].R * 255), (byte)(colors[objectData][0].G * 255), (byte)(colors[objectData][0].B * 255));
						}

						var node = new FrameDetection(objectData, faceDetectorInfo, headDetectionResult, safetyVestResult, negativelyClassifiedClothesColor, frame.Time);
						result.Add(node);
					}
				}
			}

			SaveAnalysedFramesIfEnabled(frame, result);
			return result;
		}

		/// <summary>
		/// Negative means Undefined and above 0.5 means WithVest; 0.5 itself gives WithoutVest.
		/// </summary>
		private SafetyVestResultType GetSafetyVestResultType(float vestValue)
		{
			if (vestValue < 0)
			{
				return SafetyVestResultType.Undefined;
			}
			if (vestValue > 0.5f)
			{
				return SafetyVestResultType.WithVest;
			}

			return SafetyVestResultType.WithoutVest;
		}

		/// <summary>
		/// The hat score runs the other way: negative gives HumanNoHead, above 0.5 gives
		/// HumanWithoutHardHat, and 0 to 0.5 gives HumanInHardHat.
		/// </summary>
		private HeadDetectionResultType GetHeadDetectionResultType(float hatVale)
		{
			if (hatVale < 0)
			{
				return HeadDetectionResultType.HumanNoHead;
			}
			if (hatVale > 0.5f)
			{
				return HeadDetectionResultType.HumanWithoutHardHat;
			}

			return HeadDetectionResultType.HumanInHardHat;
		}

		/// <summary>
		/// Runs only when the debug config gave an extract path. It reads the folder from the first
		/// line of HHDEBUG and falls back to a fixed folder if that one is absent. Any exception is
		/// logged, so debug output never stops frame processing.
		/// </summary>
		private void SaveAnalysedFramesIfEnabled(VideoFrame frame, IReadOnlyList<FrameDetection> nodeHelpers)
		{
			try
			{
				if (string.IsNullOrEmpty(_extractPath))
				{
					return;
				}

				using (var file = new StreamReader("HHDEBUG"))
				{
					var folder = file.ReadLine();
					if (!Directory.Exists(folder))
					{
						Directory.CreateDirectory(@"c:\temp\HH");
						folder = @"c:\temp\HH";
					}

					DebugHelper.SaveHeadCrops(frame, nodeHelpers, folder);
				}
			}
			catch (Exception ex)
			{
				AppLogger.Get()?.LogError(ex, "Failed to extract HH images");
			}
		}
	}
}
