/*
 * Answers the client version check without requiring a login. It reads client_version and
 * client_type from the parsed parameters and decides whether that client may keep working. It logs
 * the verdict and returns it together with fixed API and product version fields and the server
 * platform. The verdict starts as allowed, so a failure while deciding leaves the client allowed.
 */
using System;
using System.Xml.XPath;

using Common;
using CommonTools;
using Gardalor;
using MacroscopSdk;
using Gardalor.Config;
using ServerCore;
using Logging;

using ApplicationInfo = ServerCore.ApplicationInfo;
namespace Gardalor.ClientServer.XmlProcessors
{
    [Serializable]
    [ClientData]
    class CheckClientVersionQueryProcessor : XmlQueryProcessor, ILoggable
    {
        private static Logger logger = LoggerFactory.GetLogger("AutoUpdate");
        public CheckClientVersionQueryProcessor(string queryName) :base(queryName)
        {
        }

        /// <summary>
        /// Returning false lets XmlRequestHandler run this query without checking server_login and
        /// server_pass_hash.
        /// </summary>
        public override bool NeedAuth
        {
            get { return false; }
        }

        public override XmlQueryResult ProcessXmlQuery(dynamic queryParams)
        {
            string clientVersion= queryParams.client_version;
            // A missing client_type becomes an empty string, so the platform comparison below
            // never receives null.
            string MLogClientType = queryParams.client_type ?? String.Empty;
            if (String.IsNullOrEmpty(clientVersion))
            {
                throw new GardalorException("Not specified by the Client_Version field");
            }

            XmlQueryResult result = new XmlQueryResult(queryName, true, "");

            bool isVersionAllowed = true;
            string sLogStr = "Client (" + clientVersion + " " + MLogClientType + ") checked for updates. Results: ";
            try
            {
                // A client is forbidden only when its type matches this server's platform,
                // ignoring case, and an update is required for its version. A client of any other
                // type is always allowed.
                isVersionAllowed = (String.Compare(ApplicationInfo.GetInstance().GetPlatform(), MLogClientType, StringComparison.InvariantCultureIgnoreCase) != 0) 
                                    || !ClientUpdateInfo.IsUpdateRequired(clientVersion);
                sLogStr += isVersionAllowed ? "Allowed" : "FORBIDDEN";
                ActionLog.LogInfo(this, sLogStr);

            }
            catch(GardalorException)
            {
                // When deciding fails, the assignment above never happens, so isVersionAllowed
                // stays true and the logged line ends without a verdict.
                ActionLog.LogInfo(this, sLogStr);
            }
            catch (Exception ex)
            {
                ActionLog.LogInfo(this, sLogStr);
                ActionLog.LogError(this, ex, "Failed to get information about allowed client versions.Unknown error.HF498IOS7DS7.");
            }

            result.AddField("is_allowed", isVersionAllowed ? "1" : "0");
            result.AddField(NetworkAddressHelper.ApiVersionField, "3.6.84");
            result.AddField(NetworkAddressHelper.ProductVersionField, "1.12");
            result.AddField(NetworkAddressHelper.PlatformField, ApplicationInfo.GetInstance().GetPlatform());
            result.Msg = sLogStr;

            return result;
        }

        Logger ILoggable.LoggerInstance
        {
            get { return logger; }
        }

        string ILoggable.GetFormattedLogStr(string info)
        {
            return info;
        }
    }
}
