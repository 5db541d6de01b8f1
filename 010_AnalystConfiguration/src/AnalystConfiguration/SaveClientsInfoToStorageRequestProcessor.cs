/*
 * Saves a server's client info label to storage as part of validation. After the caller's right to
 * configure is confirmed, the request's JSON info is set as the label of the server with the given
 * id. All failures, including the auth failure, are returned wrapped in a ConfigStorageException.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class SaveClientsInfoToStorageRequestProcessor : RequestProcessor
    <SaveClientsInfoToStorageRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;
        private readonly IServerConfigObserver serverConfigObserver;

        public   SaveClientsInfoToStorageRequestProcessor(IVideowallServerContext context)
        {
            authorizationChecker = context.VideowallStateTracker();
            serverConfigObserver = context.ConfigObserver();
        }

        protected override void ProcessRequestInternal(
            SaveClientsInfoToStorageRequest request)
        {
            //nothing to do as this = _ValidateRequestSafe
        }
        
        protected override System.Exception _ValidateRequestSafe(
            SaveClientsInfoToStorageRequest request)
        {
            try
            {
                if (!authorizationChecker.
                    CanConfigure(
                        request.AuthInfo, 
                        this+"  "+request.ServerUrl))
                {
                    CheckAntiFloodWhenIncorrectLoginOrPassword();
                    throw new ConfigStorageAuthException(
                        string.Format("{0}: Incorrect authorization on the repository.", this));
                }

                // Reached only after the rights check passes; request.JsonInfo is passed as given,
                // keyed by request.ServerId.
                serverConfigObserver.
                    SetServerLabel(
                        request.JsonInfo, 
                        request.ServerId);
            }
            catch(System.Exception ex)
            {
                // A null return below means the request is valid and the label has already been
                // set; any failure comes back as this wrapped exception.
                return new ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
            return null;
        }
    }
}
