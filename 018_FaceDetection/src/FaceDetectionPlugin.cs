using AnalysisEngine;
using PluginContracts;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using Gardalor.RealTimeFrameProviding;
using FaceDetector.Common;
using Gardalor.Services;
using Size = System.Drawing.Size;


namespace FaceDetection
{
    /// <summary>
    /// Provides logic for detecting faces in frames.
    /// </summary>
    internal sealed partial class FaceDetectionEngine : IDisposable
    {

        private readonly FaceCascadeClassifier classifier;
        private readonly FrameResizer resizer;
        private readonly VideoQualityEvaluator videoQualityEvaluator;
        private readonly FdModes mode;

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="FaceDetectionEngine"/> class.
        /// </summary>
        /// <param name="mode">Specifies how the rectangles to search are built.</param>
        /// <param name="videoQualityEvaluator">The evaluator that will be used to determine
        /// if the resized image is good enough.</param>
        /// <param name="resizer">The resizer that will be used to scale the frame.</param>
        public FaceDetectionEngine(FdModes mode, VideoQualityEvaluator videoQualityEvaluator, FrameResizer resizer)
        {
            this.mode = mode;
            this.videoQualityEvaluator = videoQualityEvaluator;
            this.resizer = resizer;
            this.classifier = new FaceCascadeClassifier();

            // When the assembly location has no directory, the cascade file is looked for relative
            // to the working directory.
            var assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? ".";
            var cascadePath = Path.Combine(assemblyFolder, "Cascade.xml");
            var settings = new ClassifierSettings(
                default(ClassifierScore), 20.0f, int.MinValue, Analysis.Bricks.ClassificationPreset.Default, 
                cascadePath);

            this.classifier.Initialize(settings.GetOptions());
            // The settings are only needed to build the classifier configuration and are released
            // once it has been applied.
            settings.Release();
        }

        /// <summary>
        /// Releases all used resources.
        /// </summary>
        public void Dispose()
        {
            this.classifier.Dispose();
        }

        #endregion

        #region Private members

