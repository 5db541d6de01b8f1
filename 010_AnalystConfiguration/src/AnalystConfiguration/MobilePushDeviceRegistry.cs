/*
 * Keeps the push device list in memory, loaded once from PushSettingsStore when the registry is
 * built and written back in full after each subscribe or unsubscribe. Devices are matched by
 * Token. Every read or write of the list happens under _locker, so each save serializes one
 * consistent state. Both change methods return the store's save result.
 */
extern alias rp055;
using System.Collections.Generic;
using System.Linq;
using MobilePushDeviceInfo = rp055::Gardalor.MobilePushDeviceInfo;

namespace AnalystConfiguration
{
    public class MobilePushDeviceRegistry : EventUtilities.IMobilePushDeviceRegistry, AccessRules.IAccessRule, rp055::RequestProcessors.IMobilePushService
    {
        private readonly List<MobilePushDeviceInfo> _mobilePushDeviceInfoList;
        private readonly PushSettingsStore _mobileDevicesConfigStorage = new PushSettingsStore();
        /// <summary>
        /// Guards the list. Devices hands out a copy, so callers can enumerate it without holding
        /// this lock.
        /// </summary>
        private readonly object _locker = new object();

        public IEnumerable<MobilePushDeviceInfo> Devices()
        {
            lock (_locker)
            {
                return _mobilePushDeviceInfoList.ToList();
            }
        }

        public bool IsDeviceSubscribed(MobilePushDeviceInfo mobilePushDeviceInfo)
        {
            lock (_locker)
            {
                // Only Token is compared, ignoring case under the invariant culture, so "AbC" and
                // "abc" count as the same device whatever the other fields hold.
                return _mobilePushDeviceInfoList
                    .Exists(x => string.Equals(x.Token, mobilePushDeviceInfo.Token, System.StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool SubscribeDevice(MobilePushDeviceInfo mobilePushDeviceInfo)
        {
            if (IsDeviceSubscribed(mobilePushDeviceInfo))
            {
                lock (_locker)
                {
                    // The new info is added only after an old entry is removed. A resubscribed
                    // device therefore takes its new fields and moves to the end of the list.
                    if (_mobilePushDeviceInfoList.RemoveAll(x => x.Token == mobilePushDeviceInfo.Token) > 0)
                    {
                        _mobilePushDeviceInfoList.Add(mobilePushDeviceInfo);
                    }

                    return _mobileDevicesConfigStorage.SaveDevices(_mobilePushDeviceInfoList);
                }
            }
            else
            {
                lock (_locker)
                {
                    _mobilePushDeviceInfoList.Add(mobilePushDeviceInfo);

                    return _mobileDevicesConfigStorage.SaveDevices(_mobilePushDeviceInfoList);
                }
            }
        }

        public bool UnsubscribeDevice(MobilePushDeviceInfo mobilePushDeviceInfo)
        {
            if (!IsDeviceSubscribed(mobilePushDeviceInfo))
            {
                // Removing an unknown token counts as success and leaves the file untouched.
                return true;
            }

            lock (_locker)
            {
                _mobilePushDeviceInfoList.RemoveAll(x => string.Equals(x.Token, mobilePushDeviceInfo.Token, System.StringComparison.InvariantCultureIgnoreCase));
                return _mobileDevicesConfigStorage.SaveDevices(_mobilePushDeviceInfoList);
            }
        }

        public MobilePushDeviceRegistry()
        {
            lock (_locker)
            {
                // The store gives an empty list when the file is missing or unreadable, so the
                // list is never null after construction.
                _mobilePushDeviceInfoList = _mobileDevicesConfigStorage.LoadMobilePushSettings();
            }
        }
    }
}
