/*
 * Reads the common configuration and storage id from the configuration provider on first use,
 * caches them, and lets callers force a reload. GetConfig and GetSessionId each read under a lock
 * only when their cached value is missing. A failed read is logged and yields null or Guid.Empty,
 * which the next call treats as missing and retries. Refresh rereads both values under the lock,
 * then raises Disconnected outside it. Every read builds a fresh request sender over TCP, using
 * this server's URLs and the super-user credentials from the single-server config.
 */
using System;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ConfigProviding.Requests;
using Gardalor.Network;
using SmartAssistantHandlers;

namespace SmartAssistantHandlers
{
    internal class ServerConfigCache : IBotSession, EventAttachments.IBotComponent
    {
        private readonly ISingleServerConfigReader configReader;

        /// <summary>
        /// A null value means the config was never read or the last read failed.
        /// </summary>
        private CommonConfig config;
        /// <summary>
        /// Guid.Empty means the id was never read or the last read failed.
        /// </summary>
        private Guid storageId;
        private Action disconnected;

        private readonly EventAttachments.ErrorLogger logger =
            ServiceNames.Diagnostics2;

        private readonly object syncRoot = new object();

        public ServerConfigCache(ISingleServerConfigReader reader)
        {
            configReader = reader;
        }

        /// <summary>
        /// Uses the same compare-exchange retry loop as an event with a lock-free add and remove,
        /// so concurrent subscribers are not lost.
        /// </summary>
        public event Action Disconnected
        {
            add
            {
                var current = disconnected;
                Action original;
                do
                {
                    original = current;
                    var combined = (Action) Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref disconnected, combined, original);
                } while (current != original);
            }

            remove
            {
                var current = disconnected;
                Action original;
                do
                {
                    original = current;
                    var reduced = (Action) Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref disconnected, reduced, original);
                } while (current != original);
            }
        }

        public CommonConfig GetConfig()
        {
            lock (syncRoot)
            {
                // Only a non-null config counts as cached, so a failed earlier read is attempted
                // again here.
                if (config != null)
                {
                    return config;
                }

                var sender = CreateRequestSender();
                config = ReadConfig(sender);
                return config;
            }
        }

        public Guid GetSessionId()
        {
            lock (syncRoot)
            {
                // An id of Guid.Empty, including one left by a failed read, causes a new read.
                if (storageId != Guid.Empty)
                {
                    return storageId;
                }

                var sender = CreateRequestSender();
                storageId = ReadStorageId(sender);
                return storageId;
            }
        }

        /// <summary>
        /// Refresh reuses one sender for both reads. A failed read overwrites the previously cached
        /// good value with null or Guid.Empty.
        /// </summary>
        public void Refresh()
        {
            lock (syncRoot)
            {
                var sender = CreateRequestSender();
                config = ReadConfig(sender);
                storageId = ReadStorageId(sender);
            }

            // Subscribers are notified after the lock is released. The field is read once, so
            // having no subscribers is harmless.
            disconnected?.Invoke();
        }

        /// <summary>
        /// Exceptions are logged and turned into null, so callers of GetConfig see null instead of
        /// an exception.
        /// </summary>
        private CommonConfig ReadConfig(ConfigProviderRequestSender sender)
        {
            try
            {
                return sender.GetSingleUserConfig(ClientsConfigPriority.ClientConfig);
            }
            catch (Exception ex)
            {
                logger.f9y57Vlv7Ml(ex,
                    "An error occurred while trying to read the configuration with the ECC. (22A3671F-9DDB-4E11-88E7-3E35876EF27C)");
                return null;
            }
        }

        /// <summary>
        /// Exceptions are logged and turned into Guid.Empty, the value that GetSessionId treats as
        /// not loaded.
        /// </summary>
        private Guid ReadStorageId(ConfigProviderRequestSender sender)
        {
            try
            {
                return sender.GetStorageId();
            }
            catch (Exception ex)
            {
                logger.f9y57Vlv7Ml(ex,
                    "An error occurred while attempting to read Storage ID with ECC. (E2D8A602-B8F4-4623-8627-5C18016E7B63)");
                return Guid.Empty;
            }
        }

        private ConfigProviderRequestSender CreateRequestSender()
        {
            var serverConfig = configReader.TryGetSingleServerConfig().Config;

            var serverId = configReader.TryGetServerId();

            // Picks this server's own entry by its id, and its URLs become the provider endpoints.
            var server = serverConfig.GetServer(serverId);

            var protocol = NetworkProtocol.Tcp;

            var serverUrls = server.GetServerUrls(protocol);

            var superUser = serverConfig.SuperUser;

            var superPass = serverConfig.SuperPass;

            // The sender authenticates with the super-user name and password from the same
            // single-server config.
            var authInfo = AuthInfo.CreateFromStrings(superUser, superPass);

            return new ConfigProviderRequestSender(serverUrls, authInfo, configReader);
        }
    }
}
