using Gardalor.IpDevices.Storage.Archive;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    ///     Класс-обертка для создания архива из файловой системы удаленного устройства
    /// </summary>
    public abstract class ArchiveFragmentProvider : IArchiveQuery
    {
        /// <summary>
        ///     Параметры подключения
        /// </summary>
        protected readonly ConnectionParameters connectionParameters;

        /// <summary>
        ///     Класс-обертка для создания архива из файловой системы удаленного устройства
        /// </summary>
        protected ArchiveFragmentProvider(ConnectionParameters connectionParameters)
        {
            // Subclasses use these parameters to list and reach the files on the device.
            this.connectionParameters = connectionParameters;
        }

        /// <summary>
        ///     Получить список архивных фрагментов
        /// </summary>
        public abstract List<ArchiveFragment> GetFragments(DateTime startTime, DateTime endTime);
    }
}
