using System;

namespace Mp4Boxes
{
    /// <summary>
    /// Вспомогательный абстрактный класс для работы с нумерованными входами и выходами камер.
    /// Позволяет организовать "читатель" цифровых входов.
    /// </summary>
    [Obsolete("Устарело от 2013. Вместо данного класса следует использовать DigitalInputsHelperBaseOld")]
    public abstract class AlarmDataProcessorBase<T> : IAlarmProcessor<T>
    {
        private Action<int, int> updater;
        protected LegacyDigitalPort[] ChannelStates;

        /// <summary>
        /// Вычислить состояние устройства
        /// </summary>
        /// <param name="portIndex">Номер устройства</param>
        /// <param name="data">Объект, из которого считываем состояние</param>
        /// <returns>Состояние устройства или null, если его не удалось определить</returns>
        protected abstract int? ComputeChannelValue(int portIndex, T data);

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="action">Указатель на метод обратного вызова. В метод обратного вызова будет передаваться:
        /// - первым аргументом (int) - идентификатор устройства;
        /// - вторым аргументом (int) - состояние устройства, 0 - выключено, 1 (положительное число) - включено
        /// </param>
        /// <param name="numberOfDevices">Количество устройств (входов/выходов)</param>
        protected AlarmDataProcessorBase(Action<int, int> action, int numberOfDevices)
        {
            updater = action;
            // Every port starts at state 0, so a first reading of 0 raises no callback.
            ChannelStates = new LegacyDigitalPort[numberOfDevices];
            for (int i = 0; i < numberOfDevices; i++)
                ChannelStates[i] = new LegacyDigitalPort(i, 0);
        }
        /// <summary>
        /// Метод должен "перерисовать" все элементы массива состояния устройств
        /// </summary>
        /// <param name="data">Объект, из которого считываем состояние каждого устройства</param>
        public void ProcessAlarmInData(T data)
        {
            try
            {
                foreach (var channel in ChannelStates)
                {
                    int? newValue = null;
                    try
                    {
                        // A port whose value cannot be read is logged and skipped; the other ports
                        // are still checked.
                        newValue = ComputeChannelValue(channel.PortIndex, data);
                    }
                    catch (Exception exp)
                    {
                        LogHelper.LogError(
                            exp,
                            "895AB946-0FCB-4001-9234-C9940925A12A");
                        continue;
                    }

                    // Null means unknown: the stored state is kept and no callback is made.
                    if (newValue.HasValue)
                    {
                        //изменилось?
                        if (newValue != channel.Value)
                        {
                            channel.Value = newValue.Value;
                            updater(channel.PortIndex, channel.Value);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception from the callback ends this pass; ports later in the array are not
                // checked until the next call.
                LogHelper.LogError(
                    exp,
                    "320EC626-F974-48A4-A604-73C2266D8B7E");
            }
        }

        /// <summary>
        /// Метод освобождает ресурсы
        /// </summary>
        protected virtual void _FreeResources()
        {
            //ничего не делаем
        }
        /// <summary>
        /// Метод освобождает ресурсы
        /// </summary>
        public void FreeResources()
        {
            try
            {
                // Errors from a subclass cleanup are logged and never passed to the caller.
                _FreeResources();
            }
            catch (Exception exp)
            {
                LogHelper.LogError(
                    exp,
                    "D4545366-5A54-4405-A468-99BD0CABC688");
            }
        }
    }
}
