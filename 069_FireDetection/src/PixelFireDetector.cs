/*
 * Runs per-frame pixel fire detection through an IDetectionPipeline: a colour map, a mask from the
 * request's config, two filter maps and a motion map compared against the previous frame are
 * combined into a fire map. The fire map yields a pixel bounding box and a significance flag. The
 * previous context and colour map are kept between calls, so frames must arrive in order.
 * CreateResult turns the flag into a DetectorState and raises an alarm only when the state enters
 * Alarm more than 30 seconds after the last frame that was in alarm.
 */
using System;
using System.Windows;
using System.Diagnostics;
using DetectionModels;
using SmokeFireDetector.Server.Utils;
using Rect = System.Windows.Rect;

namespace FireDetection
{
	internal class PixelFireDetector : IFireDetector, IDisposable
	{
		private bool _fireDetected;

		private readonly IDetectionPipeline _pipeline;

		private readonly FireDebugDumper _debugDumper;

		private Int32Rect _fireBounds;

		private int _width;

		private int _height;

		private FrameContext _previousContext;

		private ProbabilityMap _previousColorMap;

		/// <summary>
		/// Three timers measure colour detection and the first two filters; they are started and
		/// stopped without reset, so they accumulate over all frames.
		/// </summary>
		private readonly Stopwatch[] _stopwatches;

		private SmokeFireDetectorLogic.DetectorState _state;

		private DateTime _lastFireTime;

		private readonly TimeSpan _alarmInterval = TimeSpan.FromSeconds(30.0);

		public PixelFireDetector(IDetectionPipeline pipeline, FireDebugFlag debugFlags)
		{
			_pipeline = pipeline;
			_debugDumper = new FireDebugDumper(debugFlags);
			_stopwatches = new Stopwatch[3];
			for (int i = 0; i < 3; i++)
			{
				_stopwatches[i] = new Stopwatch();
			}
		}

		public void Dispose()
		{
		}

		public bool Initialize(Size size)
		{
			_fireDetected = default(bool);
			_width = (int)Math.Round(size.Width);
			_height = (int)Math.Round(size.Height);
			// MinValue makes the first entry into Alarm after initialization always raise an
			// alarm, since the elapsed time far exceeds the interval.
			_lastFireTime = DateTime.MinValue;
			return _pipeline.Initialize(_width, _height);
		}

		public DetectionResult Detect(DetectionRequest request)
		{
			// Reinitializes the pipeline whenever the image size differs from the last one; before
			// any Initialize call both sizes are zero, so the first frame triggers it.
			EnsureSize(request.Image.Width, request.Image.Height);
			_stopwatches[0].Start();
			ProbabilityMap colorMap = _pipeline.DetectFire(request.Image);
			_stopwatches[0].Stop();
			ProbabilityMap detectionMask = _pipeline.BuildMaskFromDetections(request.Config);
			_stopwatches[1].Start();
			ProbabilityMap temporalMap = _pipeline.PassThroughFilterOne(request.Image, colorMap);
			_stopwatches[1].Stop();
			_stopwatches[2].Start();
			ProbabilityMap spatialMap = _pipeline.PassThroughFilterTwo(request.Image, colorMap);
			_stopwatches[2].Stop();
			ProbabilityMap motionMap = _pipeline.PassThroughFilterThree(request.Context, colorMap, _previousContext, _previousColorMap);
			ProbabilityMap fireMap = _pipeline.ApplyTemporalFilter(request.Image, colorMap, temporalMap, spatialMap, motionMap, detectionMask);
			_fireBounds = _pipeline.GetBoundingBox(fireMap);
			_fireDetected = _pipeline.IsFireSignificant(fireMap);
			_debugDumper.Dump(request.Image, colorMap, temporalMap, spatialMap, fireMap, _fireBounds);
			// Saved after this frame's maps are built, so the next frame's motion map compares
			// against this frame.
			_previousContext = request.Context;
			_previousColorMap = colorMap;
			// Converts pixel bounds to fractions of the frame: bounds (64, 48, 32, 24) in a 640 by
			// 480 frame become (0.1, 0.1, 0.05, 0.05).
			Rect relativeBounds = new Rect
			{
				X = ((double)_fireBounds.X / (double)_width),
				Y = ((double)_fireBounds.Y / (double)_height),
				Width = ((double)_fireBounds.Width / (double)_width),
				Height = ((double)_fireBounds.Height / (double)_height)
			};
			return CreateResult(_fireDetected, relativeBounds);
		}

		private DetectionResult CreateResult(bool fireDetected, Rect bounds)
		{
			SmokeFireDetectorLogic.DetectorState detectorState = fireDetected ? SmokeFireDetectorLogic.DetectorState.Alarm : SmokeFireDetectorLogic.DetectorState.Nothing;
			bool stateChanged = detectorState != _state;
			_state = detectorState;
			// A frame that stays clear returns an empty rectangle; a frame that just cleared still
			// returns its bounds without an alarm.
			if (!stateChanged && detectorState == SmokeFireDetectorLogic.DetectorState.Nothing)
			{
				return new DetectionResult(Rect.Empty, false, true);
			}
			// Each frame that stays in alarm refreshes the time, so the 30-second gap counts from
			// the last alarm frame, not the first.
			if (!stateChanged && detectorState == SmokeFireDetectorLogic.DetectorState.Alarm)
			{
				_lastFireTime = DateTime.UtcNow;
			}
			bool raiseAlarm = false;
			// Example: fire is present until 100 s and clears at 101 s; returning at 120 s gives a
			// 20 s gap and no alarm, while returning at 140 s gives 40 s and raises one.
			if (stateChanged && detectorState == SmokeFireDetectorLogic.DetectorState.Alarm)
			{
				if (DateTime.UtcNow - _lastFireTime > _alarmInterval)
				{
					raiseAlarm = true;
				}
				_lastFireTime = DateTime.UtcNow;
			}
			return new DetectionResult(bounds, raiseAlarm, true);
		}

		private void EnsureSize(int width, int height)
		{
			if (width != _width || height != _height)
			{
				Initialize(new Size(width, height));
			}
		}
	}
}
