/*
 * Serves cross-domain policy files without authentication or license. CrossDomainRequestProcessor
 * closes the input, sets an XML UTF-8 response and returns the contents of Web/crossdomain.xml
 * under the base directory when that file exists. Otherwise it returns the text from GetPolicyXml.
 * ClientAccessPolicyRequestProcessor follows the same flow and overrides only that fallback text.
 */
using Gardalor.ClientServer;
using ServerCore;
using System;
using System.IO;
using System.Text;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "clientaccesspolicy.xml", NeedAuth = false, NeedLicense = false, RequestProcessorType = typeof(ClientAccessPolicyRequestProcessor))]
    public class ClientAccessPolicyRequestProcessor : CrossDomainRequestProcessor
    {
        public ClientAccessPolicyRequestProcessor()
        {
        }

        /// <summary>
        /// Only the fallback differs. The file checked on disk is Web/crossdomain.xml for both
        /// requests, so when that file exists, its contents are also what this request returns.
        /// </summary>
        protected override string GetPolicyXml()
        {
            // The policy allows any http or https origin with any request headers, over the whole
            // site including subpaths.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>  \r\n" +
                   "<access-policy>  \r\n" +
                   "    <cross-domain-access>  \r\n" +
                   "        <policy>  \r\n" +
                   "            <allow-from http-request-headers=\"*\">  \r\n" +
                   "                <!-- IMPORTANT! Include these lines -->\r\n" +
                   "                <domain uri=\"http://*\"/>  \r\n" +
                   "                <domain uri=\"https://*\"/>  \r\n" +
                   "            </allow-from>  \r\n" +
                   "            <grant-to>  \r\n" +
                   "                <resource path=\"/\" include-subpaths=\"true\"/>  \r\n" +
                   "            </grant-to>  \r\n" +
                   "        </policy>  \r\n" +
                   "    </cross-domain-access>  \r\n" +
                   "</access-policy>";
        }
    }

    [RawRequestProcessorRegInfo(RequestName = "crossdomain.xml", NeedAuth = false, NeedLicense = false, RequestProcessorType = typeof(CrossDomainRequestProcessor))]
    public class CrossDomainRequestProcessor : RequestProcessorBase
    {
        public CrossDomainRequestProcessor()
        {
        }

        protected virtual string GetPolicyXml()
        {
            // The fallback policy allows access from any domain.
            return @"<?xml version=""1.0""?><!DOCTYPE cross-domain-policy SYSTEM ""http://www.macromedia.com/xml/dtds/cross-domain-policy.dtd""><cross-domain-policy><allow-access-from domain=""*"" /></cross-domain-policy>";
        }

        public override void ProcessRequest()
        {
            try
            {
                // The request body is never read, so the input stream is closed before the reply
                // is written.
                GetRequest().GetInputStream().Close();

                GetResponse().SetContentType("application/xml");
                GetResponse().SetContentEncoding(Encoding.UTF8);

                string accessFilePath = Path.Combine(AnalyticsFeatureSwitch.GetBaseDirectory(), "Web", "crossdomain.xml");

                byte[] buffer;

                // The file is checked and read on every request, so edits to it take effect
                // without a restart.
                if (File.Exists(accessFilePath))
                {
                    string accessFileContent = File.ReadAllText(accessFilePath);

                    buffer = Encoding.UTF8.GetBytes(accessFileContent);
                }
                else
                {
                    buffer = Encoding.UTF8.GetBytes(GetPolicyXml());
                }

                // The length is the UTF-8 byte count, not the character count, which is why it is
                // taken from the encoded buffer.
                GetResponse().SetContentLength64(buffer.Length);
                GetResponse().GetOutputStream().Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                // Failures are only logged; no error status is set here.
                LoggerFactory.LogError(ex, "Error Processing CrossDomain.xml by HTTP");
            }
        }
    }
}
