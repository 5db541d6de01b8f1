/*
 * Delegate for work run on a thread, given its ThreadArgs.
 */
namespace Gardalor.Util
{
  public delegate void ThreadWorkFunc(ThreadArgs threadArgs);
}
