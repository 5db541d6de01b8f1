/*
 * Answers archive interval requests by delegating to an ArchiveIntervalsCoordinator. The
 * constructor builds that coordinator from the remote receiver and the server features provider.
 * Both dependencies are null-checked before construction, so a created instance always holds a
 * coordinator. Each GetArchiveIntervalsAsync call passes its arguments through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.Archiving;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
    public class RemoteArchiveIntervalsProvider :
        IArchiveIntervalsProvider,
        IArchiveServerLocator
    {
        /// <summary>
        /// Created once in the constructor and reused for every request made through this provider.
        /// </summary>
        private readonly ArchiveIntervalsCoordinator _remoteArchiveIntervalsReceiver;

        public RemoteArchiveIntervalsProvider(
            IRemoteArchiveIntervalsReceiver remoteArchiveIntervalsReceiver,
            IServersFeaturesProvider serversFeaturesProvider)
        {
            if (remoteArchiveIntervalsReceiver == null)
            {
                throw new ArgumentNullException(nameof(remoteArchiveIntervalsReceiver));
            }

            if (serversFeaturesProvider == null)
            {
                throw new ArgumentNullException(nameof(serversFeaturesProvider));
            }

            _remoteArchiveIntervalsReceiver = new ArchiveIntervalsCoordinator(remoteArchiveIntervalsReceiver,
                serversFeaturesProvider);
        }

        public async Task<List<ArchiveDateTimeInterval>> GetArchiveIntervalsAsync(List<Guid> channels,
            DateTime fromTimeUtc,
            DateTime toTimeUtc)
        {
            // Channels and the UTC bounds go to the coordinator as given, and its list is returned
            // as is.
            return await _remoteArchiveIntervalsReceiver.GetArchiveIntervalsAsync(channels, fromTimeUtc, toTimeUtc);
        }
    }
}
