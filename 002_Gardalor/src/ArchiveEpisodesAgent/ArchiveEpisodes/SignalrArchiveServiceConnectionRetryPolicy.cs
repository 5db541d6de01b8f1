/*
 * Supplies the SignalR automatic reconnect schedule, with three attempts waiting 10, 20 and 30
 * seconds.
 */
using System;
using Microsoft.AspNetCore.SignalR.Client;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal class SignalrArchiveServiceConnectionRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            switch (retryContext.PreviousRetryCount)
            {
                case 0:
                    return TimeSpan.FromSeconds(10);
                
                case 1:
                    return TimeSpan.FromSeconds(20);
                
                case 2:
                    return TimeSpan.FromSeconds(30);
                
                default:
                    // Returning null tells SignalR to stop, so when PreviousRetryCount reaches 3
                    // no fourth attempt is made and the connection closes.
                    return default(TimeSpan?);
            }
        }
    }
}
