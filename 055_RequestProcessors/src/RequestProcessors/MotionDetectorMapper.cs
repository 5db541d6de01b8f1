/*
 * Converts a SecChannel's camera settings into REST JSON objects, and applies REST motion detector
 * settings back onto the channel. ConnectionSettingsMapper only reads the channel.
 * MotionDetectorMapper reads it in CreateMotionDetectorSettings and changes it in
 * ApplyMotionDetectorSettings. An apply call first puts the channel into Custom mode if needed. It
 * then copies each nullable request field only when it has a value, so omitted fields keep their
 * current setting. Next it reconciles the zone list against the request by Id. Last, it checks
 * whether any of the camera model's analytics entries reports human detection.
 */
using Gardalor;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using MdConfigModes = Logging.MdConfigModes;
using JsonObjects = Gardalor.ClientServer.Rest.Channels.JsonObjects;

namespace RequestProcessors
{
	public class ConnectionSettingsMapper
	{
        /// <summary>
        /// Builds one block per stream type (Main, Alternative, SecondAlternative,
        /// ThirdAlternative), each read by indexing StreamsSettings. The main and alternative
        /// values are also copied into the flat top-level fields, so both shapes carry the same
        /// data.
        /// </summary>
        public JsonObjects.RestConnectionSettings CreateConnectionSettings(SecChannel c)
        {
            var restStreamsSettings = new JsonObjects.RestStreamsSettings
            {
                MainStreamSettings = new JsonObjects.RestStreamSettings()
                {
                    VideoStreamEnabled = c.StreamsSettings[StreamTypes.Main].IsEnabled,
                    VideoFormat = c.StreamsSettings[StreamTypes.Main].Parameters.StreamFormat,
                    VideoAdditionalParams = c.StreamsSettings[StreamTypes.Main].Parameters.AdditionalParams,
                    RotationMode = c.StreamsSettings[StreamTypes.Main].RotationMode,
                    Roles = c.StreamsSettings[StreamTypes.Main].StreamRoles.ToList()
                },
                AlternativeStreamSettings = new JsonObjects.RestStreamSettings()
                {
                    VideoStreamEnabled = c.StreamsSettings[StreamTypes.Alternative].IsEnabled,
                    VideoFormat = c.StreamsSettings[StreamTypes.Alternative].Parameters.StreamFormat,
                    VideoAdditionalParams = c.StreamsSettings[StreamTypes.Alternative].Parameters.AdditionalParams,
                    RotationMode = c.StreamsSettings[StreamTypes.Alternative].RotationMode,
                    Roles = c.StreamsSettings[StreamTypes.Alternative].StreamRoles.ToList()
                },
                SecondAlternativeStreamSettings = new JsonObjects.RestStreamSettings()
                {
                    VideoStreamEnabled = c.StreamsSettings[StreamTypes.SecondAlternative].IsEnabled,
                    VideoFormat = c.StreamsSettings[StreamTypes.SecondAlternative].Parameters.StreamFormat,
                    VideoAdditionalParams = c.StreamsSettings[StreamTypes.SecondAlternative].Parameters.AdditionalParams,
                    RotationMode = c.StreamsSettings[StreamTypes.SecondAlternative].RotationMode,
                    Roles = c.StreamsSettings[StreamTypes.SecondAlternative].StreamRoles.ToList()
                },
                ThirdAlternativeStreamSettings = new JsonObjects.RestStreamSettings()
                {
                    VideoStreamEnabled = c.StreamsSettings[StreamTypes.ThirdAlternative].IsEnabled,
                    VideoFormat = c.StreamsSettings[StreamTypes.ThirdAlternative].Parameters.StreamFormat,
                    VideoAdditionalParams = c.StreamsSettings[StreamTypes.ThirdAlternative].Parameters.AdditionalParams,
                    RotationMode = c.StreamsSettings[StreamTypes.ThirdAlternative].RotationMode,
                    Roles = c.StreamsSettings[StreamTypes.ThirdAlternative].StreamRoles.ToList()
                }
            };

            // DirectNetworkConnectionToCameraEnabled is the inverse of IsProxyEnabled. Each
            // ExternalNetworkPorts entry keeps its dictionary key as DefaultPortValue beside the
            // port value actually used.
            return new JsonObjects.RestConnectionSettings()
            {
                Hostname = c.Ip,
                IsSecureConnectionEnabled = c.IsSecureConnectionEnabled,
                Login = c.Login,
                Password = c.Password,
                ModelId = c.DevTypeId,
                AltVideoStreamEnabled = c.StreamsSettings[StreamTypes.Alternative].IsEnabled,
                MainVideoStreamFormat = c.StreamsSettings[StreamTypes.Main].Parameters.StreamFormat,
                AltVideoStreamFormat = c.StreamsSettings[StreamTypes.Alternative].Parameters.StreamFormat,
                SoundReceivingEnabled = c.IsSoundOn,
                PtzEnabled = c.IsPTZ,
                Ipv6Enabled = c.IsIpv6Enabled,
                MultiChannelServerEnabled = c.IsMultiChannelServer,
                MultiChannelServerChannelNum = c.ChannelNum,
                IoProcessingEnabled = c.IsIOProcessingOn,
                SoundTransmittingEnabled = c.IsTransmitSoundOn,
                ExternalNetworkPorts = c.ExternalNetworkPorts.Select(x => new JsonObjects.RestExternalNetworkPortInfo()
                {
                    DefaultPortValue = x.Key,
                    PortValue = x.Value.PortValue,
                    IsExternallyDefined = x.Value.IsExternallyDefined,
                }).ToList(),
                SoundVolume = c.SoundVolume,
                MainVideoAdditionalParams = c.StreamsSettings[StreamTypes.Main].Parameters.AdditionalParams,
                AltVideoAdditionalParams = c.StreamsSettings[StreamTypes.Alternative].Parameters.AdditionalParams,
                MainStreamRotationMode = c.StreamsSettings[StreamTypes.Main].RotationMode,
                AltStreamRotationMode = c.StreamsSettings[StreamTypes.Alternative].RotationMode,
                DirectNetworkConnectionToCameraEnabled = !c.IsProxyEnabled,
                GpuClientVideoDecodingEnabled = c.IsUseDXVA,
                AlternativeVideoDecoderEnabled = c.IsUseAlternativeDecoder,
                StreamsSettings = restStreamsSettings,
            };
        }
    }

