/*
 * Result of a records query that adds the record array to the base result. A null array throws
 * ArgumentNullException, while an empty one is accepted. The flags go to the base constructor, so
 * ErrorMessage stays null.
 */
using System;
using PlateRecognition.Common;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class GetRecordsComandResult : CarCommandResult
    {
        public readonly CarRecord[] Records;

        public GetRecordsComandResult(
            CarRecord[] records, 
            bool isCommandFail = false,
            bool isModuleLoadingFail = false
            ):base(
                isModuleLoadingFail: isModuleLoadingFail,
                isCommandFail: isCommandFail
            )
        {
            if (records == null) throw new ArgumentNullException("records");
            Records = records;
        }
    }
}
