/*
 * Tells whether a given id is subscribed for the described frame.
 */
using System;

namespace FrameDecoding
{
    internal interface ISubscriptionChecker
    {
        bool IsSubscribed(System.Guid p0, Contracts.FrameInfo p1);
    }
}
