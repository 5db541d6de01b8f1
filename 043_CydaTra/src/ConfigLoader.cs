using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Resources;
using System.Windows;

using System.Xml;

using CydaTra.ConfigObjects;
using Gardalor.Config;
using System.Net;
using CydaTra.Utils;
using System.Xml.Serialization;

using System.Windows.Documents;


using System.Runtime.InteropServices;

using System.Windows.Ink;

using System.Windows.Controls;

namespace CydaTra
{
	internal abstract class ConfigLoader : IConfigLoader
	{
		private const int BufferSize = 51200;

		private class RequestState
		{
			public object Object;
			// This class stores the state of the request.
			public readonly StringBuilder RequestData;
			public readonly byte[] BufferRead;
			public WebRequest Request;
			public Stream ResponseStream;
			// Create Decoder for appropriate encoding type.
			public readonly Decoder StreamDecode = Encoding.UTF8.GetDecoder();
			public event EventHandler<ConfigLoadedEventArgs> ConfigLoadedEvent;

			public void FireConfigLoadedEvent(ConfigLoadedEventArgs args)
			{
				if (ConfigLoadedEvent != null)
					ConfigLoadedEvent(Object, args);
			}

			public RequestState()
			{
				BufferRead = new byte[BufferSize];
				RequestData = new StringBuilder(String.Empty);
				Request = null;
				ResponseStream = null;
			}
		}

		protected abstract string GetWhoAmI();

		public event EventHandler<ConfigLoadedEventArgs> ConfigLoaded;

		public HttpWebRequest GetConfigAsync(string serveraddress, string port, string username, string company, string password, string scheme, Guid userSessionId, int networkId, string userType)
		{
			HttpWebRequest request = null;
			try
			{
#if SILVERLIGHT
				WebRequest.RegisterPrefix("http://", System.Net.Browser.WebRequestCreator.ClientHttp);
				WebRequest.RegisterPrefix("http:", System.Net.Browser.WebRequestCreator.ClientHttp);
				WebRequest.RegisterPrefix("https://", System.Net.Browser.WebRequestCreator.ClientHttp);
				WebRequest.RegisterPrefix("https:", System.Net.Browser.WebRequestCreator.ClientHttp);
#endif
				
				string requestUriString = GetConfigRequestUrl(serveraddress, port, username, company, password, scheme, userSessionId, networkId, userType);
				Uri serverUri = new Uri(requestUriString);

				request = (HttpWebRequest)WebRequestFactory.Create(serverUri);
				ConfigLoader.RequestState rs = new ConfigLoader.RequestState
				{
					Object = this,
					Request = request
				};
				rs.ConfigLoadedEvent += ConfigLoaded;

				if (request != null)
					request.BeginGetResponse(ConfigRespCallback, rs);

			}
			catch (Exception ex)
			{
				SLogger.LogException(ex);
			}	
			return request;
		}

		protected string GetConfigRequestUrl(string serveraddress, string port, string username, string company, string password, string scheme, Guid userSessionId, int networkId, string userType)
		{
			string uri = string.Format("{0}://{1}:{2}", scheme, serveraddress, port);
			string requestUriString = string.Format("{3}/configex?login={4}&password={5}&random={0}&whoami={1}&sessionid={2}&networkid={6}&usertype={7}",
												Guid.NewGuid(), GetWhoAmI(), userSessionId, uri, Uri.EscapeDataString(username ?? string.Empty), Uri.EscapeDataString(password ?? string.Empty), networkId, Uri.EscapeDataString(userType ?? string.Empty));
			return requestUriString;
		}

		private static void ConfigRespCallback(IAsyncResult ar)
		{
			ConfigLoader.RequestState rs = (ConfigLoader.RequestState)ar.AsyncState;
			try
			{
				WebRequest request = rs.Request;
				WebResponse response = request.EndGetResponse(ar);
				Stream responseStream = response.GetResponseStream();
				rs.ResponseStream = responseStream;
				if (responseStream != null)
					responseStream.BeginRead(rs.BufferRead, 0, BufferSize, ConfigReadCallBack, rs);
			}
			catch (Exception exception)
			{
				ConfigLoadedEventArgs configEvent = new ConfigLoadedEventArgs {Result = ConfigLoadedEventArgs.StatusResult.Fail};
				rs.FireConfigLoadedEvent(configEvent); 
				SLogger.LogException(exception);
			}
		}

		private static void ConfigReadCallBack(IAsyncResult asyncResult)
		{
			ConfigLoader.RequestState rs = (ConfigLoader.RequestState)asyncResult.AsyncState;
			try
			{
				Stream responseStream = rs.ResponseStream;
				int read = responseStream.EndRead(asyncResult);
				if (read > 0)
				{
					char[] charBuffer = new char[BufferSize];
					if (rs.StreamDecode != null)
						rs.RequestData.Append(charBuffer, 0, rs.StreamDecode.GetChars(rs.BufferRead, 0, read, charBuffer, 0));

					if (rs.BufferRead != null) responseStream.BeginRead(rs.BufferRead, 0, BufferSize, ConfigReadCallBack, rs);
				}
				else
				{
					if (rs.RequestData.Length > 0)
					{
						string strContent; //Response
						strContent = rs.RequestData.ToString();
						ProcessConfigResp(rs);
					}                  
					responseStream.Close();
				}
			}
			catch (Exception ex)
			{
				SLogger.LogException(ex);
				Console.WriteLine(ex);
				rs.FireConfigLoadedEvent(new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.Fail });
				if (rs.ResponseStream != null)
					rs.ResponseStream.Close();
			}
		}

