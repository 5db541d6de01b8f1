/*
 * Serializable settings for one camera stream: an enabled flag, a rotation mode, the
 * SubStreamParameters for that stream type, and the set of roles the stream fills.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Gardalor.IpDevices.Util;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Common;


namespace Gardalor.Config
{
	[Serializable]
	[SerializationMarker]
	public class CameraStreamSettings
	{
		private SubStreamParameters _parameters;
		private RotationModes _rotationMode;
		/// <summary>
		/// Created once and exposed only through the read-only StreamRoles property, so callers
		/// change roles by editing this set, not by replacing it.
		/// </summary>
		private HashSet<CameraStreamRole> _streamRoles = new HashSet<CameraStreamRole>();
		private bool _isEnabled;

		/// <summary>
		/// The stream type goes into a new SubStreamParameters; the stream starts disabled, with
		/// the default rotation mode and no roles.
		/// </summary>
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
		/// Rebuilds the contents of the role set before writing. The StreamRoles reference
		/// stays the same, so code holding it still affects this object.
		/// </summary>
		[OnSerializing]
		private void OnSerializingdMethod(StreamingContext context)
		{
			// Copying the roles out and adding them back rehashes each one under its current hash
			// code, so roles that now compare equal are kept only once.
			var roles = new HashSet<CameraStreamRole>(_streamRoles);
			_streamRoles.Clear();
			_streamRoles.UnionWith(roles);
		}

	}
}
