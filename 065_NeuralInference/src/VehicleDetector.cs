/*
 * Detects objects in one frame through a native detection session and returns normalized boxes.
 * The constructor creates the session. ApplySettings configures it and stores the scale settings
 * and resize quality that DetectObjects reads. ReleaseResources disposes it. DetectObjects first
 * rescales frames narrower than 550 or shorter than 400, then widens any given regions of interest
 * into normalized search areas, runs the session once, keeps the boxes that pass a pixel-based
 * height filter and finally suppresses overlaps.
 */
namespace NeuralInference {
    /// <summary>Выполняет детекцию объектов на кадре.</summary>
    public class VehicleDetector {
        /// <summary>
        /// Native engine shared by every call; it is created once in the constructor and disposed
        /// only by ReleaseResources.
        /// </summary>
        private readonly NativeDetection.IModelSession session;
        private ScaleSettings scaleSettings;
        private Gardalor.Services.ScaleQuality scaleQuality;
        /// <summary>
        /// Used only to resize undersized frames in DetectObjects.
        /// </summary>
        private readonly Gardalor.Common.IImageScaler imageProcessor;

        /// <summary>Инициализирует новый объект <see cref="VehicleDetector"/>.</summary>
        /// <param name="imageProcessor">Обработчик изображений</param>
        public VehicleDetector(Gardalor.Common.IImageScaler imageProcessor) {
            this.imageProcessor = imageProcessor;
            session = new NativeDetection.NativeDetectionEngine();
        }

        /// <summary>Применяет настройки алгоритма детекции.</summary>
        /// <param name="settings">Настройки</param>
        public void ApplySettings(ScaleSettings settings) {
            scaleSettings = settings;
            // Builds a request with a fixed 0.5 confidence threshold and the vertical scale range
            // from the settings, then hands its settings to the session through its configurable
            // interface.
            NativeDetection.DetectionRequest request = new NativeDetection.DetectionRequest(new NativeDetection.DetectionOptions { ConfidenceThreshold = 0.5f }, scaleSettings.MinScaleY, scaleSettings.MaxScaleY, Analysis.Bricks.ClassificationPreset.SdDay, "");
            ((NativeDetection.IConfigurable<NativeDetection.FrameRequest>)session).Configure(request.GetSettings());
            scaleQuality = settings.Quality;
        }

        /// <summary>Обнаруживает объекты на кадре.</summary>
        /// <param name="frame">Кадр</param>
        /// <param name="regionSet">Области интереса (если отсутствуют, задать <see langword="null"/>)</param>
        /// <returns>Возвращает коллекцию обнаруженных объектов.</returns>
        public System.Collections.Generic.List<ClassifiedBox> DetectObjects(Gardalor.Common.FrameData frame, ImageTypes.RegionSet regionSet) {
            System.Collections.Generic.List<ClassifiedBox> result = new System.Collections.Generic.List<ClassifiedBox>();
            System.Collections.Generic.List<System.Windows.Rect> regions = new System.Collections.Generic.List<System.Windows.Rect>();
            // Stays 0 when regions are supplied and becomes 1 when regionSet is null; DetectionJob
            // receives it unchanged.
            byte mode = 0;
            System.Drawing.Size size = new System.Drawing.Size(frame.GetWidth(), frame.GetHeight());
            // Example: 275x200 gives scale 0.5 and becomes 550x400; 1100x200 gives scale 2 and
            // shrinks to 550x100; 275x400 gives scale 1 and keeps its size, though Resize is still
            // called.
            if(size.Width < 550d || size.Height < 400d) {
                double scale = System.Math.Max(frame.GetWidth() / 550d, frame.GetHeight() / 400d);
                size.Width = (int)System.Math.Round(frame.GetWidth() / scale);
                size.Height = (int)System.Math.Round(frame.GetHeight() / scale);
                frame = imageProcessor.Resize(frame, size, scaleQuality);
            }
            // Holds the possibly resized frame, whose size turns normalized boxes into pixels.
            Gardalor.Common.FrameData scaledFrame = frame;
            if(regionSet != null) {
                regions = GetExpandedRegions(regionSet);
            }
            else {
                mode = 1;
            }
            try {
                // One entry per region, normalized to the region set's image; the array is empty
                // when regionSet is null.
                NativeDetection.BoundingBox[] boxes = new NativeDetection.BoundingBox[regions.Count];
                int index = 0;
                foreach(System.Windows.Rect rect in regions) {
                    boxes[index].Location.X = (float)rect.X;
                    boxes[index].Location.Y = (float)rect.Y;
                    boxes[index].Size.Width = (float)rect.Width;
                    boxes[index].Size.Height = (float)rect.Height;
                    index++;
                }
                // The using blocks dispose in reverse order: the job, then the buffer, then the
                // context.
                using(NativeDetection.FrameContext context = new NativeDetection.FrameContext(frame.GetData(), frame.GetWidth(), frame.GetHeight(), frame.GetStride(), (ulong)frame.GetTimestamp().Ticks))
                using(NativeDetection.BoxBuffer buffer = new NativeDetection.BoxBuffer(boxes))
                using(NativeDetection.DetectionJob job = new NativeDetection.DetectionJob(context, mode, buffer)) {
                    // The result is cast through object, so any other runtime type throws
                    // InvalidCastException here.
                    NativeDetection.DetectionResultList detections = (NativeDetection.DetectionResultList)(object)((NativeDetection.IBatchProcessor<NativeDetection.FrameRequest, NativeDetection.BoxBatch, NativeDetection.ProcessedBatch>)
                                            session).Process((NativeDetection.IBatchAdapter<NativeDetection.BoxBatch>)job);
                    // The result list is handed back to the session through Release only when it
                    // holds at least one detection.
                    if(detections.GetCount() != 0) {
                        for(int i = 0;i < detections.GetCount();i++) {
                            System.Drawing.Size frameSize = new System.Drawing.Size(scaledFrame.GetWidth(), scaledFrame.GetHeight());
                            NativeDetection.BoundingBox box = detections.GetItem(i).Box;
                            // Pixel coordinates serve only the filter below.
                            System.Windows.Rect absolute = ToAbsoluteRect(box, frameSize);
                            if(ImageHelpers.ScoreFilter.IsWithinLimits((int)absolute.Y, (int)absolute.Height, 0.9, scaledFrame.GetHeight(), scaleSettings.Style, 1.8)) {
                                // The stored rectangle is the normalized box from the session, not
                                // the pixel one; the class is None and the score 0.
                                ClassifiedBox classified = new ClassifiedBox(new System.Windows.Rect(box.Location.X, box.Location.Y, box.Size.Width, box.Size.Height), Gardalor.Analysis.PossibleClasses.None, 0);
                                result.Add(classified);
                            }
                        }
                        ((NativeDetection.IBatchProcessor<NativeDetection.FrameRequest, NativeDetection.BoxBatch, NativeDetection.ProcessedBatch>)session).Release((NativeDetection.IBatchAdapter<NativeDetection.ProcessedBatch>)detections);
                    }
                }
            }
            catch(System.Runtime.InteropServices.SEHException) {
                throw;
            }
            return BoxSuppression.SuppressOverlapping(result, true);
        }

