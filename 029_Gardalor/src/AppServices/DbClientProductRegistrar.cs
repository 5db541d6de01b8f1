using System;
using System.Collections.Generic;

namespace AppServices
{
	/// <summary>
	/// The database client product types the modules registered, in order, each once.
	/// </summary>
	public class DbClientProductRegistrar
	{
		private readonly List<Type> _products = new List<Type>();

		public void AddProduct<T>() where T : class
		{
			if (!_products.Contains(typeof(T)))
				_products.Add(typeof(T));
		}

		public IReadOnlyList<Type> GetProducts()
		{
			return _products.AsReadOnly();
		}
	}
}
