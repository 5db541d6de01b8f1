using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    /// <summary>
    /// A camera of the plainest kind over RTSP: the address gives host, port (554 when none) and
    /// media path; the SDP gives the codec. Everything else is the kit's RTSP connector.
    /// </summary>
    public class GenericRtspCamera : RtspConnectorBase
    {
        public GenericRtspCamera(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
            ResolveAddress(554);
            RelativePath = AddressHelper.GetAddressPart(connectionParameters.Address, AddressPart.MediaPath, "/");
        }
    }

    /// <summary>
    /// A camera of the plainest kind over HTTP: an MJPEG multipart stream at the media path of the
    /// "mediapath" option (default /mjpeg); each part is one picture.
    /// </summary>
    public class GenericMjpegCamera : PollingStreamBase
    {
        public GenericMjpegCamera(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
            : base(connectionParameters, subStreamParameters)
        {
        }

        protected override string GetMediaUrl()
        {
            string options = SubStream?.AdditionalParams;
            string path = options == null ? null : TextParsingHelper.ExtractLineValue(options, "mediapath", new[] { '=' }, new[] { ';', '&', ' ' });
            return string.IsNullOrEmpty(path) ? "/mjpeg" : path;
        }

        protected override void HandleData(ByteBuffer data, string contentType, Dictionary<string, string> headers)
        {
            if (data == null || data.GetCount() == 0)
            {
                return;
            }

            var frame = new RawMJPEGFrame(FramePool.Allocate(data.GetArray(), data.GetOffset(), data.GetCount()));
            StreamProviderBase.StampFrameTime(frame);
            PublishPrimaryFrame(frame);
        }
    }

    /// <summary>
    /// The speaker of a camera of the plainest kind: each sound frame sent to the camera is posted to
    /// one CGI (/cgi-bin/audio.cgi) as G.711 mu-law (audio/basic), in the order it was sent.
    /// </summary>
    public class GenericHttpSoundOutput : SoundFrameReceiverBase
    {
        private const string Cgi = "/cgi-bin/audio.cgi";
        private readonly IWebRequestClient client = CgiExecutorHolder.GetDefault();

        public GenericHttpSoundOutput(ConnectionParameters connectionParameters, SubStreamParameters[] subStreamParameters)
            : base(connectionParameters, subStreamParameters.FirstOrDefault())
        {
        }

        protected override bool _ConnectRoutine(System.Threading.CancellationToken cts)
        {
            return true;
        }

        protected override void _DisconnectAndFreeRoutine()
        {
        }

        protected override void OnSoundFrame2(Gardalor.Frames.Sound.RawSoundFrame frame)
        {
            byte[] data = frame.UndecodedRefData.GetPixels();
            CgiRequests.GetTextFromParams(client, Connection, Cgi, new RequestBody(data) { ContentType = "audio/basic" });
        }
    }

    /// <summary>
    /// PTZ of the plainest kind: one CGI (/cgi-bin/ptz.cgi) taking move, zoom, focus and preset
    /// commands; the preset list is read as lines "number=name".
    /// </summary>
    public class GenericCgiPtz : PtzDeviceBase
    {
        private const string Cgi = "/cgi-bin/ptz.cgi?";
        private NamedPositionList presets = new NamedPositionList(new NamedPosition[0]);

        public GenericCgiPtz(ConnectionParameters param) : base(param)
        {
            Capabilities = new Gardalor.IpDevices.PTZ.PtzCapabilities();
        }

        public override void Initialize()
        {
            string text = CgiRequests.GetTextByUrl(Logger, ConnectionParams, Cgi + "query=presetlist");
            presets = new NamedPositionList(text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(line => line.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2 && int.TryParse(pair[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                .Select(pair => new NamedPosition(int.Parse(pair[0], CultureInfo.InvariantCulture), pair[1].Trim()))
                .ToArray());
        }

        public override string[] ListPresets()
        {
            return presets.GetNames();
        }

        /// <summary>Goes to the preset at this index of the list.</summary>
        public override void GoToPreset(int preset)
        {
            Send("gotopreset=" + presets.GetIdAt(preset));
        }

        public override void SavePreset(int preset)
        {
            Send("setpreset=" + preset);
        }

        protected override void ApplyPanTiltMove(int xMoveDirection, int yMoveDirection)
        {
            Send("move=" + PtzHelper.ToPtzAction(xMoveDirection, yMoveDirection) + "&pan=" + xMoveDirection + "&tilt=" + yMoveDirection);
        }

        protected override void ApplyZoomMove(int speed)
        {
            Send("zoom=" + speed);
        }

        protected override void ApplyFocusMove(int speed)
        {
            Send("focus=" + speed);
        }

        protected override void StopPanTiltMove()
        {
            Send("move=" + PtzAction.StopMove);
        }

        protected override void StopZoomMove()
        {
            Send("zoom=0");
        }

        protected override void StopFocusMove()
        {
            Send("focus=0");
        }

        private void Send(string command)
        {
            CgiRequests.GetTextByUrl(Logger, ConnectionParams, Cgi + command);
        }
    }
}
