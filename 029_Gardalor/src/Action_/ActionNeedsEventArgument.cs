/*
 * Attribute that carries no data; its presence on a target is all it records.
 */
using System;

namespace Gardalor.Action_
{
    public class ActionNeedsEventArgument : Attribute
    {
        public ActionNeedsEventArgument()
        {
        }
    }
}
