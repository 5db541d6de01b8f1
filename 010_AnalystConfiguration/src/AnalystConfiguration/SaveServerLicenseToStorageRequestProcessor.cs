/*
 * Stores a server's license parameters as part of request validation. The caller's right to
 * configure is checked, then the request's license is applied to the server with the given id
 * through the config observer. ProcessRequestInternal is empty, so a null return from
 * _ValidateRequestSafe means the license has already been applied.
 */
using Gardalor.ClientServer;
using Gardalor.ConfigProviding;
using ConfigStorage.Requests;

namespace AnalystConfiguration
{
    [RequestProcessorRegInfo(NeedSameVersion = true, NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    class SaveServerLicenseToStorageRequestProcessor : RequestProcessor
    <SaveServerLicenseToStorageRequest>
    {
        private readonly AuthorizationChecker authorizationChecker;
        private readonly IServerConfigObserver serverConfigObserver;

        public   SaveServerLicenseToStorageRequestProcessor(IVideowallServerContext context)
        {
            authorizationChecker = context.VideowallStateTracker();
            serverConfigObserver = context.ConfigObserver();
        }

        protected override void ProcessRequestInternal(
            SaveServerLicenseToStorageRequest request)
        {}
        
        protected override System.Exception _ValidateRequestSafe(
            SaveServerLicenseToStorageRequest request)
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

                // Reached only when CanConfigure succeeded; the auth exception above is caught by
                // the catch below.
                serverConfigObserver.
                    ApplyLicenseParams(
                        request.License, 
                        request.ServerId);
            }
            catch(System.Exception ex)
            {
                // Any failure, including the auth one, becomes the inner exception of the returned
                // ConfigStorageException.
                return new ConfigStorageException(
                    string.Format("{0}: Error processing a query on the server.", this), ex);
            }
            return null;
        }
    }
}
