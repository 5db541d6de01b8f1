/*
 * Background worker contract with two jobs. It picks one CommonConfig from a list of (ServerUrls,
 * CommonConfig) pairs for a given url. It also builds a ConnectionResult for moving from the
 * current config to a new one, using the user's connection information.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.Config;
using CloudMergeUtilities;
using Contracts;

namespace PeerConnectionManagement
{
    internal interface ISignalServerSelector : IBackgroundWorker
    {
        CommonConfig SelectConfig(List<Tuple<ServerUrls, CommonConfig>> configs,
                                  string url);
        ConnectionResult CreateConnection(CommonConfig currentConfig,
                                          CommonConfig newConfig,
                                          CloudUserConnectionInformation connectionInformation);
    }
}
