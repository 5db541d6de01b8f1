/*
 * Declares a global flags enum for device storage kinds and an interface for disposable data that
 * can create a referenced copy of itself. It also declares enums for the preferred playback stream
 * mode and for the stream choice.
 */
using System;
using System.Security.Cryptography;
using System.Windows;

/// <summary>
/// Declared in the global namespace. SD and DVR are separate bits, so SD | DVR = 3 means both.
/// </summary>
[Flags]
public enum DeviceStorageType
{
    SD = 1,
    DVR = 2
}

namespace Gardalor
{
    public interface IReferencedData : IDisposable
    {
        IReferencedData CreateReferencedCopy();
    }

    /// <summary>
    /// Предпочтительные режимы проигрывания видеоконтента.
    /// </summary>
    public enum PreferableStreamTypes {
        /// <summary>
        /// Автоматический режим.
        /// </summary>
        Auto = 0,
        /// <summary>
        /// Максимальный режим.
        /// </summary>
        Max = 1,
        /// <summary>
        /// Минимальный режим.
        /// </summary>
        Min = 2,
        /// <summary>
        /// Оптимальный режим.
        /// </summary>
        Optima = 3,

        RequiredStream = 4
    } 

    /// <summary>
    /// Main is 0, so an unset StreamTypes value means the main stream.
    /// </summary>
    public enum StreamTypes
    {
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.MainStream")]
        Main = 0,
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.AlternativeStream")]
        Alternative = 1,
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.SecondAlternativeStream")]
        SecondAlternative = 2,
        [System.ComponentModel.Description("Configurator.ChannelSettingsEditor.ThirdAlternativeStream")]
        ThirdAlternative = 3
    }
}
