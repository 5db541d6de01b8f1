/*
 * Checks at startup whether the server controller's key handle passes BlockCipher.Pupf5W7aasf, and
 * raises a system event if the check keeps failing. MonitorApplicationStart and
 * MonitorSecondaryStart follow the same pattern. Each makes up to three checks, writes a log entry
 * after each failed check, and sleeps 10 seconds after the first and second failures. A third
 * failure, or any exception, sends a system event through HostHelpers.ReplicaMode.s5gEFM0nFP. They
 * differ only in the event sent: the first sends a ServerUcmMessageEvent, while the second sends a
 * ServerFcmMessageEvent and sets fcmSent.
 */
using System;
using System.Threading;

using Gardalor;
using Gardalor.RealTimeFrameProviding;


namespace App.Secrets
{
	internal static class ServiceWatchdog
	{
		static public Timer restartTimer;
		static public Timer heartbeatTimer;
		static public Timer reportTimer;
		static public Timer pollTimer;
		static public Timer cleanupTimer;
		static public Timer retryTimer;
		static public Timer statusTimer;
		static public Timer syncTimer;

		static public bool fcmSent = false;

		static private bool _isLicenseKeyValid() { return BlockCipher.Pupf5W7aasf(ServerController.GetInstance().GetKeyHandle()); }

		static public void MonitorApplicationStart(object activationSecurityKey)
		{
			try
			{
				// In the worst case the calling thread is blocked for about 20 seconds before the
				// event is sent. A passing check at any step returns at once.
				if (!_isLicenseKeyValid())
				{
					HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("dfgr_hqw3hk");
					Thread.Sleep(10000);

					if (!_isLicenseKeyValid())
					{
						HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("kjmae_hqw3hk");
						Thread.Sleep(10000);

						if (!_isLicenseKeyValid())
						{
							HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("jhga8_hqw3hk");
							_sendSystemEvent();
						}
					}
				}
			}
			catch (Exception ex)
			{
				HostHelpers.AppLogger.ExmRWlpQOA(ex, "iuwha_hqw3hk");

				if (ServerController.isTestServer)
				{ HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("ChS1_2"); }

				_sendSystemEvent();
			}
		}


		/// <summary>
		/// Any exception from building or sending the event is logged and swallowed, so the caller
		/// never sees a failure from this method.
		/// </summary>
		static private void _sendSystemEvent()
		{
			try
			{
				HostHelpers.ReplicaMode.s5gEFM0nFP(CoreEvent.CreateSystemEvent(new ServerUcmMessageEvent(35, Guid.NewGuid()), HostHelpers.SystemInitiators.MYCgUZDTBf(SystemInitiatorTypes.System), EventCategories.None));
			}
			catch (Exception ex)
			{
				HostHelpers.AppLogger.ExmRWlpQOA(ex, "asehgkj_jagsw3kl");
			}
		}

		static public void MonitorSecondaryStart(object activationSecurityKey)
		{
			try
			{
				if (!_isLicenseKeyValid())
				{
					HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("dfgr_kauera");
					Thread.Sleep(10000);

					if (!_isLicenseKeyValid())
					{
						HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("kjmae_kauera");
						Thread.Sleep(10000);

						if (!_isLicenseKeyValid())
						{
							HostHelpers.AppLogger.P5eRGA8CXg("Application").VeK570Na9GU("jhga8_kauera");
							_sendSystemFcm();
						}
					}
				}
			}
			catch (Exception ex)
			{
				HostHelpers.AppLogger.ExmRWlpQOA(ex, "iuwha_kauera");
				_sendSystemFcm();
			}
		}

		static private void _sendSystemFcm()
		{
			try
			{
				HostHelpers.ReplicaMode.s5gEFM0nFP(CoreEvent.CreateSystemEvent(new ServerFcmMessageEvent(), HostHelpers.SystemInitiators.MYCgUZDTBf(SystemInitiatorTypes.System), EventCategories.None));
				// Set only after s5gEFM0nFP returns without throwing.
				fcmSent = true;
			}
			catch (Exception ex)
			{
				HostHelpers.AppLogger.ExmRWlpQOA(ex, "uwagk_jagsjhsge");
			}
		}
	}
}
