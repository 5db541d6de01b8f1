using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using ServerCore;

namespace Gardalor.ClientServer
{
    /// <summary>
    /// Asks whether an archive logic drive may be added, edited or deleted on a disk.
    /// </summary>
    [Serializable]
    public class CheckLogicDriveRequest : ServerRequest
    {
        public CheckLogicDriveRequestType checkLogicDriveRequestType;
        public ArchiveDriveSettings drive;

        [Serializable]
        public enum CheckLogicDriveRequestType
        {
            addArchiveLogikDrive,
            editArchiveLogikDrive,
            deleteArchiveLogikDrive
        }

        [Serializable]
        public enum CheckLogicDriveAnswerResult
        {
            canCreate,
            alreadyExist,
            belongsToOtherArchive,
            dublicateDrive,
            badDriveStatusType,
            configNotDeserialize,
            error
        }

        /// <summary>The answer: for which action, the result, and the drive's id when one is found on the disk.</summary>
        [Serializable]
        public class CheckLogicDriveAnswer
        {
            public CheckLogicDriveAnswer(CheckLogicDriveRequestType requestType, CheckLogicDriveAnswerResult result)
                : this(requestType, result, Guid.Empty)
            {
            }

            public CheckLogicDriveAnswer(CheckLogicDriveRequestType requestType, CheckLogicDriveAnswerResult result, Guid archiveLogicDriveId)
            {
                RequestType = requestType;
                Result = result;
                ArchiveLogicDriveId = archiveLogicDriveId;
            }

            public CheckLogicDriveRequestType RequestType { get; }
            public CheckLogicDriveAnswerResult Result { get; }
            public Guid ArchiveLogicDriveId { get; }
        }
    }
}
