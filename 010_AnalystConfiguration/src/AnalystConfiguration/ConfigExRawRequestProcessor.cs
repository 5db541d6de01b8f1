/*
 * Answers the raw "configex" HTTP request with the caller's configuration in the requested format.
 * ProcessRequest fetches the common config, picks the user authorized by the request's
 * credentials, and builds an XmlConfig with the license info. It then serializes that config and
 * writes it as UTF-8 bytes. Any exception along the way is logged and not rethrown, so the caller
 * gets no body.
 */
using System;
using System.Text;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.XmlSerialization;
using AnalystConfiguration;
// ReSharper disable All
namespace AnalystConfiguration
{
    [RawRequestProcessorRegInfo(
        RequestName = "configex",
        NeedAuth = true,
        RequestProcessorType = typeof(ConfigExRawRequestProcessor))]
    class ConfigExRawRequestProcessor : AppEnvironment.DateTimeParser
    {
        readonly IAppServiceHost host;

        public ConfigExRawRequestProcessor(IAppServiceHost controller)
        {
            host = controller;
        }

        protected override void AfterConstruct()
        {
            // Adds CORS headers that allow any origin and any request header.
            GetResponse().AddHeader("Access-Control-Allow-Origin", "*");
            GetResponse().AddHeader("Access-Control-Allow-Headers", "*");
        }

        public override void ProcessRequest()
        {
            try
            {
                AppEnvironment.ActivityLog.Write("ConfigEx");
                // If the fetch fails this is null, so the next call throws and the catch below
                // logs it.
                CommonConfig commonConfig = GetConfigFromBackupIfNecessary();
                User user = commonConfig.GetAuthorizedUser(GetAuthInfo());

                XmlConfig xmlConfig = XmlConfigPreparer.CreateXmlConfig(commonConfig, user, host.LicenseProvider().GetLicenseInfo());
                EventUtilities.ResponseWriter xmlSerializer = EventUtilities.ResponseWriter.Create(GetRequestedFormat(), GetRequest().GetContentEncoding(), false);
                string xmlSerializedConfig = xmlSerializer.Serialize(xmlConfig);
                var xmlConfigBytes = Encoding.UTF8.GetBytes(xmlSerializedConfig);

                GetResponse().SetContentType(xmlSerializer.GetContentType());
                // The length is the UTF-8 byte count, not the string length: "é" is one character
                // but two bytes.
                GetResponse().SetContentLength(xmlConfigBytes.Length);
                GetResponse().GetOutputStream().Write(xmlConfigBytes, 0, xmlConfigBytes.Length);
            }
            catch (Exception exception)
            {
                AppEnvironment.ErrorLog.WriteException(exception, "EXC: Error when receiving HTTP configuration");
            }
        }

        CommonConfig GetConfigFromBackupIfNecessary()
        {
            CommonConfig commonConfig = null;

            try
            {
                // Passes an empty server URL and true for the priority flag; a failure is logged
                // and yields null instead of throwing.
                commonConfig = host.AuthConfigClient().GetAuthConfig(GetAuthInfo(), string.Empty, true);
            }

            catch (Exception exception)
            {
                AppEnvironment.ErrorLog.WriteException(exception, "Failed to be considered a configuration from backup");
            }
            return commonConfig;
        }
    }
}
