/*
 * Applies a REST request's connection settings to a SecChannel, checks them against what the
 * chosen device model supports, and maps a channel back to a RestConnectionSettings. Apply runs in
 * two passes. The first pass copies every field the request supplies, treating null or a missing
 * value as "leave unchanged"; nested streamsSettings values win over the older flat fields. The
 * second pass looks up the model's capabilities in DeviceCapabilities, rejects values the model
 * cannot support with RestParsingException, forces unsupported features off and repairs stream
 * formats. It then checks cross-field rules with RestConfigurationBrokenException. The channel is
 * changed in place, so a throw partway leaves the fields already written on it.
 */
using System;
using System.Linq;
using Gardalor;
using Gardalor.ClientServer.Rest.Channels.JsonObjects;
using Gardalor.Config;
using Gardalor.Rest.Exceptions;
using Gardalor.RealTimeFrameProviding;
using ConfigStorage.Rest.Configure.Exceptions;

namespace AnalystConfiguration
{
    /// <inheritdoc />
    class RestChannelSettingsApplier : EventUtilities.IChannelSettingsApplier
    {
        /// <summary>
        /// Source of every capability lookup in the second pass; each query is keyed by the
        /// channel's DevTypeId, so it must be set before any query runs.
        /// </summary>
        private readonly DeviceCapabilities _configBrirarelDevTypesProvider;

        /// <summary>
        /// The capabilities provider is stored as given and shared by every Apply call on this
        /// instance.
        /// </summary>
        public RestChannelSettingsApplier(DeviceCapabilities _configBrirarelDevTypesProvider)
        {
            this._configBrirarelDevTypesProvider = _configBrirarelDevTypesProvider;
        }

        /// <inheritdoc />
        public void Apply(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // Runs first because it sets config.DevTypeId from ModelId, and every check in the
            // dependent pass looks up capabilities by that id.
            ApplyIndependentConfiguration(config, restConnectionSettings);
            // Validates and corrects the values just written, so it must not run before the
            // independent pass.
            ApplyDependentConfiguration(config, restConnectionSettings);
        }

