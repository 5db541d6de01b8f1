/*
 * Sends pan, tilt, zoom and focus commands for one channel to a server as HTTP GET query strings
 * that carry the escaped login, password, user type and channel id. Construction starts an
 * asynchronous chain: a capabilities request, then a presets request once that reply is handled,
 * each raising its own event. The capabilities decide whether Move and Zoom use continuous
 * commands or single step commands. A continuous command repeats on a thread-pool loop until its
 * shared RequestState is marked aborted by Stop or by the next continuous command, and then it
 * sends one stop command.
 */
using CydaTra.ConfigObjects;
using CydaTra.Utils;
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using Gardalor.IpDevices.PTZ;

namespace CydaTra.PTZ
{
    public class PtzRequester
    {
        /// <summary>
        /// Holds the state of one continuous command, shared between the caller's thread, the pool
        /// loop and the response callback.
        /// </summary>
        private class RequestState
        {
            /// <summary>
            /// Set from the caller's thread and read by the loop; once it is true, the loop
            /// finishes its current request, leaves, and sends StopUri.
            /// </summary>
            public bool Aborted;
            public WebRequest Request;
            public string Uri;
            public string StopUri;
            /// <summary>
            /// Reset before each request and set in OnGetResponse, so the loop has at most one
            /// request outstanding.
            /// </summary>
            public readonly ManualResetEvent GotResponse = new ManualResetEvent(false);
        }

        private readonly string _serverUri;
        private readonly string _login;
        private readonly string _password;
        private readonly Guid _channelId;
        private readonly string _userType;
        /// <summary>
        /// Stays null until a capabilities reply is parsed; Move, Zoom and MoveTo check it before
        /// choosing a command form.
        /// </summary>
        public PtzCapabilities PtzCapabilities { get; private set; }

        /// <summary>
        /// Stays 0 until the reply carries a resolution; MoveTo scales its relative coordinates by
        /// Width and Height.
        /// </summary>
        protected int Height {get; private set;}
        protected int Width { get; private set; }
        /// <summary>
        /// Stays null until a presets reply parses as a string array.
        /// </summary>
        public string[] Presets{ get; private set; }

        /// <summary>
        /// Raised on the download callback thread after the capabilities reply is handled, even
        /// when parsing failed, but not after a transport error.
        /// </summary>
        public event EventHandler<EventArgs> GotPtzCaps;

        public event EventHandler<EventArgs> GotPtzPresets;

        protected virtual void OnGotPtzPresets()
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler<EventArgs> eh = GotPtzPresets;

            if (eh != null)
            {
                eh(this,EventArgs.Empty);
            }
        }

