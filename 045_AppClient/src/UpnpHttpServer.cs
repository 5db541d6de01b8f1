/*
 * Serves one fixed UPnP description document through HttpListener. StartListening adds a prefix,
 * starts the listener and runs a long-running loop that handles one request at a time. The loop
 * stops when the token is cancelled or the listener stops listening. HEAD requests get an empty
 * 200 response, and any other method gets the document as UTF-8. Dispose closes the listener,
 * which ends the loop.
 */
namespace App.Client
{
    using System;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using AppServices;

    internal sealed class UpnpHttpServer : IDisposable
    {
        private readonly HttpListener listener;

        public UpnpHttpServer()
        {
            listener = new HttpListener();
        }

        public void StartListening(CancellationToken stopToken, string descriptionXml, string prefix)
        {
            listener.IgnoreWriteExceptions = true;
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Factory.StartNew(async _ =>
            {
                // The token is checked only between requests. A pending GetContextAsync takes no
                // token, so the loop ends after the next request arrives or after the listener is
                // closed.
                while (!stopToken.IsCancellationRequested)
                {
                    try
                    {
                        var context = await listener.GetContextAsync();
                        await HandleRequestAsync(context, descriptionXml);
                    }
                    catch (TaskCanceledException)
                    {
                         break;
                    }
                    catch (Exception ex)
                    {
                        // Closing the listener makes GetContextAsync throw. If the listener is no
                        // longer listening the loop exits quietly; otherwise the error is logged
                        // and the next request is awaited.
                        if (!listener.IsListening)
                        {
                            break;
                        }

                        LogManager.GetLogger().Error(ex, "Upnp http listener run");
                    }
                }
            }, TaskCreationOptions.LongRunning, stopToken);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private static async Task HandleRequestAsync(HttpListenerContext context, string descriptionXml)
        {
            // These are filled in only when a remote endpoint is known, so the error log may show
            // them blank.
            var remoteAddress = string.Empty;
            var httpMethod = string.Empty;
            try
            {
                // Disposing the response closes it, which completes the request on both the HEAD
                // path and the body path.
                using (var response = context.Response)
                {
                    if (context.Request.HttpMethod == "HEAD")
                    {
                        WriteHeadResponse(context);

                        return;
                    }

                    if (context.Request.RemoteEndPoint != null)
                    {
                        remoteAddress = context.Request.RemoteEndPoint.ToString();
                        httpMethod = context.Request.HttpMethod;
                    }

                    await WriteBodyAsync(context, descriptionXml, response);
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (Exception ex)
            {
                LogManager.GetLogger().Error(ex, "Error when sending a response: " + remoteAddress + " " + httpMethod);
            }
        }

        private static void WriteHeadResponse(HttpListenerContext context)
        {
            context.Response.Headers.Clear();
            context.Response.ContentLength64 = 0;
            context.Response.StatusCode = (int) HttpStatusCode.OK;
        }

        private static async Task WriteBodyAsync(HttpListenerContext context, string body, HttpListenerResponse response)
        {
            var buffer = Encoding.UTF8.GetBytes(body);
            // The length is the UTF-8 byte count, not the character count; for example, "é" is one
            // character but two bytes.
            context.Response.ContentLength64 = buffer.Length;
            using (var stream = response.OutputStream)
            {
                await stream.WriteAsync(buffer, 0, buffer.Length);
            }
        }
    }
}