        /// <summary>
        /// Copies only the fields present in the request. Each nullable field or null reference
        /// means "keep the channel's current value", so a partial request updates only what it
        /// names.
        /// </summary>
        private void ApplyIndependentConfiguration(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // A null hostname keeps the current address, but a sent hostname that is empty or only
            // whitespace is rejected rather than stored.
            if (restConnectionSettings.Hostname != null)
            {
                if (string.IsNullOrWhiteSpace(restConnectionSettings.Hostname))
                {
                    throw new RestParsingException("value of hostname is empty");
                }
                config.Ip = restConnectionSettings.Hostname;
            }
            // Login and password are copied whenever they are not null, so an empty string is
            // stored and clears the value.
            if (restConnectionSettings.Login != null)
            {
                config.Login = restConnectionSettings.Login;
            }
            if (restConnectionSettings.Password != null)
            {
                config.Password = restConnectionSettings.Password;
            }
            // Unlike the optional fields, ModelId is required: Guid.Empty is rejected before it
            // reaches DevTypeId.
            var devBrirarelDevTypeId = restConnectionSettings.ModelId;

            if (devBrirarelDevTypeId == Guid.Empty)
            {
                throw new RestParsingException("value of modelId is empty");
            }

            config.DevTypeId = devBrirarelDevTypeId;

            if (restConnectionSettings.SoundReceivingEnabled.HasValue)
            {
                config.IsSoundOn = restConnectionSettings.SoundReceivingEnabled.Value;
            }

            if (restConnectionSettings.PtzEnabled.HasValue)
            {
                config.IsPTZ = restConnectionSettings.PtzEnabled.Value;
            }

            if (restConnectionSettings.Ipv6Enabled.HasValue)
            {
                config.IsIpv6Enabled = restConnectionSettings.Ipv6Enabled.Value;
            }

            if (restConnectionSettings.MultiChannelServerEnabled.HasValue)
            {
                config.IsMultiChannelServer = restConnectionSettings.MultiChannelServerEnabled.Value;
            }

            // The channel number is stored as sent; raising a value below 1 happens later, in the
            // multi-channel step of the dependent pass.
            if (restConnectionSettings.MultiChannelServerChannelNum.HasValue)
            {
                config.ChannelNum = restConnectionSettings.MultiChannelServerChannelNum.Value;
            }
           
            if (restConnectionSettings.IoProcessingEnabled.HasValue)
            {
                config.IsIOProcessingOn = restConnectionSettings.IoProcessingEnabled.Value;
            }

            if (restConnectionSettings.SoundTransmittingEnabled.HasValue)
            {
                config.IsTransmitSoundOn = restConnectionSettings.SoundTransmittingEnabled.Value;
            }

           
            // Ports and stream settings are written here so that the dependent pass can check and
            // correct them against the model.
            ApplyExternalNetworkPortsConfiguration(config, restConnectionSettings);
            SetVideoStreamSettings(config, restConnectionSettings);

            if (restConnectionSettings.SoundVolume.HasValue)
            {
                config.SoundVolume = restConnectionSettings.SoundVolume.Value;
            }

            // The request field is the inverse of the stored flag:
            // DirectNetworkConnectionToCameraEnabled = true stores IsProxyEnabled = false, and
            // false stores true.
            if (restConnectionSettings.DirectNetworkConnectionToCameraEnabled.HasValue)
            {
                config.IsProxyEnabled = !restConnectionSettings.DirectNetworkConnectionToCameraEnabled.Value;
            }
            if (restConnectionSettings.GpuClientVideoDecodingEnabled.HasValue)
            {
                config.IsUseDXVA = restConnectionSettings.GpuClientVideoDecodingEnabled.Value;
            }
            if (restConnectionSettings.AlternativeVideoDecoderEnabled.HasValue)
            {
                config.IsUseAlternativeDecoder = restConnectionSettings.AlternativeVideoDecoderEnabled.Value;
            }
            if (restConnectionSettings.IsSecureConnectionEnabled.HasValue)
            {
                config.IsSecureConnectionEnabled = restConnectionSettings.IsSecureConnectionEnabled.Value;
            }
        }

        /// <summary>
        /// Replaces the whole external port map when the request carries a port list; a null list
        /// keeps the existing map, and an empty list stores an empty map.
        /// </summary>
        private void ApplyExternalNetworkPortsConfiguration(SecChannel config,
            RestConnectionSettings restConnectionSettings)
        {
            var restExternalNetworkPortInfos = restConnectionSettings.ExternalNetworkPorts;
            if (restExternalNetworkPortInfos != null)
            {
                // Rejects repeated PortValue entries by comparing the count of distinct values
                // with the list length; for ports 8080, 8080 the distinct count is 1 against 2, so
                // it throws.
                if (restExternalNetworkPortInfos.Select(rest => rest.PortValue).Distinct().Count() !=
                    restExternalNetworkPortInfos.Count)
                {
                    throw new RestParsingException("field externalNetworkPortInfos has dublicate values");
                }
                // The map is keyed by each entry's DefaultPortValue and holds the chosen port and
                // whether it was externally defined. The duplicate check above covers PortValue
                // only.
                config.ExternalNetworkPorts =
                    restExternalNetworkPortInfos.ToDictionary(networkPortInfo => networkPortInfo.DefaultPortValue,
                        info => new ExternalNetworkPortInfo(info.PortValue, info.IsExternallyDefined));
            }
           
        }

