using System;
using System.Threading.Tasks;

namespace RequestProcessors
{
    /// <summary>Task chaining the WebSocket send queue (ThrottledTaskQueue) uses.</summary>
    public static class TaskHelper
    {
        public static Task Completed()
        {
            return Task.CompletedTask;
        }

        /// <summary>Runs next(first, second) once the previous task has ended, whatever its outcome.</summary>
        public static Task Then<T1, T2>(Task previous, Func<T1, T2, Task> next, T1 first, T2 second)
        {
            return previous.ContinueWith(_ => next(first, second), TaskScheduler.Default).Unwrap();
        }

        /// <summary>Runs action(state) once the task has ended; the result keeps the task's outcome.</summary>
        public static Task Finally(Task task, Action<object> action, object state)
        {
            return task.ContinueWith((t, s) => { action(s); return t; }, state, TaskScheduler.Default).Unwrap();
        }
    }
}
