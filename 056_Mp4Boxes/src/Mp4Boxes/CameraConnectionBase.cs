/*
 * Base for camera connections. It copies the address, narrow flag and login data from
 * ConnectionParameters into protected fields and a NetworkCredential for derived classes. Start
 * and Stop do nothing by default. The capabilities getter returns a field that is never assigned
 * here, and the digital output and channel status methods throw NotImplementedException unless a
 * derived class overrides them.
 */
using System.Net;

using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
	public abstract partial class CameraConnectionBase : ArchiveReadContext.CameraDeviceContract
	{
		protected Gardalor.RealTimeFrameProviding.ConnectionParameters connectionParameters;
		protected string address;
		protected Gardalor.IpDevices.IO.DigitalOutputsCapabilities digitalOutputCapabilities;
		protected bool isNarrow;

		protected readonly CgiCommandExecutor commandRunner = new CgiCommandExecutor( false );
		protected NetworkCredential credentials = new NetworkCredential();

		protected CameraConnectionBase() { }
		/// <summary>
		/// Login and Password are copied into the credential object that is created with the field.
		/// The parameterless constructor leaves that credential empty and the other fields at their
		/// defaults.
		/// </summary>
		protected CameraConnectionBase( ConnectionParameters connectionParameters )
		{
			this.connectionParameters = connectionParameters;
			isNarrow = connectionParameters.IsNarrow;
			address = connectionParameters.Address;
			credentials.UserName = connectionParameters.Login;
			credentials.Password = connectionParameters.Password;
		}

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		/// <summary>
		/// Returns null unless a derived class assigns digitalOutputCapabilities.
		/// </summary>
		public virtual Gardalor.IpDevices.IO.DigitalOutputsCapabilities GetDigitalOutputCapabilities()
		{
			return digitalOutputCapabilities;
		}

		/// <summary>
		/// Both overloads throw by default, so only derived classes that override them support
		/// setting outputs.
		/// </summary>
		public virtual void SetDigitalOutput( int startIndex, int count )
		{
			throw new System.NotImplementedException();
		}
		
		public virtual void SetDigitalOutput( int startIndex, ArchiveReadContext.DigitalOutputCommand[] outputStates )
		{
			throw new System.NotImplementedException();
		}

		public virtual System.Collections.Generic.List<ArchiveReadContext.ChannelStatus> GetChannelStatuses()
		{
			throw new System.NotImplementedException();
		}
	}
}
