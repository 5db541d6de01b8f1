using System;
using ArchiveQueries;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The analytics tasks (ArchiveQueries.RemoteTaskBase, e.g. the face module): one per channel on
    /// this (main) server, started only when its licence is in force, with the channel's stored
    /// settings as the module's channel settings, then given each decoded picture.
    /// </summary>
    public class AnalyticsTaskAnalysts : IAnalystKind
    {
        public bool Takes(Type analystType) => typeof(RemoteTaskBase).IsAssignableFrom(analystType);

        public IAnalystSession Start(Type analystType, AnalystChannelSetting setting, PluginEventSink sink, PluginRegistry registry)
        {
            var task = (RemoteTaskBase)Activator.CreateInstance(analystType, true);
            if (!((task.IsLicensed() as bool?) ?? false))
            {
                task.Dispose();
                throw new InvalidOperationException($"Analytics task {analystType.Name} refused: it is not licensed on this server");
            }
            var channelId = setting.ChannelId;
            task.SetServerRole(RemoteTaskBase.ServerRole.Main);
            task.EventRaised = (rawEvent, alarm) => sink(channelId, rawEvent, alarm);
            var settings = new MacroscopChannelTaskSettings();
            settings.General.TaskId = setting.AnalystId;
            settings.ModuleSettings.ChannelSettings = setting.ReadSettings();
            task.StartModule(channelId, new EngineOptions(new ServerConfiguration(), null, new RemoteChannelInformation()), settings);
            return new Session(task);
        }

        /// <summary>A task's session; the commands sent to it (e.g. the face database's) go to the task.</summary>
        private class Session : IAnalystSession, IAnalystInstance, MelteRo.Providing.IPluginCommandHandler
        {
            private readonly RemoteTaskBase _task;

            public Session(RemoteTaskBase task)
            {
                _task = task;
            }

            public bool IsAsynchronous => true;

            public object Analyst => _task;

            public void OnFrame(ChannelAnalysisFrame frame)
            {
                var image = frame.Image;
                if (image != null)
                    _task.ProcessFrame(new FaceTemplate(image.yWRJBfJAlO0(), image.fieJBZUDgb3(), image.R0yJBAGeUJZ(), frame.Time, 0, image.vnVJB0quWTK()), new FrameInfo(), new TaskContext());
            }

            public object HandleCommand(object command) => _task.ExecuteCommand(command);

            public void Dispose() => _task.Dispose();
        }
    }
}
