using System;
using PluginContracts;

namespace HeatMaps.Common
{
    /// <summary>
    /// Событие смены видимости тепловой карты
    /// </summary>
    [Serializable]
    [PluginComponent]
    public class HeatMapChangeShowCommand
    {
        /// <summary>
        /// The command only carries the visibility flag; true and false are both passed through
        /// unchanged.
        /// </summary>
        private bool _show;

        /// <summary>
        /// Видимость тепловой карты
        /// </summary>
        public bool Show
        {
            get { return _show; }
            set { _show = value; }
        }

        /// <summary>
        /// Конструктор события
        /// </summary>
        /// <param name="show">Видимость тепловой карты</param>
        public HeatMapChangeShowCommand(bool show)
        {
            _show = show;
        }
    }
}