        /// <summary>
        /// Finds faces in the frame.
        /// </summary>
        /// <param name="region">Region of the frame to search.</param>
        /// <param name="map">Values that mark the cells to process.</param>
        /// <param name="frame">Frame data.</param>
        /// <param name="coreFrame">Frame to process.</param>
        /// <returns>Rectangles that specify faces, or empty list if no faces were found.</returns>
        private unsafe List<Rect> FindFaces(ProcessorRegion region, short* map, 
            FrameMap frame, TimedFrame coreFrame)
        {
            // Height of the scan is the smaller of GetHeight() and GetWidth(), minus one for
            // the inclusive bound and two more for the 3-row window.
            int lastImageRow = region.GetTop() + Math.Min(region.GetHeight(), region.GetWidth()) - 1 - 2;
            // Two columns are held back because each test reads up to leftCol + 2 or rightCol + 2.
            int lastImageColumn = region.GetRight() - 2;

            for (int imageRow = region.GetTop(); imageRow <= lastImageRow; imageRow++)
            {
                // The map is read as rows of GetMapWidth() cells each; the current row and the two
                // below it form the 3-row window tested for every column, so lastImageRow stops
                // two rows early to keep bottomRow inside the processed rows.
                short* currRow = map + region.GetMapWidth() * imageRow;
                short* belowRow = map + region.GetMapWidth() * (imageRow + 1);
                short* bottomRow = map + region.GetMapWidth() * (imageRow + 2);

                for (int leftCol = region.GetLeft(); leftCol <= lastImageColumn; leftCol++)
                {
                    // check whether we can actually process colors
                    if ((this.mode != FdModes.SimpleDetection)
                        || (((currRow[leftCol   +   1] > 0)  &&  (currRow[leftCol   +   2] > 0))
                        &&  ((belowRow[leftCol  ] > 0)  &&  (belowRow[leftCol   +   1] > 0)  &&  (belowRow[leftCol  +   2] > 0))
                        &&  ((bottomRow[leftCol ] > 0)  &&   (bottomRow[leftCol +   1] > 0)  &&   (bottomRow[leftCol +   2] > 0))))
                    {
                        // Scanning right to left finds the widest qualifying span first, and the
                        // method returns on the first accepted pair, so at most one search area is
                        // evaluated per frame.
                        for (int rightCol = lastImageColumn; rightCol >= leftCol; rightCol--)
                        {
                            // check whether we can actually process colors
                            if ((this.mode != FdModes.SimpleDetection) 
                                || ((currRow[rightCol] > 0) && (currRow[rightCol + 1] > 0) && (currRow[rightCol + 2] > 0)
                                 && (belowRow[rightCol] > 0) && (belowRow[rightCol + 1] > 0) && (belowRow[rightCol + 2] > 0)
                                 && (bottomRow[rightCol] > 0) && (bottomRow[rightCol + 1] > 0)))
                            {
                                // here we will collect bounding rectangles
                                Rectangle rect;
                                double scaleFactor;

                                if (this.mode != FdModes.SimpleDetection)
                                {
                                    // we have supplementary details, so apply it
                                    int col = region.GetWidth();
                                    int row = Math.Min(region.GetWidth(), region.GetHeight());
                                    int left = region.GetLeft();
                                    if (left < 0)
                                    {
                                        left = 0;
                                    }
                                    int top = region.GetTop();
                                    if (top < 0)
                                    {
                                        top = 0;
                                    }
                                    if (((left + col) >= frame.ColumnCount()))
                                    {
                                        // Pulls the rectangle back inside the frame when it would
                                        // reach the right edge; it is clamped to zero again below
                                        // in case the region is wider than the frame.
                                        left = frame.ColumnCount() - col - 1;
                                    }
                                    if (left < 0)
                                    {
                                        left = 0;
                                    }
                                    if (((top + row) >= frame.RowCount()))
                                    {
                                        top = frame.RowCount() - row - 1;
                                    }
                                    if (top < 0)
                                    {
                                        top = 0;
                                    }

                                    // Map cells stand for 8x8 pixel blocks, so cell coordinates
                                    // are multiplied by 8 to get frame pixels.
                                    rect = new Rectangle(left * 8, top * 8, 
                                        col * 8, row * 8);
                                    // Scales the frame so the shorter side of the search rectangle
                                    // becomes about 120 pixels; for example a 30x20 cell region is
                                    // 240x160 pixels, giving 120 / 160 = 0.75.
                                    scaleFactor = 120.0 / Math.Min(((col * 8)), ((row * 8)));
                                    if (this.mode == FdModes.FitToFace)
                                    {
                                        // FitToFace always keeps the frame at full size.
                                        scaleFactor = 1;
                                    }
                                }
                                else
                                {
                                    // need to apply simple recipe
                                    int right = (rightCol - leftCol) + 3 + 8;
                                    if (right >= frame.ColumnCount())
                                    {
                                        right = frame.ColumnCount();
                                    }
                                    // The simple recipe always produces a square in cells, with
                                    // the height taken from the width and then capped by the frame
                                    // height.
                                    int bottom = right;
                                    if (bottom >= frame.RowCount())
                                    {
                                        bottom = frame.RowCount();
                                    }
                                    // Starts four cells above and to the left of the hit to leave
                                    // a margin round it, clamped at zero.
                                    int left = leftCol - 4;
                                    if (left < 0)
                                    {
                                        left = 0;
                                    }
                                    int top = imageRow - 4;
                                    if (top < 0)
                                    {
                                        top = 0;
                                    }

                                    if ((left + right) >= frame.ColumnCount())
                                    {
                                        left = frame.ColumnCount() - right - 1;
                                    }
                                    if (left < 0)
                                    {
                                        left = 0;
                                    }
                                    if ((top + bottom) >= frame.RowCount())
                                    {
                                        top = frame.RowCount() - bottom - 1;
                                    }
                                    if (top < 0)
                                    {
                                        top = 0;
                                    }

                                    rect = new Rectangle(left * 8, top * 8, 
                                        right * 8, bottom * 8);
                                    // Simple mode aims for about 80 pixels on the short side; for
                                    // example an 11-cell square is 88 pixels, giving 80 / 88 ≈
                                    // 0.91.
                                    scaleFactor = 80.0 / Math.Min(((right * 8)), ((bottom * 8)));
                                }

                                // Scale is never above 1, so the frame is only ever shrunk and
                                // never enlarged.
                                if (scaleFactor > 1.0)
                                {
                                    scaleFactor = 1.0;
                                }

                                int frameWidth = coreFrame.yWRJBfJAlO0();
                                int frameHeight = coreFrame.fieJBZUDgb3();

                                var size = new Size((int)(frameWidth * scaleFactor), (int)(frameHeight * scaleFactor));
                                // The search rectangle is passed as fractions of the full frame so
                                // it does not depend on the resized size.
                                var rectF1 = new BoundingBox
                                {
                                    Position = new RelativePoint { X = (float)rect.X / frameWidth, Y = (float)rect.Y / frameHeight },
                                    Extent = new RelativeSize { Width = (float)rect.Width / frameWidth, Height = (float)rect.Height / frameHeight }
                                };

                                // run Analysis.Bricks detection logic
                                var detectionInfos = RunDetection(coreFrame, size, rectF1);
                                var capacity = detectionInfos.Count;
                                var found = new List<Rect>(capacity);
                                foreach (var detectionInfo in detectionInfos)
                                {
                                    var face = detectionInfo;
                                    // Detections come back relative to the search rectangle; they
                                    // are mapped to frame pixels first and then to fractions of
                                    // the frame, so published rectangles are all in the 0..1 range
                                    // of the frame.
                                    var faceRect = new Rectangle(
                                        (int)(face.Position.X * rect.Width + rect.X),
                                        (int)(face.Position.Y * rect.Height + rect.Y),
                                        (int)(face.Extent.Width * rect.Width),
                                        (int)(face.Extent.Height * rect.Height));
                                    var faceRect1 = new Rect(
                                        (float)faceRect.X / frameWidth, (float)faceRect.Y / frameHeight,
                                        (float)faceRect.Width / frameWidth, (float)faceRect.Height / frameHeight);
                                    found.Add(faceRect1);
                                }

                                return found;
                            }
                        }
                    }
                }
            }

            // no faces detected
            return new List<Rect>();
        }

