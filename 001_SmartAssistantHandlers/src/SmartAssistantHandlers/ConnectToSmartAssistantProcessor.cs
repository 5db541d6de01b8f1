/*
 * Registers a processor under the request name "connecttosmartassistant" that needs authentication
 * but no license. ProcessRequest hands the client's ConnectAsync to TaskLauncher and then answers
 * the HTTP request. Any exception thrown before a response is sent is logged and turned into a 500
 * text response.
 */
extern alias a010;
using System;
using System.Net;
using Gardalor.ClientServer;
using Gardalor.Util.TaskUtility;

namespace SmartAssistantHandlers
{
	#region ConnectToSmartAssistantProcessor
    [RawRequestProcessorRegInfo(RequestName = "connecttosmartassistant", NeedLicense = false, NeedAuth = true,
        RequestProcessorType = typeof(ConnectToSmartAssistantProcessor))]
    class ConnectToSmartAssistantProcessor : a010::AppEnvironment.DateTimeParser
    {
        private readonly ISmartAssistantClient m_smartAssistantClient;

        public ConnectToSmartAssistantProcessor(ISmartAssistantClient smartAssistantClient)
        {
            m_smartAssistantClient = smartAssistantClient;
        }

        public override void ProcessRequest()
        {
            try
            {
                // The connection work is passed as a method group, and nothing it produces reaches
                // the response.
                TaskLauncher.LaunchTask(m_smartAssistantClient.ConnectAsync, "Exception during task execution");
                // The OK response has an empty body and does not report whether ConnectAsync
                // succeeded.
                SendTextResponse(HttpStatusCode.OK, string.Empty, true);
            }
            catch (Exception _e)
            {
                // This catch only sees exceptions raised synchronously in this try block, such as
                // those from LaunchTask or the first SendTextResponse call.
                MessengerBotCommon.ErrorReporter.Log(_e, "Error querying Connect to Smart Assistant");
                SendTextResponse(HttpStatusCode.InternalServerError, "Error querying Connect to Smart Assistant", true);
            }
        }
    }
    #endregion
}
