using System;

namespace Gardalor.Action_
{
    /// <summary>
    /// Атрибут указывает системе,
    /// что сборка плагина действий содержит контрол настроек экшенов (<see cref="Gardalor.Action_.Template_.IActionSettingsControl"/>),<br />
    /// так как конфигуратору нужно заранее знать, есть ли для этого плагина контрол настроек.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ActionAssemblyPluginHasSettingsControlAttribute : Attribute
    {
    }
}
