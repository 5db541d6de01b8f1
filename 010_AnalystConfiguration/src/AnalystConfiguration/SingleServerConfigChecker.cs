using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
	/// <summary>
	/// Проверить конфигурацию
	/// </summary>
	internal class SingleServerConfigChecker
	{
		/// <summary>
		/// Сравнивает id ревизий
		/// </summary>
		/// <param name="id">Идентификатор ревизии</param>
		/// <param name="singleServerConfig">Конфигурация сервера</param>
		/// <returns>True - необходимо обновить конфигурацию</returns>
		public static bool IsRevisionMismatch(System.Guid id, Gardalor.ConfigProviding.SingleServerConfig singleServerConfig)
		{
			// Конфигурации нет, а ревизия задана - необходимо обновить конфигурацию
			var configIsNull = singleServerConfig == null && id != System.Guid.Empty;
			// Ревизии не совпадают
			var updateconfig = singleServerConfig != null && id != singleServerConfig.Config.RevId;

			// A null config with an empty revision id means nothing to update.
			return configIsNull || updateconfig;
		}

		/// <summary>
		/// Перекодирует типы исключений в конфигурации одного сервера
		/// </summary>
		/// <param name="exception">Исключение</param>
		/// <returns>Тип исключения</returns>
		public static ConfigStorage.SingleServer.ExceptionTypes ClassifyException(Exception exception)
		{
			// The chain is walked from outermost to innermost; the first auth or corruption match
			// wins.
			foreach (Exception innerException in GetExceptionChain(exception))
			{
				if (innerException is Gardalor.ConfigProviding.ConfigStorageAuthException)
				{
					return ConfigStorage.SingleServer.ExceptionTypes.AuthException;
				}

				if (innerException is Gardalor.ConfigProviding.ConfigStorageCorruptedException)
				{
					return ConfigStorage.SingleServer.ExceptionTypes.CorruptedException;
				}
			}

			return ConfigStorage.SingleServer.ExceptionTypes.OtherException;
		}

		/// <summary>
		/// Only InnerException is followed, so inner exceptions of an AggregateException beyond the
		/// first are not inspected.
		/// </summary>
		private static List<Exception> GetExceptionChain(Exception rootException)
		{
			Exception exception = rootException;
			List<Exception> exceptions = new List<Exception>();

			while (exception != null)
			{
				exceptions.Add(exception);
				exception = exception.InnerException;
			}

			return exceptions;
		}
	}
}
