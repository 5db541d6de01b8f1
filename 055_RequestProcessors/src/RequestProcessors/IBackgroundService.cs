/*
 * Contract for a disposable background service that can be started and stopped.
 */
namespace RequestProcessors
{
	using System;

	internal interface IBackgroundService : IDisposable
	{
		void Stop();

		void Start();
	}
}
