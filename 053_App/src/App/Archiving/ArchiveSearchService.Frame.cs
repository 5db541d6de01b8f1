using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Network;
using Gardalor.RealTimeFrameProviding;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
    partial class ArchiveSearchService
    {
        public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int stride, out int format, out byte[] data, out DateTime? timeStamp, ArchiveFrameSearchDirection direction = ArchiveFrameSearchDirection.Backward)
        {
            width = 0;
            height = 0;
            stride = 0;
            format = 0;
            data = null;
            timeStamp = default(DateTime?);
            // Any direction other than Forward or Next searches backward.
            SearchTypes searchType;
            if (direction== ArchiveFrameSearchDirection.Forward)
            {
                searchType = SearchTypes.Forward;
            }
            else if (direction== ArchiveFrameSearchDirection.Next)
            {
                searchType = SearchTypes.Next;
            }
            else
            {
                searchType = SearchTypes.Backward;
            }

            try
            {
                if (_isDisposed)
                {
                    return false;
                }
                User user = new User();
                // In local mode, with no session user, the request uses the configured super
                // user's credentials.
                if (FeatureFlags.IsLocalMode && (object) AppSession.GetCurrentUser() == null)
                {
                    user.Name = _generalConfigParamsReader.SuperUser;
                    user.PassHash = _generalConfigParamsReader.SuperPass;
                }
                else
                {
                    user = AppSession.GetCurrentUser();
                }

                using (var archiveWorker = new ArchiveWorker(_archiveFramesReceiverFabric, channelId, user, null, false))
                {
                    // One frame is requested with a 60000 timeout, starting from the given time in
                    // the chosen direction.
                    using (
                        ArchiveFrame fullFrame =
                            ((IArchiveFramesSource) archiveWorker).GetNextFrames(true, 1, false, false, 1,
                                60000, Guid.Empty, searchType, time, false, false, true))
                    {
                        // Only video frames are decoded; no frame or a non-video frame returns
                        // false with all outputs left at their defaults.
                        if (fullFrame != null && ((IFrameWithRef) fullFrame).Frame != null &&
                            ((IFrameWithRef) fullFrame).Frame.FrameWrapper.IsVideoFrame())
                        {
                            using (FrameDecoder frameDecoder =
                                _frameDecodingService.CreateDecoder(false))
                            {
                                using (DecodedFrame frame =
                                    frameDecoder.Decode(((IFrameWithRef) fullFrame).Frame, true))
                                {
                                    if (frame == null)
                                    {
                                        return false;
                                    }

                                    width = ((IDecodedImage) frame).GetWidth();
                                    height = ((IDecodedImage) frame).GetHeight();
                                    stride = ((IDecodedImage) frame).GetStride();
                                    format = 0;
                                    data = frame.ToByteArray();
                                    // The returned timestamp is that of the frame actually found,
                                    // which can differ from the requested time.
                                    timeStamp = ((IFrameWithRef) fullFrame).Frame.FrameWrapper.TimeStamp;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                ErrorLogger.LogError(ex);
            }

            return false;
        }
    }
}
