/*
 * Creates archive frame receivers and episode interval providers from the client id, config reader
 * and task executor given to the constructor. CreateReceiver picks authorization from the given
 * user, or from the current session when no user is given.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.GUI.ArchiveEpisodes;
using AppServices;
using DeviceTypes;

namespace App.Archiving
{
  /// <summary>
  /// Фабрика получателей кадров архива и поставщиков интервалов
  /// </summary>
  public class ArchiveServiceFactory : IArchiveFramesReceiverFactory, IArchiveServerLocator
  {
    #region Поля

    /// <summary>
    /// Passed to each receiver as the user id for its requests, and to each intervals provider.
    /// </summary>
    private readonly long _clientId;

    private readonly ICommonConfigReader _clientConfigReader;

    private readonly ArchiveServices _tasksExecutor;

    #endregion

    #region Конструктор

    public ArchiveServiceFactory(long id,
      ICommonConfigReader clientConfigReader,
      ArchiveServices tasksExecutor)
    {
      _clientId = id;
      _clientConfigReader = clientConfigReader;
      _tasksExecutor = tasksExecutor;
    }

    #endregion Конструктор

    #region Методы
    
    public ArchiveFramesReceiverBase CreateReceiver(ArchiveFramesReceiverParams parameters, FrameSender receiveFramesCaller, int archiveChannelId, User user, ServerUrls serverUrls)
    {
      // The current authorization is the default, and a non-null user replaces it with that user's
      // own.
      AuthInfo authInfo = AuthInfo.GetCurrent();
      if (user != null)
        authInfo = user.GetAuthInfo();
      return new ArchiveFramesReceiver(parameters, receiveFramesCaller, archiveChannelId, authInfo, serverUrls, _clientId);
    }

    #region Реализация IArchiveFramesReceiverFactory
        
    public FragmentProviderBase CreateIntervalsProvider(AuthInfo authInfo)
    {
      // The provider is built only from the values stored at construction.
      return new ArchiveEpisodeIntervalsProvider(_clientId, _clientConfigReader, _tasksExecutor);
    }

    #endregion
    
    #endregion Методы
  }
}
