using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Gardalor.IpDevices.Util;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;


namespace Gardalor.Config
{
	/// <summary>
	/// Per-stream camera settings. Parameters are created for the stream type passed in.
	/// </summary>
	[Serializable]
	[SerializationMarker]
	public class CameraStreamSettings
	{
		private SubStreamParameters _parameters;
		private RotationModes _rotationMode;
		private HashSet<CameraStreamRole> _streamRoles = new HashSet<CameraStreamRole>();
		private bool _isEnabled;

		public CameraStreamSettings(StreamTypes streamType)
		{
			_parameters = new SubStreamParameters(streamType);
		}

        public bool IsEnabled
        {
            get => _isEnabled;
            set => _isEnabled = value;
        }

		public SubStreamParameters Parameters
		{
			get { return _parameters; }
			set { _parameters = value; }
		}

		public RotationModes RotationMode
		{
			get => _rotationMode;
			set => _rotationMode = value;
		}

		public HashSet<CameraStreamRole> StreamRoles => _streamRoles;

		/// <summary>
		/// Swaps in a fresh copy of the role set before writing. Code that still holds the old
		/// StreamRoles reference no longer affects this object.
		/// </summary>
		[OnSerializing]
		private void OnSerializingdMethod(StreamingContext context)
		{
			_streamRoles = new HashSet<CameraStreamRole>(_streamRoles);
		}

	}
}
