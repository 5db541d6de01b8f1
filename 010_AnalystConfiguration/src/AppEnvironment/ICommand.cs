using AccessRules;

namespace AppEnvironment
{
    /// <summary>
    /// What a running command is handed: its logger.
    /// </summary>
    public interface ICommand
    {
        Logger Logger { get; }
    }
}
