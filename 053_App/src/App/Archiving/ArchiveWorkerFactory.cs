/*
 * Creates ArchiveWorker objects that share the receiver factory given to the constructor.
 */
using System;
using AppServices;

namespace App.Archiving
{
  /// <summary>
  /// Фабрика рабочих объектов архива
  /// </summary>
  public class ArchiveWorkerFactory : ArchiveWorkerFactoryBase
  {
    #region Поля

    private readonly IArchiveFramesReceiverFactory _receiverFactory;

    #endregion

    #region Конструктор

    public ArchiveWorkerFactory(IArchiveFramesReceiverFactory receiverFactory)
    {
      _receiverFactory = receiverFactory;
    }

    #endregion Конструктор

    #region Методы

    public ArchiveWorkerHandle CreateWorker(bool flag, Guid workerId, bool option)
    {
      // Each worker gets the given id, the stored receiver factory and fixed null, null and false
      // values.
      return new ArchiveWorker(_receiverFactory, workerId, null, null, false);
    }

    #endregion Методы
  }
}
