/*
 * Holds a balance type together with a list of subscriber keys. The list reference is stored as
 * given, so later changes the caller makes to it show through Devices.
 */
using System.Collections.Generic;
using Gardalor.Decoders.DecodingServer.ClientSide.Dxva;

namespace FrameDecoding
{
	internal class BalanceConfig
	{
		private readonly BalanceType _balanceType;

		private readonly List<SubscriberKey> _devices;

		public BalanceType BalanceType
		{
			get
			{
				return _balanceType;
			}
		}

		public List<SubscriberKey> Devices
		{
			get
			{
				return _devices;
			}
		}

		public BalanceConfig(BalanceType balanceType, List<SubscriberKey> devices)
		{
			_balanceType = balanceType;
			_devices = devices;
		}
	}
}
