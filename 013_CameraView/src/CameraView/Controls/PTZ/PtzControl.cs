/*
 * Sends a camera's pan, tilt, zoom, focus and preset commands from mouse input to the PtzRequester
 * handed in through SetPtzRequester. Once capabilities are known, SetPtzCaps shows only the
 * arrows, zoom and focus parts the camera reports support for. If they have not arrived yet, it
 * waits for the GotPtzCaps event. Presses send move, zoom and focus commands, and leaving any
 * wired element calls Stop. The presets popup closes either on a selection or on the next click on
 * the application's root visual, whose handlers are attached only while the popup is open.
 */
namespace CameraView.Controls.PTZ
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using CydaTra.PTZ;

    public partial class PtzControl : UserControl
    {
        /// <summary>
        /// Null until SetPtzRequester is called, and every handler below dereferences it, so that
        /// call must come before any input.
        /// </summary>
        private PtzRequester _ptzRequester;

        public PtzControl()
        {
            InitializeComponent();
            Application.Current.RootVisual.MouseLeftButtonDown -= RootVisualOnMouseLeftButtonDown;
            Application.Current.RootVisual.MouseRightButtonDown -= RootVisualOnMouseLeftButtonDown;
        }

        /// <summary>
        /// Both left and right presses on the root visual route here; closing the popup also
        /// detaches both, so the root visual is only watched while the popup is open.
        /// </summary>
        private void RootVisualOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender.GetType() != TbPresets.GetType())
            {
                PresetsPopUp.IsOpen = false;
                Application.Current.RootVisual.MouseLeftButtonDown -= RootVisualOnMouseLeftButtonDown;
                Application.Current.RootVisual.MouseRightButtonDown -= RootVisualOnMouseLeftButtonDown;
            }
        }

        public void SetPtzRequester(PtzRequester ptzRequester)
        {
            _ptzRequester = ptzRequester;
            // Subscribing before SetPtzCaps covers capabilities that are not known yet; if they
            // already are, SetPtzCaps removes this subscription again.
            _ptzRequester.GotPtzCaps += _ptzRequester_GotPtzCaps;
            SetPtzCaps();
        }

        private void _ptzRequester_GotPtzCaps(object sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs once, then queues SetPtzCaps on the control's
            // dispatcher, where UI element properties must be set. If capabilities are still null
            // by then, the control stays collapsed with no subscription left.
            _ptzRequester.GotPtzCaps -= _ptzRequester_GotPtzCaps;
            Dispatcher.BeginInvoke((Action)SetPtzCaps);
        }

        private void SetPtzCaps()
        {
            // Without capabilities the whole grid is hidden.
            if (_ptzRequester.PtzCapabilities == null)
            {
                GrControl.Visibility = Visibility.Collapsed;
                return;
            }

            _ptzRequester.GotPtzCaps -= _ptzRequester_GotPtzCaps;

            var caps = _ptzRequester.PtzCapabilities;
            GrControl.Visibility = Visibility.Visible;
            ZoomBorder.Visibility = caps.ZoomSupports
                ? Visibility.Visible
                : Visibility.Collapsed;
            FocusBorder.Visibility = caps.ManualFocusSupports || caps.AutoFocusSupports
                ? Visibility.Visible
                : Visibility.Collapsed;
            BAutoFocus.Visibility = caps.AutoFocusSupports
                ? Visibility.Visible
                : Visibility.Collapsed;

            // Each arrow is shown when its direction appears in either the step-move flags or the
            // continuous-move flags.
            ImgLeft.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgLeft) ||
                caps.SupportedContiniousMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgLeft)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgTop.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgTop) ||
                caps.SupportedContiniousMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgTop)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgRight.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgRight) ||
                caps.SupportedContiniousMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgRight)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgBottom.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgBottom) ||
                caps.SupportedContiniousMoveDirections.HasFlag(
                    CydaTra.ConfigObjects.PanTiltDirection.ImgBottom)
                    ? Visibility.Visible
                    : Visibility.Collapsed;

            ImgLeftTop.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgLeftTop) ||
                caps.SupportedContiniousMoveDirections.HasFlag(
                    CydaTra.ConfigObjects.PanTiltDirection.ImgLeftTop)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgRightTop.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgRightTop) ||
                caps.SupportedContiniousMoveDirections.HasFlag(
                    CydaTra.ConfigObjects.PanTiltDirection.ImgRightTop)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgRightBottom.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgRightBottom) ||
                caps.SupportedContiniousMoveDirections.HasFlag(
                    CydaTra.ConfigObjects.PanTiltDirection.ImgRightBottom)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            ImgLeftBottom.Visibility =
                caps.SupportedMoveDirections.HasFlag(CydaTra.ConfigObjects.PanTiltDirection.ImgLeftBottom) ||
                caps.SupportedContiniousMoveDirections.HasFlag(
                    CydaTra.ConfigObjects.PanTiltDirection.ImgLeftBottom)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            // The stylus cursor signals that point moves through MoveTo are supported.
            Cursor = caps.MoveToSupports ? Cursors.Stylus : Cursors.Arrow;
        }

        #region MoveButtonsClick

        /// <summary>
        /// Move takes a vertical step, then a horizontal one: up is (10, 0), down (-10, 0), left
        /// (0, -10) and right (0, 10). The diagonal handlers below combine these, so left-top is
        /// (10, -10). Setting Handled keeps the press from bubbling to ancestor elements.
        /// </summary>
        private void UpElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(10, 0);
            e.Handled = true;
        }

        private void DownElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(-10, 0);
            e.Handled = true;
        }

        private void LeftElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(0, -10);
            e.Handled = true;
        }

        private void RightElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(0, 10);
            e.Handled = true;
        }

        /// <summary>
        /// This is the control's only Stop call, made whenever the pointer leaves any element wired
        /// to it; the border's resting look is then restored from the OrangeRedBrush resource.
        /// </summary>
        private void UIElement_MouseLeave(object sender, MouseEventArgs e)
        {
            _ptzRequester.Stop();
            var elemet = sender as Border;
            if (elemet == null) return;
            elemet.Background = new SolidColorBrush(Colors.Transparent);
            elemet.BorderBrush = (Resources["OrangeRedBrush"] as SolidColorBrush);
        }

        private void ZoomIn_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Zoom(1);
            e.Handled = true;
        }

        private void ZoomOut_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Zoom(-1);
            e.Handled = true;
        }

        private void FocusIn_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.StartChangeFocus(1);
            e.Handled = true;
        }

        private void FocusOut_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.StartChangeFocus(-1);
            e.Handled = true;
        }

        private void AutoFocus_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.SetAutoFocus();
            e.Handled = true;
        }

        /// <summary>
        /// Hover highlight fills both border and background with ButtonBrush, while
        /// TransparentElement_OnMouseEnter below fills only the background.
        /// </summary>
        private void UIElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var elemet = sender as Border;
            if (elemet == null) return;
            elemet.BorderBrush = ButtonBrush;
            elemet.Background = ButtonBrush;
        }


        private void TransparentElement_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var elemet = sender as Border;
            if (elemet == null) return;
            elemet.Background = ButtonBrush;
        }

        private void HomeButton_Click(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.GoHome();
            e.Handled = true;
        }

        private void ImgLeftTop_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(10, -10);
            e.Handled = true;
        }

        private void ImgLeftBottom_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(-10, -10);
            e.Handled = true;
        }

        private void ImgRightBottom_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(-10, 10);
            e.Handled = true;
        }

        private void ImgRightTop_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _ptzRequester.Move(10, 10);
            e.Handled = true;
        }

        #endregion

        private void Presets_TextBox_Click(object sender, MouseButtonEventArgs e)
        {
            // Estimates 20 units per preset, caps the result at the list's MaxHeight and negates
            // it so the popup opens above its anchor. With 5 presets and MaxHeight 150 the offset
            // is -100; with 12 presets, 240 is capped to give -150. The horizontal offset is kept
            // as it is.
            var height = _ptzRequester.Presets.Length*20;
            var vertcalOffset = -(height < LbPresets.MaxHeight
                ? height
                : LbPresets.MaxHeight);
            ShowPresetsPopup(vertcalOffset, PresetsPopUp.HorizontalOffset);
            e.Handled = true;
        }

        private void ShowPresetsPopup(double vertcalOffset, double horizontalOffset)
        {
            // Attaching the root visual handlers here makes the next click elsewhere close the
            // popup.
            Application.Current.RootVisual.MouseLeftButtonDown += RootVisualOnMouseLeftButtonDown;
            Application.Current.RootVisual.MouseRightButtonDown += RootVisualOnMouseLeftButtonDown;
            // Presets are reloaded on every opening, so changes on the requester show up the next
            // time.
            LbPresets.ItemsSource = _ptzRequester.Presets;
            PresetsPopUp.VerticalOffset = vertcalOffset;
            PresetsPopUp.HorizontalOffset = horizontalOffset;
            // Clearing the selection lets picking the same preset as last time raise
            // SelectionChanged again.
            LbPresets.SelectedIndex = -1;
            PresetsPopUp.IsOpen = true;
        }

        private void LbPresets_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = LbPresets.SelectedItem;
            // Null when the selection is cleared, as ShowPresetsPopup does, so no preset is sent
            // in that case.
            if (selectedItem == null) return;
            // The list index matches the position in Presets, because that array is the
            // ItemsSource.
            var index = LbPresets.Items.IndexOf(selectedItem);
            _ptzRequester.GoToPreset(index);
            PresetsPopUp.IsOpen = false;
            Application.Current.RootVisual.MouseLeftButtonDown -= RootVisualOnMouseLeftButtonDown;
            Application.Current.RootVisual.MouseRightButtonDown -= RootVisualOnMouseLeftButtonDown;
        }


        /// <summary>
        /// Places the popup above the pointer: pointer Y relative to GrControl, minus the capped
        /// list height, minus 40, and pointer X relative to PresetsGrid. A pointer at Y 300 with 5
        /// presets gives 300 - 100 - 40 = 160.
        /// </summary>
        public void ShowPresetsPopup(MouseEventArgs mouseButtonEventArgs)
        {
            var height = _ptzRequester.Presets.Length*20;
            var heightPopup = height < LbPresets.MaxHeight
                ? height
                : LbPresets.MaxHeight;
            var vertcalOffset = mouseButtonEventArgs.GetPosition(GrControl).Y - heightPopup - 40;
            var horizontalOffset = mouseButtonEventArgs.GetPosition(PresetsGrid).X;
            ShowPresetsPopup(vertcalOffset, horizontalOffset);
        }

        /// <summary>
        /// Forwards the point as given; MoveToSupports is not checked here and only sets the
        /// cursor.
        /// </summary>
        public void MoveTo(double pX, double pY)
        {
            _ptzRequester.MoveTo(pX, pY);
        }
    }
}
