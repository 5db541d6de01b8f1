// The device type's speaker codec factory (DeviceTypeDescriptor.DDyJ2pUhrmr) is 029's OutputSoundCodecFactory.
global using SoundCodecFactory = Gardalor.Common.OutputSoundCodecFactory;
