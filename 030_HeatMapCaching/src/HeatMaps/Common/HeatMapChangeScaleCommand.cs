using System;
using PluginContracts;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие смены масштаба
    /// </summary>
    [Serializable]
    [PluginComponent]
    public class HeatMapChangeScaleCommand
    {
        /// <summary>
        /// The command only carries the requested scale; the setter lets the value be replaced
        /// after construction.
        /// </summary>
        private Scale _scale;

        /// <summary>
        /// Масштаб
        /// </summary>
        public Scale Scale 
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Конструктор события
        /// </summary>
        /// <param name="scale">Масштаб</param>
        public HeatMapChangeScaleCommand(Scale scale)
        {
            _scale = scale;
        }
    }
}
