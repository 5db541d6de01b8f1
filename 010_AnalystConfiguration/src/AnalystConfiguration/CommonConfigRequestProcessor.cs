/*
 * Serves a client's common configuration as a one-object stream. _ValidateRequestSafe fetches the
 * config for the request's credentials and server URL into commonConfig, and
 * _PrepareDataForSending enqueues it for the inherited queueReader and marks the work done.
 * commonConfig is assigned only during validation, so validation must succeed before data is
 * prepared.
 */
using CommonTools.DataQueue;
using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using AnalystConfiguration;
using Gardalor.ClientServer;

// ReSharper disable All
namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(
        NeedLicense = true,
        NeedConfig = false,
        NeedAuth = true,
        CanExecuteWhenIncorrectState = false,
        NeedSameVersion = true
        )]
    class CommonConfigRequestProcessor : StreamedRequestProcessor<CommonConfigRequest, CommonConfig>
    {
        private DataQueue<CommonConfig> configQueue;
        bool workDone;
        private CommonConfig commonConfig;
        readonly IAppServiceHost host;

        public CommonConfigRequestProcessor(IAppServiceHost controller)
        {
            configQueue = new DataQueue<CommonConfig>(
                1,
                false, false);

            host = controller;
            // Shares the queue with the inherited reader, so the object enqueued in
            // _PrepareDataForSending is what gets sent; MaxSentObjects caps it at one.
            queueReader = configQueue;
            MaxSentObjects = 1;
        }

        protected override void _Initialize(CommonConfigRequest request)
        {
        }

        protected override void _PrepareDataForSending(CommonConfigRequest request)
        {
            configQueue.Enqueue(commonConfig);
            workDone = true;
            // Signals that the current thread's task is complete once the config is queued.
            AppEnvironment.TaskRunner.NotifyCompleted(AppEnvironment.ThreadContext.CurrentThreadInfo.GetCurrentThread());
        }

        protected override bool _WorkDone
        {
            get { return workDone; }
        }

        protected override void _Release()
        {
            configQueue = null;
        }

        protected override Exception _ValidateRequestSafe(CommonConfigRequest request)
        {
            try
            {
                // The last argument is true only when the client asked for ClientsHigh priority.
                var config = host.AuthConfigClient().GetAuthConfig(request.AuthInfo, request.ServerUrl,
                    request.ClientsConfigPriority == ClientsConfigPriority.ClientsHigh);

                // A null result becomes a returned error without an inner exception.
                if (config == null)
                {
                    return new ConfigStorageException(
                        $"{this}: Failed to get a single-member configuration");
                }

                commonConfig = config;
            }
            catch (ConfigStorageCorruptedException)
            {
                // Corruption and unauthenticated-server errors are rethrown unchanged rather than
                // returned.
                throw;
            }
            catch (ServerNotAuthentificatedException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Other failures are returned, not thrown, wrapped with the original as the inner
                // exception; returning null below means the request is valid.
                return new ConfigStorageException(
                    $"{this}: Error processing a query on the server.",
                    e);
            }

            return null;
        }
    }
}
