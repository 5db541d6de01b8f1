using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using Gardalor.Config;

namespace Gardalor.Network
{
	/// <summary>
	/// An HTTP request processor ([RawRequestProcessorRegInfo]) as the network server runs it: one
	/// instance per request, given the request as read from the connection and the caller the server
	/// signed in (null when its registration needs none); it writes the whole HTTP response (status
	/// line, headers, body) to output.
	/// </summary>
	public interface IHttpRequestProcessor
	{
		void ProcessHttpRequest(string method, Uri url, NameValueCollection headers, Stream body,
			IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, Stream output, AuthInfo authInfo, User user);
	}
}
