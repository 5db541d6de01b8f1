using System;
using System.Runtime.InteropServices;
using Framework;
using PlateRecognition.Commands;

namespace PlateDatabase
{
    /// <summary>
    /// The plate database's channel worker for the recognition module B102C212 (the module id the REST
    /// resources send car commands to), on the abstract worker base.
    /// </summary>
    [Guid("B102C212-4E53-3BA0-83A3-E761274BCBA9")]
    [WorkerModule]
    internal class PlateRecognitionWorker : PlateRecognitionModuleBase
    {
        /// <summary>
        /// Settings imports carry the recogniser's settings file, which the recognition module (068) applies;
        /// the database worker has nothing of its own to apply.
        /// </summary>
        protected override void ApplyImportSettings(ImportSettingsCommand command)
        {
        }

        /// <summary>
        /// The worker's id is its module's: the database sessions and caches are shared by module and database
        /// id, and the module's general settings are found under it.
        /// </summary>
        protected override Guid GenerateModuleId()
        {
            return GetType().GUID;
        }
    }
}