        /// <summary>Освобождает ресурсы.</summary>
        public void ReleaseResources() {
            ((NativeDetection.IEngine)session)?.Dispose();
        }

        /// <summary>
        /// Converts each region to a Rect and widens it against the region set's own width and
        /// height, keeping the input order.
        /// </summary>
        private static System.Collections.Generic.List<System.Windows.Rect> GetExpandedRegions(ImageTypes.RegionSet regionSet) {
            System.Collections.Generic.List<System.Windows.Rect> rects = new System.Collections.Generic.List<System.Windows.Rect>();
            for(int count = regionSet.Regions.Count, i = 0;i < count;i++) {
                System.Windows.Rect rect = ImageHelpers.RectConverter.ToRect(regionSet.Regions[i]);
                System.Windows.Rect expanded = ExpandRect(new System.Drawing.Size(regionSet.GetWidth(), regionSet.GetHeight()), rect);
                rects.Add(expanded);
            }
            return rects;
        }

        /// <summary>
        /// Grows the rect by 0.9 of its width on each side and by 0.25 of its height above and
        /// below, each growth truncated to a whole number. It then clamps to the image and divides
        /// by the image size. Example: on a 1000x500 image, the rect (100,100,100,40) gives left
        /// 10, right 290, top 90, bottom 150, so (0.01, 0.18, 0.28, 0.12).
        /// </summary>
        private static System.Windows.Rect ExpandRect(System.Drawing.Size size, System.Windows.Rect rect) {
            double width = rect.Width;
            double height = rect.Height;
            double left = rect.X;
            double right = rect.Right;
            double top = rect.Y;
            double bottom = rect.Bottom;
            left -= (int)(width * 0.9);
            right += (int)(width * 0.9);
            top -= (int)(height * 0.25);
            bottom += (int)(height * 0.25);
            left = System.Math.Max(left, 0d);
            top = System.Math.Max(top, 0d);
            right = System.Math.Min(right, size.Width - 1);
            bottom = System.Math.Min(bottom, size.Height - 1);
            return new System.Windows.Rect(left / size.Width, top / size.Height, (right - left) / size.Width, (bottom - top) / size.Height);
        }

        /// <summary>
        /// Scales a normalized box by the frame size; for example, (0.1, 0.2, 0.3, 0.4) on 550x400
        /// gives (55, 80, 165, 160).
        /// </summary>
        private System.Windows.Rect ToAbsoluteRect(NativeDetection.BoundingBox box, System.Drawing.Size size) {
            NativeDetection.BoxLocation location = box.Location;
            NativeDetection.BoxSize boxSize = box.Size;
            float x = location.X * size.Width;
            float y = location.Y * size.Height;
            float width = boxSize.Width * size.Width;
            float height = boxSize.Height * size.Height;
            return new System.Windows.Rect(x, y, width, height);
        }
    }
}