	public class MotionDetectorMapper
	{
        /// <summary>
        /// DetectOnlyIndependentFrames is reported true only in Custom mode with both the optimized
        /// flag and UseOnlyIFrame set. CustomFpsEnabled needs Custom mode with IsUseAnalyzeTemp set
        /// and the optimized flag off. CustomFpsValue is returned whatever the mode.
        /// </summary>
        public JsonObjects.RestMotionDetectorSettings CreateMotionDetectorSettings(SecChannel c)
        {
            var restSettings = new JsonObjects.RestMotionDetectorSettings()
            {
                BuildInCameraDetectorEnabled = c.IsCamMDEnabled,
                GenerationOfEventMotionStartAndEndEnabled = c.MotionStartEndEventEnabled,
                DetectOnlyIndependentFrames = c.MdConfigMode == MdConfigModes.Custom && c.IsUseOprimizedAnalyzeTemp && c.UseOnlyIFrame,
                CustomFpsEnabled = c.MdConfigMode == MdConfigModes.Custom && !c.IsUseOprimizedAnalyzeTemp && c.IsUseAnalyzeTemp,
                CustomFpsValue = c.AnalyzeTemp,
                Zones = c.Zones.Select(ConvertToRestZone).ToList(),
            };

            // Runs after Zones is filled, because it writes the channel-wide minimum object size
            // into the first zone.
            RestSettingsForAnySecureObject(c, restSettings);

            return restSettings;
        }

	    public void ApplyMotionDetectorSettings(SecChannel c, JsonObjects.RestMotionDetectorSettings d)
	    {
	        // Must run first: a channel not yet in Custom mode has its zones replaced by a single
	        // zone before the request's flags and zones are applied.
	        CheckAndConvertIfNewModeRequired(c);

	        if (d.BuildInCameraDetectorEnabled.HasValue)
	            c.IsCamMDEnabled = d.BuildInCameraDetectorEnabled.Value;
	        if (d.GenerationOfEventMotionStartAndEndEnabled.HasValue)
	            c.MotionStartEndEventEnabled = d.GenerationOfEventMotionStartAndEndEnabled.Value;

	        // The three flags IsUseOprimizedAnalyzeTemp, UseOnlyIFrame and IsUseAnalyzeTemp
	        // together encode one frame-analysis mode. Setting one mode to true clears the flags
	        // that conflict with it.
	        if (d.DetectOnlyIndependentFrames.HasValue)
	        {
	            c.UseOnlyIFrame = d.DetectOnlyIndependentFrames.Value;
	            if (d.DetectOnlyIndependentFrames == true)
	            {
	                c.IsUseOprimizedAnalyzeTemp = true;
	                c.IsUseAnalyzeTemp = false;
	            }
	        }

	        // Handled after independent frames, so when a request sets both options to true,
	        // custom fps wins. Trace: after the first block, UseOnlyIFrame=true and
	        // optimized=true. This block then sets IsUseAnalyzeTemp=true, optimized=false and
	        // UseOnlyIFrame=false.
	        if (d.CustomFpsEnabled.HasValue)
	        {
	            c.IsUseAnalyzeTemp = d.CustomFpsEnabled.Value;
	            if (d.CustomFpsEnabled == true)
	            {
	                c.IsUseOprimizedAnalyzeTemp = false;
	                c.UseOnlyIFrame = false;
	            }
	        }

	        if (d.CustomFpsValue.HasValue)
	        {
	            var customFpsValue = d.CustomFpsValue.Value;
	            // Values below Limits.Tuning.RetryCount are raised to it rather than rejected.
	            // Values above it are stored unchanged.
	            if (customFpsValue < Limits.Tuning.RetryCount)
	                customFpsValue = Limits.Tuning.RetryCount;
	            c.AnalyzeTemp = customFpsValue;
	        }

	        // If neither mode is on, for example after a request sets both options to false, the
	        // channel falls back to optimized analysis with the other two flags cleared.
	        if (!c.UseOnlyIFrame && !c.IsUseAnalyzeTemp)
	        {
	            c.IsUseOprimizedAnalyzeTemp = true;
	            c.UseOnlyIFrame = false;
	            c.IsUseAnalyzeTemp = false;
	        }

	        // Zones are reconciled before the capability check, so when that check throws, every
	        // change made above is already on the channel.
	        RestSettingsForZones(c, d);
	        CheckAndDisableCarOrHuman(c, d);
	    }

