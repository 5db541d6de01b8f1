/*
 * Holds a subscriber's enabled flag and decoding parameters. Clone makes a copy whose
 * DecodingParams is a separate clone, so changes to it do not reach the source. CopyFrom keeps its
 * own DecodingParams instance and fills in the other's values, so code that holds a reference to
 * that instance sees the update.
 */
using System;
using Gardalor;

namespace FrameDecoding
{
    /// <summary>
    ///     Настройки декодирования подписчика
    /// </summary>
    public class SubscriberSettings : ICloneable
    {
        /// <summary>
        ///     Включено ли проигрывание
        /// </summary>
        public bool IsEnabled;

        /// <summary>
        ///     Параметры декодирования
        /// </summary>
        public DecodingSubscriberParams DecodingParams = new DecodingSubscriberParams();

        /// <summary>
        ///     Клонировать текущий объект
        /// </summary>
        public object Clone()
        {
            return new SubscriberSettings
            {
                IsEnabled = IsEnabled,
                DecodingParams = (DecodingSubscriberParams)DecodingParams.Clone()
            };
        }

        /// <summary>
        ///     Скопировать значения из других настроек
        /// </summary>
        public void CopyFrom(SubscriberSettings settings)
        {
            IsEnabled = settings.IsEnabled;
            DecodingParams.FillValuesFrom(settings.DecodingParams);
        }
    }
}