		private static void ProcessConfigResp(ConfigLoader.RequestState rs)
		{
			try
			{
				ConfigLoadedEventArgs configEvent = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.Ok };

				int xmlBegin = rs.RequestData.ToString().IndexOf("<Configuration", StringComparison.OrdinalIgnoreCase);
				if (xmlBegin < 0)
				{
					ConfigLoadedEventArgs errorEvt = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.Fail };
					if (rs.RequestData.ToString().IndexOf("Incorrect login", StringComparison.OrdinalIgnoreCase) > -1)
						errorEvt = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.IncorrectLogin };
					if (rs.RequestData.ToString().IndexOf("Access denied", StringComparison.OrdinalIgnoreCase) > -1)
						errorEvt = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.MobileDenied };
					if (rs.RequestData.ToString().IndexOf("limit of simultaneous connections", StringComparison.OrdinalIgnoreCase) > -1)
						errorEvt = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.SessionLimitExcess };
					if (rs.RequestData.ToString().IndexOf("at the moment", StringComparison.OrdinalIgnoreCase) > -1)
						errorEvt = new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.SessionTimePeriodBan };

					rs.FireConfigLoadedEvent(errorEvt);
					return;
				}

				var xmlAnswer = rs.RequestData.ToString().Substring(xmlBegin);
			
				var xmlReader = XmlReader.Create(new StringReader(xmlAnswer));
				var serverConfig = new ServerConfig();

				var xmlHelper = new XmlHelper(xmlAnswer);
				ReadServers(xmlReader, serverConfig.Servers, xmlHelper.NameSpace);
				ReadChannels(xmlReader, serverConfig.AvailableChannels);
				ReadSecObjects(xmlReader, serverConfig.RootSecObject);
				serverConfig.UserGroup = ReadUserGroup(xmlReader, xmlHelper.NameSpace);

				if (serverConfig.UserGroup.CanGetTranscodedVideoFromMobileServer == false)
				{
					rs.FireConfigLoadedEvent(new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.MobileDenied });
					return;
				}

				xmlReader.Close();

				configEvent.ServerConfig = serverConfig;

				rs.FireConfigLoadedEvent(configEvent);
			}
			catch (Exception ex)
			{
				SLogger.LogException(ex);
				rs.FireConfigLoadedEvent(new ConfigLoadedEventArgs { Result = ConfigLoadedEventArgs.StatusResult.Fail });
			}
		}

		private static void ReadServers(XmlReader confReader, Dictionary<Guid, XmlServerInfo> servers, string nameSpace)
		{
			if (!confReader.ReadToFollowing("Servers"))
				return;

			string strServerInfo = confReader.ReadOuterXml().Trim(new char[] { ' ', '\n' });
			var readerServerInfo = XmlReader.Create(new StringReader(strServerInfo));
			while (readerServerInfo.ReadToFollowing("ServerInfo"))
			{
				var strSingleServer = readerServerInfo.ReadOuterXml();
				XmlSerializer xsSerializer = new XmlSerializer(typeof(XmlServerInfo), null, null, null, nameSpace);
				XmlReader xmlReader = XmlReader.Create(new StringReader(strSingleServer));
				if (!xsSerializer.CanDeserialize(xmlReader))
					continue;
				object serializeObject = (xsSerializer.Deserialize(xmlReader));
				XmlServerInfo serverInfo = serializeObject as XmlServerInfo;
				if (serverInfo == null)
				{
					continue;
				}
				if (!servers.ContainsKey(serverInfo.Id))
					servers.Add(serverInfo.Id, serverInfo);
			}
		}

		private static void ReadSecObjects(XmlReader confReader, XmlSecObjectInfo rootSecObject)
		{
			if (rootSecObject == null)
				rootSecObject = new XmlSecObjectInfo();
			
			if (!confReader.ReadToNextSibling("RootSecurityObject"))
				return;

			string strRootSecObject = confReader.ReadOuterXml().Trim(new char[] { ' ', '\n' });

			Stack<string> infos = new Stack<string>();
			infos.Push(strRootSecObject);

			Stack<XmlSecObjectInfo> objects = new Stack<XmlSecObjectInfo>();
			objects.Push(rootSecObject);

			while (infos.Count > 0)
				ReadNextSecObject(infos, objects);
		}

		private static void ReadNextSecObject(Stack<string> strInfos, Stack<XmlSecObjectInfo> objects)
		{
			var curSecObject = objects.Pop();
			var strCurrentInfo = strInfos.Pop();
			var reader = XmlReader.Create(new StringReader(strCurrentInfo));

			// Read ChildSecObjects
			if (reader.ReadToFollowing("ChildSecurityObjects"))
			{
				string strChildSecObjects = reader.ReadOuterXml().Trim(new char[] { ' ', '\n' });
				var childSecObjReader = XmlReader.Create(new StringReader(strChildSecObjects));
				while (childSecObjReader.ReadToFollowing("SecObjectInfo"))
				{
					XmlSecObjectInfo childSecObject = new XmlSecObjectInfo();
					curSecObject.ChildSecObjects.Add(childSecObject);
					childSecObject.Name = childSecObjReader.GetAttribute("Name");
					Guid id;
					Guid.TryParse(childSecObjReader.GetAttribute("Id"), out id);
					childSecObject.Id = id;
					string strChildInfo = childSecObjReader.ReadOuterXml();
					objects.Push(childSecObject);
					strInfos.Push(strChildInfo);
				}
			}

			// Read Child channels
			if (reader.ReadToFollowing("ChildChannels"))
			{
				string strChildChannels = reader.ReadOuterXml().Trim(new char[] { ' ', '\n' });
				var childChannelsReader = XmlReader.Create(new StringReader(strChildChannels));
				while (childChannelsReader.ReadToFollowing("ChannelId"))
				{
					Guid id;
					string strChildId = childChannelsReader.ReadElementContentAsString();
					Guid.TryParse(strChildId, out id);
					curSecObject.ChildChannels.Add(id);
				}
			}
		}

		private static UserGroup ReadUserGroup(XmlReader confReader, string nameSpace)
		{
			UserGroup retUserGroup = null;
			if (confReader.ReadToNextSibling("UserGroup"))
			{
				string strUserGroup = confReader.ReadOuterXml().Trim(new char[] { ' ', '\n' });

				XmlSerializer xsSerializer = new XmlSerializer(typeof(UserGroup), null, null, null, nameSpace);
				XmlReader xmlReader = XmlReader.Create(new StringReader(strUserGroup)); 
				if (xsSerializer.CanDeserialize(xmlReader))
				{
					object serializeObject = (xsSerializer.Deserialize(xmlReader));
					retUserGroup = serializeObject as UserGroup;
				}
			}
			else
			{
				retUserGroup = new UserGroup {Id = Guid.NewGuid()};
				retUserGroup.SetAllRights();
			}
			return retUserGroup;
		}

		private static void ReadChannels(XmlReader confReader, List<ChannelDescription> availableChannels)
		{
			if (!confReader.ReadToFollowing("Channels"))
				return;

			var utils = PlatformDependentCreator.Instance.GetUtils();
			string strchannels = confReader.ReadOuterXml();
			//need for normalize new line for GetChannelVideoLayout date string
			var strReader = new StringReader(strchannels.Replace("\r", "\r\n"));
			var readerchannels = XmlReader.Create(strReader);
			while (readerchannels.ReadToFollowing("ChannelInfo"))
			{
				if (readerchannels.GetAttribute("IsDisabled") != "false")
					continue;

				var strChannelId = readerchannels.GetAttribute("Id");

				var chDesc = new ChannelDescription
				{
					Id = Guid.Parse(strChannelId),
					Name = readerchannels.GetAttribute("Name"),
					Description = UnescapeString(readerchannels.GetAttribute("Description")),
					DeviceInfo = readerchannels.GetAttribute("DeviceInfo"),
					AttachedToServer = Guid.Parse(readerchannels.GetAttribute("AttachedToServer")),
					AllowedArchive = readerchannels.GetAttribute("AllowedArchive") == "true",
					IsArchivingEnabled = readerchannels.GetAttribute("IsArchivingEnabled") == "true",
					IsSoundOn = readerchannels.GetAttribute("IsSoundOn") == "true",
					IsSoundArchivingEnabled = readerchannels.GetAttribute("IsSoundArchivingEnabled") == "true",
					IsPtzOn = readerchannels.GetAttribute("IsPtzOn") == "true",
				};

				var subreader = readerchannels.ReadSubtree();
				while (subreader.ReadToFollowing("StreamInfo"))
				{
					VideoStreamFormats vsf;
					var vidStrType = subreader.GetAttribute("StreamType");
					var vidStrFormat = subreader.GetAttribute("StreamFormat");
					if (utils.TryParseEnum(vidStrFormat, out vsf))
						if (vidStrType == "Main")
							chDesc.MainStreamFormat = vsf;
						else
						{
							chDesc.AlternativetreamFormat = vsf;
						}

					RotationModes rm;
					var rotateStrType = subreader.GetAttribute("RotationMode");
					if (utils.TryParseEnum(rotateStrType, out rm))
						if (vidStrType == "Main")
							chDesc.MainStreamRotationMode = rm;
						else
						{
							chDesc.AltStreamRotationMode = rm;
						}
				}
				availableChannels.Add(chDesc);
			}
		}

		private static string UnescapeString(string str)
		{
			if(!String.IsNullOrEmpty(str))
			{
				byte[] unencodedBytes = Convert.FromBase64String(str);
				return Encoding.UTF8.GetString(unencodedBytes, 0, unencodedBytes.Length);
			}
			return string.Empty;
		}

	}
}
