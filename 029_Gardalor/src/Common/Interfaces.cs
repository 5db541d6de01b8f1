using System;

namespace Gardalor.Common
{
    using Gardalor;
    using Gardalor.Action_;
    using Gardalor.Analysis;
    using Gardalor.Analysis.TrackerNS;
    using Gardalor.Archiving;
    using Gardalor.Config;
    using Gardalor.Events;
    using System.Collections.Generic;
    using AppServices;

    [AttributeUsage(AttributeTargets.Class)]
    public class ClassIdAttribute : Attribute
    {
        private readonly Guid _id;

        /// <summary>
        /// Guid.Parse throws if the string is null or is not a GUID. With an attribute, that error
        /// surfaces only when the attribute is read through reflection, not at build time.
        /// </summary>
        public ClassIdAttribute(string guidString)
        {
            this._id = Guid.Parse(guidString);
        }

        public Guid Id
        {
            get { return this._id; }
        }
    }

    #region Abstract classes for Video Analysts

    /// <summary>
    /// Базовый класс видеоаналитика.
    /// </summary>
    public abstract class VideoAnalystBase : ComponentBase, IDisposable
    {
        /// <summary>
        /// Abstract base for video analytics modules that return an IAnalystStatus from
        /// ProcessFrame. Its defaults match those of VideoAnalystComponent.
        /// </summary>
        public abstract void Initialize(System.Guid channelId, IServerServices services, PluginContextBundle context);

        public abstract IAnalystStatus ProcessFrame(FrameData fd, FrameMetadata analyseSettings, double value);

        public abstract void Dispose();

