/*
 * Hosted background loop that logs a heartbeat message once per second until the host signals
 * stopping.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ArchiveEpisodesAgent
{
    public class Worker : BackgroundService
    {
        private readonly ILogger<Worker> _logger;

        public Worker(ILogger<Worker> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogInformation("Service working {time}", DateTimeOffset.Now);
                try
                {
                    // Delay throws when the token is cancelled mid-wait; catching it exits the
                    // loop at once instead of faulting the task.
                    await Task.Delay(1000, stoppingToken);
                }
                catch(OperationCanceledException)
                {
                    break;
                }
            }
        }
    }
}
