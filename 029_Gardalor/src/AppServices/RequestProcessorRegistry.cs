using System;
using System.Collections.Generic;

namespace AppServices
{
	/// <summary>
	/// The request processor types the modules registered, in order, each once.
	/// </summary>
	public class RequestProcessorRegistry : Gardalor.IRequestProcessorRegistrator
	{
		private readonly List<Type> _types = new List<Type>();

		public void RegisterRequestProcessor<T>() where T : class
		{
			if (!_types.Contains(typeof(T)))
				_types.Add(typeof(T));
		}

		public IReadOnlyList<Type> GetRequestProcessorTypes()
		{
			return _types.AsReadOnly();
		}
	}
}