        /// <summary>
        /// Writes per-stream enablement, format, additional params, rotation and roles. For Main
        /// and Alternative, a value in the nested streamsSettings wins and the flat legacy field is
        /// the fallback. SecondAlternative and ThirdAlternative are set only from the nested
        /// settings.
        /// </summary>
        private void SetVideoStreamSettings(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // True only when the nested stream block exists and carries VideoStreamEnabled, so a
            // block that sends only other fields does not override the flat field.
            bool IsStreamSettingsFieldExists(RestStreamSettings streamSettings)
            {
                if (streamSettings == null)
                {
                    return false;
                }

                return streamSettings.VideoStreamEnabled.HasValue;
            }
            
            var streamsSettings = restConnectionSettings.StreamsSettings;

            if (IsStreamSettingsFieldExists(streamsSettings?.AlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.Alternative].IsEnabled =
                    streamsSettings.AlternativeStreamSettings.VideoStreamEnabled.Value;
            }
            else if (restConnectionSettings.AltVideoStreamEnabled.HasValue)
            {
                // Fallback used only when the nested Alternative block is missing or has no
                // VideoStreamEnabled.
                config.StreamsSettings[StreamTypes.Alternative].IsEnabled =
                    restConnectionSettings.AltVideoStreamEnabled.Value;
            }

            // The second and third alternative streams have no flat field, so without a nested
            // value they keep their current state.
            if (IsStreamSettingsFieldExists(streamsSettings?.SecondAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.SecondAlternative].IsEnabled =
                    streamsSettings.SecondAlternativeStreamSettings.VideoStreamEnabled.Value;
            }

            if (IsStreamSettingsFieldExists(streamsSettings?.ThirdAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.ThirdAlternative].IsEnabled =
                    streamsSettings.ThirdAlternativeStreamSettings.VideoStreamEnabled.Value;
            }



            // Same null-safe presence check as above, but for VideoFormat, so a nested block
            // without a format lets the flat format field apply.
            bool IsStreamFormatExists(RestStreamSettings streamSettings)
            {
                if (streamSettings == null)
                {
                    return false;
                }

                return streamSettings.VideoFormat.HasValue;
            }
            if (IsStreamFormatExists(streamsSettings?.MainStreamSettings))
            {
                config.StreamsSettings[StreamTypes.Main].Parameters.StreamFormat = streamsSettings.MainStreamSettings.VideoFormat.Value;
            }
            else if (restConnectionSettings.MainVideoStreamFormat.HasValue)
            {
                config.StreamsSettings[StreamTypes.Main].Parameters.StreamFormat = restConnectionSettings.MainVideoStreamFormat.Value;
            }

            

            if (IsStreamFormatExists(streamsSettings?.AlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.Alternative].Parameters.StreamFormat = streamsSettings.AlternativeStreamSettings.VideoFormat.Value;
            }
            else if (restConnectionSettings.AltVideoStreamFormat.HasValue)
            {
                config.StreamsSettings[StreamTypes.Alternative].Parameters.StreamFormat = restConnectionSettings.AltVideoStreamFormat.Value;
            }
            
            
            
            if (IsStreamFormatExists(streamsSettings?.SecondAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.SecondAlternative].Parameters.StreamFormat = streamsSettings.SecondAlternativeStreamSettings.VideoFormat.Value;
            }

            if (IsStreamFormatExists(streamsSettings?.ThirdAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.ThirdAlternative].Parameters.StreamFormat = streamsSettings.ThirdAlternativeStreamSettings.VideoFormat.Value;
            }



            // Additional params use a plain null check instead of a HasValue helper; a nested
            // value wins, and otherwise the flat field applies.
            if (streamsSettings?.MainStreamSettings?.VideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.Main].Parameters.AdditionalParams = streamsSettings.MainStreamSettings.VideoAdditionalParams;
            }
            else if (restConnectionSettings.MainVideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.Main].Parameters.AdditionalParams = restConnectionSettings.MainVideoAdditionalParams;;
            }