        protected virtual void OnGotPtzCaps()
        {
            EventHandler<EventArgs> eh = GotPtzCaps;

            if (eh != null)
            {
                eh(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each continuous command replaces this object; Stop marks only the current one.
        /// </summary>
        private RequestState _state = new RequestState();

        public PtzRequester(string serverUri, string login, string password, Guid channelId, string userType)
        {
            _channelId = channelId;
            // Escaping keeps a value that contains '&' or '=' from splitting the query, so "a&b"
            // is sent as "a%26b"; null becomes an empty value.
            _userType = Uri.EscapeDataString(userType ?? string.Empty);
            _serverUri = serverUri;
            _login = Uri.EscapeDataString(login ?? string.Empty);
            _password = Uri.EscapeDataString(password ?? string.Empty);
            GetCaps();
        }

        private void GetCaps()
        {
            // The new Guid makes every capabilities URL distinct, so a cache cannot return an
            // earlier reply.
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType +
                                "&channelid=" + _channelId + "&command=getcapabilities&random=" + Guid.NewGuid();
            var wc = new WebClient();
            wc.DownloadStringCompleted += wc_DownloadCapsStringCompleted;
            wc.DownloadStringAsync(new Uri(requestStr));
        }

        void wc_DownloadCapsStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            // A transport error ends the chain here, with no event and no presets request.
            if (e.Error != null)
            { 
                return;
            }

            // An empty reply, or one containing "timeout" in any letter case, is retried after two
            // seconds on this callback thread, with no limit on attempts.
            if (string.IsNullOrEmpty(e.Result) || e.Result.ToLower().Contains("timeout"))
            {
                Thread.Sleep(2000);
                GetCaps();
                return;
            }

            try
            {
                var xmlHelper = new XmlHelper(e.Result);

                // The namespace that XmlHelper reads from the reply becomes the default namespace,
                // so the root element can match CameraCapabilities.
                var xmlS = new XmlSerializer(typeof(CameraCapabilities), null, null, null, xmlHelper.NameSpace);
                XmlReader reader = XmlReader.Create(new StringReader(e.Result));

                // If the root element does not match, the existing values are kept, but the event
                // and the presets request still follow.
                if (xmlS.CanDeserialize(reader))
                {
                    object obj = xmlS.Deserialize(reader);

                    var cameraCapabilities = obj as CameraCapabilities;
                    if (cameraCapabilities != null)
                    {
                        PtzCapabilities = cameraCapabilities.PtzCapabilities;

                        // Without a resolution, Width and Height keep their earlier values, which
                        // start at 0.
                        if (cameraCapabilities.Resolution != null)
                        {
                            Width = cameraCapabilities.Resolution.Width;
                            Height = cameraCapabilities.Resolution.Height;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
            // Presets are requested only after the capabilities step, so GotPtzPresets always
            // comes after GotPtzCaps.
            OnGotPtzCaps();
            GetPresets();
        }

        private void GetPresets()
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId + 
                "&command=getpresets&random=" + Guid.NewGuid();
            var wc = new WebClient();
            wc.DownloadStringCompleted += wc_DownloadPresetsStringCompleted;
            wc.DownloadStringAsync(new Uri(requestStr));
        }

        void wc_DownloadPresetsStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                return;
            }

            if (string.IsNullOrEmpty(e.Result) || e.Result.ToLower().Contains("timeout"))
            {
                Thread.Sleep(2000);
                GetPresets();
                return;
            }

            try
            {
                var xmlHelper = new XmlHelper(e.Result);

                // The presets reply is expected to be a serialized string array in the reply's own
                // namespace.
                var xmlS = new XmlSerializer(typeof(string[]), null, null, null, xmlHelper.NameSpace);
                XmlReader reader = XmlReader.Create(new StringReader(e.Result));

                if (xmlS.CanDeserialize(reader))
                {
                    object obj = xmlS.Deserialize(reader);

                    // The 'as' cast leaves Presets null when the deserialized object is of another
                    // type.
                    Presets = obj as string[];
                }
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
            OnGotPtzPresets();
        }
        
        private void StartMove(int tiltSpeed, int panSpeed)
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                "&command=startmove" + "&tiltspeed=" + tiltSpeed + "&panspeed=" + panSpeed;

            // The speeds go out unchanged, and the command repeats until Stop or the next
            // continuous command.
            StartNewContiniousRequest(requestStr , _channelId);
        }

        private void StepMove(int tiltStep, int panStep)
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                "&command=move" + "&tiltstep=" + tiltStep + "&panstep=" + panStep;

            WebRequest req = WebRequestFactory.Create(requestStr);
            // The request itself is passed as the state, so OnGetResponse closes it without
            // signalling any loop.
            req.BeginGetResponse(OnGetResponse, req);
        }

        public void Zoom(int speed)
        {
            // Continuous zoom is used only when capabilities are known and allow it; otherwise the
            // same value is sent once as zoomstep.
            if (PtzCapabilities != null && PtzCapabilities.ContiniousZoomSupports)
            {
                string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType +
                                    "&channelid=" + _channelId + "&command=startzoom" + "&speed=" + speed;
                StartNewContiniousRequest(requestStr, _channelId);
            }
            else
            {
                string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType +
                                    "&channelid=" + _channelId + "&command=zoom" + "&zoomstep=" + speed;
                WebRequest req = WebRequestFactory.Create(requestStr);
                req.BeginGetResponse(OnGetResponse, req);
            }
        }

        public void StartChangeFocus(int speed)
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                "&command=startchangefocus" + "&speed=" + speed;
            // Focus always uses the continuous form, whatever the capabilities say.
            StartNewContiniousRequest(requestStr, _channelId);
        }

        private void StartNewContiniousRequest(string uri, Guid channelId)
        {
            // The previous loop is marked aborted before being replaced, so it ends and sends its
            // own stop while the new loop runs on a fresh state object.
            _state.Aborted = true;
            _state = new RequestState();
            _state.Uri = uri;
            _state.StopUri = GetStopUri(_serverUri, _login, _password, channelId, _userType);
            ThreadPool.QueueUserWorkItem(PtzLoop, _state);
        }

        private static string GetStopUri(string serverUri, string login, string password, Guid channelId, string userType)
        {
            return serverUri + "/ptz?login=" + login + "&password=" + password + "&usertype=" + userType + "&channelid=" +
                    channelId + "&command=stop";
        }

        /// <summary>
        /// Runs on a pool thread, sending the command, waiting for its response, and pausing 100 ms
        /// before sending it again.
        /// </summary>
        private static void PtzLoop(object state)
        {
            var reqState = state as RequestState;
            while ((reqState != null) && !reqState.Aborted)
            {
                WebRequest req = WebRequestFactory.Create(reqState.Uri);
                reqState.GotResponse.Reset();
                reqState.Request = req;
                req.BeginGetResponse(OnGetResponse, reqState);
                // Blocks this pool thread until OnGetResponse signals that the current request has
                // finished, whether it succeeded or failed.
                reqState.GotResponse.WaitOne();
                
                Thread.Sleep(100);
            }

            // Exactly one stop request follows the end of the loop, and nothing waits for it.
            if (reqState != null)
            {
                WebRequest req = WebRequestFactory.Create(reqState.StopUri);
                req.BeginGetResponse(OnGetResponse, req);
            }
        }

        private static void OnGetResponse(IAsyncResult ar)
        {
            // Loop requests pass a RequestState and one-shot requests pass the WebRequest itself;
            // this cast tells the two apart.
            var state = ar.AsyncState as RequestState;
            // The response is closed so that its connection is free for the next command.
            var request = state != null ? state.Request : ar.AsyncState as WebRequest;
            try
            {
                request.EndGetResponse(ar).Close();
            }
            catch (Exception ex)
            {
                // A failed request is only logged, and no error reaches the caller.
                SLogger.LogException(ex);
            }
            if (state != null)
            {
                // The event is signalled even after a failure, so the loop keeps repeating instead
                // of blocking forever.
                state.GotResponse.Set();
            }
        }

        public void Stop()
        {
            // Only marks the flag: the loop sends the stop command after its current request
            // returns, and single step commands are not affected.
            _state.Aborted = true;
        }

        /// <summary>
        /// Относительная по X координата [0-1]
        /// X=0 - левый край кадра
        /// X=1 - правый край кадра
        /// Аналогично нужно посчитать координату по Y
        /// </summary>
        public void MoveTo(double pX, double pY)
        {
            if(PtzCapabilities == null) return;
            if (!PtzCapabilities.MoveToSupports) return;
            
            // The fractions are truncated to pixels, so pX 0.5 with Width 1920 gives x 960, and pY
            // 0.25 with Height 1080 gives y 270; without a resolution both are 0.
            int x = (int)(pX * Width);
            int y = (int)(pY * Height);
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                "&command=moveto" + "&x=" + x + "&y=" + y + "&width=" + Width + "&height=" + Height;
            WebRequest req = WebRequestFactory.Create(requestStr);
            req.BeginGetResponse(OnGetResponse, req);
        }

        public void SetAutoFocus()
        {
            
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                "&command=setautofocus";
            WebRequest req = WebRequestFactory.Create(requestStr);
            req.BeginGetResponse(OnGetResponse, req);
        }

        public void GoHome()
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                                "&command=gohome";
            WebRequest req = WebRequestFactory.Create(requestStr);
            req.BeginGetResponse(OnGetResponse, req);
        }

        public void GoToPreset(int presetIndex)
        {
            string requestStr = _serverUri + "/ptz?login=" + _login + "&password=" + _password + "&usertype=" + _userType + "&channelid=" + _channelId +
                                "&command=gotopreset"+"&index="+(presetIndex+1);
            WebRequest req = WebRequestFactory.Create(requestStr);
            req.BeginGetResponse(OnGetResponse, req);
        }

        public void Move(int tilt, int pan)
        {
            // The step form is used when capabilities are still unknown or list no continuous
            // directions.
            if (PtzCapabilities == null || PtzCapabilities.SupportedContiniousMoveDirections == PanTiltDirection.None)
            {
                StepMove(tilt, pan);
                return;
            }

            StartMove(tilt, pan);
        }
    }
}
