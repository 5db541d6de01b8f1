/*
 * A task runner can be started, run asynchronously, and stopped.
 */
using System.Threading.Tasks;

namespace App.Archiving;

public interface ITaskRunner
{
	void Start();

	Task RunAsync();

	void Stop();
}
