/*
 * Streams one storage date-time label to the client through a data queue. _ValidateRequestSafe
 * checks the caller's right to configure and captures the label from the config provider.
 * _PrepareDataForSending then enqueues that captured value and marks the work done, which
 * _WorkDone reports. The queue is created in the constructor, handed to the base through
 * queueReader, and dropped in _Release.
 */
using CommonTools.DataQueue;
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage.Common;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class GetStorageDateTimeLabelRequestProcessor : StreamedRequestProcessor
    <GetStorageDateTimeLabelRequest, DateTimeLabel>
    {
        private readonly AuthorizationChecker authorizationChecker;
        private readonly IConfigDataProvider configDataProvider;

        public   GetStorageDateTimeLabelRequestProcessor(IVideowallServerContext context)
        {
            dataQueue = 
                new CommonTools.DataQueue.DataQueue<DateTimeLabel>(
                    1, false, false);
            
            authorizationChecker = context.VideowallStateTracker();
            configDataProvider = context.ConfigDataProvider();
            // The same queue instance is given to the base as queueReader, so whatever
            // _PrepareDataForSending enqueues is what the base reads.
            queueReader = dataQueue;
        }

        protected override void _Initialize(GetStorageDateTimeLabelRequest request)
        {}

        protected override void _PrepareDataForSending(
            GetStorageDateTimeLabelRequest request)
        {
            // Enqueues the label captured during validation; if validation never stored one, the
            // field's default value is sent.
            dataQueue.Enqueue(dateTimeLabel);
            workDone = true;
        }

        protected override bool _WorkDone{ get { return workDone; } }

        protected override void _Release()
        {
            dataQueue = null;
        }
        
        private CommonTools.DataQueue.DataQueue<DateTimeLabel> dataQueue;
        private bool workDone;
        private DateTimeLabel dateTimeLabel;

        protected override System.Exception _ValidateRequestSafe(
            GetStorageDateTimeLabelRequest request)
        {
            try
            {
                if (!authorizationChecker.CanConfigure(
                    request.AuthInfo,
                    this+"  "+request.ServerUrl))
                {
                    CheckAntiFloodWhenIncorrectLoginOrPassword();
                    throw new ConfigStorageAuthException(
                        string.Format("{0}: Incorrect authorization on the repository.", this));
                }

                // The label is kept for _PrepareDataForSending; an error here, like the auth
                // failure above, is returned wrapped rather than thrown.
                dateTimeLabel = configDataProvider.GetDateTimeLabel();
            }
            catch(System.Exception ex)
            {
                return new ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
            return null;
        }
    }
}
