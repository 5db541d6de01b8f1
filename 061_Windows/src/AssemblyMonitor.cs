/// <summary>
/// Holds no state: the constructor and both setters take their arguments and return without using
/// them.
/// </summary>
public class AssemblyMonitor
{
	public AssemblyMonitor(System.Reflection.Assembly assembly, string name)
	{

	}

	public void SetEnabled(bool enabled)
	{

	}

	public void SetInterval(System.TimeSpan interval)
	{

	}
}
