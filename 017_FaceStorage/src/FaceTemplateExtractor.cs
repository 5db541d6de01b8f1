/*
 * Detects face rectangles inside a given region of an image. The first ExtractTemplates call
 * derives a detection size from the minimum face size and ratio, then initializes the pipeline
 * with face-size limits scaled from that size. Later calls reuse the cached size and skip
 * initialization, so later images are scaled to the size computed from the first image. Each
 * detection scales the image into a rented buffer through the quality gate, runs the pipeline and
 * copies out the bounds.
 */
namespace FaceStorage
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows;
	using FaceTracking;
	using Size = System.Drawing.Size;

	public sealed class FaceTemplateExtractor: IDisposable
	{
		readonly FaceDetectionPipeline _pipeline;
		readonly string _modelPath;
		readonly ArchiveQueries.FaceImageFactory _imageFactory;
		readonly ArchiveQueries.IQualityGate _qualityGate;
		readonly float _maxFaceRatio;
		readonly int _minFaceSize;
		readonly float _minFaceRatio;

		Size _detectionSize;

		public FaceTemplateExtractor(ArchiveQueries.IQualityGate qualityGate, ArchiveQueries.FaceImageFactory imageFactory, float minFaceRatio, float maxFaceRatio, int minFaceSize, string modelPath)
		{
			_qualityGate = qualityGate;
			_imageFactory = imageFactory;
			_minFaceRatio = minFaceRatio;
			_maxFaceRatio = maxFaceRatio;
			_minFaceSize = minFaceSize;
			_modelPath = modelPath;

			_pipeline = new FaceDetectionPipeline();

			_detectionSize = new Size();
		}

		public void Dispose()
		{
			_pipeline.Dispose();
		}

		public List<FloatRect> ExtractTemplates(ArchiveQueries.FaceTemplate image, Rect region)
		{
			// A nonzero width marks that the size was computed and the pipeline initialized; the
			// default Size has width 0.
			if (_detectionSize.Width != 0)
				return DetectFaces(image, region, _detectionSize);

			var size = CalculateDetectionSize(image, _minFaceSize);
			_detectionSize = size;
			InitializeTracker();

			return DetectFaces(image, region, _detectionSize);
		}

		Size CalculateDetectionSize(ArchiveQueries.FaceTemplate image, int minFaceSize)
		{
			// The smallest face should fill _minFaceRatio of the scaled width; e.g. size 40 with
			// ratio 0.1 gives width 400. If that exceeds the image width, the original size is
			// kept; otherwise the height keeps the aspect ratio, so 640x480 becomes 400x300.
			var width = (int)(minFaceSize / _minFaceRatio);
			if (width > image.GetWidth())
				return new Size(image.GetWidth(), image.GetHeight());

			var height = (int)(image.GetHeight() * (float)width / image.GetWidth());

			return new Size(width, height);
		}

		List<FloatRect> DetectFaces(ArchiveQueries.FaceTemplate image, Rect region, Size size)
		{
			var regions = new[]
			{
				new FloatRect
				{
					Location = new FloatPoint
					{
						X = (float)region.X,
						Y = (float)region.Y
					},

					Size = new FloatSize
					{
						Width = (float)region.Width,
						Height = (float)region.Height
					}
				}
			};

			// Stride is the row length in bytes from bits per pixel, with no row padding.
			var stride = size.Width * image.GetBitsPerPixel() / 8;
			var bufferSize = stride * size.Height;
			using (var buffer = Diagnostics2.ImageBufferFactory.GetInstance().GetPool(bufferSize * 3, bufferSize).Rent(bufferSize))
			{
				using (var view = _imageFactory.CreateView(image.GetTimestamp(), size, stride, image.GetBitsPerPixel(), buffer))
				{
					// If scaling fails, an empty list is returned and the pipeline is not run.
					if (!_qualityGate.Scale(image, view, Gardalor.Services.ScaleQuality.High)) return new List<FloatRect>();

					using (var data = view.LockData())
					{
						var context = new ImageContext(data.GetPointer(), size.Width, size.Height, stride, (ulong)image.GetTimestamp().Ticks);
						using (var bounds = new FaceBoundsBuffer(regions))
						{
							var request = new DetectionRequest(context, (byte)1, bounds);
							var result = (DetectionResult)_pipeline.Process(request);
							var faces = new List<FloatRect>();
							for (var index = 0; index < result.GetCount(); index++)
								faces.Add(result.GetItem(index).Bounds);

							// Bounds are copied into the list before the result is released back
							// to the pipeline.
							_pipeline.ReleaseResult(result);
							context.Dispose();
							return faces;
						}
					}
				}
			}
		}

		void InitializeTracker()
		{
			var options = new TrackerOptions
			{
				Threshold = 0.7f
			};

			var maxSide = Math.Max(_detectionSize.Width, _detectionSize.Height);

			// Face-size limits are the two ratios applied to the longer side; e.g. side 400 with
			// ratios 0.1 and 0.5 gives 40 to 200.
			var setup = new TrackerSetup(options, maxSide * _minFaceRatio, maxSide * _maxFaceRatio, Analysis.Bricks.ClassificationPreset.Robust, _modelPath);

			_pipeline.Initialize(setup.GetConfig());

			setup.Release();
		}
	}
}
