// The device type's speaker codec factory (DeviceTypeDescriptor.SpeakerCodecFactory) is 029's OutputSoundCodecFactory.
global using SoundCodecFactory = Gardalor.Common.OutputSoundCodecFactory;
