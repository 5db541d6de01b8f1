/*
 * Supplies camera network port names and descriptions as read-only static properties nested in
 * CameraStrings.CameraNetworkPortStrings. Each getter asks the localization store singleton for a
 * key under "Plugins.Cameras.NetworkPorts.", a prefix built from neither class name, and repeats
 * the lookup on every read. Most ports come as a Comment and Name pair in alphabetical order, but
 * several keys differ from their property names in spelling or casing, so search by key text to
 * locate an entry. Both nested classes are partial, and a duplicate name in any part fails to
 * compile.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class CameraStrings
        {
            public static partial class CameraNetworkPortStrings
            {
                    /// <summary>
                    /// Each pair reads two independent keys; the Comment text is not derived from
                    /// the Name text, so a new port needs both entries to show both texts.
                    /// </summary>
                    public static string FtpPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.FtpPortComment");

                    public static string FtpPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.FtpPortName");

                    public static string HttpPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.HttpPortComment");

                    public static string HttpPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.HttpPortName");

                    public static string J2000ControlPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.J2000ControlPortComment");

                    public static string J2000ControlPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.J2000ControlPortName");

                    /// <summary>
                    /// This pair breaks the Comment/Name suffix pattern: one key has no suffix at
                    /// all, though each key still repeats its property name exactly.
                    /// </summary>
                    public static string KameronVSeriesVideo => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.KameronVSeriesVideo");

                    public static string KameronVSeriesVideoPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.KameronVSeriesVideoPortName");

                    /// <summary>
                    /// These two keys spell their middle segment with underscores and different
                    /// capitals than the property names, so renaming the property leaves the lookup
                    /// untouched and a search by property name won't find the resource entry.
                    /// </summary>
                    public static string LtvIcdmxExxxDataPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.LTV_ICDMx_Exxx_DataPortComment");

                    public static string LtvIcdmxExxxDataPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.LTV_ICDMx_Exxx_DataPortName");

                    public static string LtvNvrDataPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.LtvNvrDataPortComment");

                    public static string LtvNvrDataPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.LtvNvrDataPortName");

                    /// <summary>
                    /// Unlike most entries this one has no Name or Comment suffix and no matching
                    /// Comment property beside it.
                    /// </summary>
                    public static string MainRtspPort => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.MainRtspPort");

                    public static string OmnyControlPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.OmnyControlPortComment");

                    public static string OmnyControlPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.OmnyControlPortName");

                    /// <summary>
                    /// Here the name side has no Name suffix while its description keeps the
                    /// Comment suffix, so the pair cannot be found by appending Name to a shared
                    /// stem.
                    /// </summary>
                    public static string OnvifPort => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.OnvifPort");

                    public static string OnvifPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.OnvifPortComment");

                    public static string PtzPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.PtzPortComment");

                    public static string PtzPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.PtzPortName");

                    /// <summary>
                    /// Three Comment keys follow before a single RtspPortName, so the alternative
                    /// and main descriptions share no Name property in this list.
                    /// </summary>
                    public static string RtspAlternativePortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.RtspAlternativePortComment");

                    public static string RtspMainPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.RtspMainPortComment");

                    public static string RtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.RtspPortComment");

                    public static string RtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.RtspPortName");

                    /// <summary>
                    /// In this group the property names write the codec part in mixed case while
                    /// their keys use capitals for MJPEG and MPEG4 and keep H264 as is, so the two
                    /// spellings must be kept apart when editing.
                    /// </summary>
                    public static string SimpleIPH264AlternativeRtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPH264AlternativeRtspPortComment");

                    public static string SimpleIPH264AlternativeRtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPH264AlternativeRtspPortName");

                    public static string SimpleIPH264MainRtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPH264MainRtspPortComment");

                    public static string SimpleIPH264MainRtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPH264MainRtspPortName");

                    public static string SimpleIPMjpegRtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMJPEGRtspPortComment");

                    public static string SimpleIPMjpegRtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMJPEGRtspPortName");

                    public static string SimpleIPMpeg4AlternativeRtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMPEG4AlternativeRtspPortComment");

                    public static string SimpleIPMpeg4AlternativeRtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMPEG4AlternativeRtspPortName");

                    public static string SimpleIPMpeg4MainRtspPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMPEG4MainRtspPortComment");

                    public static string SimpleIPMpeg4MainRtspPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SimpleIPMPEG4MainRtspPortName");

                    /// <summary>
                    /// From here the keys return to the regular form, each being the property name
                    /// unchanged.
                    /// </summary>
                    public static string SoundTransmitPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SoundTransmitPortComment");

                    public static string SoundTransmitPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.SoundTransmitPortName");

                    public static string TrueIpDoorPhoneLocalUdpControlPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.TrueIpDoorPhoneLocalUdpControlPortComment");

                    public static string TrueIpDoorPhoneLocalUdpControlPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.TrueIpDoorPhoneLocalUdpControlPortName");

                    /// <summary>
                    /// Like the earlier suffix-less pair, one of these two keys carries no Comment
                    /// or Name suffix.
                    /// </summary>
                    public static string Vesta6xxxDetection => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.Vesta6xxxDetection");

                    public static string Vesta6xxxDetectionPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.Vesta6xxxDetectionPortName");

                    public static string VisionhitechEventPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.VisionhitechEventPortComment");

                    public static string VisionhitechEventPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.VisionhitechEventPortName");

                    /// <summary>
                    /// The last two pairs follow the usual pattern; keeping new entries in
                    /// alphabetical order of property name keeps each Comment next to its Name.
                    /// </summary>
                    public static string WapaAuthPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.WapaAuthPortComment");

                    public static string WapaAuthPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.WapaAuthPortName");

                    public static string WapaDataPortComment => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.WapaDataPortComment");

                    public static string WapaDataPortName => LocalizationStore.GetInstance().GetString("Plugins.Cameras.NetworkPorts.WapaDataPortName");
            }
        }
    }
}
