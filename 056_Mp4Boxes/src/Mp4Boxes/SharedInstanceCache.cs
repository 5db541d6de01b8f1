using System;
using System.Collections.Generic;

namespace Mp4Boxes
{
    /// <summary>
    ///     Реестр объектов, которые создаются по требованию при первом использовании.
    ///     Удаляет объект из реестра, когда на него больше никто не ссылается.
    ///     Объекты в нем различаются по имени и типу.
    /// </summary>
    public class SharedInstanceCache<T> where T : IDisposable
    {
        /// <summary>
        /// The registry is static per closed generic type, so equal names with different T never
        /// collide.
        /// </summary>
        private static readonly Dictionary<string, SharedStream<T>> Instances =
            new Dictionary<string, SharedStream<T>>();

        public static T Acquire(string name, Func<T> factory)
        {
            lock (Instances)
            {
                if (Instances.TryGetValue(name, out var shared))
                {
                    shared.AddReference();
                }
                else
                {
                    // The factory runs inside the lock, so a slow factory blocks every Acquire and
                    // Release for this T.
                    shared = new SharedStream<T>(factory());
                    Instances.Add(name, shared);
                }

                return shared.GetValue();
            }
        }

        public static void Release(string name)
        {
            lock (Instances)
            {
                if (!Instances.TryGetValue(name, out var shared))
                {
                    return;
                }
                // The entry is dropped when the count reaches zero. Releasing an unknown name is
                // silently ignored.
                if (shared.RemoveReference() == 0)
                {
                    Instances.Remove(name);
                }
            }
        }
    }
}