            if (streamsSettings?.AlternativeStreamSettings?.VideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.Alternative].Parameters.AdditionalParams = streamsSettings.AlternativeStreamSettings.VideoAdditionalParams;
            }
            else if (restConnectionSettings.AltVideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.Alternative].Parameters.AdditionalParams = restConnectionSettings.AltVideoAdditionalParams;;
            }

            if (streamsSettings?.SecondAlternativeStreamSettings?.VideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.SecondAlternative].Parameters.AdditionalParams = streamsSettings.SecondAlternativeStreamSettings.VideoAdditionalParams;
            }

            if (streamsSettings?.ThirdAlternativeStreamSettings?.VideoAdditionalParams != null)
            {
                config.StreamsSettings[StreamTypes.ThirdAlternative].Parameters.AdditionalParams = streamsSettings.ThirdAlternativeStreamSettings.VideoAdditionalParams;
            }
            
            
            // Presence check for RotationMode; the same precedence applies, with a flat fallback
            // only for Main and Alternative.
            bool IsRotationModeExists(RestStreamSettings streamSettings)
            {
                if (streamSettings == null)
                {
                    return false;
                }

                return streamSettings.RotationMode.HasValue;
            }
            if (IsRotationModeExists(streamsSettings?.MainStreamSettings))
            {
                config.StreamsSettings[StreamTypes.Main].RotationMode = streamsSettings.MainStreamSettings.RotationMode.Value;
            }
            else if (restConnectionSettings.MainStreamRotationMode.HasValue)
            {
                config.StreamsSettings[StreamTypes.Main].RotationMode =
                    restConnectionSettings.MainStreamRotationMode.Value;
            }

            if (IsRotationModeExists(streamsSettings?.AlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.Alternative].RotationMode =  streamsSettings.AlternativeStreamSettings.RotationMode.Value;
            }
            else if (restConnectionSettings.AltStreamRotationMode.HasValue)
            {
                config.StreamsSettings[StreamTypes.Alternative].RotationMode =
                    restConnectionSettings.AltStreamRotationMode.Value;
            }

            if (IsRotationModeExists(streamsSettings?.SecondAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.SecondAlternative].RotationMode =  streamsSettings.SecondAlternativeStreamSettings.RotationMode.Value;
            }

            if (IsRotationModeExists(streamsSettings?.ThirdAlternativeStreamSettings))
            {
                config.StreamsSettings[StreamTypes.ThirdAlternative].RotationMode =  streamsSettings.ThirdAlternativeStreamSettings.RotationMode.Value;
            }


            // A non-null Roles list replaces the stream's roles rather than merging with them. A
            // null list keeps the old roles, and an empty list clears them, which the role check
            // at the end of Apply then rejects for any role left with no stream.
            if (streamsSettings?.MainStreamSettings?.Roles != null)
            {
                config.StreamsSettings[StreamTypes.Main].StreamRoles.Clear();
                streamsSettings.MainStreamSettings.Roles.ForEach(x => config.StreamsSettings[StreamTypes.Main].StreamRoles.Add(x));
            }
            if (streamsSettings?.AlternativeStreamSettings?.Roles != null)
            {
                config.StreamsSettings[StreamTypes.Alternative].StreamRoles.Clear();
                streamsSettings.AlternativeStreamSettings.Roles.ForEach(x =>
                    config.StreamsSettings[StreamTypes.Alternative].StreamRoles.Add(x));
            }
            if (streamsSettings?.SecondAlternativeStreamSettings?.Roles != null)
            {
                config.StreamsSettings[StreamTypes.SecondAlternative].StreamRoles.Clear();
                streamsSettings.SecondAlternativeStreamSettings.Roles.ForEach(x =>
                    config.StreamsSettings[StreamTypes.SecondAlternative].StreamRoles.Add(x));
            }
            if (streamsSettings?.ThirdAlternativeStreamSettings?.Roles != null)
            {
                config.StreamsSettings[StreamTypes.ThirdAlternative].StreamRoles.Clear();
                streamsSettings.ThirdAlternativeStreamSettings.Roles.ForEach(x =>
                    config.StreamsSettings[StreamTypes.ThirdAlternative].StreamRoles.Add(x));
            }
        }
        
        /// <summary>
        /// Runs the model-dependent checks in a fixed order. The last two check the finished
        /// channel rather than the request, so they come after every step that changes it.
        /// </summary>
        private void ApplyDependentConfiguration(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // A model the provider cannot name counts as an invalid ModelId; the check comes first
            // so the later capability lookups run only for a known model.
            if (string.IsNullOrEmpty(_configBrirarelDevTypesProvider.GetDevTypeName(config.DevTypeId)))
            {
                throw new RestParsingException(string.Format($"value of {nameof(restConnectionSettings.ModelId)} ({restConnectionSettings.ModelId}) is incorrect"));
            }
            AlternativeStreamEnabled_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            MultiChannelServerEnabled_ApplyConfiguration_If_Supported(config, restConnectionSettings);
            // This step replaces the port map written from the request in the first pass with the
            // provider's result for this model.
            EquipmentType_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            PtzEnabled_ApplyConfiguration_If_Supported(config, restConnectionSettings);
            IOTypes_ApplyConfiguration_If_Supported(config, restConnectionSettings);
            // Each stream type is checked against its own list of supported formats and is given a
            // usable format if the current one is not supported.
            MainStreamFormat_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            AlternativeStreamFormat_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            SecondAlternativeStreamFormat_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            ThirdAlternativeStreamFormat_ApplyConfiguration_If_FieldExists(config, restConnectionSettings);
            DxvaConstraints_ApplyConfiguration_CheckConfiguration(config, restConnectionSettings);
            IsSecureConnectionEnabled_ApplyConfiguration_If_Supported(config, restConnectionSettings);
            StreamRoles_ApplyConfiguration_CheckConfiguration(config, restConnectionSettings);
        }

        /// <summary>
        /// Resolves the requested enablement for each alternative stream and checks it against the
        /// model; Main is not checked here.
        /// </summary>
        private void AlternativeStreamEnabled_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // The nested VideoStreamEnabled wins when it is not null; otherwise the flat
            // AltVideoStreamEnabled is used, and both may be null.
            var fieldValue = restConnectionSettings.StreamsSettings?.AlternativeStreamSettings?.VideoStreamEnabled ?? restConnectionSettings.AltVideoStreamEnabled;
            // The error message uses the flat field's name whenever AltVideoStreamEnabled is set,
            // and otherwise the nested field name.
            var fieldName = restConnectionSettings.AltVideoStreamEnabled.HasValue ? nameof(RestConnectionSettings.AltVideoStreamEnabled) : $"{nameof(RestStreamSettings.VideoStreamEnabled)}"; 
            AlternativeStreamEnabled_ApplyConfiguration_If_CorrectField_And_DevTypeSupported(StreamTypes.Alternative, config, fieldValue, fieldName);
            // Second and third alternative streams are judged only by the nested value, so null
            // just means the stream is switched off if the model lacks it.
            AlternativeStreamEnabled_ApplyConfiguration_If_CorrectField_And_DevTypeSupported(StreamTypes.SecondAlternative, config, restConnectionSettings.StreamsSettings?.SecondAlternativeStreamSettings?.VideoStreamEnabled, $"{nameof(RestStreamSettings.VideoStreamEnabled)}");
            AlternativeStreamEnabled_ApplyConfiguration_If_CorrectField_And_DevTypeSupported(StreamTypes.ThirdAlternative, config, restConnectionSettings.StreamsSettings?.ThirdAlternativeStreamSettings?.VideoStreamEnabled, $"{nameof(RestStreamSettings.VideoStreamEnabled)}");
        }

        /// <summary>
        /// For a stream type the model supports, nothing is checked or changed. For an unsupported
        /// type, an explicit request to enable it throws; otherwise the stream is forced off, even
        /// if it was enabled before.
        /// </summary>
        private void AlternativeStreamEnabled_ApplyConfiguration_If_CorrectField_And_DevTypeSupported(StreamTypes streamType, SecChannel config, bool? fieldValue, string fieldName)
        {
            if (_configBrirarelDevTypesProvider.IsDevTypeSupportStreamType(config.DevTypeId, streamType))
            {
                return;
            }
            // Only an explicit true is an error; false or null fall through to disabling.
            if (fieldValue == true)
            {
                throw new RestParsingException(string.Format($"value of {fieldName} is incorrect, alt stream is not supported"));
            }

            if (config.StreamsSettings[streamType].IsEnabled)
            {
                config.StreamsSettings[streamType].IsEnabled = false;
            }
        }

        /// <summary>
        /// Resolves the Main stream format with the nested value first and the flat
        /// MainVideoStreamFormat as fallback, then validates and repairs it.
        /// </summary>
        private void MainStreamFormat_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            var fieldValue = restConnectionSettings.StreamsSettings?.MainStreamSettings?.VideoFormat ?? restConnectionSettings.MainVideoStreamFormat;
            // The name reported in an error is the flat field's whenever that field is set.
            var fieldName = restConnectionSettings.MainVideoStreamFormat.HasValue ? nameof(RestConnectionSettings.MainVideoStreamFormat) : $"{nameof(RestStreamSettings.VideoFormat)}";
            MainStreamFormat_ApplyConfiguration_If_CorrectValue_And_FormatSupported(
                StreamTypes.Main,
                config,
                fieldValue,
                fieldName);
        }

        private void AlternativeStreamFormat_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            var fieldValue = restConnectionSettings.StreamsSettings?.AlternativeStreamSettings?.VideoFormat ?? restConnectionSettings.AltVideoStreamFormat;
            var fieldName = restConnectionSettings.AltVideoStreamFormat.HasValue ? nameof(RestConnectionSettings.AltVideoStreamFormat) : $"{nameof(RestStreamSettings.VideoFormat)}";
            MainStreamFormat_ApplyConfiguration_If_CorrectValue_And_FormatSupported(StreamTypes.Alternative,
                config,
                fieldValue,
                fieldName
            );
        }

        /// <summary>
        /// The second alternative format comes only from the nested settings; a null value still
        /// lets the stored format be repaired.
        /// </summary>
        private void SecondAlternativeStreamFormat_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            var fieldValue = restConnectionSettings.StreamsSettings?.SecondAlternativeStreamSettings?.VideoFormat;
            var fieldName = $"{nameof(RestStreamSettings.VideoFormat)}";
            MainStreamFormat_ApplyConfiguration_If_CorrectValue_And_FormatSupported(
                StreamTypes.SecondAlternative,
                config,
                fieldValue,
                fieldName
                );
        }

        private void ThirdAlternativeStreamFormat_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            var fieldValue = restConnectionSettings.StreamsSettings?.ThirdAlternativeStreamSettings?.VideoFormat;
            var fieldName = $"{nameof(RestStreamSettings.VideoFormat)}";
            MainStreamFormat_ApplyConfiguration_If_CorrectValue_And_FormatSupported(StreamTypes.ThirdAlternative,
                config,
                fieldValue,
                fieldName
            );
        }

        /// <summary>
        /// Shared by all four stream types despite its name. A requested format outside the model's
        /// list throws. Otherwise the stored format is kept if it is supported, replaced with a
        /// supported one if not, and set to RTP when the model lists no formats.
        /// </summary>
        private void MainStreamFormat_ApplyConfiguration_If_CorrectValue_And_FormatSupported(StreamTypes streamType, SecChannel config, VideoStreamFormats? fieldValue, string fieldName)
        {
            // The list depends on both the model and the stream type, so different streams of one
            // model can allow different formats.
            var supportedFormats = _configBrirarelDevTypesProvider.GetSupportedVideoFormats(config.DevTypeId, streamType);
            // A null value skips this check, so an omitted format never throws and only the repair
            // below applies.
            if (fieldValue.HasValue && !supportedFormats.Contains(fieldValue.Value))
            {
                throw new RestParsingException(string.Format("value of " + fieldName + " is incorrect. This format is not supported"));
            }

            // The stored format already holds the requested value from the first pass, so a valid
            // request returns at the Contains check.
            if (supportedFormats.Any())
            {
                if (supportedFormats.Contains(config.StreamsSettings[streamType].Parameters.StreamFormat))
                {
                    return;
                }
                // An unsupported stored format becomes MJPEG when the model lists it, otherwise
                // the first listed format; with a list [A, B] that lacks MJPEG and a stored format
                // of neither, A is chosen.
                config.StreamsSettings[streamType].Parameters.StreamFormat =
                    supportedFormats.Contains(VideoStreamFormats.MJPEG)
                        ? VideoStreamFormats.MJPEG
                        : supportedFormats.First();
            }
            else
            {
                // When the model lists no formats at all, the stream falls back to RTP instead of
                // throwing.
                config.StreamsSettings[streamType].Parameters.StreamFormat = VideoStreamFormats.RTP;
            }
        }

        /// <summary>
        /// Checks sound receiving, sound transmitting and I/O against the model. An explicit true
        /// for a missing feature throws, and otherwise the feature is forced off. It also
        /// range-checks the sound volume.
        /// </summary>
        private void IOTypes_ApplyConfiguration_If_Supported(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            if (!_configBrirarelDevTypesProvider.IsSoundSupported(config.DevTypeId))
            {
                if (restConnectionSettings.SoundReceivingEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.SoundReceivingEnabled)} is incorrect");
                }
                // Cleared even when the request omitted the field, so a value kept from an earlier
                // save is switched off for a model without sound.
                config.IsSoundOn = false;
            }

            if (!_configBrirarelDevTypesProvider.IsTransmitSoundSupported(config.DevTypeId))
            {
                if (restConnectionSettings.SoundTransmittingEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.SoundTransmittingEnabled)} is incorrect");
                }
                config.IsTransmitSoundOn = false;
            }

            if (!_configBrirarelDevTypesProvider.IsIOSupported(config.DevTypeId))
            {
                if (restConnectionSettings.IoProcessingEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.IoProcessingEnabled)} is incorrect");
                }
                config.IsIOProcessingOn = false;
            }

            // The volume was already stored in the first pass; this check only rejects the
            // request, so 0 and 100 pass and 101 or -1 throw.
            var soundVolume = restConnectionSettings.SoundVolume;
            if (soundVolume != null)
            {
                if (soundVolume < 0 || soundVolume > 100)
                {
                    throw new RestParsingException(
                        $"value of {nameof(soundVolume)} ({soundVolume}) should be from 0 to 100");
                }
            }
        }

        /// <summary>
        /// For a model without PTZ, an explicit true throws and any stored true is cleared; models
        /// with PTZ are left as set.
        /// </summary>
        private void PtzEnabled_ApplyConfiguration_If_Supported(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            if (!_configBrirarelDevTypesProvider.IsPTZSupported(config.DevTypeId))
            {
                if (restConnectionSettings.PtzEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.PtzEnabled)} is incorrect");
                }
                if (config.IsPTZ)
                {
                    config.IsPTZ = false;
                }
            }
        }

        /// <summary>
        /// Replaces the channel's external port map with the one the provider builds for this model
        /// from a ChannelPortContext around the channel.
        /// </summary>
        private void EquipmentType_ApplyConfiguration_If_FieldExists(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // Within Apply this always holds, because the first pass already threw on Guid.Empty.
            if (restConnectionSettings.ModelId != Guid.Empty)
            {
                var externalNetworkPort = new ChannelPortContext(config);
                
                config.ExternalNetworkPorts = _configBrirarelDevTypesProvider.GetExternalNetworkPortInfo(config.DevTypeId, externalNetworkPort);
            }
        }

        /// <summary>
        /// For a model without secure connections, an explicit true throws and a stored true is
        /// cleared.
        /// </summary>
        private void IsSecureConnectionEnabled_ApplyConfiguration_If_Supported(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            if (!_configBrirarelDevTypesProvider.IsSecureConnectionSupported(config.DevTypeId))
            {
                if (restConnectionSettings.IsSecureConnectionEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.IsSecureConnectionEnabled)} is incorrect");
                }

                if (config.IsSecureConnectionEnabled)
                {
                    config.IsSecureConnectionEnabled = false;
                }
            }
        }

        /// <summary>
        /// For a model without multi-channel server support, an explicit true throws and a stored
        /// true is cleared; the channel number is adjusted separately below.
        /// </summary>
        private void MultiChannelServerEnabled_ApplyConfiguration_If_Supported(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            if (!_configBrirarelDevTypesProvider.IsMultiChannelServerSupported(config.DevTypeId))
            {
                if (restConnectionSettings.MultiChannelServerEnabled == true)
                {
                    throw new RestParsingException($"value of {nameof(RestConnectionSettings.MultiChannelServerEnabled)} is incorrect");
                }
                if (config.IsMultiChannelServer)
                {
                    config.IsMultiChannelServer = false;
                }
            }

            // For models with channel numbers, a stored value below 1 is raised to 1, so 0 or -3
            // becomes 1; there is no upper bound here.
            if (_configBrirarelDevTypesProvider.IsChannelNumberSupported(config.DevTypeId))
            {
                const int defaultChannelNumber = 1;
                if (config.ChannelNum < defaultChannelNumber)
                {
                    config.ChannelNum = defaultChannelNumber;
                }
            }
        }

        /// <summary>
        /// Checks the finished channel, not the request, so one decoder switched on by the request
        /// and the other kept from before also fails.
        /// </summary>
        private void DxvaConstraints_ApplyConfiguration_CheckConfiguration(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // Comparing with true makes only an explicit true count as enabled.
            var isUseDxva = config.IsUseDXVA == true;
            var isEnableAlternativeDecoder = config.IsUseAlternativeDecoder == true;
            if (isUseDxva && isEnableAlternativeDecoder)
            {
                throw new RestConfigurationBrokenException(
                    $"GpuClientVideoDecodingEnabled and AlternativeVideoDecoderEnabled cant be enabled at the same time");
            }
        }
        /// <summary>
        /// Counts how many streams carry each role across all StreamsSettings entries. MainStream
        /// and SubStream must each be on exactly one stream, and Audio and Archive on at least one.
        /// </summary>
        private void StreamRoles_ApplyConfiguration_CheckConfiguration(SecChannel config, RestConnectionSettings restConnectionSettings)
        {
            // Example: Main holding {MainStream, Archive} and Alternative holding {SubStream,
            // Audio} passes; giving MainStream to both gives a count of 2 and throws.
            var mainStreamHasRolesCount = config.StreamsSettings.Count(x => x.Value.StreamRoles.Contains(CameraStreamRole.MainStream));
            var substreamHasRolesCount = config.StreamsSettings.Count(x => x.Value.StreamRoles.Contains(CameraStreamRole.SubStream));
            if (mainStreamHasRolesCount==0 || mainStreamHasRolesCount>1)
            {
                throw new RestConfigurationBrokenException($"One stream for the {CameraStreamRole.MainStream} must be specified");
            }
            if (substreamHasRolesCount==0 || substreamHasRolesCount>1)
            {
                throw new RestConfigurationBrokenException($"One stream for the {CameraStreamRole.SubStream} must be specified");
            }
            // Audio and Archive may be shared by several streams; only a count of zero fails.
            if (config.StreamsSettings.Count(x => x.Value.StreamRoles.Contains(CameraStreamRole.Audio)) == 0)
            {
                throw new RestConfigurationBrokenException($"At least one stream for the {CameraStreamRole.Audio} must be specified");
            }
            if (config.StreamsSettings.Count(x => x.Value.StreamRoles.Contains(CameraStreamRole.Archive)) == 0)
            {
                throw new RestConfigurationBrokenException($"At least one stream for the {CameraStreamRole.Archive} must be specified");
            }
        }
    
        /// <summary>The channel's connection settings as the REST channel description shows them.</summary>
        public RestConnectionSettings ToConnectionSettings(SecChannel c)
        {
            // Maps back only the scalar connection fields. Ports, stream settings, decoder flags
            // and the proxy flag are not included, so this result is not a full copy of what Apply
            // accepts.
            return new RestConnectionSettings
            {
                Hostname = c.Ip,
                IsSecureConnectionEnabled = c.IsSecureConnectionEnabled,
                Login = c.Login,
                Password = c.Password,
                ModelId = c.DevTypeId,
                SoundReceivingEnabled = c.IsSoundOn,
                PtzEnabled = c.IsPTZ,
                Ipv6Enabled = c.IsIpv6Enabled,
                MultiChannelServerEnabled = c.IsMultiChannelServer,
                MultiChannelServerChannelNum = c.ChannelNum,
                IoProcessingEnabled = c.IsIOProcessingOn,
                SoundTransmittingEnabled = c.IsTransmitSoundOn,
                SoundVolume = c.SoundVolume
            };
        }
    }
}
