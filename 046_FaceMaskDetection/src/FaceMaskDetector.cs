/*
 * Processes one video frame per Track call for a single channel. Each call finds candidate face
 * regions inside the configured zone and, unless the zone map is full, filters them by that map.
 * It then crops and scores each region and keeps those scoring at least the sensitivity. On 96x96
 * resized crops it classifies mask coverage and extracts feature vectors, and it passes the
 * resulting detections to a trajectory tracker that keeps its state across frames. The constructor
 * builds all four models from one shared model handle, and Dispose releases those four models.
 */
using Frame = Gardalor.Common.FrameData;
using Gardalor.Services;
using AnalyseTools.NeuralNetworks.Invokers.FaceComplete.Mask;
using FrameCoordinateMapper;
using FrameProcessing;
using HostServices;
using MaskDetection.Common;
using ModelInvokers;
using ModuleHost;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;

namespace FaceMaskDetection
{
	/// <summary>
	/// Содержит в себе детекторы и анализаторы, а также трекер для анализа кадра ()видеопотока. Для каждого источника свои.
	/// </summary>
	internal class FaceMaskDetector : IDisposable
	{
		private readonly bool isZoneFull;

		private readonly Rect zoneBounds;

		private readonly float faceDetectorSensitivity;

		private readonly double minObjectSize;

		private readonly double maxObjectSize;

		private readonly byte[,] zoneMap;

		private readonly FaceDetectorModel faceDetector;

		private readonly MaskScorerModel maskScorer;

		private readonly CoverageClassifierModel coverageClassifier;

		private readonly LandmarkModel featuresExtractor;

		private readonly TrajectoryTracker tracker;

		private readonly MaskRegionDetector regionDetector;

		private readonly ImageResizer imageResizer;

		private readonly bool isDebugEnabled;

		private readonly string debugFolder;

		private int debugFrameCounter;

		/// <summary>
		/// Создает экземпляр класса <see cref="T:FaceMaskDetection.FaceMaskDetector" />
		/// </summary>
		/// <param name="channelGuid">Идентификатор канала</param>
		/// <param name="settings">Настройки работы модуля</param>
		/// <param name="frameSource">Источник кадров и сервисов сервера</param>
		public FaceMaskDetector(Guid channelGuid, MaskDetectionSettings settings, FrameSource frameSource)
		{
			// isZoneFull is set when the sum of all map cells equals the cell count, e.g. a 4x3
			// map summing to 12, and in that case Track skips the per-rectangle map filtering.
			int p = (from byteValue in settings.Zone.Map.Cast<byte>()
			select byteValue).Aggregate(0, (int current, byte byteValue) => current + byteValue);
			this.faceDetectorSensitivity = MaskDetectionSettings.FaceDetectorSensitivityValue(settings.FaceDetectorSensitivity);
			// Only the widths of the minimum and maximum object sizes are kept and passed to the
			// region detector.
			this.minObjectSize = settings.MinObjectSize.Width;
			this.maxObjectSize = settings.MaxObjectSize.Width;
			this.zoneMap = settings.Zone.Map;
			this.isZoneFull = p == settings.Zone.Map.Length;
			this.zoneBounds = MaskGeometry.ComputeZoneBounds(settings.Zone);
			Guid guid = Guid.Parse("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444");
			string text = ModelLocator.FindModuleFolder(guid);
			if (string.IsNullOrEmpty(text))
			{
				throw new DirectoryNotFoundException("MaskDetection: Folder with module not found in " + text + ". The module might not haven been installed.");
			}
			// One handle, created from the same identifier used to locate the module folder, is
			// shared by the detector, scorer, coverage classifier and landmark model.
			ModelHandle modelHandle = new ModelLoader(guid, true).CreateHandle();
			this.faceDetector = new FaceDetectorModel(modelHandle);
			this.regionDetector = new MaskRegionDetector(this.faceDetector, this.faceDetectorSensitivity);
			this.maskScorer = new MaskScorerModel(modelHandle, frameSource.GetImageResizer());
			this.coverageClassifier = new CoverageClassifierModel(modelHandle);
			this.featuresExtractor = new LandmarkModel(modelHandle);
			// 0.85 is passed as a cosine value, which TrajectoryTracker converts into a squared
			// feature-distance threshold for matching faces between frames.
			this.tracker = new TrajectoryTracker(0.85f);
			this.imageResizer = frameSource.GetImageResizer();
			// Item1 enables saving annotated frames in DetectFaces, and Item2 is the folder those
			// images are written to.
			Tuple<bool, string> tuple = DebugFlags.ReadDebugConfig();
			this.isDebugEnabled = tuple.Item1;
			this.debugFolder = tuple.Item2;
			Logger.GetInstance().Info("Face processor initialized on channel " + GetChannelName(frameSource, channelGuid));
		}

		private static string GetChannelName(FrameSource frameSource, Guid channelGuid)
		{
			string text = "";
			// A missing channel, a missing name or any exception during lookup yields an empty
			// name, so the log line never stops construction.
			try
			{
				text = ((NamedChannel)frameSource.GetChannels()?.FindChannel(channelGuid))?.Name ?? "";
			}
			catch (Exception)
			{
			}
			return text;
		}

		/// <summary>
		///  Проверяет доступность сервера обработки неронных сетей.
		/// </summary>
		/// <returns>true - сервер обработки нейронных сетей доступен.</returns>
		public bool IsReady()
		{
			// Status codes are OR-combined, so NotFound from any one of the four models makes the
			// whole detector report not ready.
			StatusCodes statusCodes = this.maskScorer.GetStatus();
			statusCodes |= this.faceDetector.GetStatus();
			statusCodes |= this.coverageClassifier.GetStatus();
			statusCodes |= this.featuresExtractor.GetStatus();
			return !statusCodes.HasFlag(StatusCodes.NotFound);
		}

