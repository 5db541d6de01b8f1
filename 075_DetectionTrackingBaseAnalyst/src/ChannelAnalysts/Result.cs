/*
 * Holds the output of a detection and tracking analyst plugin and supplies the helpers around it.
 * DetectionTrackingAnalyst.Initialize first sets up logging through LoggingSetup.Configure and
 * then registers DetectionTrackingAnalyst2 with the host. PersonTracker scales each frame toward
 * 550 by 240 before running ObjectTracker, and relabels what it returns as "person" detections.
 * ObjectColorExtractor turns a DetectionFrame's points into colors through an inference engine,
 * and LabelMismatchCostMatcher steers trajectory matching away from label changes. AnalysisResult,
 * FrameDetectionContext and TrackedObjectInfo carry these values between steps, and
 * VisualizationHelper writes marked-up frames to disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using NeuralDetection;
using PluginContracts;
using CommonTools.Algorithms.Tracking;
namespace ChannelAnalysts
{
	/// <summary>
	/// Read-only holder for one analysis pass. Every field is set once in the constructor and
	/// handed back as the same reference, so callers share the dictionaries and lists with whoever
	/// built the result. Changes made through a getter are therefore seen by every other holder.
	/// </summary>
	public class AnalysisResult : AnalysisResultBase
	{
		private readonly IReadOnlyList<DetectedObject> detections;
		private readonly System.Collections.Generic.IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> trajectories;
		/// <summary>
		/// The dictionaries from here down are all keyed by DetectedObject, so a lookup only finds
		/// entries stored under the same instances that appear in detections.
		/// </summary>
		private readonly Dictionary<DetectedObject, IReadOnlyList<Gardalor.Analysis.ObjectColor>> colorsByDetection;
		private readonly Dictionary<DetectedObject, float[]> embeddingsByDetection;
		private readonly Dictionary<DetectedObject, Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories>> categoryByDetection;
		private readonly Dictionary<DetectedObject, float[]> scoresByDetection;
		private readonly Dictionary<DetectedObject, DetectionFrame> framesByDetection;
		public IReadOnlyList<DetectedObject> Detections()
		{
			return detections;
		}

		public IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> Trajectories()
		{
			return trajectories;
		}

		public Dictionary<DetectedObject, IReadOnlyList<Gardalor.Analysis.ObjectColor>> ColorsByDetection()
		{
			return colorsByDetection;
		}

		public Dictionary<DetectedObject, float[]> EmbeddingsByDetection()
		{
			return embeddingsByDetection;
		}

		public Dictionary<DetectedObject, Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories>> CategoryByDetection()
		{
			return categoryByDetection;
		}

		public Dictionary<DetectedObject, float[]> ScoresByDetection()
		{
			return scoresByDetection;
		}

		public Dictionary<DetectedObject, DetectionFrame> FramesByDetection()
		{
			return framesByDetection;
		}
		private readonly IReadOnlyList<Zone> zones;
		private readonly System.Collections.Generic.IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> relatedTrajectories;
		private readonly double threshold;
		private readonly Gardalor.Analysis.VideoAnalysts.AnalystStatusCodes status;
		public IReadOnlyList<Zone> Zones()
		{
			return zones;
		}

		public System.Collections.Generic.IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> RelatedTrajectories()
		{
			return relatedTrajectories;
		}

		public double Threshold()
		{
			return threshold;
		}

		public Gardalor.Analysis.VideoAnalysts.AnalystStatusCodes Status()
		{
			return status;
		}

		/// <summary>
		/// Stores each argument as given, with no copying and no null checks, so any collection may
		/// be null if the caller passes null.
		/// </summary>
		public AnalysisResult(IReadOnlyList<DetectedObject> detections, System.Collections.Generic.IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> trajectories, System.Collections.Generic.Dictionary<DetectedObject, System.Collections.Generic.IReadOnlyList<Gardalor.Analysis.ObjectColor>> colorsByDetection, System.Collections.Generic.Dictionary<DetectedObject, float[]> embeddingsByDetection, System.Collections.Generic.Dictionary<DetectedObject, System.Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories>> categoryByDetection, System.Collections.Generic.Dictionary<DetectedObject, float[]> scoresByDetection, System.Collections.Generic.Dictionary<DetectedObject, DetectionFrame> framesByDetection, System.Collections.Generic.IReadOnlyList<Zone> zones, System.Collections.Generic.IReadOnlyList<CommonTools.Algorithms.Tracking.Trajectory> relatedTrajectories, double threshold, Gardalor.Analysis.VideoAnalysts.AnalystStatusCodes status)
		{
			this.detections = detections;
			this.relatedTrajectories = relatedTrajectories;
			this.threshold = threshold;
			this.status = status;
			this.trajectories = trajectories;
			this.colorsByDetection = colorsByDetection;
			this.embeddingsByDetection = embeddingsByDetection;
			this.categoryByDetection = categoryByDetection;
			this.scoresByDetection = scoresByDetection;
			this.framesByDetection = framesByDetection;
			this.zones = zones;
		}
	}

	/// <summary>
	/// Static logger holders that stay null until Configure has run, so Logger, PerformanceLogger
	/// and LogRepository must not be used before Initialize on the analyst.
	/// </summary>
	internal static class LoggingSetup
	{
		public static readonly string ConfigKey = "b9";
		private static Logger logger;
		private static Logger performanceLogger;
		private static LogRepository logRepository;
		public static Logger Logger()
		{
			return logger;
		}

		private static void SetLogger(Logger value)
		{
			logger = value;
		}

		public static Logger PerformanceLogger()
		{
			return performanceLogger;
		}

		private static void SetPerformanceLogger(Logger value)
		{
			performanceLogger = value;
		}

		public static LogRepository LogRepository()
		{
			return logRepository;
		}

		private static void SetLogRepository(LogRepository value)
		{
			logRepository = value;
		}

		/// <summary>
		/// The X7l57RWvYAF call with "DetectionTrackingPerformance" comes before the GetLog call
		/// for the same name. Keep that order when editing, so the performance logger is obtained
		/// after that call has been made.
		/// </summary>
		public static void Configure(PluginHost host)
		{
			SetLogger(host.GetLogFactory().GetLog("DetectionTrackingBase"));
			host.GetLogFactory().X7l57RWvYAF("DetectionTrackingPerformance", "%m%n");
			SetPerformanceLogger(host.GetLogFactory().GetLog("DetectionTrackingPerformance"));
			SetLogRepository(host.GetEnvironment());
		}
	}

	/// <summary>
	/// Bundles a frame with one detection. The two-argument constructor leaves frameDetections,
	/// colors and embedding null, so callers must check them before use.
	/// </summary>
	public sealed class FrameDetectionContext
	{
		private readonly VideoFrame frame;
		private readonly DetectedObject detectedObject;
		private readonly DetectionFrame frameDetections;
		private readonly IReadOnlyList<Gardalor.Analysis.ObjectColor> colors;
		private readonly float[] embedding;
		public VideoFrame Frame()
		{
			return frame;
		}

		public DetectedObject DetectedObject()
		{
			return detectedObject;
		}

		public DetectionFrame FrameDetections()
		{
			return frameDetections;
		}

		public IReadOnlyList<Gardalor.Analysis.ObjectColor> Colors()
		{
			return colors;
		}

		public float[] Embedding()
		{
			return embedding;
		}

		public FrameDetectionContext(VideoFrame frame, DetectedObject detectedObject)
		{
			this.detectedObject = detectedObject;
			this.frame = frame;
		}

		public FrameDetectionContext(VideoFrame frame, DetectedObject detectedObject, DetectionFrame frameDetections, IReadOnlyList<Gardalor.Analysis.ObjectColor> colors, float[] embedding) : this(frame, detectedObject)
		{
			this.colors = colors;
			this.embedding = embedding;
			this.frameDetections = frameDetections;
		}
	}

	/// <summary>
	/// Wraps an ObjectTracker built on the given ImageProcessor. The tracker is configured once in
	/// the constructor and released in Dispose.
	/// </summary>
	internal class PersonTracker : System.IDisposable
	{
		private readonly ObjectTracker tracker;
		private readonly ImageProcessor imageProcessor;
		public PersonTracker(ImageProcessor imageProcessor)
		{
			// These fixed settings are passed to the tracker through EX9mvhUHvRW before any
			// detection runs. The property names are kept exactly as they appear here.
			TrackerOptions options = new TrackerOptions(
			        new PluginTools.TrackerSettings() {
					BycodxCx9NC = 0.8f,
					On4odGqSVZ8 = 0.02f,
					JJQod9m24y1 = 0.8f,
					PpcodkOZ5rL = 0.02f,
					rYYodmTg4EM = null
			});
			this.imageProcessor = imageProcessor;
			tracker = new ObjectTracker(imageProcessor);
			tracker.EX9mvhUHvRW(options);
		}

		public void Dispose()
		{
			tracker?.lt3mv4Aps7D();
		}

		/// <summary>
		/// Resizes the frame, runs the tracker on it with the given context, and converts each
		/// result's zC0mvQOv3XX rectangle to floats. Every returned DetectedObject carries the
		/// label "person", whatever the tracker reported.
		/// </summary>
		public IReadOnlyList<DetectedObject> DetectPersons(VideoFrame frame, AnalysisContext context)
		{
			VideoFrame resized = Resize(frame, 550, 240, imageProcessor);
			return tracker.scAmv7FTFWP(resized, context).Select(
				detectedObject => new DetectedObject(
					(float) detectedObject.zC0mvQOv3XX().X, (float) detectedObject.zC0mvQOv3XX().Y,
					(float) detectedObject.zC0mvQOv3XX().Width, (float) detectedObject.zC0mvQOv3XX().Height, "person")).ToList();
		}

		/// <summary>
		/// Chooses one scale for both axes, the smaller of the two source-to-target ratios, so the
		/// aspect ratio is kept and neither side falls below its target. For example, 1920 by 1080
		/// against 550 by 240 gives min(3.49, 4.5) = 3.49, which yields 550 by 309. For 1100 by
		/// 480, the scale is 2 and the result is exactly 550 by 240.
		/// </summary>
		private static VideoFrame Resize(VideoFrame frame, int targetWidth, int targetHeight, ImageProcessor processor)
		{
			double scale = Math.Min((double) frame.yWRJBfJAlO0() / targetWidth, (double) frame.fieJBZUDgb3() / targetHeight);
			int width = (int) Math.Round(frame.yWRJBfJAlO0() / scale);
			int height = (int) Math.Round(frame.fieJBZUDgb3() / scale);
			System.Drawing.Size size = new System.Drawing.Size(width, height);
			frame = processor.Hm051i7gkCo(frame, size);
			return frame;
		}
	}

	[Guid("C543A6BC-CCA8-449A-8652-3C9D32DB7459")]
	internal sealed class
		DetectionTrackingAnalyst : AnalystPluginBase
	{
		/// <summary>
		/// Must stay equal to the Guid attribute on the class, since both identify the same plugin.
		/// </summary>
		public System.Guid Id => new System.Guid("C543A6BC-CCA8-449A-8652-3C9D32DB7459");

		public string Name => "DetectionTrackingBaseAnalyst";

		public string Manufacturer => "Northwind Vision Systems";

		/// <summary>
		/// Logging is configured before the analyst type is registered, so LoggingSetup is ready by
		/// the time DetectionTrackingAnalyst2 is created.
		/// </summary>
		public void Initialize(PluginHost host)
		{
			LoggingSetup.Configure(host);
			host.RegisterAnalystType(typeof(DetectionTrackingAnalyst2));
		}
	}

	internal class LabelMismatchCostMatcher : TrackerNetwork
	{
		public LabelMismatchCostMatcher(bool s, ImageProcessor imageProcessor, float u, float v) : base(s, imageProcessor, u, v)
		{
		}

		/// <summary>
		/// Compares the RawLabel of the trajectory's last detection-created node with the
		/// detection's NoJmWLhfv9e value. When they differ it returns a flat cost of 100; otherwise
		/// it defers to the base cost. The cast throws InvalidCastException if that node's Data is
		/// not DetectionAndTrackingData.
		/// </summary>
		protected override int GetCost(Trajectory trajectory, DetectedObject detectedObject)
		{
			DetectionAndTrackingData lastData = (DetectionAndTrackingData)Trajectory.GetLastNodeCreatedFromDetection(trajectory).Data;
			if (lastData.RawLabel != detectedObject.NoJmWLhfv9e())
			{
				return 100;
			}

			return base.GetCost(trajectory, detectedObject);
		}
	}

	/// <summary>
	/// Like FrameDetectionContext, but carries a color and category pair instead of a color list.
	/// The two-argument constructor leaves colorCategory and embedding null.
	/// </summary>
	public sealed class TrackedObjectInfo
	{
		private readonly VideoFrame frame;
		private readonly DetectedObject detectedObject;
		private readonly Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> colorCategory;
		private readonly float[] embedding;
		public VideoFrame Frame()
		{
			return frame;
		}

		public DetectedObject DetectedObject()
		{
			return detectedObject;
		}

		public Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> ColorCategory()
		{
			return colorCategory;
		}

		public float[] Embedding()
		{
			return embedding;
		}

		public TrackedObjectInfo(VideoFrame frame, DetectedObject detectedObject)
		{
			this.frame = frame;
			this.detectedObject = detectedObject;
		}

		public TrackedObjectInfo(VideoFrame frame, DetectedObject detectedObject, Tuple<Gardalor.Analysis.ObjectColor, Gardalor.Analysis.VehicleCategories> colorCategory, float[] embedding) : this(frame, detectedObject)
		{
			this.colorCategory = colorCategory;
			this.embedding = embedding;
		}
	}

	public class VisualizationHelper
	{
		public static string DisplayKeyOne = "0gW";
		public static string DisplayKeyTwo = "MdiH";
		/// <summary>
		/// Looks for a file named FRSINGLEGPU relative to the process's current directory, so the
		/// answer depends on where the process was started.
		/// </summary>
		public static bool HasGpuFlag()
		{
			bool result = File.Exists("FRSINGLEGPU");
			return result;
		}

		/// <summary>
		/// Draws a 3 by 3 circle at each detection point and saves the frame as a JPEG named by the
		/// current tick count. Point coordinates are multiplied by the bitmap's size, so a point at
		/// 0.5, 0.5 lands at the image center.
		/// </summary>
		public static void SaveAnnotatedImage(VideoFrame frame, DetectionFrame detectionFrame, string directory)
		{
			using (Bitmap bitmap =
				PluginTools.BitmapConverter.Ilvod46Eshu(frame))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					Pen penGood = new Pen(Color.Chartreuse);
					Pen penBad = new Pen(Color.Crimson);
					foreach (var detection in detectionFrame.LJymOvQvq7M())
					{
						// Subtracting 1.5 centers the 3-pixel circle on the point rather than
						// placing its corner there.
						var rectX = detection.wnlmvocL1YT().X * bitmap.Width - 1.5f;
						var rectY = detection.wnlmvocL1YT().Y * bitmap.Height - 1.5f;

						// A value above 0.4 is drawn in chartreuse; exactly 0.4 or less is drawn
						// in crimson.
						var pen = detection.chFmvORrDry() > 0.4 ? penGood : penBad;
						g.DrawEllipse(pen, rectX, rectY, 3, 3);
					}

					string fullName = Path.Combine(directory,
						$"{DateTime.Now.Ticks}.jpg");
					bitmap.Save(fullName);
				}
			}
		}
	}

	internal class ObjectColorExtractor : System.IDisposable
	{
		private readonly AnalysisEngine.InferenceEngine engine;
		public ObjectColorExtractor()
		{
			AnalysisEngine.ImageInputSpec inputSpec = default;
			engine = new AnalysisEngine.InferenceEngine();
			engine.Initialize(inputSpec);
		}

		/// <summary>
		/// Sends the frame and the detection points to the inference engine and builds one color
		/// from every second result entry. Indices 0, 2 and 4 are used, and the entries between
		/// them are skipped.
		/// </summary>
		public IReadOnlyList<Gardalor.Analysis.ObjectColor> ExtractColors(VideoFrame frame,
			DetectionFrame detectionFrame)
		{
			using (var image = new AnalysisEngine.NativeImage(frame.R0yJBAGeUJZ(), frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), 0L))
			{
				using (var input = new AnalysisEngine.ModelInput(ToPointValues(detectionFrame)))
				{
					using (var session = new AnalysisEngine.InferenceSession(image, input))
					{
						AnalysisEngine.InferenceResult result = engine.Process(session);
						List<Gardalor.Analysis.ObjectColor> colors = new List<Gardalor.Analysis.ObjectColor>();
						for (int i = 0; i < result.riZmf6QL5MF(); i += 2)
						{
							// The result channels are scaled to 0-255 before conversion, and the
							// converted bytes are divided by 255 afterwards, so the returned
							// colors fall in 0-1.
							PluginTools.ColorConverter.CU7lzHmRdXs(
								result.Mo1mfrUyCYs(i).BbKm5Y35UYg() * 255,
								result.Mo1mfrUyCYs(i).zwNm5Jydd0q() * 255,
								result.Mo1mfrUyCYs(i).zpPm5PoaL3g() * 255,
								out double hue, out double saturation, out double value);

							// Boosts saturation and value by 20%, capped at 1. For example, 0.5
							// becomes 0.6, while 0.9 becomes 1.08 and is clamped to 1.0.
							saturation = Math.Min(saturation * 1.2, 1.0);
							value = Math.Min(value * 1.2, 1.0);

							PluginTools.ColorConverter.Nq8lz289ZHa(
								hue, saturation, value, out byte red, out byte green,
								out byte blue);

							colors.Add(new Gardalor.Analysis.ObjectColor(red / 255f, green / 255f,
								blue / 255f));
						}

						// Releases the engine's result only after all colors have been copied out,
						// because the loop reads from it.
						engine.DisposeResult(result);
						return colors;
					}
				}
			}
		}

		public void Dispose()
		{
			engine.Dispose();
		}

		/// <summary>
		/// Always returns exactly 17 entries. Slots beyond the frame's point count stay at their
		/// default value, and more than 17 points would throw IndexOutOfRangeException.
		/// </summary>
		private static AnalysisEngine.PointValue[] ToPointValues(DetectionFrame detectionFrame)
		{
			AnalysisEngine.PointValue[] result = new AnalysisEngine.PointValue[17];
			for (int index = 0; index < detectionFrame.LJymOvQvq7M().Length; index++)
			{
				result[index] = new AnalysisEngine.PointValue()
				{
					Ha9mmemU8Qd = detectionFrame.LJymOvQvq7M()[index].wnlmvocL1YT().X,
					fdCmmisCrIF = detectionFrame.LJymOvQvq7M()[index].wnlmvocL1YT().Y,
				};
			}
			return result;
		}
	}
}
