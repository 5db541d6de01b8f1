/*
 * Declares disposable data that can produce another referencing copy, and each copy is itself
 * disposable.
 */
using System;

namespace Gardalor
{
	public interface IReferencedData : IDisposable
	{
		IReferencedData CreateReferencedCopy();
	}
}
