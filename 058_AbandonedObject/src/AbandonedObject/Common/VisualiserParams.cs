/*
 * Holds the single display flag passed to a scenario for abandoned-object visualisation; it is on
 * by default.
 */
using System;
using PluginContracts;

namespace AbandonedObject.Common
{
    /// <summary>
    /// Параметры Видеоаналитики оставленных предметов, которые будут переданы в сценарий
    /// </summary>
    [PluginType]
    [Serializable]
    public class VisualiserParams
    {
        /// <summary>
        /// Необходимость отображения
        /// </summary>
        private bool _showResult = true;

        /// <summary>
        /// Необходимость отображения
        /// </summary>
        public bool ShowResult
        {
            get
            {
                return _showResult;
            }
            set
            {
                this._showResult = value;
            }
        }

		/// <summary>
		/// The constructor is private, so Create is the only way to build one outside the class;
		/// each call returns a new instance with ShowResult true.
		/// </summary>
		public static VisualiserParams Create()
		{
			return new VisualiserParams();
		}

	    private VisualiserParams()
	    {
		    
	    }
	}
}
