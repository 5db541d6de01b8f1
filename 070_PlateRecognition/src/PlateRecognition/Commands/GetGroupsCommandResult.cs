/*
 * Result of a groups query that adds the group array to the base result. A null array throws
 * ArgumentNullException, while an empty one is accepted. The flags go to the base constructor, so
 * ErrorMessage stays null.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class GetGroupsCommandResult : CarCommandResult
    {
        public readonly CarGroup[] Groups;

        public GetGroupsCommandResult(
            CarGroup[] groups, 
            bool isCommandFail = false,
            bool isModuleLoadingFail = false)
            : base(
            isModuleLoadingFail: isModuleLoadingFail,
            isCommandFail: isCommandFail
            )
        {
            if (groups == null) throw new ArgumentNullException("groups");
            Groups = groups;
        }
    }
}
