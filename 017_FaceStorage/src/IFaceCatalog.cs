using System.Collections.Generic;

namespace FaceStorage
{
    /// <summary>Содержит методы для получения и обработки настроек</summary>
    internal interface IFaceCatalog : ArchiveQueries.ICatalogSource
    {
        /// <summary>Осуществляет поиск параметра в секции настроек</summary>
        /// <param name="section">Секция, в которой нужно найти параметр</param>
        /// <param name="parameterName">Имя параметра</param>
        /// <returns>Настройка по секции и имени параметра</returns>
        ChannelDescriptor LookupEntry(string section, string parameterName);

        /// <summary>
        /// Enumerates every entry that LookupEntry can find by section and name.
        /// </summary>
        IEnumerable<ChannelDescriptor> GetEntries();
    }
}