		public void Dispose()
		{
			this.faceDetector.Dispose();
			this.maskScorer.Dispose();
			this.coverageClassifier.Dispose();
			this.featuresExtractor.Dispose();
		}

		/// <summary>
		/// Обрабатывает кадр видоепотока.
		/// Запускает выполнение детектора лиц,
		/// классификацию полученных лиц по наличию маски,
		/// трекинг результатов классификации.
		/// </summary>
		/// <param name="frame">Обрабатываемый кадр изображения.</param>
		/// <returns>Возвращает тректории лиц, полученных в результате детектирования и классификации.
		/// </returns>
		public IReadOnlyList<Trajectory> Track(Frame frame)
		{
			// Boxes are fractions of the frame size, as SaveDebugImage scales them by frame width
			// and height.
			List<Rect> list = this.regionDetector.Detect(frame, this.zoneBounds, this.minObjectSize, this.maxObjectSize);
			if (!this.isZoneFull)
			{
				list = MaskGeometry.FilterByMask(list, this.zoneMap);
			}
			// Low-score regions are dropped here before the costlier classification, and the
			// surviving candidates keep the order of the rectangles.
			List<FaceCandidate> list2 = this.DetectFaces(frame, list);
			IReadOnlyList<FrameDetection> list3 = this.ClassifyFaces(frame, list2);
			// The tracker returns its whole list of live trajectories, including ones that
			// received no detection in this frame.
			return this.tracker.Update(list3, frame.GetTimestamp());
		}

		private IReadOnlyList<FrameDetection> ClassifyFaces(Frame frame, IReadOnlyList<FaceCandidate> candidates)
		{
			if (candidates.Count == 0)
			{
				return new List<FrameDetection>();
			}
			// The same resized list feeds both models, so index i in the coverage and feature
			// outputs belongs to candidates[i].
			List<Frame> list = (from w in candidates.ToList().Select((FaceCandidate w) => w.GetImage()).ToList()
			select ResizeFace(w)).ToList();
			List<FaceMaskCoverage> list2 = this.coverageClassifier.Classify(list);
			IReadOnlyList<float[]> list3 = this.featuresExtractor.ExtractFeatures(list);
			List<FrameDetection> list4 = new List<FrameDetection>(candidates.Count);
			for (int i = 0; i < candidates.Count; i++)
			{
				Rect item = candidates[i].GetBox();
				DetectionResultType resultType = DetectionResultType.FaceInMask;
				// Only NoMask and UnderChin count as no mask; every other coverage value is
				// reported as FaceInMask.
				if (list2[i] == FaceMaskCoverage.NoMask || list2[i] == FaceMaskCoverage.UnderChin)
				{
					resultType = DetectionResultType.FaceWithoutMask;
				}
				FrameDetection item2 = new FrameDetection(list3[i], item, frame.GetTimestamp(), resultType);
				list4.Add(item2);
			}
			return list4;
		}

		private List<FaceCandidate> DetectFaces(Frame frame, IReadOnlyList<Rect> rects)
		{
			if (rects.Count == 0)
			{
				return new List<FaceCandidate>();
			}
			List<Frame> list = new List<Frame>(rects.Count);
			foreach (Rect item in rects)
			{
				Frame face = FrameCropper.Crop(frame, item);
				list.Add(face);
			}
			// Confidences are indexed like rects; a score equal to the sensitivity is kept, since
			// only strictly lower scores are dropped.
			float[] array = this.maskScorer.GetConfidences(list);
			List<FaceCandidate> list3 = new List<FaceCandidate>();
			for (int i = 0; i < array.Length; i++)
			{
				float num = array[i];
				if (!(num < this.faceDetectorSensitivity))
				{
					FaceCandidate item2 = new FaceCandidate(list[i], rects[i], num);
					list3.Add(item2);
				}
			}
			if (this.isDebugEnabled)
			{
				this.SaveDebugImage(frame, list3);
			}
			return list3;
		}

		private void SaveDebugImage(Frame frame, IReadOnlyList<FaceCandidate> candidates)
		{
			Pen pen = new Pen(new SolidBrush(Color.Red), 6f);
			Bitmap bitmap = FrameImageConverter.ToBitmap(frame);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				for (int i = 0; i < candidates.Count; i++)
				{
					Rect rect = candidates[i].GetBox();
					// Relative box values are scaled to pixels, e.g. X 0.25 on a 1920-pixel-wide
					// frame gives a left edge of 480.
					Rectangle rectangle = new Rectangle((int)(rect.X * frame.GetWidth()), (int)(rect.Y * frame.GetHeight()), (int)(rect.Width * frame.GetWidth()), (int)(rect.Height * frame.GetHeight()));
					float num = candidates[i].GetConfidence();
					Font font = new Font("Arial", 9f);
					graphics.DrawRectangle(pen, rectangle);
					// The confidence is written with three decimals, 18 pixels above the top of
					// its box.
					graphics.DrawString(num.ToString("0.000"), font, new SolidBrush(Color.Red), rectangle.Left, rectangle.Top - 18);
				}
			}
			// File names use a per-instance counter, so successive calls write mask0.png,
			// mask1.png and so on.
			bitmap.Save($"{debugFolder}/mask{debugFrameCounter}.png");
			debugFrameCounter++;
		}

		private Frame ResizeFace(Frame face)
		{
			// Every face crop is brought to 96 by 96 pixels before coverage classification and
			// feature extraction.
			return imageResizer.Resize(face, new System.Drawing.Size(96, 96), ScaleQuality.DifferentProportions);
		}
	}
}
