/*
 * Keeps a continuous HTTP media stream open and turns it into events. Start launches a
 * BackgroundWorker that requests Source with a fresh session id, waits for the asynchronous
 * response and hands the response stream to MainParser. Each parsed part is routed by content type
 * to FrameReady (audio, video, end of archive) or InfoReady (XML). A background checker thread
 * restarts the receiver whenever _lastTickCount is more than 10 s old, and a parse failure or end
 * of stream triggers TryReconnect, which restarts it after 2 s. Two StreamActiveStatus flags are
 * shared by these threads: _streamStatus marks the current connection, and _frameReceiverActive
 * keeps the checker and reconnects alive until Stop.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using CydaTra;
using CydaTra.Utils;

namespace CydaTra
{
    public class FrameReceiver
    {
        public Guid SessionId;
        public Guid ServerId;
        /// <summary>
        /// Each read of data, start and connect step stamps it, and the checker thread restarts the
        /// receiver once it is more than 10 s old.
        /// </summary>
        private int _lastTickCount = Environment.TickCount;
        /// <summary>
        /// Active while a connection is being opened or read; Start returns early while it is set,
        /// and CloseConnection, the response timeout and Stop clear it so a later Start can open a
        /// new connection.
        /// </summary>
        private StreamActiveStatus _streamStatus = new StreamActiveStatus();
        public event EventHandler Started;

        HttpWebRequest _webRequest;
        HttpWebResponse _response;
        public Uri Source { get; set; }
        private readonly IUtils _utils;
        /// <summary>
        /// Only OnGetResponse sets it, and only after a response is stored; the worker resets it
        /// before each request and waits on it for at most WaitResponseTimeOut.
        /// </summary>
        private readonly ManualResetEvent _gotResponse = new ManualResetEvent(false);
        /// <summary>
        /// Milliseconds, used both for the response wait and as the checker's staleness limit.
        /// </summary>
        private const int WaitResponseTimeOut = 10000;
        private BackgroundWorker _receiveWorker;
        private Thread _checkerThread;
        private readonly object _lockObject = new object();
        /// <summary>
        /// Passed to the checker thread as its loop condition; it is true from StartCheckerThread
        /// until Stop, and both restart paths check it first.
        /// </summary>
        private readonly StreamActiveStatus _frameReceiverActive = new StreamActiveStatus() { StreamActive = false };
        
        public event FrameReadyEventHandler FrameReady;
        public event GetInfoEventHandler InfoReady;

        /// <summary>
        /// The checker starts here, so if Start is not called within about 10 s the checker calls
        /// it itself with whatever Source holds then.
        /// </summary>
        public FrameReceiver()
        {
            try
            {
                StartCheckerThread();
                _utils = PlatformDependentCreator.Instance.GetUtils();
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                Console.WriteLine(e);
            }
        }

        private void StartCheckerThread()
        {
            lock(_lockObject)
            {
                // A second call while the checker runs does nothing, so Start can call this every
                // time without creating extra checkers; after Stop clears the flag, the next Start
                // creates a new checker.
                if (_frameReceiverActive.StreamActive)
                    return;
                _frameReceiverActive.StreamActive = true;
                _checkerThread = new Thread(CheckerThreadWork) { Name = "CheckerThread", IsBackground = true };
                _checkerThread.Start(_frameReceiverActive);    
            }
        }

        private void CheckerThreadWork(object sender)
        {
            try
            {
                var streamActiveStatus = sender as StreamActiveStatus;
                while (streamActiveStatus != null && streamActiveStatus.StreamActive)
                {
                    // Polling once a second means a stall is noticed between 10 and about 11 s
                    // after the last stamp.
                    Thread.Sleep(1000);
                    if (Environment.TickCount - _lastTickCount > WaitResponseTimeOut) // Таймаут приёма кадра
                    {
                        if (_receiveWorker != null)
                        {
                            _receiveWorker.CancelAsync();
                            // Closing the connection unblocks a read waiting inside the parser.
                            CloseConnection();
                            // Waiting here keeps the old worker from still using _webRequest and
                            // _response while Start creates the next one.
                            while (_receiveWorker != null && _receiveWorker.IsBusy)
                            {
                                // Ждём пока отрубится поток получения картинки
                                Thread.Sleep(100);
                            }
                        }
                        if (streamActiveStatus.StreamActive)
                            Start();
                    }
                }
            }
            catch(Exception e)
            {
                SLogger.LogException(e);
            }
        }


        /// <summary>
        /// Does nothing while the current connection is marked active; otherwise it marks a new one
        /// active, makes sure the checker runs, and starts a worker with a new SessionId so each
        /// connection is requested under its own session.
        /// </summary>
        public void Start()
        {
            try
            {
                if (_streamStatus != null)
                {
                    if (_streamStatus.StreamActive)
                        return;
                }

                _streamStatus = new StreamActiveStatus
                    {
                        StreamActive = true,
                        ThreadName = "FrameReceiver_CheckerThread"
                    };

                StartCheckerThread();

                SessionId = Guid.NewGuid();
                // Stamping before the worker starts gives the new connection a full 10 s before
                // the checker treats it as stalled.
                _lastTickCount = Environment.TickCount;
                _receiveWorker = new BackgroundWorker
                {
                    WorkerSupportsCancellation = true
                };
                _receiveWorker.DoWork += ReceiveWorkerConnectAndStartReceive;
                _lastTickCount = Environment.TickCount;
                _receiveWorker.RunWorkerAsync(Source);
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Clears both flags and cancels the worker but does not close the connection: the receive
        /// loop sees the cleared flag after its current read and closes the connection itself, and
        /// the checker ends once its loop tests the flag.
        /// </summary>
        public void Stop()
        {
            try
            {
                if (_streamStatus != null)
                    _streamStatus.StreamActive = false;
                if (_frameReceiverActive!= null)
                    _frameReceiverActive.StreamActive = false;
                if (_receiveWorker != null)
                {
                    _receiveWorker.CancelAsync();
                    _receiveWorker.DoWork -= ReceiveWorkerConnectAndStartReceive;
                    _receiveWorker = null;
                }
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// Clearing _streamStatus first ends the receive loop at its next check and lets the next
        /// Start get past its early return; Abort also cancels a BeginGetResponse that is still
        /// pending.
        /// </summary>
        void CloseConnection()
        {
            try
            {
                if (_streamStatus != null)
                {
                    _streamStatus.StreamActive = false;
                }

                if (_response != null)
                    _response.Close();
                if (_webRequest != null)
                    _webRequest.Abort();
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on the worker thread and covers the whole life of one connection: the request, the
        /// wait for the response, and then the blocking receive loop.
        /// </summary>
        private void  ReceiveWorkerConnectAndStartReceive(object obj, DoWorkEventArgs args)
        {
            try
            {
                Thread.CurrentThread.Name = "ConnectAndReceiveThreadStart";
                var sourceUri = args.Argument as Uri;
                // The session parameter is joined with "&", so Source must already carry a query
                // string; for example ".../stream?a=1" becomes ".../stream?a=1&session=" followed
                // by SessionId.
                var src = new Uri(sourceUri.OriginalString + "&session=" + SessionId);
                _webRequest = (HttpWebRequest)WebRequestFactory.Create(src);
                // Lets the response stream be read as data arrives instead of only after the whole
                // response is buffered.
                _webRequest.AllowReadStreamBuffering = false;
                _response = null;
                _lastTickCount = Environment.TickCount;
                // Reset before BeginGetResponse so a signal left by an earlier connection cannot
                // end the wait below early.
                _gotResponse.Reset();
                _webRequest.BeginGetResponse(OnGetResponse, _webRequest);
            }
            catch (WebException e)
            {
                SLogger.LogException(e);
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
            
            try
            {
                _lastTickCount = Environment.TickCount;
                // On timeout the connection is marked inactive and the request aborted; the worker
                // then returns, and the checker restarts the receiver once the stamp above is 10 s
                // old.
                if (!_gotResponse.WaitOne(WaitResponseTimeOut))
                {
                    _streamStatus.StreamActive = false;
                    _webRequest.Abort();
                    return;
                }
                if (_response == null)
                    return;

                _lastTickCount = Environment.TickCount;

                if (Started != null)
                    Started(this, new EventArgs());

                var stream = _response.GetResponseStream();
                _lastTickCount = Environment.TickCount;
                if (!stream.CanRead)
                    return;

                _lastTickCount = Environment.TickCount;
                // Blocks here for the life of the connection, and the FrameReady and InfoReady
                // handlers run on this thread.
                ReceiveFramesLoop(stream);
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                // A frame that fails to process (or a throwing subscriber) ends this stream; it is
                // closed and opened again as a lost stream is.
                TryReconnect();
            }
        }

        /// <summary>
        /// Pulls one part at a time from MainParser and dispatches it. The stamp before each read
        /// is what the checker measures, so a read or a subscriber that blocks for more than 10 s
        /// gets the connection restarted.
        /// </summary>
        private void ReceiveFramesLoop(object obj)
        {
            var inputStream = obj as Stream;
            var parser = new MainParser(inputStream);
            while (_streamStatus.StreamActive)
            {
                // The checker cancels through CancelAsync and closes the connection; the loop
                // notices it here between frames or by the read that the close ends.
                if (_receiveWorker != null && _receiveWorker.CancellationPending)
                {
                    CloseConnection();
                    return;
                }
                byte[] bytes = null;
                try
                {
                    _lastTickCount = Environment.TickCount;

                    // Parser exceptions, including the buffer-size IOException, are logged and
                    // leave bytes null, which is then handled like the end of the stream.
                    bytes = parser.GetNextData();
                }
                    
                catch (Exception e)
                {
                    System.Diagnostics.Debugger.Log(0, "Debug", "\n Exception in parser.GetNextData() " + DateTime.Now.ToString("yyyy.MM.dd-hh:mm:ss.fff"));
                    SLogger.LogException(e);
                }
                // Null means the stream ended or failed; TryReconnect restarts on another thread
                // so this worker can finish first.
                if (bytes == null)
                {
                    TryReconnect();
                    return;
                }
                ProcessFrame(parser, bytes);
            }
            CloseConnection();
        }

        /// <summary>
        /// Routing depends on the order of the checks: a content type containing "audio" (any case)
        /// goes to sound, then one containing "text/xml" goes to info, then exactly "text/html"
        /// goes to text; anything else, including an empty type, is treated as video.
        /// </summary>
        private void ProcessFrame(MainParser parser, byte[] bytes)
        {
            if (parser.ContentType.ToLower().Contains("audio"))
            {
                ProcessSoundFrame(parser, bytes);
            }
            else if (parser.ContentType.ToLower().Contains("text/xml"))
            {
                ProcessInfoMessage(parser, bytes);
            }
            else if (parser.ContentType == "text/html")
            {
                ProcessText(parser, bytes);
            }
            else if (parser.ContentType != "text/html")
            {
                ProcessVideoFrame(parser, bytes);
            }
        }

        private void ProcessInfoMessage(MainParser parser, byte[] bytes)
        {
            string xmlInfo = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            Guid queryId;
            // A message whose QueryId does not parse as a Guid is dropped without an event.
            if (!Guid.TryParse(parser.QueryId, out queryId))
                return;
            if (InfoReady != null)
                InfoReady(this, new RawChannelInfoEventArgs {
                    XmlInfo = xmlInfo,
                    QueryId = queryId
                });
        }

        private void ProcessSoundFrame(MainParser parser, byte[] bytes)
        {
            // new Guid throws FormatException on a QueryId that is not a Guid, unlike the TryParse
            // in ProcessInfoMessage.
            var data = new RawHttpDataWorkerResult
            {
                Data = bytes,
                IsArchive = parser.SubContentType == "archive",
                QueryId = new Guid(parser.QueryId),
                ContentType = parser.ContentType,
                Time = _utils.ParseTimestamp(parser.BinaryTimestamp, parser.ZonedTimeStamp, parser.TimeStamp),
                IsSound = true
            };

            if (FrameReady != null)
            {
                FrameReady(this, new FrameReadyEventArgs
                    {
                        Data = data
                    });
            }
        }

        private void ProcessVideoFrame(MainParser parser, byte[] bytes)
        {
            // Same fields as a sound frame, except that IsSound stays false.
            var data = new RawHttpDataWorkerResult
            {
                Data = bytes,
                IsArchive = parser.SubContentType == "archive",
                QueryId = new Guid(parser.QueryId),
                ContentType = parser.ContentType,
                Time = _utils.ParseTimestamp(parser.BinaryTimestamp, parser.ZonedTimeStamp, parser.TimeStamp)
            };

            if (FrameReady != null)
            {
                FrameReady(this, new FrameReadyEventArgs
                {
                    Data = data
                });
            }
        }

        /// <summary>
        /// Only text containing "End of archive" produces an event, which carries no Data and has
        /// EndOfArchive set; other HTML messages are ignored, and exceptions here are logged rather
        /// than ending the stream.
        /// </summary>
        private void ProcessText(MainParser parser, byte[] bytes)
        {
            try
            {
                string messageFromServer = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                if (messageFromServer.Contains("End of archive"))
                {
                    if (FrameReady != null)
                    {
                        FrameReady(this, new FrameReadyEventArgs
                        {
                            Data = new RawHttpDataWorkerResult
                            {
                                IsArchive = true,
                                QueryId = new Guid(parser.QueryId),
                                EndOfArchive = true,
                                ContentType = parser.ContentType,
                                Time = _utils.ParseTimestamp(parser.BinaryTimestamp, parser.ZonedTimeStamp, parser.TimeStamp)
                            }
                        });
                    }
                }
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
            }
        }

        /// <summary>
        /// Runs as the BeginGetResponse callback. On any failure _gotResponse stays unset, so the
        /// worker's wait runs out its 10 s and aborts the request.
        /// </summary>
        private void OnGetResponse(IAsyncResult asyncResult)
        {
            try
            {
                var webRequest = asyncResult.AsyncState as HttpWebRequest;
                if (webRequest == null)
                    throw new Exception();
                
                _response = (HttpWebResponse)webRequest.EndGetResponse(asyncResult);
                if (_response == null)
                    throw new Exception();
                _gotResponse.Set();
            }
            catch (WebException ex)
            {
                SLogger.LogException(ex);
                if (ex.Status != WebExceptionStatus.RequestCanceled && _response != null)
                    _response.Close();
            }
            catch (Exception ex)
            {
                if (_response != null)
                    _response.Close();
                SLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on a new background thread so the failing receive worker can return and stop being
        /// busy before Start creates a new worker.
        /// </summary>
        void TryReconnect()
        {
            SLogger.Log("Lost connection. Trying reconnect.");

            try
            {
                var temporaryThread = new Thread(a =>
                {
                    try
                    {
                        // Stamping first keeps the checker from starting a second restart during
                        // the 2 s pause.
                        _lastTickCount = Environment.TickCount;
                        // Clearing _streamStatus here is what lets the Start below get past its
                        // early return.
                        CloseConnection();
                        Thread.Sleep(2000);
                        // A stream that ends after Stop is not reopened.
                        if (_frameReceiverActive.StreamActive)
                            Start();
                    }
                    catch (Exception e)
                    {
                        SLogger.LogException(e);
                    }
                }) { IsBackground = true, Name = "Temporary thread" };
                temporaryThread.Start();
            }
            catch (Exception e)
            {
                SLogger.LogException(e);
                Console.WriteLine(e);
            }
        }
    }
}
