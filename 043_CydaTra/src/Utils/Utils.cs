using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.IO;
using System.Diagnostics;
using System.Net;
#if SILVERLIGHT
using System.Net.Browser;
#endif
using System.Collections.Generic;
using System.Linq;
using CydaTra.BrirarelManagerFiles;

namespace CydaTra.Utils
{
    /// <summary>
    /// Базовый класс утилит для разных платформ.
    /// </summary>
    abstract class BaseUtils : IUtils
    {
        public abstract Boolean TryParseEnum<TEnum>(String value, out TEnum result) where TEnum : struct;
        public abstract DateTime ParseTimestamp(String binaryTimestamp, String zonedTimeStamp, String timestamp);
        /// <summary>
        /// Разбирает временной штамп из строковых значений.
        /// </summary>
        /// <param name="zonedTimeStamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс.ххх</param>
        /// <param name="timestamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс</param>
        /// <returns>Время, соответствующее временному штампу TimeStamp.
        /// В случае невозможности разбора, возвращается текущее время.</returns>
        protected static DateTime ParseStringTimestamp(String zonedTimeStamp, String timestamp)
        {
            var parsed = false;
            var res = DateTime.UtcNow;

            if (!String.IsNullOrEmpty(zonedTimeStamp))
            {
                try
                {
                    res = DateTime.ParseExact(zonedTimeStamp, "dd.MM.yyyy H:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    parsed = true;
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
            }
            else if (!String.IsNullOrEmpty(timestamp))
            {
                try
                {
                    
                    res = DateTime.ParseExact(timestamp, "dd.MM.yyyy H:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
                    parsed = true;
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
            }

            if (!parsed)
                res = DateTime.UtcNow;

            return res;
        }
    }



    /// <summary>
    /// Потокобезопасная очередь пакетов для любых целей
    /// </summary>
    public class FrameQueue<T>
    {
        protected readonly int MaxItemsNumber;
        protected readonly Queue<T> Queue = new Queue<T> { };
        protected readonly Object QueueLocker = new Object();
        private readonly System.Threading.ManualResetEvent _wh = new System.Threading.ManualResetEvent(false);

        /// <summary>
        /// Потокобезопасный конструктор
        /// </summary>
        public FrameQueue(Int32 maxItemNumber = 10)
        {
            MaxItemsNumber = maxItemNumber;
        }

        public virtual System.Threading.WaitHandle GetWaitHandle()
        {
            return _wh;
        }

        /// <summary>
        /// Добавляет кадр в очередь
        /// </summary>
        public virtual void Enqueue(T frame)
        {
            lock (QueueLocker)
            {
                ShrinkQueue();

                Queue.Enqueue(frame);
                _wh.Set();
            }
        }

        /// <summary>
        /// Выгружает кадр из очереди
        /// </summary>
        /// <returns></returns>
        public virtual T Dequeue()
        {
            lock (QueueLocker)
            {
                var res = default(T);

                if (Queue.Count > 0)
                    res = Queue.Dequeue();

                if (Queue.Count == 0)
                    _wh.Reset();

                return res;
            }
        }

        public virtual Boolean TryDequeue(Predicate<T> condition, out T frame)
        {

            frame = default(T);
            lock (QueueLocker)
            {
                if (!(Queue.Count > 0))
                    return false;

                frame = Queue.Peek();

                if (!condition(frame))
                    return false;

                frame = Queue.Dequeue();
            }

            return true;
        }

        /// <summary>
        /// Удаляет лишние пакеты сверх максимального количества
        /// </summary>
        protected virtual Boolean ShrinkQueue()
        {
            var shrinked = false;

            while (Queue.Count > MaxItemsNumber)
            {
                lock (QueueLocker)
                {
                    Queue.Dequeue();
                }

                shrinked = true;
            }

            return shrinked;
        }

        public Int32 Count { get { return Queue.Count; } }

        public void Clear()
        {
            lock (QueueLocker)
            {
                Queue.Clear();
            }
        }
    }

    /// <summary>
    /// Потокобезопасная очередь пакетов (очищается до ключевого фрейма)
    /// </summary>
    public class VideoSoundQueue : FrameQueue<FrameInfo>
    {

        private Int32 CountIndependentFrames()
        {
            lock (QueueLocker)
            {
                return Queue.Count(fi => fi.IsIndependantFrame());
            }
        }

        protected override Boolean ShrinkQueue()
        {
            var shrinked = false;
            var iindependendtFrames = CountIndependentFrames();
            var deleteFrame = iindependendtFrames > 1;

            lock (QueueLocker)
            {
                while (deleteFrame)
                {
                    var fi = Queue.Peek();

                    if (!fi.IsIndependantFrame())
                    {
                        Queue.Dequeue();
                        shrinked = true;
                        continue;
                    }

                    iindependendtFrames--;

                    if (iindependendtFrames < 1)
                        deleteFrame = false;
                    else
                    {
                        Queue.Dequeue();
                        shrinked = true;
                    }
                }

                return shrinked;
            }
        }

        public VideoSoundQueue() : base(10) { }
    }

    /// <summary>
    /// Утилитный класс логирования
    /// </summary>
    public class SLogger
    {

        static void LoadLog()
        {
            try
            {
                using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    _logFileName = DateTime.Now.ToString("yyyy.MM.dd-HH.mm.ss") + ".txt";
                    using (var storeFile = store.CreateFile(_logFileName))
                    {
                        var writer = new StreamWriter(storeFile);
                        writer.Write(DateTime.Now);
                        writer.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
        static string _logFileName;
        static readonly Object LockObject = new Object();

        public static void LogDebug(String msg)
        { 
        Debug.WriteLine(msg);
        }

        public static void Log(String msg)
        {
            lock (LockObject)
            {
                if (string.IsNullOrEmpty(_logFileName))
                {
                    LoadLog();
                }
                CheckStore();
                try
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {
                        using (var storeFile = store.OpenFile(_logFileName, FileMode.Append, FileAccess.Write))
                        {
                            var writer = new StreamWriter(storeFile);
                            writer.Write("\r\n\r\nINFO  \r\n" + String.Format("{0}{1}", DateTime.Now.ToString("yyyy.MM.dd-hh:mm:ss.fff"), msg));
                            writer.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex);
                }
            }
        }

        public static void LogException(Exception ex)
        {
            lock (LockObject)
            {
                if (string.IsNullOrEmpty(_logFileName))
                {
                    LoadLog();
                }
                CheckStore();
                try
                {
                    using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                    {

                        using (var storeFile = store.OpenFile(_logFileName, FileMode.Append, FileAccess.Write))
                        {
                            string[] files = store.GetFileNames();
                            Array.Sort(files);
                            var writer = new StreamWriter(storeFile);
                            writer.Write(String.Format("\r\n{0} {1}\r\n{2}\r\n", DateTime.Now.ToString("yyyy.MM.dd-HH:mm:ss.fff"), ex.Message, ex.StackTrace));
                            writer.Close();
                        }
                    }
                }
                catch (Exception ex2)
                {
                    Debug.WriteLine(ex2);
                }
            }
        }

        private static void CheckStore()
        {
            try
            {
                using (var f = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (f.AvailableFreeSpace < 102400)
                    {
                        if (!f.IncreaseQuotaTo(f.Quota + 1024000 - f.AvailableFreeSpace))
                        {
                            var files = f.GetFileNames();
                            while (f.AvailableFreeSpace < 102400)
                            {

                                if (files.Length < 3) return;

                                Array.Sort(files);
                                f.DeleteFile(files[1]);
                            }
                        }

                    }
                }
            }
            catch (Exception ex2)
            {
                Debug.WriteLine(ex2);
            }
        }
    }


    public static class WebRequestFactory
    {
        /// <summary>
        /// Значение, передаваемое серверу в первом запросе после записи в куку TouchLink. 
        /// Сервер может отдать клиентский токен для создание приватного токена, если используются запросы не с айфона.
        /// </summary>
        public static string RelayState { get; set; }

        public static WebRequest Create(string uriString)
        {
            return Create(new Uri(uriString));
        }

        public static WebRequest Create(Uri uri)
        {
            var request = (HttpWebRequest)WebRequest.Create(uri);
            if (string.IsNullOrEmpty(RelayState)) return request;

            request.CookieContainer = new CookieContainer();
            request.CookieContainer.Add(uri, new Cookie("RelayState", RelayState));
            return request;
        }
    }

    /// <summary>
    /// Утилиты для Silverlight
    /// </summary>
    class WebSlUtils : BaseUtils
    {
        public override Boolean TryParseEnum<TEnum>(String value, out TEnum result)
        {
            return Enum.TryParse(value, true, out result);
        }

        /// <summary>
        /// Разбирает временной штамп из строковых значений.
        /// </summary>
        /// <param name="binaryTimestamp">Бинарное представление даты и времени</param>
        /// <param name="zonedTimeStamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс.ххх</param>
        /// <param name="timestamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс</param>
        /// <returns>Время, соответствующее временному штампу TimeStamp.
        /// В случае невозможности разбора, возвращается текущее время.</returns>
        public override DateTime ParseTimestamp(String binaryTimestamp, String zonedTimeStamp, String timestamp)
        {
            var res = DateTime.UtcNow;
            var isBinaryParsed = TryParseBinariTimestamp(binaryTimestamp, ref res);

            if (isBinaryParsed)
                return res;

            return ParseStringTimestamp(zonedTimeStamp, timestamp);
        }

        protected bool TryParseBinariTimestamp(String binaryTimestamp, ref DateTime res)
        {
            if (!String.IsNullOrEmpty(binaryTimestamp))
            {
                try
                {
                    res = DateTime.FromBinary(Int64.Parse(binaryTimestamp));
                    return true;
                }
                catch (Exception ex)
                {
                    SLogger.LogException(ex);
                }
            }

            return false;
        }
    }

    class WebSlUtilsFactory : IUtilsFactory
    {
        public IUtils GetUtils()
        {
            return new WebSlUtils();
        }
    }

    /// <summary>
    /// Утилиты для WinPhone.
    /// </summary>
    class WinPhoneUtils : BaseUtils
    {
        public override Boolean TryParseEnum<TEnum>(String value, out TEnum result)
        {
            result = default(TEnum);
            try
            {
                result = (TEnum)Enum.Parse(typeof(TEnum), value, true);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Разбирает временной штамп из строковых значений.
        /// Бинарное представление даты и времени (из-за разных часовых поясов) не используется!!!!!
        /// Только приведенная строка!!!
        /// </summary>
        /// <param name="binaryTimestamp">Бинарное представление даты и времени. (не запределенно...) - не используется</param>
        /// <param name="zonedTimeStamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс.ххх</param>
        /// <param name="timestamp">Строка с датой и временем в формате ДД.ММ.ГГГГ чч.мм.сс</param>
        /// <returns>Время, соответствующее временному штампу TimeStamp.
        /// В случае невозможности разбора, возвращается текущее время.</returns>
        public override DateTime ParseTimestamp(String binaryTimestamp, String zonedTimeStamp, String timestamp)
        {
            return ParseStringTimestamp(zonedTimeStamp, timestamp);
        }
    }

    class WinPhoneUtilsFactory : IUtilsFactory
    {
        public IUtils GetUtils()
        {
            return new WinPhoneUtils();
        }
    }

}
