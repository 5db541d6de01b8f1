/*
 * Retry policy that returns null for every attempt, which SignalR treats as no further automatic
 * reconnect.
 */
using Microsoft.AspNetCore.SignalR.Client;
using System;

namespace ArchiveEpisodesAgent.ArchiveEpisodes
{
    internal class SignalrArchiveServiceConnectionRetryPolicy : IRetryPolicy
    {
        public TimeSpan? NextRetryDelay(RetryContext retryContext)
        {
            return null;
        }
    }
}
