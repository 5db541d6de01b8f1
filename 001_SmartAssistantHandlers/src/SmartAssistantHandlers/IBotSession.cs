/*
 * Bot component contract exposing config, a session Guid, Refresh, and a parameterless
 * Disconnected event.
 */
using Gardalor.Config;
using EventAttachments;
using System;

namespace SmartAssistantHandlers
{
    internal interface IBotSession : IBotComponent
    {
        event Action Disconnected;

        CommonConfig GetConfig();

        Guid GetSessionId();

        void Refresh();
    }
}
