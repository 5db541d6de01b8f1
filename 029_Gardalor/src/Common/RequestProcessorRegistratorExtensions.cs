using System;
using System.Linq;
using System.Reflection;

namespace Gardalor
{
	/// <summary>
	/// Registers every request processor of an assembly: each concrete class that carries a request
	/// processor registration attribute ([RequestProcessorRegInfo] or [RawRequestProcessorRegInfo]).
	/// </summary>
	public static class RequestProcessorRegistratorExtensions
	{
		private static readonly MethodInfo RegisterMethod =
			typeof(IRequestProcessorRegistrator).GetMethod(nameof(IRequestProcessorRegistrator.RegisterRequestProcessor));

		public static void RegisterAllRequestProcessorsFromAssembly(this IRequestProcessorRegistrator registrator, Assembly assembly)
		{
			if (registrator == null)
				throw new ArgumentNullException(nameof(registrator));
			if (assembly == null)
				throw new ArgumentNullException(nameof(assembly));

			foreach (var type in assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters))
			{
				bool marked = type.GetCustomAttributes(false).Any(a =>
					a.GetType().Name == "RequestProcessorRegInfoAttribute" || a.GetType().Name == "RawRequestProcessorRegInfoAttribute");
				if (marked)
					RegisterMethod.MakeGenericMethod(type).Invoke(registrator, null);
			}
		}

		public static void RegisterAllRequestProcessorsFromAssembly(this IRequestProcessorRegistrator registrator, AssemblyName assemblyName)
		{
			RegisterAllRequestProcessorsFromAssembly(registrator, Assembly.Load(assemblyName));
		}
	}
}
