/*
 * Hosted background loop that logs a timestamped message about once a second until the host asks
 * it to stop.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AgentCore
{
    public class HeartbeatWorker : BackgroundService
    {
        readonly ILogger<HeartbeatWorker> logger;

        public HeartbeatWorker(ILogger<HeartbeatWorker> logger)
        {
            this.logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                logger.LogInformation("Service working {time}", DateTimeOffset.Now);
                try
                {
                    // Passing the token ends the wait at once on shutdown, and the resulting
                    // cancellation exception breaks the loop instead of failing the service.
                    await Task.Delay(1000, stoppingToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }
    }
}
