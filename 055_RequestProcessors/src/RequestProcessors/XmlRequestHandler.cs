/*
 * Handles raw requests named xml. It reads the UTF-8 body and logs it with the password hash
 * masked. It then picks a query processor by server purpose and query_name, checks credentials
 * when that processor asks for them, runs it and writes its result back as UTF-8 XML. A response
 * is written on every path, including bad XML, an unknown query, a rejected login and a processor
 * error.
 */
using System;
using System.Text;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;

using Common;
using CommonTools;
using Gardalor;

using Gardalor.ClientServer;
using Gardalor.ClientServer.XmlProcessors;
using ServerCore;
using Logging;

namespace RequestProcessors
{
	/// <summary>
	/// ќсновной обработчик запросов переданных в xml формате.
	/// </summary>
	[RawRequestProcessorRegInfo(NeedAuth=false,NeedLicense=false,RequestName="xml",RequestProcessorType=typeof(XmlRequestHandler))]
	class XmlRequestHandler : RequestProcessorBase
	{
		/// <summary>
		/// —четчик запросов.
		/// </summary>
		private static long queryCounter = 0;
		/// <summary>
		/// ѕроизводит получение номера запроса.
		/// </summary>		
		public long GetQueryId()
        {
			return queryId;
		}

		/// <summary>
		/// Ќомер запроса.
		/// </summary>		
		private long queryId;
		private readonly Gardalor.Config.IAuthorizator authorizator;
		private readonly ArchiveQueryService archiveQueryService;

		public XmlRequestHandler(Gardalor.Config.IAuthorizator authorizator, ArchiveQueryService archiveQueryService)
		{
			this.authorizator = authorizator;
			this.archiveQueryService = archiveQueryService;
		}
		
		private static string loggerName = "XmlQueries";
		static XmlRequestHandler()
        {
			// The logger is registered with its format before GetLogger is called for the same
			// name.
			LoggerFactory.RegisterLogger(loggerName, "[%date]%n%message%n%n");
			logger = LoggerFactory.GetLogger(loggerName);
        }
		
		private static readonly Logger logger;

		protected override void AfterConstruct()
		{
			// Interlocked gives each handler instance a distinct, increasing number even when
			// requests run on several threads. WriteLog tags every entry with this number.
			queryId = System.Threading.Interlocked.Increment(ref queryCounter);
		}

		/// <summary>
		/// ¬ыполняет обработку запроса.
		/// </summary>
		public override void ProcessRequest()
		{
			try
			{
				/*
				 * 1. –азобрать запрос - он в xml
				 * …. -
				 * N. —формировать ответ, он тоже в xml
				 */
				string postPayload = "";
				//read xml
				using (StreamReader sr = new StreamReader(GetRequest().GetInputStream(), System.Text.Encoding.UTF8))
				{
					postPayload = sr.ReadToEnd();
				}
				// Masks the hash in both element and attribute form. For example,
				// <server_pass_hash>abc</server_pass_hash> is logged as
				// <server_pass_hash>***</server_pass_hash>, and server_pass_hash="abc" as
				// server_pass_hash="***".
				WriteLog(String.Format("New request: \n{0}", Regex.Replace(postPayload, "(server_pass_hash\\s*(?:>|=\\s*\"))[^<\"]*", "$1***")));


				XmlQueryResult result = new XmlQueryResult("", false, "");
				try
				{
					//consider what to return to client
					dynamic p = null;
					try
					{
						p = DynamicXmlParser.CreateFromString(postPayload);
					}
					catch (Exception)
					{
						string sMsg = "MISTAKE.Invalid XML query structure.XML is not correct in shape.";
						WriteLog(sMsg);
						result.Msg = sMsg;
						// The finally block still sends result with this message, and the outer
						// catch logs the exception.
						throw;
					}

					string userName = p.server_login;
					string userPassHash = p.server_pass_hash;
					string queryName = p.query_name;
					dynamic queryParams = p.query_params;
					result.QueryName = queryName;

                    XmlQueryProcessor qp = XmlQueryProcessor.GetXmlQueryProcessor(archiveQueryService.GetServerPurpose(), queryName);
					if (qp == null)
					{
						string sMsg = "Not found handler for request.";
						WriteLog(sMsg);
						result.Msg = sMsg;
						// Returning still runs the finally block, so the client gets a result with
						// success false and this message.
						return;
					}

					//if request needs auth, server_login server_pass_hash needs to be checked
					if (qp.NeedAuth)
					{
						if (authorizator.TryGetAuthenticatedUser(new Gardalor.AuthInfo() { UserName = userName, Password = userPassHash }) == null)
						{
                            RegisterFailedAuthentication();
							string sMsg = "The request is rejected.The specified user or password is not found.";
							WriteLog(sMsg);
							result.Msg = sMsg;
							return;
						}
					}

					try
					{
						result = qp.ProcessXmlQuery(queryParams);
						WriteLog(String.Format("Answer: \n{0}\n\n", result.ToString()));
					}
					catch (Exception ex)
					{
						string sMsg = "Error processing request.";
						WriteLog(sMsg);
						// The assignment from ProcessXmlQuery never happened, so result is still
						// the initial object with only QueryName set.
						result.Msg = sMsg + " " + ex.Message;
						throw;
					}
				}
				finally
				{
					GetResponse().SetContentType("text/xml");
					GetResponse().SetContentEncoding(System.Text.Encoding.UTF8);
					GetResponse().SetSendChunked(false);
					string sAnswer = result.ToString();
					if(String.IsNullOrEmpty(sAnswer))
					{
						sAnswer = "Empty string";
					}
					byte[] PageOutput = System.Text.Encoding.UTF8.GetBytes(sAnswer);
					// The content length is the UTF-8 byte count, which can exceed the character
					// count for non-ASCII text.
					GetResponse().SetContentLength(PageOutput.Length);
					GetResponse().GetOutputStream().Write(PageOutput, 0, PageOutput.Length);
				}
			}
			catch(Exception ex)
			{
				// Errors are logged here and not rethrown, so no exception leaves ProcessRequest.
				ActionLog.LogError(this, ex, "Error processing XML customer request.hfaurhszae887.");
			}
		}


		protected void WriteLog(string s)
		{
			logger.Write(String.Format("QueryID = {0}\r\n{1}",queryId,s));
		}
	}
}
