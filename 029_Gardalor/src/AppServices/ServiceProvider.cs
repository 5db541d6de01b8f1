using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AppServices
{
	/// <summary>
	/// The host's service container. Services are singletons: one instance per implementation type,
	/// so an implementation bound under several service types is created once and shared. A class
	/// that is not bound is built as itself when it can be constructed. Constructor arguments are
	/// resolved from this provider; the constructor with the most parameters is used.
	/// </summary>
	public class ServiceProvider
	{
		private readonly object _sync = new object();
		private readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
		private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();
		private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

		internal void AddType(Type serviceType, Type implementationType)
		{
			lock (_sync)
			{
				_instances.Remove(serviceType);
				_types[serviceType] = implementationType;
			}
		}

		internal void AddInstance(Type serviceType, object instance)
		{
			lock (_sync)
			{
				_types.Remove(serviceType);
				_instances[serviceType] = instance;
				_singletons[instance.GetType()] = instance;
			}
		}

		public bool IsRegistered(Type serviceType)
		{
			lock (_sync)
			{
				return _types.ContainsKey(serviceType) || _instances.ContainsKey(serviceType);
			}
		}

		public T GetService<T>()
		{
			return (T)GetService(typeof(T));
		}

		public object GetService(Type serviceType)
		{
			lock (_sync)
			{
				return Resolve(serviceType, new Stack<Type>());
			}
		}

		private object Resolve(Type serviceType, Stack<Type> path)
		{
			if (serviceType == typeof(ServiceProvider))
				return this;
			if (_instances.TryGetValue(serviceType, out var instance))
				return instance;
			if (!_types.TryGetValue(serviceType, out var implementationType))
			{
				if (!IsConstructible(serviceType))
					throw new InvalidOperationException("No service is registered for " + serviceType.FullName + Describe(path));
				implementationType = serviceType;
			}

			if (_singletons.TryGetValue(implementationType, out instance))
				return instance;
			if (path.Contains(implementationType))
				throw new InvalidOperationException("Circular dependency on " + implementationType.FullName + Describe(path));

			path.Push(implementationType);
			try
			{
				instance = Create(implementationType, path);
			}
			finally
			{
				path.Pop();
			}

			_singletons[implementationType] = instance;
			return instance;
		}

		private object Create(Type implementationType, Stack<Type> path)
		{
			var constructor = implementationType
				.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(c => !c.IsPrivate)
				.OrderByDescending(c => c.GetParameters().Length)
				.FirstOrDefault();
			if (constructor == null)
				throw new InvalidOperationException(implementationType.FullName + " has no usable constructor" + Describe(path));

			var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType, path)).ToArray();
			try
			{
				return constructor.Invoke(arguments);
			}
			catch (TargetInvocationException ex) when (ex.InnerException != null)
			{
				throw new InvalidOperationException("Creating " + implementationType.FullName + " failed: " + ex.InnerException.Message, ex.InnerException);
			}
		}

		private static bool IsConstructible(Type type)
		{
			return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
				&& type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type);
		}

		private static string Describe(Stack<Type> path)
		{
			return path.Count == 0 ? "" : " (needed by " + string.Join(" <- ", path.Select(t => t.Name)) + ")";
		}
	}
}
