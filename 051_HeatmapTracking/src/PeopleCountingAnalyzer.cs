/*
 * Runs counting per frame. The frame is resized to the cell layout's size, the optical flow
 * tracker turns it into a line histogram, the heatmap accumulates that histogram, and the flow
 * counter produces in and out results from the fill count. Alert settings build a FrameState, and
 * any change to that state rebuilds the heatmap and the counter.
 */
using System.Windows;
using Gardalor.Analysis.TrackerNS;

namespace HeatmapTracking
{
    internal class PeopleCountingAnalyzer : ITrackingProcessor
    {
        private readonly CellLayout _cellLayout;
        private FlowCounter _flowCounter;
        private readonly OpticalFlowTracker _opticalFlow;
        private HeatmapAccumulator _heatmap;
        private double _outSizeScale;
        private FrameState _state;
        private bool _stateChanged;

        public PeopleCountingAnalyzer(ChannelSettings settings)
        {
            _cellLayout = new CellLayout(160, 120);
            _opticalFlow = new OpticalFlowTracker(_cellLayout);
            ProcessAlerts(settings);
        }

        private FrameState State
        {
            get => _state;
            // Only a non-null state that differs from the current one raises _stateChanged, and
            // Track clears the flag.
            set
            {
                if (value != null && !value.IsEqualTo(_state))
                    _stateChanged = true;
                _state = value;
            }
        }

        public TrackingResult Track(AnalysisContext frame, FrameSource source)
        {
            AnalysisContext resized = PeopleCountingUtils.ResizeFrame(frame, _cellLayout.GetCellWidth(), _cellLayout.GetCellHeight());
            double[] histo = _opticalFlow.TrackFrame(_state, resized);
            // Rebuilding here discards the heatmap history whenever the settings change. The first
            // Track relies on this branch to create _heatmap and _flowCounter.
            if (_stateChanged)
            {
                _heatmap = new HeatmapAccumulator(_state.GetCachedLimit());
                _flowCounter = new FlowCounter(_cellLayout, _state.GetCachedLimit(), _outSizeScale, _heatmap);
                _stateChanged = false;
            }
            int filled = _heatmap.AddSample(histo, frame.GetTimestamp(), resized);
            _flowCounter.SetImageSize(resized.GetWidth(), resized.GetHeight());
            return _flowCounter.ProcessFrame(_state, filled);
        }

        public void ProcessAlerts(ChannelSettings settings)
        {
            // Only the first alert is read, and its first two points form the line passed to the
            // tracker.
            AlertSettings alert = settings?.Alerts[0];
            OpticalFlowSensitivity sensitivity = alert.OFSensitivity;
            bool firstDirectionEnter = alert.IsFirstDirectionEnter_PeopleCounting;
            float objWidth = alert.ObjWidth_PC;
            float objHeight = alert.ObjHeight_PC;
            _outSizeScale = alert.OutSizeScale;
            var objSize = new Size { Height = objHeight, Width = objWidth };
            Point first = alert.Points[0];
            Point second = alert.Points[1];
            bool fullFrame = alert.FullFrameOpticalFlow;
            State = new FrameState(first, second, objSize, firstDirectionEnter, fullFrame, sensitivity);
        }
    }
}
