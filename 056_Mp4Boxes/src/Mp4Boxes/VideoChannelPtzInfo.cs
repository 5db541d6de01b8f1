/*
 * Carries a channel request between threads, together with the channel settings it resolves to. A
 * ChannelRequest is created with a request type; one thread blocks in Wait while another fills
 * Config and calls Release. WaitSucceeded then tells whether the signal came within 15 seconds.
 * ChannelConfig bundles a channel index with connection and stream parameters.
 */
using Basic.Device.MultiChanneling;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
	internal class ChannelRequest
    {
		private ChannelRequestType _channelRequestType;
		private bool _isComplete;
		private ChannelConfig _validationNumbers;

		public ChannelRequestType RequestType
		{
			get { return _channelRequestType; }
			private set { _channelRequestType = value; }
		}

		public bool WaitSucceeded
		{
			get { return _isComplete; }
			private set { _isComplete = value; }
		}
		public ChannelConfig Config
		{
			get { return _validationNumbers; }
			// The public setter lets the releasing side supply the config before calling Release.
			set { _validationNumbers = value; }
		}

		/// <summary>
		/// A manual-reset event stays signalled after Release, so any later Wait returns at once
		/// with WaitSucceeded true.
		/// </summary>
		private readonly System.Threading.ManualResetEvent _receivedInfo = new System.Threading.ManualResetEvent(false);

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="channelRequestType">Тип запроса (формат потока, качество)</param>
		/// <param name="validationNumbers">Дополнительные параметры камеры</param>
		public ChannelRequest(ChannelRequestType channelRequestType, ChannelConfig validationNumbers = null)
		{
			RequestType = channelRequestType;
			Config = validationNumbers;
		}

		/// <summary>
		/// Ожидает данных о дополнительных параметрах камеры
		/// </summary>
		public void Wait()
		{
			// False after a 15-second timeout; the caller should check it before reading Config.
			WaitSucceeded = _receivedInfo.WaitOne(15 * 1000);
		}

		/// <summary>
		/// Уведомляет о поступлении данных
		/// </summary>
		public void Release()
		{
			_receivedInfo.Set();
		}

    }

	public class ChannelConfig
	{
		private int _channelNo;
		private ConnectionParameters _connectionParameters;
		private SubStreamParameters _subStreamParameters;
		private ArchiveSubStreamParameters _archiveSubStreamParameters; 

		public int ChannelIndex
		{
		    get { return _channelNo; }
		    private set { _channelNo = value; }
		}

		public ConnectionParameters Connection
		{
			get { return _connectionParameters; }
			private set { _connectionParameters = value; }
		}

		public SubStreamParameters SubStream
		{
			get { return _subStreamParameters; }
			private set { _subStreamParameters = value; }
		}
        public ArchiveSubStreamParameters ArchiveSubStream
	    {
            get { return _archiveSubStreamParameters; }
            private set { _archiveSubStreamParameters = value; }
	    }

        /// <summary>
        /// archiveSubStreamParameters defaults to null, so a config built without it leaves
        /// ArchiveSubStream null.
        /// </summary>
        public ChannelConfig(int channelNo, ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters, ArchiveSubStreamParameters archiveSubStreamParameters = null)
        {
            ChannelIndex = channelNo;
            Connection = connectionParameters;
            SubStream = subStreamParameters;
            ArchiveSubStream = archiveSubStreamParameters;
        }

		/// <summary>
		/// Sets only the index, leaving the connection and both stream parameters null.
		/// </summary>
		protected ChannelConfig(int channelNo)
		{
			ChannelIndex = channelNo;
		}
	}
}