	    private static void RestSettingsForAnySecureObject(SecChannel c, JsonObjects.RestMotionDetectorSettings d)
	    {
	        // Applies only in OneZone mode, and only when the zone list is non-empty. Other modes
	        // keep the per-zone sizes from ConvertToRestZone.
	        if (c.MdConfigMode != MdConfigModes.OneZone)
	            return;

	        if (d.Zones.Count <= 0)
	            return;

	        d.Zones.First().MinObjHeight = c.MinObjHeight;
	        d.Zones.First().MinObjWidth = c.MinObjWidth;
        }

	    private void CheckAndConvertIfNewModeRequired(SecChannel c)
	    {
	        if (c.MdConfigMode == MdConfigModes.Custom)
	            return;

	        // Starts Custom mode with optimized analysis, the same default that
	        // ApplyMotionDetectorSettings falls back to.
	        c.MdConfigMode = MdConfigModes.Custom;
	        c.IsUseOprimizedAnalyzeTemp = true;
	        c.UseOnlyIFrame = false;
	        c.IsUseAnalyzeTemp = false;

	        // Loops over a copy, so RemoveZone does not change the sequence being walked.
	        foreach (var zoneDef in c.Zones.ToList())
	        {
	            c.RemoveZone(zoneDef);
	        }

            // The replacement zone is named with the template and number 1. It inherits the
            // channel-wide minimum object size, so size settings carry over into Custom mode.
            var newZone = new MDZoneDef
            {
                Name = string.Format(ErrorMessages.Localized.ZoneNameTemplates.GetZoneNameFormat(), 1),
                MinObjWidth = c.MinObjWidth,
                MinObjHeight = c.MinObjHeight
            };
	        c.AddZone(newZone);
	    }

	    private void CheckAndDisableCarOrHuman(SecChannel c, JsonObjects.RestMotionDetectorSettings d)
	    {
	        // Only HumanDetection is checked. One model entry for the device type reporting it is
	        // enough to enable object detection.
	        var objectDetectSupported = false;
	        var models = ServerCore.AnalyticsQueryCatalog.GetInstance().Models;
	        foreach (var model in models[c.DevTypeId].Values)
	        {
	            if (model.Capabilities.Features.HasFlag(CameraFeatures.HumanDetection))
	                objectDetectSupported = true;
	        }

	        if (!objectDetectSupported)
	        {
	            // On an unsupported model, asking to enable the camera detector is an error.
	            // Leaving it unset or false instead turns off both the camera detector and
	            // IsMotionDetectorEnabled if the camera detector was on.
	            if (d.BuildInCameraDetectorEnabled == true)
	                throw new RestParsingException("value of BuildInCameraDetectorEnabled is incorrect");

	            if (c.IsCamMDEnabled)
	            {
	                c.IsCamMDEnabled = false;
	                c.IsMotionDetectorEnabled = false;
	            }
	        }
	    }

	    private void RestSettingsForZones(SecChannel c, JsonObjects.RestMotionDetectorSettings d)
	    {
	        // A null zone list leaves the channel's zones untouched. An empty list removes every
	        // zone, because no zone Id then matches.
	        if (d.Zones == null)
	            return;

            // Removal runs before add or edit. A request zone with an empty Id can't match an
            // existing zone, so any existing zones left out of the request are still removed.
            CheckAndRemoveNoIn(c, d);

	        d.Zones.ForEach(restZone =>                                                //edit or add
	        {
	            HandleZone(c, restZone);
	        });
	    }

