using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Resources;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using CydaTra.Utils;
using System.IO;
using System.Windows.Documents;
using System.Windows.Controls;

namespace CydaTra
{
    public class ArchiveFragmentsRequest
    {
		private const int BufferSize = 51200;

        private class RequestState
        {
            // This class stores the state of the request.
            public readonly StringBuilder RequestData;
            public readonly byte[] BufferRead;
            public WebRequest Request;
            public Stream ResponseStream;
            // Create Decoder for appropriate encoding type.
			public readonly Decoder StreamDecode = Encoding.UTF8.GetDecoder();
            public GotArchiveFragmentsEventHandler GotArchiveFragmentsEvent;
            public RequestState()
            {
				BufferRead = new byte[BufferSize];
                RequestData = new StringBuilder(String.Empty);
                Request = null;
                ResponseStream = null;
            }
        }

        public void GetArchiveFragmentsAsync(Dictionary<Guid, string> serverUris, string username, string password, Guid channelId, DateTime fromTime, DateTime toTime, GotArchiveFragmentsEventHandler gotArchiveFragmentsHandler, string userType)
        {
            
            foreach (Guid key in serverUris.Keys)
            {
                try
                {
                    string uri = serverUris[key];
                    if (!uri.StartsWith("http://"))
                    {
                        uri = "http://" + uri;
                    }

#if SILVERLIGHT
                    WebRequest.RegisterPrefix("http://", System.Net.Browser.WebRequestCreator.ClientHttp);
                    WebRequest.RegisterPrefix("http:", System.Net.Browser.WebRequestCreator.ClientHttp);
#endif

                    string requestUriString = string.Format("{0}/archivefragments?login={1}&password={2}&channelid={3}&fromtime={4}&totime={5}&usertype={6}",
                                           uri, Uri.EscapeDataString(username ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty), channelId, fromTime.ToString("dd.MM.yyyy H:mm:ss.fff"), toTime.ToString("dd.MM.yyyy H:mm:ss.fff"), Uri.EscapeDataString(userType ?? string.Empty));
                    Uri serverUri = new Uri(requestUriString);

                    HttpWebRequest request = (HttpWebRequest)WebRequestFactory.Create(serverUri);
                    ArchiveFragmentsRequest.RequestState rs = new ArchiveFragmentsRequest.RequestState
                    {
                        Request = request,
						GotArchiveFragmentsEvent = gotArchiveFragmentsHandler,
                    };

					if (request != null)
					request.BeginGetResponse(RespCallback, rs);
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                    continue;
                }
            }

        }

        private static void RespCallback(IAsyncResult ar)
        {
			ArchiveFragmentsRequest.RequestState rs = (ArchiveFragmentsRequest.RequestState)ar.AsyncState;

            try
            {
                WebRequest request = rs.Request;
				
                WebResponse response = request.EndGetResponse(ar);
                Stream responseStream = response.GetResponseStream();
                rs.ResponseStream = responseStream;
				if (responseStream != null)
				responseStream.BeginRead(rs.BufferRead, 0, BufferSize, ReadCallBack, rs);
            }
            catch (Exception exception)
            {
                SLogger.LogException(exception);
            }
        }

        private static void ReadCallBack(IAsyncResult asyncResult)
        {
            try
            {
				ArchiveFragmentsRequest.RequestState rs = (ArchiveFragmentsRequest.RequestState)asyncResult.AsyncState;
                Stream responseStream = rs.ResponseStream;
                int read = responseStream.EndRead(asyncResult);
                if (read > 0)
                {
					char[] charBuffer = new char[BufferSize];
					if (rs.StreamDecode != null)
					rs.StreamDecode.GetChars(rs.BufferRead, 0, read, charBuffer, 0);
					rs.RequestData.Append(Encoding.UTF8.GetString(rs.BufferRead, 0, read));

					if (rs.BufferRead != null) responseStream.BeginRead(rs.BufferRead, 0, BufferSize, ReadCallBack, rs);
                }
                else
                {
                    responseStream.Close();

                    if (rs.RequestData.Length > 0)
                    {
                        string strContent; //Response
						strContent = rs.RequestData.ToString();
                        ProcessResp(rs);
                    }

                }
            }
            catch (Exception ex)
            {
                SLogger.LogException(ex);
                Console.WriteLine(ex);
            }
        }

        private static void ProcessResp(ArchiveFragmentsRequest.RequestState rs)
        {
            string respStr = rs.RequestData.ToString();
            XmlHelper xmlHelper = new XmlHelper(respStr);

            XmlSerializer fragmentsListSerializer = new XmlSerializer(typeof(FragmentsList), null, null, null, xmlHelper.NameSpace);

            int xmlBegin = respStr.IndexOf("<ArchiveFragmentsList", StringComparison.OrdinalIgnoreCase);
            if (xmlBegin < 0)
                return;

            string xmlAnswer = respStr.Substring(xmlBegin);

            XmlReader xmlReader = XmlReader.Create(new StringReader(xmlAnswer));
            if (fragmentsListSerializer.CanDeserialize(xmlReader))
            {
                object serializeObject = (fragmentsListSerializer.Deserialize(xmlReader));
                FragmentsList fragmentsList = serializeObject as FragmentsList;
                if (fragmentsList == null)
                    return;
				
				if (rs.GotArchiveFragmentsEvent != null)
				{
					rs.GotArchiveFragmentsEvent(rs, new GotArchiveFragmentsEventArgs 
											{
												Fragments = fragmentsList,
											});
				}
			}
        }
    }

	public class GotArchiveFragmentsEventArgs : EventArgs
	{
		public FragmentsList Fragments;
	}

	[XmlType("ArchiveFragmentsList")]
	public class FragmentsList
	{
		[XmlArray]
		public List<ArchiveFragment> Fragments = new List<ArchiveFragment>();
	}


	[XmlType("ArchiveFragment")]
	public class ArchiveFragment : IComparable<ArchiveFragment>
	{
		public Guid Id;
		public DateTime FromTime;
		public DateTime ToTime;

		public int CompareTo(ArchiveFragment other)
		{
			if (other == null)
				return 1;

			if (this.Id == other.Id)
				return 0;

			return this.FromTime.CompareTo(other.FromTime);
		}
	}
}
