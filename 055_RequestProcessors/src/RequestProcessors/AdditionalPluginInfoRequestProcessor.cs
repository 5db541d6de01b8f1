/*
 * Answers a request for a plugin's extra data with at most one object. _PrepareDataForSending
 * looks up the plugin type in the analytics catalog, creates an instance and queues what its
 * GetUniversalPluginInterface returns. It then sets the flag that _WorkDone reports, whether or
 * not anything was queued.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Util;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = true, NeedSameVersion = false)]
    internal class AdditionalPluginInfoRequestProcessor : StreamedRequestProcessor<AdditionalPluginInfoRequest, object>
    {
        private readonly RequestContext2 _server;
        private readonly DataQueue<object> _dataQueue;
        private bool _workDone;

        public AdditionalPluginInfoRequestProcessor(RequestContext2 server)
        {
            // Capacity 1 is enough because this processor queues at most one answer.
            _dataQueue = new DataQueue<object>(1);
            _server = server;
            queueReader = _dataQueue;
            MaxSentObjects = 1;
        }

        protected override void _Initialize(AdditionalPluginInfoRequest request)
        {

        }

        protected override void _PrepareDataForSending(AdditionalPluginInfoRequest request)
        {
            // For an unregistered plugin id, only an error is logged and nothing is queued, so the
            // stream ends with no data.
            if (!AnalyticsQueryCatalog.Instance.PluginsInfo.ContainsKey(request.PluginId))
            {
                LoggerFactory.SafeLogError($"Requested plugin {request.PluginId} is not registered on server");
            }
            else
            {
                var type = AnalyticsQueryCatalog.Instance.PluginsInfo[request.PluginId].PluginType;
                var instance = Activator.CreateInstance(type) as AnalyticsRule;
                // If the type is not an AnalyticsRule, this empty object is still queued and sent.
                object addictionalInfo = new object();
                if (instance != null)
                {
                    // A null CmdObject selects the overload without an argument.
                    if (request.CmdObject == null)
                        addictionalInfo = instance.GetUniversalPluginInterface();
                    else
                        addictionalInfo = instance.GetUniversalPluginInterface(request.CmdObject);
                }

                _dataQueue.Enqueue(addictionalInfo);
            }
            // This is set on every path, including the unknown-plugin path, so _WorkDone turns
            // true after one pass.
            _workDone = true;

        }

        protected override bool _WorkDone => _workDone;

        protected override void _Release()
        {
        }

        protected override Exception _ValidateRequestSafe(AdditionalPluginInfoRequest request)
        {
            // When the analytics license check passes, the request is accepted without the
            // plugin-specific validation.
            if (AnalyticsFeatureSwitch.CheckLicense())
                return null;

            return _server.ValidatePluginRequest(request, ClientData);
        }
    }
}
