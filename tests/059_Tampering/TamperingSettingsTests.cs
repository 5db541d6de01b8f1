using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Tampering.Common;
using TamperingPluginHost;
using Xunit;

namespace Tests.Tampering
{
    public class TamperingSettingsTests
    {
        [Fact]
        public void StoredSettingsAreReadBackThroughTheBinderAndNoDetectorsMeansAll()
        {
            var defaults = TamperingSettings.GetDefaultSettings();
            Assert.Equal(TamperingType.All, defaults.EnabledDetectors);
            Assert.Equal(TamperingSensitivity.Medium, defaults.MovedCameraSensitivity);

            byte[] Store(TamperingSettings s)
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, s);
                    return stream.ToArray();
                }
            }

            var read = (TamperingSettings)new TamperingDeserializer().Deserialize(Store(new TamperingSettings(TamperingType.Defocusing, TamperingSensitivity.High, 0, 0, 0, null)));
            Assert.Equal(TamperingType.Defocusing, read.EnabledDetectors);
            Assert.Equal(TamperingSensitivity.High, read.DefocusingSensitivity);
            var none = (TamperingSettings)new TamperingDeserializer().Deserialize(Store(new TamperingSettings(TamperingType.None, 0, 0, 0, 0, null)));
            Assert.Equal(TamperingType.All, none.EnabledDetectors);
        }
    }
}