        /// <summary>
        /// Runs Analysis.Bricks detection logic.
        /// </summary>
        /// <returns>Returned collection is empty if no faces were detected.</returns>
        private List<BoundingBox> RunDetection(TimedFrame frame, Size outputSize, BoundingBox sourceRectangle)
        {
            // Bytes per row of the resized image, from its width and bits per pixel; for example
            // 640 pixels at 24 bits gives 1920 bytes.
            int stride = outputSize.Width * frame.EpFJBByuYPU() / 8;
            int capacity = stride * outputSize.Height;

            // The output buffer is sized for exactly one resized image of stride times height
            // bytes.
            using var outputStream = il5p2cZCjB7EDG6Bplqj.OutputBufferPool.GetShared()
                .Request(capacity * 3, capacity)
                .WEq57bPHiKh(capacity);

            using var resizedFrame = this.resizer.Resize(frame.bVgJBiyYhJW(),
                outputSize, stride, frame.EpFJBByuYPU(), outputStream);

            // If the resized image is judged too poor, no detection runs and an empty list is
            // returned.
            if (!this.videoQualityEvaluator.IsSearchable(frame, resizedFrame, ScaleQuality.Standard))
            {
                // significant visual noise, detection makes no sense
                return new List<BoundingBox>();
            }

            // The resized frame stays locked while the classifier reads its pixel pointer, so the
            // lock must outlive the classification call.
            using var lockedFrame = resizedFrame.WRW5j8lw7JR();

            var source = new SearchImage(lockedFrame.H765jDvxfYb(),
                outputSize.Width, outputSize.Height, stride, (ulong)frame.bVgJBiyYhJW().Ticks);

            using var detectionRect = new SearchAreas(new[] { sourceRectangle });

            var subscription = new ClassifierRequest(source, 0, detectionRect);
            var outputItem = (ClassifierResult)this.classifier.Process(subscription);

            var list = new List<BoundingBox>();
            for (var i = 0; i < outputItem.GetCount(); i++)
            {
                list.Add(outputItem.GetItem(i).Box);
            }

            this.classifier.DisposeResult(outputItem);
            source.Dispose();
            return list;
        }

