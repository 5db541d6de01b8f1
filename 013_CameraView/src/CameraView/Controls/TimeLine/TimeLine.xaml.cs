/*
 * A WPF timeline control that maps a visible time window onto one axis of a drawing panel and
 * draws hour markers, archived-footage fragments and a current-time marker on it. Mouse wheel
 * zooms around the centre of the window, dragging pans it, and a click without movement selects a
 * time, which is reported through TimeSelected as UTC. Whenever the window changes,
 * RequestUpdateFragments raises UpdateBuonds for a padded range. Any later request waits until
 * SetFragments merges the answer, sorts it and redraws. Times are kept in local time internally
 * and converted to UTC only in outgoing event arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using CydaTra;
using Grid = System.Windows.Controls.Grid;
using Point = System.Windows.Point;

namespace CameraView.Controls.TimeLine
{
    public partial class TimeLine
    {
        public event TimeSelectedEventHandler TimeSelected;
        /// <summary>
        /// Raised when the cached fragments do not cover the visible window; no further request is
        /// raised until SetFragments is called.
        /// </summary>
        public event UpdateBoundsEventHandler UpdateBuonds;

        protected virtual void OnTimeSelected(object source, TimeSelectedEventArgs args)
        {
            // Copying to a local first means a handler removed between the null check and the call
            // cannot cause a null reference.
            TimeSelectedEventHandler handler = TimeSelected;
            if (handler != null) handler(source, args);
        }

        protected virtual void OnUpdateBuonds(object source, UpdateBoundsEventArgs args)
        {
            UpdateBoundsEventHandler handler = UpdateBuonds;
            if (handler != null) handler(source, args);
        }

        /// <summary>
        /// Bounds of the visible window, always stored in local time by SetBoundTimes; every pixel
        /// position is derived from them.
        /// </summary>
        private DateTime _fromTime;
        private DateTime _toTime;

        /// <summary>
        /// True while an UpdateBuonds request is outstanding; only SetFragments clears it.
        /// </summary>
        private bool _updatingBuondsInProgress;
        /// <summary>
        /// Records that the window moved while a request was outstanding, so SetFragments issues
        /// one more request.
        /// </summary>
        private volatile bool _needUpdateFragmentsAgain;
        /// <summary>
        /// Current playback time in local time, or MinValue when there is none.
        /// </summary>
        private DateTime? _currentTime;
        private bool _mouseDown;
        /// <summary>
        /// Set on the first move while the button is held, so that the release is treated as the
        /// end of a drag and not as a click.
        /// </summary>
        private bool _dragging;
        /// <summary>
        /// Last pointer coordinate along the timeline axis, used to pan by the increment since the
        /// previous move.
        /// </summary>
        private double _prevMousePos;

        /// <summary>
        /// Width of the marker strip, shared by marker lines, the dark overlay and the current-time
        /// and pointer bars.
        /// </summary>
        private const int MarkersWidth = 75;
        private readonly Brush _whiteBrush = new SolidColorBrush(Colors.White);
        private readonly SolidColorBrush _rectangleBrush;
        private readonly List<ArchiveFragment> _archiveFragments = new List<ArchiveFragment>();
        /// <summary>
        /// Selects the axis: GetMousePosCoord, GetElementLength, PlaceOnTimeLine and
        /// SetElementSizeOnTimeline all branch on it.
        /// </summary>
        private bool _isVertical = true;
        /// <summary>
        /// Left offset of the marker elements; DrawingPanel_OnSizeChanged replaces it with the
        /// panel width minus MarkersWidth.
        /// </summary>
        private double _markersLeftMargin = -(50);

        public TimeLine()
        {
            InitializeComponent();
            // The `as` cast leaves the brush null if the resource is missing or is not a
            // SolidColorBrush, and fragment rectangles then have no fill.
            _rectangleBrush = Application.Current.Resources["McOrangeBrush"] as SolidColorBrush;
            Init();
        }

        /// <summary>
        /// Places the start and end labels, the layout grid and the two marker bars for the chosen
        /// orientation. The bars are thick along the axis that crosses the timeline.
        /// </summary>
        private void Init()
        {
            if (_isVertical)
            {
                Grid.SetColumn(StartTimeGrid, 0);
                Grid.SetRow(StartTimeGrid, 0);
                StartTimeGrid.Width = MarkersWidth;

                Grid.SetColumn(EndTimeGrid, 0);
                Grid.SetRow(EndTimeGrid, 4);
                EndTimeGrid.Width = MarkersWidth;

                Grid.SetColumn(LayoutGrid, 0);
                Grid.SetRow(LayoutGrid, 1);
                LayoutGrid.Width = 30;
                LayoutGrid.HorizontalAlignment = HorizontalAlignment.Right;
                CurrentTimeRect.Width = MarkersWidth;
                CurrentTimeRect.Margin = new Thickness(_markersLeftMargin, 0, 0, 0);
                CurrentTimeRect.Height = 3;
                PointerRect.Width = MarkersWidth;
                PointerRect.Margin = new Thickness(_markersLeftMargin, 0, 0, 0);
                PointerRect.Height = 3;

                FirstRow.Height = new GridLength(30);
                LastRow.Height = new GridLength(30);
            }
            else
            {
                Grid.SetColumn(StartTimeTb, 0);
                Grid.SetRow(StartTimeTb, 1);
                StartTimeTb.VerticalAlignment = VerticalAlignment.Center;
                StartTimeTb.HorizontalAlignment = HorizontalAlignment.Left;

                Grid.SetColumn(EndTimeTb, 2);
                Grid.SetRow(EndTimeTb, 1);
                EndTimeTb.VerticalAlignment = VerticalAlignment.Center;
                EndTimeTb.HorizontalAlignment = HorizontalAlignment.Right;

                Grid.SetColumn(LayoutGrid, 0);
                Grid.SetColumnSpan(LayoutGrid, 3);
                Grid.SetRow(LayoutGrid, 0);
                LayoutGrid.Height = 30;

                CurrentTimeRect.Width = 3;
                CurrentTimeRect.Height = 30;

                PointerRect.Width = 3;
                PointerRect.Height = 30;
            }
        }

        /// <summary>
        /// Hides the pointer and cancels the press, so a button release that arrives later is not
        /// taken as a click.
        /// </summary>
        private void DrawingPanel_OnMouseLeave(object sender, MouseEventArgs e)
        {
            PointerGrid.Visibility = Visibility.Collapsed;
            _mouseDown = false;
        }

        private void DrawingPanel_OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            PointerGrid.Visibility = Visibility.Collapsed;
            _mouseDown = false;
        }

        /// <summary>
        /// While the button is held, every move pans the window and marks the gesture as a drag;
        /// the pointer label follows the cursor either way.
        /// </summary>
        private void DrawingPanel_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDown || _dragging)
            {
                MoveTimeLine(e);
                _dragging = true;
            }
            MovePointer(e);
        }

        private void DrawingPanel_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing keeps move and up events arriving even when the cursor leaves the panel
            // during a drag.
            DrawingPanel.CaptureMouse();
            _prevMousePos = GetMousePosCoord(e);
            _mouseDown = true;
            e.Handled = true;
        }

        private void DrawingPanel_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a press with no movement counts as a click; a MinValue result is treated as no
            // time and nothing is selected.
            if (!_dragging && _mouseDown)
            {
                var newTime = GetTime(GetMousePosCoord(e));
                if (newTime == DateTime.MinValue) return;
                SetCurrentTime(newTime);
                // Listeners receive UTC, while the control keeps the local value.
                OnTimeSelected(this, new TimeSelectedEventArgs {SelectedTime = newTime.ToUniversalTime()});
            }
            _dragging = false;
            _mouseDown = false;
            DrawingPanel.ReleaseMouseCapture();
        }

        private void DrawingPanel_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel forward gives a factor of 2/3 (zoom in), wheel back gives 1.5 (zoom out).
            var scalingFactor = e.Delta > 0 ? 2.0/3.0 : 1.5;

            var ticks = _toTime.Ticks - _fromTime.Ticks;
            // Half the change in span goes to each end, so the centre stays fixed. A 6 h window
            // zooming out gains 1.5 h per side and becomes 9 h; zooming in loses 1 h per side and
            // becomes 4 h.
            var addingTicks = (long) (ticks*scalingFactor - ticks)/2;
            var newFromTime = _fromTime.AddTicks(-addingTicks);
            var newToTime = _toTime.AddTicks(addingTicks);

            var newBoundsDiff = newToTime - newFromTime;
            // Spans above 3 days or below 2 minutes are rejected and the wheel step does nothing.
            // For example, a 2.5 day window zooming out would reach 3.75 days and is refused.
            if (newBoundsDiff > new TimeSpan(3, 0, 0, 0) || newBoundsDiff < new TimeSpan(0, 0, 2, 0)) return;

            SetBoundTimes(newFromTime, newToTime);
            DrawElements();
            RequestUpdateFragments();
        }

        /// <summary>
        /// Converts the pixel movement into a fraction of the panel length and shifts both bounds
        /// by that fraction of the span, so the span itself is unchanged. On a 600 px panel showing
        /// 6 h, dragging 100 px forward gives 1/6 and moves the window 1 h earlier; the negation
        /// makes the content follow the cursor.
        /// </summary>
        private void MoveTimeLine(MouseEventArgs e)
        {
            var pos = GetMousePosCoord(e);
            var posDelta = pos - _prevMousePos;
            var deltaPercent = posDelta/GetElementLength(DrawingPanel);
            var deltaTicks = -(long) ((_toTime.Ticks - _fromTime.Ticks)*deltaPercent);
            SetBoundTimes(_fromTime.AddTicks(deltaTicks), _toTime.AddTicks(deltaTicks));
            SetCurrentTime(_currentTime);
            _prevMousePos = pos;
            DrawElements();
            RequestUpdateFragments();
        }

        private void RequestUpdateFragments()
        {
            if (_updatingBuondsInProgress)
            {
                _needUpdateFragmentsAgain = true;
                return;
            }
            // Padding of one tenth of the span, used both as the coverage tolerance and to widen
            // the request.
            var delta = (_toTime.Ticks - _fromTime.Ticks)/10;
            var haveFragments = _archiveFragments.Count > 0;
            if (haveFragments)
            {
                // Index 0 and the last index are taken as the earliest and latest fragments, which
                // rests on the order Sort() gives ArchiveFragment. Gaps between fragments do not
                // trigger a request.
                var updateFrom = _archiveFragments[0].FromTime.ToLocalTime() > _fromTime.AddTicks(delta);
                var updateTo = _archiveFragments[_archiveFragments.Count - 1].ToTime.ToLocalTime() < _toTime.AddTicks(-delta);
                if (!updateFrom && !updateTo) return;
            }
            _updatingBuondsInProgress = true;
            // For a 10:00–16:00 window the padding is 36 min, so 09:24–16:36 is requested,
            // converted to UTC.
            OnUpdateBuonds(this, new UpdateBoundsEventArgs { FromTime = _fromTime.AddTicks(-delta).ToUniversalTime(), ToTime = _toTime.AddTicks(delta).ToUniversalTime() });
        }

        private void MovePointer(MouseEventArgs e)
        {
            var pos = GetMousePosCoord(e);
            PointingTimeTb.Text = GetTime(pos).ToString("HH:mm:ss");
            PointerGrid.Visibility = Visibility.Visible;
            PlaceOnTimeLine(PointerGrid, pos);
        }

        /// <summary>
        /// Adds only fragments whose Id is not already cached, so fragments that are already known
        /// are kept and duplicates are ignored. It then releases the pending-request flag and
        /// reissues a request that was held back while waiting.
        /// </summary>
        public void SetFragments(FragmentsList fragmentsList)
        {
            foreach (var fragment in fragmentsList.Fragments)
                if (_archiveFragments.All(a => a.Id != fragment.Id))
                    _archiveFragments.Add(fragment);
            _archiveFragments.Sort();
            _updatingBuondsInProgress = false;
            if (_needUpdateFragmentsAgain)
            {
                _needUpdateFragmentsAgain = false;
                RequestUpdateFragments();
            }
            // With nothing cached there is nothing to draw, and the previous drawing stays.
            if (_archiveFragments == null || _archiveFragments.Count < 1) return;
            DrawElements();
        }

        /// <summary>
        /// Rebuilds every child of the panel from scratch. Clearing also removes PointerGrid and
        /// CurrentTime, so they are added back last, which also puts them in front of the markers
        /// and fragments.
        /// </summary>
        private void DrawElements()
        {
            DrawingPanel.Children.Clear();

            var undrawnFragmentsColumn = DrawingPanel.Children;
            // Semi-transparent dark strip behind the markers, sized to the panel height at the
            // time of drawing.
            var undrawneFragmentsPanel = new Canvas
            {
                Height = DrawingPanel.ActualHeight,
                Width = MarkersWidth,
                Margin = new Thickness(_markersLeftMargin, 0, 0, 0),
                Background = new SolidColorBrush(Colors.Black),
                Opacity = 0.6,
            };
            undrawnFragmentsColumn.Add(undrawneFragmentsPanel);
            DrawMarkersGrid();

            if (_archiveFragments != null && _archiveFragments.Count > 0)
            {
                DrawFragments();
            }
            DrawingPanel.Children.Add(PointerGrid);
            DrawingPanel.Children.Add(CurrentTime);
            SetCurrentTime(_currentTime);
        }

        /// <summary>
        /// Skips fragments entirely outside the window and merges those whose pixel spans touch or
        /// overlap within 1 px into one rectangle. For example, 10–40 and 40.5–60 become 10–60. The
        /// run starts from the default Rect at 0 with zero width. The first visible fragment either
        /// joins that run or causes the empty rect to be added before a new run starts. The last
        /// run is added after the loop.
        /// </summary>
        private void DrawFragments()
        {
            var newRect = new Rect();
            foreach (var fragment in _archiveFragments)
            {
                if (fragment.ToTime.ToLocalTime() < _fromTime
                    || fragment.FromTime.ToLocalTime() > _toTime)
                    continue;
                var currentRect = CreateRectFromFragment(fragment);
                if (currentRect.Left - 1 < newRect.Right)
                    newRect = new Rect(newRect.Left, 0, currentRect.Right - newRect.Left, currentRect.Height);
                else
                {
                    var rectangleToAdd = CreateRectangleFromRect(newRect);
                    DrawingPanel.Children.Add(rectangleToAdd);
                    newRect = currentRect;
                }
            }
            var rect = CreateRectangleFromRect(newRect);
            DrawingPanel.Children.Add(rect);
        }

        /// <summary>
        /// Left is the position along the timeline and Width the length along it; the crossing size
        /// comes from LayoutGrid.
        /// </summary>
        private Rectangle CreateRectangleFromRect(Rect newRect)
        {
            var rect = new Rectangle();
            PlaceOnTimeLine(rect, newRect.Left);
            SetElementSizeOnTimeline(rect, newRect.Width);
            rect.Fill = _rectangleBrush;
            return rect;
        }

        private void DrawMarkersGrid()
        {
            var markersTimes = GetTimeMarkers();
            foreach (var time in markersTimes)
            {
                var delta = GetDatePos(time);
                PlaceMarkerRectOnTimeLine(delta);
                PlaceMarkerTextOnTimeLine(time, delta);
            }
        }

        /// <summary>
        /// Puts the HH:mm label 3 px past its line. Labels within 15 px of the current-time marker
        /// are left out so they do not overlap its own label. At 120 px with the current time at
        /// 130 px, the difference of 10 px hides the label.
        /// </summary>
        private void PlaceMarkerTextOnTimeLine(DateTime markerTime, double deltaPixels)
        {
            var marker = new TextBlock
            {
                Margin = new Thickness(_markersLeftMargin, 0, 0, 0),
                FontSize = 11,
                HorizontalAlignment = HorizontalAlignment.Left,
                Foreground = _whiteBrush,
                Text = markerTime.ToString("HH:mm"),
            };
            // A MinValue or missing current time maps far before the window, so no label is hidden
            // for it.
            var pos = GetDatePos(_currentTime ?? new DateTime());
            // Midnight markers also get a dimmer date line, drawn 15 px above the time label.
            if (markerTime.Hour == 0 && markerTime.Minute == 0 && markerTime.Second == 0)
            {
                var dateTextBlock = new TextBlock
                {
                    Margin = new Thickness(_markersLeftMargin, -15, 0, 0),
                    FontSize = 11,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Foreground = _whiteBrush,
                    Text = markerTime.ToString("dd MMM yyyy"),
                    Opacity = 0.7,
                };
                PlaceOnTimeLine(dateTextBlock, deltaPixels + 3);
                if (deltaPixels - pos > 15 || pos - deltaPixels > 15)
                    DrawingPanel.Children.Add(dateTextBlock);
            }
            
            if (deltaPixels - pos > 15 || pos - deltaPixels > 15)
                DrawingPanel.Children.Add(marker);
            PlaceOnTimeLine(marker, deltaPixels + 3);
        }

        private void PlaceMarkerRectOnTimeLine(double deltaPixels)
        {
            var rect = new Rectangle
            {
                Margin = new Thickness(_markersLeftMargin, 0, 0, 0),
                Height = 1,
                Width = MarkersWidth,
                Fill = _whiteBrush,
                Stroke = null,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Top,
                Opacity = 0.3,
            };
            DrawingPanel.Children.Add(rect);
            PlaceOnTimeLine(rect, deltaPixels);
        }

        /// <summary>
        /// A null argument keeps the existing bound, so either end can be changed alone. The method
        /// does not redraw; callers follow it with DrawElements.
        /// </summary>
        public void SetBoundTimes(DateTime? fromTime, DateTime? toTime)
        {
            _fromTime = fromTime == null ? _fromTime : fromTime.Value.ToLocalTime();
            _toTime = toTime == null ? _toTime : toTime.Value.ToLocalTime();

            StartTimeTb.Text = _fromTime.ToString("dd MMM yyyy\nHH:mm");
            EndTimeTb.Text = _toTime.ToString("HH:mm\ndd MMM yyyy");
        }

        /// <summary>
        /// Maps the fragment's start and end to pixel positions and adds 1 px so very short
        /// fragments stay visible. It then clips the span to 0..length with a minimum width of 1. A
        /// fragment spanning −50 to 100 px gets x = 0 and width 100. Only X and Width of the result
        /// are used.
        /// </summary>
        private Rect CreateRectFromFragment(ArchiveFragment archiveFragment)
        {
            var topLeft = new Point(GetDatePos(archiveFragment.FromTime.ToLocalTime()), 0);
            var bottomRight = new Point(GetDatePos(archiveFragment.ToTime.ToLocalTime()), LayoutGrid.ActualWidth);
            var rect = new Rect(topLeft, bottomRight);
            var width = rect.Width + 1;
            var elementLength = GetElementLength(LayoutGrid);

            if (rect.Left < 0 && rect.Right > elementLength)
                width = elementLength;
            else if (rect.Left < 0)
            {
                width = rect.Right;
            }
            else if (rect.Right > elementLength)
            {
                width = elementLength - rect.Left;
            }
            width = width > 1 ? width : 1;

            var x = rect.Left > 0 ? rect.Left : 0;
            var result = new Rect(x, 0, width, 0);
            return result;
        }

        /// <summary>
        /// Linear map from time to pixels. For a 10:00–16:00 window on 600 px, 13:00 gives 0.5 ×
        /// 600 = 300. Times outside the window give negative values or values beyond the length.
        /// </summary>
        private double GetDatePos(DateTime time)
        {
            var diff = _toTime.Ticks - _fromTime.Ticks;
            var timeDiff = time.Ticks - _fromTime.Ticks;
            var percent = (double) timeDiff/(double) diff;
            return GetElementLength(DrawingPanel)*percent;
        }

        /// <summary>
        /// Inverse of GetDatePos, truncated to whole ticks: 300 px on that same window gives 13:00.
        /// </summary>
        private DateTime GetTime(double x)
        {
            var timelinePos = x;
            var relativePos = timelinePos/GetElementLength(DrawingPanel);
            var diff = _toTime.Ticks - _fromTime.Ticks;
            var addingDiff = (long) (diff*relativePos);
            return _fromTime.AddTicks(addingDiff);
        }

        public void SetCurrentTime(DateTime? currentTime)
        {
            // Visibility is decided from the argument. A null or MinValue argument hides the
            // marker and returns before anything is placed.
            _currentTime = currentTime.GetValueOrDefault().ToLocalTime();
            if (currentTime == null || currentTime.Value == DateTime.MinValue)
            {
                CurrentTime.Visibility = Visibility.Collapsed;
                return;
            }
            CurrentTime.Visibility = Visibility.Visible;

            var pos = GetDatePos(_currentTime.Value);
            // A position before 1 px or past the panel length hides the marker, but its text and
            // position are still updated.
            if (pos < 1)
                CurrentTime.Visibility = Visibility.Collapsed;
            if (pos > GetElementLength(DrawingPanel))
                CurrentTime.Visibility = Visibility.Collapsed;
            CurrentTimeTb.Text = _currentTime.Value.ToString("HH:mm:ss");
            PlaceOnTimeLine(CurrentTime, pos);
        }

        /// <summary>
        /// Drops the cached fragments and all drawing, but leaves the window bounds unchanged.
        /// </summary>
        public void Clear()
        {
            if (_archiveFragments != null) _archiveFragments.Clear();
            DrawingPanel.Children.Clear();
            StartTimeTb.Text = "";
            EndTimeTb.Text = "";
            CurrentTime.Visibility = Visibility.Collapsed;
            PointerGrid.Visibility = Visibility.Collapsed;
            _currentTime = DateTime.MinValue;
        }

        private void DrawingPanel_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Pixel positions depend on the panel size, so a resize recomputes the marker offset
            // and redraws everything.
            _markersLeftMargin = DrawingPanel.ActualWidth - MarkersWidth;
            DrawElements();
        }

        /// <summary>
        /// Chooses marker spacing so that adjacent markers are at least about 30 px apart. A 600 px
        /// panel showing 6 h has 100 px per hour, so 30 px is 0.3 h and the first spacing above
        /// that is 0.5 h. If no listed spacing fits, 182 h is used.
        /// </summary>
        private IEnumerable<DateTime> GetTimeMarkers()
        {
            var markers = new List<DateTime>();
            const double height = 30;
            var drawingPanelheight = GetElementLength(DrawingPanel);
            var delta = drawingPanelheight/(_toTime - _fromTime).TotalHours;
            delta = height/delta;
            var possibleDifferences = new[] {5d/60, 5.0*2/60, 0.25, 0.5, 1, 2, 3, 6, 12, 24, 48, 96 };
            
            var markerDiff = 182d;
            foreach (var diff in possibleDifferences)
            {
                if (delta < diff)
                {
                    markerDiff = diff;
                    break;
                }
            }
            var hoursDifference = markerDiff;
            // Markers count up from midnight of the start day, so 30 min spacing lands on :00 and
            // :30. Only marker times strictly after _fromTime and before _toTime are kept.
            var startDate = new DateTime(_fromTime.Year, _fromTime.Month, _fromTime.Day, 0, 0, 0, 0, _fromTime.Kind);
            while (startDate.AddHours(hoursDifference) < _toTime)
            {
                var dateToDraw = startDate.AddHours(hoursDifference);
                hoursDifference += markerDiff;
                if (dateToDraw > _fromTime)
                {
                    markers.Add(dateToDraw);
                }
            }
            return markers;
        }

        private double GetMousePosCoord(MouseEventArgs e)
        {
            return _isVertical ? e.GetPosition(DrawingPanel).Y : e.GetPosition(DrawingPanel).X;
        }

        private double GetElementLength(FrameworkElement elemrnt)
        {
            return _isVertical ? elemrnt.ActualHeight : elemrnt.ActualWidth;
        }

        /// <summary>
        /// These attached properties take effect only when the element's parent is a Canvas.
        /// </summary>
        private void PlaceOnTimeLine(FrameworkElement control, double pos)
        {
            if (_isVertical)
            {
                Canvas.SetTop(control, pos);
            }
            else
            {
                Canvas.SetLeft(control, pos);
            }
        }

        private void SetElementSizeOnTimeline(FrameworkElement control, double size)
        {
            if (_isVertical)
            {
                control.Width = LayoutGrid.ActualWidth;
                control.Height = size;
            }
            else
            {
                control.Height = LayoutGrid.ActualHeight;
                control.Width = size;
            }
        }

        private void FrameworkElement_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The clip starts 100 px before the element's left edge and is widened by the same
            // amount, so the right edge stays in place.
            RectClip.Rect = new Rect(-100, 0, e.NewSize.Width+100, e.NewSize.Height);
        }

        /// <summary>
        /// An Auto or star column counts as shown and is collapsed to zero width. Showing it again
        /// always sets Auto, and the arrow image is swapped each time.
        /// </summary>
        private void SwitchTimeLine_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            if (TimeLineColumn.Width.IsAuto || TimeLineColumn.Width.IsStar)
            {
                TimeLineColumn.Width = new GridLength(0);

                var imageBi = new BitmapImage();
                imageBi.UriSource = new Uri("/CameraView;component/Images/ArchiveIcons/arrow_left.png", UriKind.Relative);
                SwitchTimeLineImage.Source = imageBi;
            }
            else
            {
                var imageBi = new BitmapImage();
                imageBi.UriSource = new Uri("/CameraView;component/Images/ArchiveIcons/arrow_right.png", UriKind.Relative);
                SwitchTimeLineImage.Source = imageBi;
                TimeLineColumn.Width = GridLength.Auto;
            }
        }

        private void SwitchTimeLine_OnMouseEnter(object sender, MouseEventArgs e)
        {
            SwitchTimeLineGrid.Opacity = 0.7;
        }

        private void SwitchTimeLineGrid_OnMouseLeave(object sender, MouseEventArgs e)
        {
            SwitchTimeLineGrid.Opacity = 0.3;
        }
    }

    /// <summary>
    /// Set from the clicked time converted to UTC.
    /// </summary>
    public class TimeSelectedEventArgs : EventArgs
    {
        public DateTime SelectedTime;
    }

    /// <summary>
    /// The padded range that needs fragments, in UTC; the reply is expected through SetFragments.
    /// </summary>
    public class UpdateBoundsEventArgs : EventArgs
    {
        public DateTime FromTime;
        public DateTime ToTime;
    }
}
