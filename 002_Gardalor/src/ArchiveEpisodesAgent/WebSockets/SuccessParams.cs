/*
 * Marker class that is marked serializable but has no members and carries no data.
 */
using System;

namespace ArchiveEpisodesAgent.WebSockets
{
    [Serializable]
    public class SuccessParams
    {
    }
}
