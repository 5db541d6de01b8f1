using System.Reflection;
using System.Runtime.CompilerServices;

namespace Gardalor
{
	/// <summary>
	/// The assembly of the code that asks: a module hands it on to register its own request processors.
	/// </summary>
	public static class AssemblyProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Assembly GetAssembly()
		{
			return Assembly.GetCallingAssembly();
		}
	}
}
