/*
 * Attribute that records one ActionTarget value, set by its constructor and kept in the public
 * Target field.
 */
using System;
using System.Security.Permissions;

namespace Gardalor.Action_
{
    public class ActionTargetHost : Attribute
    {
        public ActionTarget Target;
        public ActionTargetHost(ActionTarget target)
        {
            Target = target;
        }
    }
}
