using System;
using ArchiveQueries;
using Gardalor.PluginHosting;

namespace App.Client.PluginLoading
{
    /// <summary>
    /// The analytics tasks (ArchiveQueries.RemoteTaskBase, e.g. the face module): one per channel on
    /// this (main) server, started only when its licence is in force, with the channel's stored
    /// settings as the module's channel settings (the plug-in's general settings with them), the server's
    /// channels, database server and archive, then given each decoded picture.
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
            settings.ModuleSettings.GeneralSettings = setting.Configuration?.FindGeneralPluginSettings(setting.AnalystId);
            task.StartModule(channelId, Options(setting), settings);
            return new Session(task);
        }

        /// <summary>
        /// What the server gives a task at its start: its channels and its database server (where the face database
        /// goes), from the server's system configuration, and the server's archive.
        /// </summary>
        public static EngineOptions Options(AnalystChannelSetting setting)
        {
            var config = new ServerConfiguration();
            if (setting.Configuration != null)
            {
                foreach (var channel in setting.Configuration.GetCurrentServerChannels())
                    config.AddChannel(channel);
                config.SetDatabaseConfig(RemoteTaskBase.ArchiveDatabaseType.Face, setting.Configuration.GetDatabaseConfig());
            }
            return new EngineOptions(config, setting.Archive, new RemoteChannelInformation());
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