	    private void CheckAndRemoveNoIn(SecChannel c, JsonObjects.RestMotionDetectorSettings d)
	    {
	        // Removes every channel zone whose ZoneId appears in no request zone. ToList
	        // materialises the matches before any removal starts.
	        c.Zones.Where(zoneDef => d.Zones.All(zoneRest => zoneRest.Id != zoneDef.ZoneId)).ToList().ForEach(c.RemoveZone);
	    }

	    private JsonObjects.RestMotionDetectorZone ConvertToRestZone(MDZoneDef c)
	    {
	        return new JsonObjects.RestMotionDetectorZone()
	        {
	            Id = c.ZoneId,
	            Name = c.Name,
	            MinObjHeight = c.MinObjHeight,
	            MinObjWidth = c.MinObjWidth
	        };
	    }

	    private void HandleZone(SecChannel c, JsonObjects.RestMotionDetectorZone d)
	    {
	        // An empty Id is replaced on the request object itself with a fresh Guid. The lookup
	        // below then finds nothing, so the zone is added.
	        if (d.Id == Guid.Empty)
	            d.Id = Guid.NewGuid();

	        var existedZone = c.Zones.FirstOrDefault(def => def.ZoneId == d.Id);

	        if (existedZone == null)
	        {
	            AddZone(c, d);
	            return;
	        }

	        // Only a null or empty name is ignored. A whitespace-only name is stored on an
	        // existing zone, whereas AddZone replaces it with a generated name.
	        if (!string.IsNullOrEmpty(d.Name))
	            existedZone.Name = d.Name;
	        if (d.MinObjHeight.HasValue)
	        {
	            // Both bounds are inclusive: 0.01 and 1 are accepted, and 0.005 or 1.5 throw. A
	            // throw here leaves earlier zones in this request already applied.
	            if (d.MinObjHeight.Value < 0.01f || d.MinObjHeight.Value > 1f)
	                throw new RestParsingException(string.Format("value of {0} should be from {1} to {2}", "minObjHeight", 0.01f, 1f));
	            existedZone.MinObjHeight = d.MinObjHeight.Value;
	        }
	        if (d.MinObjWidth.HasValue)
	        {
	            if (d.MinObjWidth.Value < 0.01f || d.MinObjWidth.Value > 1f)
	                throw new RestParsingException(string.Format("value of {0} should be from {1} to {2}", "minObjWidth", 0.01f, 1f));
	            existedZone.MinObjWidth = d.MinObjWidth.Value;
	        }
	    }

	    private void AddZone(SecChannel c, JsonObjects.RestMotionDetectorZone d)
	    {
	        // The request's Id is kept, so later requests can edit this zone by that Id. Min sizes
	        // that the request leaves out keep whatever MDZoneDef defaults to.
	        var newZone = new MDZoneDef(d.Id)
	        {
	            Name = string.IsNullOrWhiteSpace(d.Name) ? GenerateNewZoneDefaultName(c) : d.Name
	        };

	        if (d.MinObjHeight.HasValue)
	        {
	            if (d.MinObjHeight.Value < 0.01f || d.MinObjHeight.Value > 1f)
	                throw new RestParsingException(string.Format("value of {0} should be from {1} to {2}", "minObjHeight", 0.01f, 1f));
	            newZone.MinObjHeight = d.MinObjHeight.Value;
	        }

	        if (d.MinObjWidth.HasValue)
	        {
	            if (d.MinObjWidth.Value < 0.01f || d.MinObjWidth.Value > 1f)
	                throw new RestParsingException(string.Format("value of {0} should be from {1} to {2}", "minObjWidth", 0.01f, 1f));
	            newZone.MinObjWidth = d.MinObjWidth.Value;
	        }

            c.AddZone(newZone);
	    }

	    private static string GenerateNewZoneDefaultName(SecChannel c)
	    {
	        // The number is the current zone count plus one. With two zones present, the new zone
	        // is formatted with 3.
	        var zoneNum = c.Zones.Count() + 1;
	        return string.Format(ErrorMessages.Localized.ZoneNameTemplates.GetZoneNameFormat(), zoneNum);
	    }
    }

	/// <summary>
	/// Plain data holder pairing a stream type with an enabled flag and a sensitivity value.
	/// </summary>
	public class StreamSensitivitySetting
	{
		public StreamTypes StreamType;
		public bool IsEnabled;
		public double Sensitivity;
	}

}
