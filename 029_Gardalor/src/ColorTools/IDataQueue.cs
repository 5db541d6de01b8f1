using System.Collections.Generic;
using System.Threading;


namespace ColorTools
{
  /// <summary>
  /// Очередь объектов
  /// </summary>
  /// <typeparam name="T">Тип объектов очереди</typeparam>
  public interface IDataQueue<T>
  {
    /// <summary>
    /// Получить первый элемент из очереди 
    /// </summary>
    T Dequeue();
    /// <summary>
    /// Получить первый элемент из очереди 
    /// </summary>
    /// <param name="timeout">Время ожидания элемента</param>
    T Dequeue(int timeout);
    /// <summary>
    /// Получить первый элемент из очереди 
    /// </summary>
    /// <param name="handle">WaitHandle для освобождения ресурсов (только для асинхронного события)</param>
    T Dequeue(out WaitHandle handle);
    /// <summary>
    /// Получить все элементы из очереди
    /// </summary>
    List<T> DequeueAll();
    /// <summary>
    /// Получить все элементы из очереди
    /// </summary>
    /// <param name="timeout">Время ожидания элемента</param>
    List<T> DequeueAll(int timeout);
    /// <summary>
    /// Получить все элементы из очереди
    /// </summary>
    /// <param name="handle">WaitHandle для освобождения ресурсов (только для асинхронного события)</param>
    List<T> DequeueAll(out WaitHandle handle);

    /// <summary>
    /// Уведомить об изменении состояния (кроме очистки)
    /// </summary>
    /// <param name="syncc">Контекст синхронизации (может быть null - синхронный режим)</param>
    /// <param name="notifyMethod">Метод обратного вызова изменения состояния</param>
    /// <param name="checkState">Возможность ожидания события</param>
    void SetNotifyData(SynchronizationContext syncc, SendOrPostCallback notifyMethod, bool checkState);
    /// <summary>
    /// Получить WaitHandle
    /// </summary>
    WaitHandle GetWaitHandle();
    /// <summary>
    /// Проверить очередь на наличие элементов
    /// </summary>
    bool HasData { get; }
    /// <summary>
    /// Имя группы
    /// </summary>
    string GroupName { get; set; }
    /// <summary>
    /// Flag for a client-server queue.
    /// </summary>
    bool IsClientServerQueue { get; set; }

    /// <summary>
    /// Освободить все ресурсы
    /// </summary>
    void Dispose();
  }
}
