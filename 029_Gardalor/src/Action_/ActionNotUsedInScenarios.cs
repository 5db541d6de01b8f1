/*
 * Attribute that carries no data; its presence on a target is all it records.
 */
using System;
using System.Security.Permissions;

namespace Gardalor.Action_
{
    public class ActionNotUsedInScenarios : Attribute
    {
        public ActionNotUsedInScenarios()
        {
        }
    }
}
