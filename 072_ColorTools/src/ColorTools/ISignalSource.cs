/*
 * Contract for a startable, stoppable, resettable source that lets callers add and remove
 * completion and failure handlers.
 */
using System;
using SerializationMarkers;

namespace ColorTools
{
  public interface ISignalSource
  {
    void AddCompletedHandler(Action handler);
    void RemoveCompletedHandler(Action handler);
    void AddFailedHandler(Action handler);
    void RemoveFailedHandler(Action handler);

    void Start();
    void Stop();
    void Reset();
  }
}
