/*
 * Bot component contract that hands out an IPersonGroupApi instance.
 */
using EventAttachments;

namespace SmartAssistantHandlers
{
    internal interface IPersonApiProvider : IBotComponent
    {
        IPersonGroupApi GetPersonApi();
    }
}