        #endregion
    }

    [Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D")]
    [AnalystNameKeyAttribute("Configurator.ChannelTab.FaceDetector")]
    internal sealed class FaceDetectionChannel : ChannelComponentBase
    {
        private FaceDetectionEngine engine;

        /// <summary>
        /// The channel is polled every half second.
        /// </summary>
        public override TimeSpan PollInterval() => TimeSpan.FromMilliseconds(500.0);

        /// <summary>
        /// Runs just after channel was registered in the system.
        /// </summary>
        /// <param name="channelId">Id of the channel</param>
        /// <param name="hardware">Provider's interface to access all required services</param>
        /// <param name="channelSettings">Channel-specific settings object to store in the component</param>
        public override void Configure(Guid channelId, AnalystHost hardware, AnalystInitialisation channelSettings)
        {
            var settings = channelSettings.StoredSettings.Settings as FaceDetectorSettings;

            // When the channel carries no face detector settings, the legacy settings are used if
            // the channel model enables them, and the defaults otherwise.
            if (settings is null)
            {
                var model = hardware.GetSystemConfiguration()?.FindChannel(channelId);
                settings = model is { IsLegacyFaceDetectorEnabled: true } ?
                    new FaceDetectorSettings(model) :
                    FaceDetectorSettings.GetDefaultSettings();
            }

            engine = new FaceDetectionEngine(settings.Mode, hardware.CrD57UxqY24(), hardware.c2d57t8VWdX());
        }

        /// <summary>
        /// Called when data package for all components in the pipeline is ready.
        /// </summary>
        /// <param name="coreFrame"></param>
        /// <param name="frame">
        /// The frame data, or <c>null</c> if the component
        /// should just update its internal state without actual processing.
        /// </param>
        /// <param name="result"></param>
        public override void ProcessFrame(TimedFrame coreFrame, FrameMap frame, AnalystOutput result)
        {
            // A missing frame, or one without data, means only internal state is updated, so
            // nothing is detected or published.
            if (frame?.Mask is null)
            {
                return;
            }

            var faces = engine.DetectFaces(coreFrame, frame);
            if (faces.Count > 0)
            {
                // One summary event with all faces is raised first, then one event per face, each
                // with a new Guid.
                var foundFaces = new FacesDetectedResultsEvent(coreFrame.kokJBuaj3hK(), coreFrame.bVgJBiyYhJW(), faces);
                this.RaiseAnalystEvent.Invoke(foundFaces, false);
                foreach (var face in faces)
                {
                    var faceDetected = new FaceDetectedEvent(coreFrame.bVgJBiyYhJW(), null,
                        Guid.NewGuid(), Guid.Empty, face.Left,
                        face.Top, face.Right, face.Bottom);
                    this.RaiseAnalystEvent.Invoke(faceDetected, false);
                }
            }
        }

        /// <summary>
        /// Releases all used resources.
        /// </summary>
        public override void Dispose() => engine.Dispose();

        public override AnalystOutputConfiguration ResolveSettings(Guid channelId, AnalystOutputRequest context, AnalystOutputConfiguration settings) => settings;
    }

    [Guid("C485AB38-CD38-4791-B7D0-6B9A9CC50764")]
    internal sealed class FaceDetectionPlugin : IPluginDescriptor
    {
        /// <summary>
        /// Matches the Guid attribute on this class.
        /// </summary>
        public Guid Id => new Guid("C485AB38-CD38-4791-B7D0-6B9A9CC50764");

        public string Name => LocalizedTexts.RruPXbWYmSVrGxZ76cYW.FaceDetectionStrings.PluginName();

        public string Manufacturer => "Northwind Systems";

        /// <summary>
        /// Invokes at plugin loading.
        /// </summary>
        /// <param name="host">Provides interface to register required Components.</param>
        public void Initialize(IPluginRegistrar host) => host.RegisterAnalystType(typeof(FaceDetectionChannel));
    }
}
