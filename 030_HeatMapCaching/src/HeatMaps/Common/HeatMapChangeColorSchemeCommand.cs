using System;
using PluginContracts;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие смены цветовой схемы
    /// </summary>
    [Serializable]
    [PluginComponent]
    public class HeatMapChangeColorSchemeCommand
    {
        /// <summary>
        /// The command only carries the chosen scheme; it applies nothing itself and the setter
        /// lets a receiver replace it.
        /// </summary>
        private ImageColorScheme _scheme;

        /// <summary>
        /// Цветовая схема
        /// </summary>
        public ImageColorScheme Scheme
        {
            get { return _scheme; }
            set { _scheme = value; }
        }

        /// <summary>
        /// Конструктор события
        /// </summary>
        /// <param name="scheme">Цветовая схема</param>
        public HeatMapChangeColorSchemeCommand(ImageColorScheme scheme)
        {
            _scheme = scheme;
        }
    }
}
