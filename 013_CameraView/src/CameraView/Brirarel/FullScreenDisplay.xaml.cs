/*
 * Runs a full-screen view around one ChannelContainer and switches it between live video and
 * archive playback through its own ChannelContainerManager. The container's archive and
 * full-screen requests come to the handlers here, and each handler detaches the current channel
 * before starting the other mode. Archive start calls AddArchiveCamera, then StartArchive, and on
 * first entry SetInitialArchiveBounds. Closing, by the close image or by a double click, hides the
 * view, stops the container and the manager's timers, and raises ExitFullscreen.
 */
namespace CameraView.Brirarel
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using CydaTra.MacroscopManagerFiles;

    public partial class FullScreenDisplay
    {
        private ChannelContainerManager _camerasManager;

        public FullScreenDisplay()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // The request callbacks are set by assignment, so they replace any handler set
            // earlier.
            ChannelContainer.ArchiveRequested = cc_ArchiveRequested;
            ChannelContainer.FullScreenRequested = cc_FullScreenRequested;
            ChannelContainer.Selected = true;
            ChannelContainer.FullScreenMode = true;
            _camerasManager = new ChannelContainerManager();
        }

        /// <summary>
        /// The current channel is detached first in every case. A speed of 0 only stops playback;
        /// any other speed starts the archive at that speed.
        /// </summary>
        private void cc_ArchiveRequested(object sender, ChannelContainer.ArchiveRequestedEventArgs args)
        {
            StopLocal();
            if (args == null) return;
            if (args.Speed != 0)
            {
                // Read before StartArchiveLocal runs, so it shows the mode from before this
                // request. The bounds are set only when the container was not already in archive
                // mode.
                var emptyArciveMode = !ChannelContainer.ArchiveMode;
                StartArchiveLocal(ChannelContainer, args.StartTime, args.Speed, args.IsForward, args.OneFrameOnly);
                if (emptyArciveMode) _camerasManager.SetInitialArchiveBounds(args.StartTime);
                if (args.OneFrameOnly)
                {
                    ChannelContainer.OneFrameOnlyRequested = true;
                }
            }
        }

        private void cc_FullScreenRequested(object sender, EventArgs args)
        {
            // Acts only in archive mode; switching back restarts live video on the same container.
            if (!ChannelContainer.ArchiveMode) return;
            StopLocal();
            StartVideo(ChannelContainer);
        }

        private void StopLocal()
        {
            StopCamera(ChannelContainer);
        }

        /// <summary>
        /// Detaches using LastChannelId, the channel the container last played.
        /// </summary>
        private void StopCamera(ChannelContainer channelContainer)
        {
            var macroscop = ApplicationState.Macroscop;
            var frameChannel = macroscop.GetFrameChannel(channelContainer.LastChannelId);
            frameChannel.FullDetachFromQueue(channelContainer.Id);
        }

        public event EventHandler ExitFullscreen;

        /// <summary>
        /// The camera argument only supplies the description; the local ChannelContainer is the one
        /// added to the manager and played.
        /// </summary>
        public void StartVideo(ChannelContainer camera)
        {
            CommonStart(camera);
            if (ApplicationState.Macroscop == null) return;
            _camerasManager.AddCamera(ChannelContainer);
            ChannelContainer.EnableFullScreenView();
            ApplicationState.Macroscop.UpdateCamerasWithDelay();
        }

        public void Show()
        {
            Storyboard.Begin();
            Visibility = Visibility.Visible;
            ChannelContainer.StartAnimation();
        }

        /// <summary>
        /// Always starts on a single frame (oneFrameOnly is true) with the three-hour bounds around
        /// startTime.
        /// </summary>
        public void StartArchiveFromMultiPicture(ChannelContainer camera, DateTime startTime, double speed = 1, bool isForward = true)
        {
            Storyboard.Begin();
            ChannelContainer.ArchiveStopped = false;
            ChannelContainer.OneFrameOnlyRequested = true;
            ChannelContainer.FirstTimeStarted = true;
            StartArchiveLocal(camera, startTime, speed, isForward, true);
            _camerasManager.SetInitialArchiveBounds(startTime);
        }

        private void StartArchiveLocal(ChannelContainer camera, DateTime startTime, double speed = 1, bool isForward = true, bool oneFrameOnly = false)
        {
            // Must come before StartArchive, which requires exactly one container in the manager.
            _camerasManager.AddArchiveCamera(ChannelContainer);
            CommonStart(camera);
            _camerasManager.StartArchive(startTime, speed, isForward, oneFrameOnly);
            ChannelContainer.ArchiveSpeed = speed;
            ChannelContainer.IsForward = isForward;
            ChannelContainer.EnableArchiveFullScreenView();
        }

        /// <summary>
        /// With no MacroscopManager, this navigates to the login page and leaves the description
        /// unchanged. The return does not stop the caller, which is why StartVideo checks Macroscop
        /// again.
        /// </summary>
        private void CommonStart(ChannelContainer camera)
        {
            var macroscop = ApplicationState.Macroscop;
            if (macroscop == null)
            {
                var uri = new Uri("/Login", UriKind.Relative);
                ApplicationState.NavigationService.Navigate(uri);
                return;
            }
            var cd = camera.Description;
            if (cd == null) return;
            ChannelContainer.Description = cd;
        }

        private void CloseImage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Visibility = Visibility.Collapsed;
            Stop();
        }

        /// <summary>
        /// The cleanup runs only when the container has a description, but ExitFullscreen is raised
        /// either way.
        /// </summary>
        private void Stop()
        {
            var macroscop = ApplicationState.Macroscop;
            if (ChannelContainer.Description != null)
            {
                ChannelContainer.ArchiveTimeLine.Clear();
                StopCamera(ChannelContainer);
                macroscop.UpdateCameras();
            
                _camerasManager.ClearAndStopTimers();
            }
            if (ExitFullscreen != null) ExitFullscreen(this, new EventArgs());
        }

        private void UIElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click anywhere on the element closes the view the same way the close image
            // does.
            if (e.ClickCount > 1)
            {
                Visibility = Visibility.Collapsed;
                Stop();
            }
        }

    }
}