        public abstract void LoadModel(string path);

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsMultiInstance()
        {
            return false;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.TimeSpan StartDelay()
        {
            return TimeSpan.Zero;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual TimeSpan Timeout()
        {
            // TimeSpan.MaxValue means no frame is ever skipped for taking too long.
            return TimeSpan.MaxValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual VAPixelFormat PixelFormat()
        {
            return VAPixelFormat.BGR24;
        }
    }

    /// <summary>
    /// Базовый класс для зависимых видеоаналитиков.
    /// В случае их отсутствия они будут скрыты в UI и
    /// не смогут ничего анализировать.
    /// </summary>
    public abstract class DependentVideoAnalyst
        : VideoAnalystComponent
    {
        /// <summary>
        /// Метод, определяющий видеоаналитика, для которого необходима
        /// настройка и которого зависит этот видеоаналитик.
        /// </summary>
        /// <returns>
        /// Guid видеоаналитика, настройка которого необходима.
        /// </returns>
        [System.Runtime.CompilerServices.SpecialName]
        public abstract System.Guid AnalystId();

        /// <summary>
        /// Функция, вызываемая каждый раз при получении очередного кадра с 
        /// камеры клиента. Здесь должен выполняться весь необходимый анализ кадра.
        /// В случае обнаружения движения, необходимо его пометить в <paramref name="result"/>
        /// </summary>
        public abstract void ProcessFrame(FrameData fd, FrameMetadata analyseSettings, IAnalystStatus result);

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsEnabled()
        {
            // Disabled unless a subclass overrides this.
            return false;
        }

        /// <summary>
        /// The default implementation ignores parameters and forwards to the sealed overload below,
        /// which always throws NotImplementedException.
        /// </summary>
        public virtual void Initialize(System.Guid channelId, IServerServices services, PluginContextBundle context, VideoAnalystBase parameters)
        {
            Initialize(channelId, services, context);
        }

        /// <inheritdoc />
        /// <summary>
        /// This method is not used for <see cref="DependentVideoAnalyst"/>.
        /// </summary>
        public sealed override void Initialize(System.Guid channelId, IServerServices services, PluginContextBundle context)
        {
            // Sealed so that subclasses cannot reopen this entry point. Callers must use the
            // overload that takes a VideoAnalystBase.
            throw new NotImplementedException("DependentVideoAnalyst doesn't support this type of initialization.");
        }

        /// <inheritdoc />
        /// <summary>
        /// Not supported by <see cref="DependentVideoAnalyst"/>, use <see cref="ProcessFrame(FrameData, FrameMetadata, IAnalystStatus)" /> instead.
        /// </summary>
        public sealed override void ProcessFrame(FrameData fd, FrameMetadata analyseSettings, StateSnapshot result)
        {
            // Sealed and always throws. Frames for this type go only through the IAnalystStatus
            // overload.
            throw new NotImplementedException("DependentVideoAnalyst works only with IVideoAnalystBaseData");
        }
    }

    /// <summary>
    /// Базовый класс для видеоаналитиков.
    /// </summary>
    public abstract class VideoAnalystComponent : ComponentBase, IDisposable
    {
        #region Fields
        /// <summary>
        /// Callback-делегат для генерации внешних событий.
        /// </summary>
        public Action_.GenerateEventDelegate GenerateEvent;

        /// <summary>
        /// Holds ServerRole.Solo, the value 0, until SetServerRole is called.
        /// </summary>
        private Config.ServerRole _serverRole;
        #endregion

        #region Methods
        /// <summary>
        /// Called before any frame is processed.
        /// </summary>
        public abstract void Initialize(System.Guid channelId, IServerServices services, PluginContextBundle context);
        
        /// <summary>
        /// Функция, вызываемая каждый раз при получении очередного кадра с 
        /// камеры клиента. Здесь должен выполняться весь необходимый анализ.
        /// </summary>
        public abstract void ProcessFrame(FrameData fd, FrameMetadata analyseSettings, StateSnapshot result);

        /// <summary>
        /// Освобождает неуправляемые ресурсы.
        /// Требуется в случаях если видеоаналитик нуждается в освобождении неуправляемых ресурсов.
        /// Стандартный метод <see cref="IDisposable.Dispose"/> не подходит ввиду того,
        /// что видеоаналитик не владеет ресурсами аллоцированными извне.
        /// </summary>
        public abstract void Dispose();
        #endregion
        #region Properties

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsMultiInstance()
        {
            // By default one instance per channel.
            return false;
        }

        /// <summary>
        /// Задержка обработки кадра видеоаналитиком.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual System.TimeSpan StartDelay()
        {
            // Zero means frames are processed with no initial delay.
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Задержка обработки кадра видеоаналитиком, при превышении
        /// которой кадр будет проигнорирован.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual TimeSpan Timeout()
        {
            // TimeSpan.MaxValue disables the timeout, so no frame is ever dropped for lateness.
            return TimeSpan.MaxValue;
        }

        /// <summary>
        /// Формат изображения, который будет получать видеоаналитик на вход
        /// в методе <see cref="ProcessFrame"/>
        /// </summary>
        /// <remarks>
        /// Если видеоаналитик поддерживает анализ по серому изображению, используется
        /// флаг GRAY. Флаг серого изображения используется исключительно
        /// когда видеоаналитик поддерживает анализ и по цветному, и по серому изображению.
        /// Если видеоаналитик может работать только по серому изображению, то использовать
        /// флаг BGR24 неправильно.
        /// Не обязательно поддерживать только один флаг. Например, видеоаналитик может поддерживать
        /// и BGRA32, и GRAY (задать одновременно VAPixelFormat.BGRA32|VAPixelFormat.GRAY)
        /// </remarks>
        [System.Runtime.CompilerServices.SpecialName]
        public virtual VAPixelFormat PixelFormat()
        {
            // Only color BGR24 by default. An analyst that accepts other formats must override
            // this and may combine flags.
            return VAPixelFormat.BGR24;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public virtual bool IsThreaded()
        {
            // By default ProcessFrame is assumed not to run on a thread of its own.
            return false;
        }
        #endregion

        #region Remote Video Analysts

        /// <summary>
        /// Получить роль сервера, в котором запущен видеоаналитик
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected Config.ServerRole GetServerRole() { return _serverRole; }

        /// <summary>
        /// Выставить роль сервера, в котором запущен видеоаналитик
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        protected void SetServerRole(Config.ServerRole value) { _serverRole = value; }
        #endregion

        #region Virtual Members
        /// <summary>
        /// Только для выполнения в режиме клиент-сервер.
        /// Вызывается со стороны клиента.
        /// </summary>
        public virtual object ProcessCommand(object command)
        {
            // The default returns no result for any command.
            return null;
        }

        /// <summary>
        /// Только для выполнения в режиме клиент-сервер.
        /// Вызывается со стороны сервера.
        /// </summary>
        public virtual ContextPair ConvertValue(Guid channelId, IPluginHost2 host, ContextPair allowablePerimeter)
        {
            // The default returns the perimeter unchanged.
            return allowablePerimeter;
        }

        public virtual object GetState()
        {
            return null;
        }

        /// <summary>
        /// Случае, когда кроме процессорного пула необходимо задействовать еще какие-то параметры.
        /// </summary>
        public virtual object GetState(params object[] parameters)
        {
            return null;
        }

        public virtual byte[] GetImageData()
        {
            // Null means no image data is available. Callers must allow for null.
            return null;
        }

        /// <summary>
        /// The default ignores the data.
        /// </summary>
        public virtual void LoadImage(byte[] calibrationData)
        {
        }

        /// <summary>
        /// Получить список зон.
        /// Только для аналитиков, работающих с зонами.
        /// </summary>
        public virtual List<VideoAnalystZone> GetZones(object data)
        {
            // Returns a new empty list on every call, never null, so callers may add to the
            // result.
            return new List<VideoAnalystZone>();
        }

        public virtual bool HasResults()
        {
            return false;
        }

        public virtual bool CanRun()
        {
            // Allowed to run by default.
            return true;
        }

        public virtual ContextPair GetContext(string channelId, ContextPair allowablePerimeter, ISettingsSerializer settings)
        {
            // The default returns the default value of ContextPair, whatever the arguments.
            return default(ContextPair);
        }

        public virtual string GetDescription(ContextPair zone, ISettingsSerializer settings)
        {
            // Null means no description. Callers must allow for null.
            return null;
        }
        #endregion
    }
    #endregion
}
