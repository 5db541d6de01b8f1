/*
 * Pairs a referenced value with a timestamp: Dispose disposes the value, and CreateReferencedCopy
 * wraps a referenced copy of the value under the same time.
 */
using CydaTra.Stat;
using CydaTra.Utils;
using System;
using Gardalor;

using CydaTra.Logger;



using System.Windows.Ink;

using System.Windows.Controls;

namespace CydaTra
{
	public class ReferencedTimedData<T> : IReferencedData, IDisposable where T : IReferencedData
	{
		public readonly DateTime Time;
		public readonly T Value;

		public ReferencedTimedData(DateTime time, T value)
		{
			this.Value = value;
			Time = time;
		}

		public void Dispose()
		{
			this.Value.Dispose();
		}

		public IReferencedData CreateReferencedCopy()
		{
			return new ReferencedTimedData<T>(Time, (T)Value.CreateReferencedCopy());
		}
	}


}
