using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using DetectionModels;
using PluginContracts;
using SmokeFireDetector.Server.Utils;
using SmokeFireDetectorLogic;
using SmokeFirePlugins;

namespace FireDetection
{
    /// <summary>
    /// The server side of the smoke and fire detector ("SmokeFireDetector.Server"), which the
    /// folder's engines run under; it registers the channel analyst below.
    /// </summary>
    [Guid("3D952E8D-A729-4348-9865-DA2FB92E5801")]
    internal sealed class FireDetectorServerPlugin : IPluginDescriptor
    {
        public Guid Id => new Guid("3D952E8D-A729-4348-9865-DA2FB92E5801");

        public string Name => "SmokeFireDetector.Server";

        public string Manufacturer => "Example Vision Systems";

        public void Initialize(IPluginRegistrar host) => host.RegisterAnalystType(typeof(FireDetectorAnalyst));
    }

    /// <summary>
    /// The channel analyst driving 069's detectors with 012's
    /// settings. Fire detection by the channel's FireLogicType: the neural engine
    /// (ChannelFireDetector; without its module, the module-not-installed event each frame) or the
    /// colour pipeline (PixelFireDetector over the frame processor's motion cells). Found fire gives
    /// the visualisation event, a new fire the fire alarm with its box; with the FIREDEBUG file the
    /// colour pipeline dumps its maps and the neural one raises its debug event.
    /// </summary>
    [Guid("E4E5F64B-1EEE-4E66-9A68-2FE6F287D9D7")]
    internal sealed class FireDetectorAnalyst : VideoAnalyst
    {
        private SmokeFireDetectorSettings _settings;
        private ChannelFireDetector _neural;
        private PixelFireDetector _pixels;
        private bool _moduleMissing;
        private bool _debug;

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation)
        {
            _settings = initialisation.StoredSettings.Settings as SmokeFireDetectorSettings ?? SmokeFireDetectorSettings.GetDefaultSettings();
            _debug = DebugModeProvider.ReadDebugSettings().Item1;
            if (!_settings.DetectFire)
                return;
            if (_settings.FireLogicType == FireLogicType.FireLogicKonst)
            {
                try
                {
                    _neural = new ChannelFireDetector(id);
                    _neural.ZonesDetected += OnZonesDetected;
                }
                catch (Exception)
                {
                    _moduleMissing = true;
                }
            }
            else
            {
                _pixels = new PixelFireDetector(new ColorDetectionPipeline(), _debug ? FireDebugFlag.Colors | FireDebugFlag.Fire | FireDebugFlag.Rect : FireDebugFlag.None);
            }
        }

        public override unsafe void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output)
        {
            if (_moduleMissing)
            {
                RaiseAnalystEvent?.Invoke(new SmokeFireDetectorLogic.ModuleNotInstalledEvent(), false);
                return;
            }
            var time = DateTime.UtcNow;
            var context = new FrameContext(frame.yWRJBfJAlO0(), frame.fieJBZUDgb3(), frame.vnVJB0quWTK(), frame.R0yJBAGeUJZ(), time);
            if (_neural != null)
            {
                _neural.AddFrame(context);
                return;
            }
            if (_pixels == null)
                return;
            var cells = processor?.Mask ?? Full(frame.fieJBZUDgb3(), frame.yWRJBfJAlO0());
            var regions = processor?.Regions?.Select(r => new Detection(new Rect(r.GetLeft(), r.GetTop(), r.GetRight() - r.GetLeft() + 1, r.GetBottom() - r.GetTop() + 1))).ToList() ?? new List<Detection>();
            DetectionResult result;
            fixed (byte* pixels = frame.R0yJBAGeUJZ())
            {
                var image = new RgbImage { Pixels = pixels, Width = frame.yWRJBfJAlO0(), Height = frame.fieJBZUDgb3(), Stride = frame.vnVJB0quWTK() };
                result = _pixels.Detect(new DetectionRequest(new DetectionFrame(cells.GetLength(1), cells.GetLength(0), cells, regions), image, context));
            }
            var fire = result.Bounds.IsEmpty || result.Bounds.Width * result.Bounds.Height <= 0 ? new List<Rect>() : new List<Rect> { result.Bounds };
            RaiseAnalystEvent?.Invoke(new SmokeFireVisualisationEvent(fire, new List<Rect>()) { EventTime = time }, false);
            if (result.IsFireConfirmed)
                RaiseAnalystEvent?.Invoke(new FireAlarmEvent(result.Bounds) { EventTime = time }, true);
        }

        private void OnZonesDetected(IReadOnlyList<DetectionResult> zones, DateTime time)
        {
            RaiseAnalystEvent?.Invoke(new SmokeFireVisualisationEvent(zones.Select(z => z.Bounds).ToList(), new List<Rect>()) { EventTime = time }, false);
            foreach (var zone in zones.Where(z => z.IsFireConfirmed && z.IsAlert))
                RaiseAnalystEvent?.Invoke(new FireAlarmEvent(zone.Bounds) { EventTime = time }, true);
            if (_debug)
                RaiseAnalystEvent?.Invoke(_neural.CreateDebugEvent(time), false);
        }

        private static byte[,] Full(int rows, int columns)
        {
            var cells = new byte[rows, columns];
            for (var y = 0; y < rows; y++)
                for (var x = 0; x < columns; x++)
                    cells[y, x] = 1;
            return cells;
        }

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => output;

        public override void Dispose()
        {
            _neural?.Dispose();
            _pixels?.Dispose();
        }
    }
}
