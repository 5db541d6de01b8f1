/*
 * Pairs a name, type and flag fixed at construction with settable Mode and Scale and an Updated
 * event of the inherited ChangedHandler type.
 */
using System;

namespace Telemetry
{
	public partial class PropertyBinding : ChangeNotifier
	{
		private string _name;
		private Type? _semanticType;
		private bool _successEnds;
		private PlaybackMode _mode;
		private double _scale;

		/// <summary>
		/// Mode and Scale start at their type defaults.
		/// </summary>
		public PropertyBinding(string Name, Type SemanticType, bool SuccessEnds)
		{
			_name = Name;
			_semanticType = SemanticType;
			_successEnds = SuccessEnds;
		}

		public PlaybackMode Mode
		{
			get => _mode;
			set => _mode = value;
		}

		public double Scale
		{
			get => _scale;
			set => _scale = value;
		}

		public event ChangedHandler? Updated;
	}
}
