/*
 * Keeps the containers shown in a grid or full-screen view and connects each one to a frame
 * channel from the MacroscopManager. It attaches video, event and sound queues sized to the area
 * the container takes on screen. Two dispatcher timers, started by the add and archive methods,
 * poll every container for a new picture every 2 ms and for statistics every 2 s. When a container
 * asks to change or clear its channel, the change is written into the active layout of
 * ApplicationState.Grid1Config and saved. Archive mode works on a single container:
 * AddArchiveCamera must run before SetInitialArchiveBounds and StartArchive, because both read
 * index 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CameraView.Grids;

using System.Windows;
using System.Windows.Threading;
using CameraView.Controls;
using CydaTra;
using CydaTra.ConfigObjects;
using CydaTra.MacroscopManagerFiles;
using CydaTra.Utils;
using System.Windows.Input;

namespace CameraView.Brirarel
{
    public class ChannelContainerManager
    {
        /// <summary>
        /// Containers in display order, which the tick handlers walk by index. In archive mode it
        /// holds exactly one entry.
        /// </summary>
        private readonly List<ChannelContainer> _cameras = new List<ChannelContainer>();
        /// <summary>
        /// Index cursor shared by both tick handlers. Each handler resets it to 0 at its start and
        /// end, so it only has meaning during a tick.
        /// </summary>
        private int _lastCamera;
        private DispatcherTimer _updatePicturesDispatcherTimer;
        private DispatcherTimer _updateStatTimer;
        /// <summary>
        /// One-shot debounce timer: UpdateCahnnelsWithDelay starts it, and 1000 ms later it runs
        /// UpdateCahnnelsSizes and stops itself.
        /// </summary>
        private readonly DispatcherTimer _delayedUpdateTimer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 1000) };
        private readonly MacroscopManager _macroscop;

        public EventHandler FullScreenReuqested;
        public EventHandler ArchiveRequested;

        public ChannelContainerManager()
        {
            // Stopping inside the handler makes the timer fire once for each Start.
            _delayedUpdateTimer.Tick += (o, e) =>
            {
                UpdateCahnnelsSizes();
                _delayedUpdateTimer.Stop();
            };
            // Read once here, so this instance keeps using this manager even if
            // ApplicationState.Macroscop is replaced later.
            _macroscop = ApplicationState.Macroscop;
        }

        public void AddCameras(ChannelContainer[] cameras)
        {
            try
            {
                // The timers start even when cameras is null, because this call comes before the
                // null return.
                StartTimers();
                if (cameras == null) return;
                _cameras.AddRange(cameras);
                // StartAllCameras restarts every container in the list, not only the new ones, so
                // containers already present are detached and attached again.
                StartAllCameras();
                _macroscop.UpdateCamerasWithDelay();
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                Console.WriteLine(e);
            }
        }

        public void AddCamera(ChannelContainer channel)
        {
            try
            {
                StartTimers();
                // A null channel is added as it is; StartAllCameras then throws on it inside its
                // loop and logs the exception.
                _cameras.Add(channel);
                StartAllCameras();
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        public void AddArchiveCamera(ChannelContainer archiveChannelContainer)
        {
            try
            {
                // The archive view replaces every live container with this single one. Unlike
                // AddCamera, this starts no timers and attaches no queue; that waits for
                // StartArchive.
                _cameras.Clear();
                _cameras.Add(archiveChannelContainer);
                // Whenever the time line's bounds change, fragments for the new range are
                // requested.
                archiveChannelContainer.ArchiveTimeLine.UpdateBuonds += ArchiveTimeLine_UpdateBuonds;
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        private void ArchiveTimeLine_UpdateBuonds(object source, CameraView.Controls.TimeLine.UpdateBoundsEventArgs args)
        {
            if (_cameras == null || _cameras.Count < 1) return;
            // Only index 0 is used, because archive mode keeps a single container.
            var archiveChannel = _cameras[0];
            // GotArciveFragments is passed as the delegate that receives the fragments for the
            // range.
            _macroscop.GetArchiveFragments(archiveChannel.Description.Id, archiveChannel.GotArciveFragments, args.FromTime, args.ToTime);
        }

        /// <summary>
        /// Opens a three-hour window around the start: a start of 12:00 gives bounds 10:00 to 13:00
        /// with the cursor at 12:00, then fragments for that range are requested. Index 0 must
        /// exist, or the list indexer throws.
        /// </summary>
        public void SetInitialArchiveBounds(DateTime startTime)
        {
            var fromTime = startTime.AddHours(-2);
            var toTime = startTime.AddHours(1);
            var archiveChannel = _cameras[0];
            archiveChannel.ArchiveTimeLine.SetBoundTimes(fromTime, toTime);
            archiveChannel.ArchiveTimeLine.SetCurrentTime(startTime);
            _macroscop.GetArchiveFragments(archiveChannel.Description.Id, archiveChannel.GotArciveFragments, fromTime, toTime);
        }

        public void StartArchive(DateTime startTime, double speed, bool isForward, bool oneFrameOnly)
        {
            // Requires exactly one container; an empty list also throws here.
            if (_cameras.Count < 1 || _cameras.Count > 1) throw new Exception("More than one archive camera");
            var channelContainer = _cameras[0];
            StartTimers();
            // When the container has no description, this returns early with the timers already
            // started.
            if (channelContainer.Description == null) return;
            // Detaches whatever channel the container last played before the archive queue is
            // attached.
            RemoveSetPictureHandler(channelContainer);
            // Removing the handler before adding it keeps a single click handler per container.
            channelContainer.MouseLeftButtonDown -= ChannelContainer_MouseLeftButtonDown;
            channelContainer.MouseLeftButtonDown += ChannelContainer_MouseLeftButtonDown;
            var frameChannel = _macroscop.GetFrameChannel(channelContainer.Description.Id);
            // Archive frames are requested at the container's visible size, as found by FindWidth
            // and FindHeight.
            frameChannel.AttachVideoArchiveQueue(channelContainer.Description.Id, channelContainer.GetVideoQueue(), startTime, speed, isForward, oneFrameOnly, FindWidth(channelContainer), FindHeight(channelContainer));
            // Sound is attached only when the container is full screen or in archive mode and both
            // the global and the per-channel sound switch are on.
            if ((channelContainer.FullScreenMode || channelContainer.ArchiveMode) && ApplicationState.IsSoundOn && channelContainer.Description.IsSoundOn)
                frameChannel.AttachSoundQueue(channelContainer.Id, channelContainer.GetSoundQueue());
            _macroscop.UpdateCamerasWithDelay();
        }

        /// <summary>
        /// For each container, sends its current pixel size to its frame channel and records its
        /// channel id at the container's slot number in the active grid layout. The config is saved
        /// once, after the loop.
        /// </summary>
        public void UpdateCahnnelsSizes()
        {
            foreach (var channelContainer in _cameras)
            {
                var number = GridTypesHelper.GetNumber(ApplicationState.Grid1Config.GridType, channelContainer);
                if (channelContainer == null || channelContainer.Description == null)
                {
                    // A container without a description frees its slot in the layout instead of
                    // recording one.
                    ApplicationState.Grid1Config.GridsChannels[ApplicationState.Grid1Config.GridType].Remove(number);
                    continue;
                }
                int width = FindWidth(channelContainer);
                int height = FindHeight(channelContainer);
                var frameChannel = _macroscop.GetFrameChannel(channelContainer.Description.Id);
                frameChannel.UpdateVideoResolution(channelContainer.Id, width, height);
                ApplicationState.Grid1Config.GridsChannels[ApplicationState.Grid1Config.GridType][number] = channelContainer.Description.Id;
            }
            _macroscop.UpdateCamerasWithDelay();
            ApplicationState.SaveGridConfig();
        }

        public void UpdateCahnnelsWithDelay()
        {
            // A call made while the timer runs does not restart it, so a burst of calls leads to
            // one update 1000 ms after the first call.
            if (!_delayedUpdateTimer.IsEnabled) _delayedUpdateTimer.Start();
        }

        /// <summary>
        /// Climbs the Parent chain until it finds an element with a width of at least 1. For
        /// example, a container not yet laid out (ActualWidth 0) inside a 640-wide panel reports
        /// 640. The fraction is truncated (319.7 gives 319), and the result is 0 when no ancestor
        /// has a width or an exception occurs.
        /// </summary>
        public static int FindWidth(FrameworkElement uc)
        {
            if (uc == null) return 0;
            try
            {
                var cc = uc;
                while (cc.ActualWidth < 1)
                {
                    cc = cc.Parent as FrameworkElement;
                    if (cc == null) return 0;
                }
                return (int)cc.ActualWidth;
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Same search as FindWidth, applied to ActualHeight.
        /// </summary>
        public static int FindHeight(FrameworkElement uc)
        {
            if (uc == null) return 0;
            try
            {
                var cc = uc;
                while (cc.ActualHeight < 1)
                {
                    cc = cc.Parent as FrameworkElement;
                    if (cc == null) return 0;
                }
                return (int)cc.ActualHeight;
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                return 0;
            }
        }

        /// <summary>
        /// Hooks up the handlers (removing each before adding it, so none doubles) and restarts
        /// playback for each container that has a description. An exception ends the loop for the
        /// remaining containers and is only logged.
        /// </summary>
        private void StartAllCameras()
        {
            try
            {
                foreach (var channelContainer in _cameras)
                {
                    channelContainer.ChangeChannelRequested -= ChannelContainer_ChangeChannelRequested;
                    channelContainer.ChangeChannelRequested += ChannelContainer_ChangeChannelRequested;
                    channelContainer.MouseLeftButtonDown -= ChannelContainer_MouseLeftButtonDown;
                    channelContainer.MouseLeftButtonDown += ChannelContainer_MouseLeftButtonDown;
                    if (channelContainer.Description != null) ChangeChannel(channelContainer, channelContainer.Description);
                }
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// ClearEventHandles walks the list, so it must run before the list is cleared.
        /// </summary>
        public void ClearAndStopTimers()
        {
            ClearEventHandles();
            _cameras.Clear();
            StopTimers();
        }

        /// <summary>
        /// The timers are kept for reuse: StartTimers attaches the handlers again and restarts
        /// them.
        /// </summary>
        private void StopTimers()
        {
            try
            {
                if (_updatePicturesDispatcherTimer != null)
                {
                    _updatePicturesDispatcherTimer.Stop();
                    _updatePicturesDispatcherTimer.Tick -= UpdatePictures_Tick;
                }
                if (_updateStatTimer != null)
                {
                    _updateStatTimer.Stop();
                    _updateStatTimer.Tick -= UpdateStatTimer_Tick;
                }
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        private void StartTimers()
        {
            try
            {
                if (_updatePicturesDispatcherTimer == null) _updatePicturesDispatcherTimer = new DispatcherTimer();
                // Polls for pictures every 2 ms; how often it really fires depends on the
                // dispatcher.
                _updatePicturesDispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 2);
                // Removing before adding keeps one handler however often this runs.
                _updatePicturesDispatcherTimer.Tick -= UpdatePictures_Tick;
                _updatePicturesDispatcherTimer.Tick += UpdatePictures_Tick;
                if (!_updatePicturesDispatcherTimer.IsEnabled) _updatePicturesDispatcherTimer.Start();

                if (_updateStatTimer == null) _updateStatTimer = new DispatcherTimer();
                // Statistics refresh every 2 seconds.
                _updateStatTimer.Interval = new TimeSpan(0, 0, 0, 2);
                _updateStatTimer.Tick -= UpdateStatTimer_Tick;
                _updateStatTimer.Tick += UpdateStatTimer_Tick;
                if (!_updateStatTimer.IsEnabled) _updateStatTimer.Start();
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// Each container has its own try/catch, so one failing container doesn't stop the update
        /// of the rest. The count is read again on every pass.
        /// </summary>
        private void UpdateStatTimer_Tick(object sender, EventArgs e)
        {
            _lastCamera = 0;
            if (_cameras == null) return;
            while (_lastCamera < _cameras.Count)
            {
                try
                {
                    var channelContainer = _cameras[_lastCamera];
                    channelContainer.UpdateStat();
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
                _lastCamera++;
            }
            _lastCamera = 0;
        }

        /// <summary>
        /// Same loop as UpdateStatTimer_Tick, but calls UpdatePicture.
        /// </summary>
        public void UpdatePictures_Tick(object o, EventArgs sender)
        {
            _lastCamera = 0;
            if (_cameras == null) return;
            while (_lastCamera < _cameras.Count)
            {
                try
                {
                    var channelContainer = _cameras[_lastCamera];
                    channelContainer.UpdatePicture();
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
                _lastCamera++;
            }
            _lastCamera = 0;
        }

        /// <summary>
        /// Detaches the old channel (StopCamera finds it through LastChannelId) before assigning
        /// the new description, then attaches the new channel. chd must not be null, because
        /// StartCamera reads its Id.
        /// </summary>
        public void ChangeChannel(ChannelContainer cc, ChannelDescription chd)
        {
            if (cc == null) return;
            RemoveSetPictureHandler(cc);
            cc.Description = chd;
            StartCamera(cc);
            cc.StartAnimation();
        }

        /// <summary>
        /// Works like ChangeChannel but keeps the current description and starts no animation.
        /// </summary>
        private void RestartChannel(ChannelContainer cc)
        {
            if (cc == null) return;
            RemoveSetPictureHandler(cc);
            StartCamera(cc);
        }

        /// <summary>
        /// Needs a non-null Description. The live queue gets the event queue as well, and is told
        /// whether the container is full screen or in archive mode, along with
        /// ApplicationState.FrameRate.
        /// </summary>
        private void StartCamera(ChannelContainer cc)
        {
            int width = FindWidth(cc);
            int height = FindHeight(cc);
            var frameChannel = _macroscop.GetFrameChannel(cc.Description.Id);
            frameChannel.AttachVideoQueue(cc.Id, cc.GetVideoQueue(), cc.GetEventQueue(), width, height, cc.FullScreenMode || cc.ArchiveMode, ApplicationState.FrameRate);
            if ((cc.FullScreenMode || cc.ArchiveMode) && ApplicationState.IsSoundOn && cc.Description.IsSoundOn)
                frameChannel.AttachSoundQueue(cc.Id, cc.GetSoundQueue());
        }

        /// <summary>
        /// Only delegates to StopCamera.
        /// </summary>
        private void RemoveSetPictureHandler(ChannelContainer cc)
        {
            StopCamera(cc);
        }

        /// <summary>
        /// Detaches each container that has a description but keeps the list and the timers;
        /// RestartAllCameras attaches them again.
        /// </summary>
        public void PauseAllCameras()
        {
            foreach (var channelContainer in _cameras)
            {
                if (channelContainer.Description != null)
                {
                    StopCamera(channelContainer);
                }
            }
        }

        public void RestartAllCameras()
        {
            foreach (var channelContainer in _cameras)
            {
                if (channelContainer.Description != null) RestartChannel(channelContainer);
            }
            _macroscop.UpdateCamerasWithDelay();
        }

        private void ChannelContainer_ChangeChannelRequested(object sender, ChannelContainer.ChangeChannelRequestedEventArgs args)
        {
            var cc = sender as ChannelContainer;
            if (cc == null) return;
            var number = GridTypesHelper.GetNumber(ApplicationState.Grid1Config.GridType, cc);
            // An empty ChannelId means the container asks for its slot to be cleared.
            if (args.ChannelId == Guid.Empty)
            {
                StopAndRemoveChannel(cc, number);
            }
            else
            {
                // cd can be null if the id is not in AvailableChannels; the request is then ignored.
                var cd = _macroscop.ServerConfig.AvailableChannels.FirstOrDefault(c => c.Id == args.ChannelId);
                if (cd == null) return;

                ChangeChannel(cc, cd);
                // The layout maps a slot number to a channel id for the current grid type and is
                // saved straight away.
                ApplicationState.Grid1Config.GridsChannels[ApplicationState.Grid1Config.GridType][number] =
                    cc.Description.Id;
                ApplicationState.SaveGridConfig();

                // Unlike the add methods, this refreshes the cameras at once, without the delay.
                _macroscop.UpdateCameras();
            }
        }

        /// <summary>
        /// Selected is cleared so the empty slot is not left highlighted; the click handler selects
        /// only containers that have a description.
        /// </summary>
        private void StopAndRemoveChannel(ChannelContainer cc, int number)
        {
            if (cc.Description != null)
            {
                StopCamera(cc);
            }
            cc.HidePicture();
            cc.Description = null;
            cc.Selected = false;
            _macroscop.UpdateCameras();

            ApplicationState.Grid1Config.GridsChannels[ApplicationState.Grid1Config.GridType].Remove(number);
            ApplicationState.SaveGridConfig();
        }

        /// <summary>
        /// Uses LastChannelId rather than Description, so it detaches the channel actually playing
        /// even after Description has changed. Guid.Empty means there is nothing to detach.
        /// </summary>
        private void StopCamera(ChannelContainer cc)
        {
            if (cc == null || cc.LastChannelId == Guid.Empty) return;
            var frameChannel = _macroscop.GetFrameChannel(cc.LastChannelId);
            frameChannel.FullDetachFromQueue(cc.Id);
        }

        /// <summary>
        /// Double clicks are ignored. A single click toggles this container's selection and clears
        /// every other one, so at most one container is selected. Containers in full-screen,
        /// archive or preview mode are left alone.
        /// </summary>
        private void ChannelContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount >= 2) return;
            var cc = sender as ChannelContainer;
            if (cc == null) return;
            if (!cc.FullScreenMode && !cc.ArchiveMode && !cc.PreviewMode)
            {
                bool initialSelectState = cc.Selected;
                foreach (var channelContainer in _cameras)
                {
                    channelContainer.Selected = false;
                }
                // A container without a description can't be selected, but clicking it still
                // clears the others.
                if(cc.Description != null) cc.Selected = !initialSelectState;
            }
        }

        /// <summary>
        /// Undoes StartAllCameras and also stops each container.
        /// </summary>
        private void ClearEventHandles()
        {
            if (_cameras == null) return;
            foreach (var channelContainer in _cameras)
            {
                channelContainer.ChangeChannelRequested -= ChannelContainer_ChangeChannelRequested;
                channelContainer.MouseLeftButtonDown -= ChannelContainer_MouseLeftButtonDown;
                RemoveSetPictureHandler(channelContainer);
                channelContainer.Stop();
            }
        }
    }
}
