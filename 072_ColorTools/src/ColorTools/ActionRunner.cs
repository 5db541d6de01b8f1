using System;
using System.Collections.Generic;

namespace ColorTools
{
    /// <summary>
    /// Содержит методы расширения общего назначения
    /// </summary>
    public static class ActionRunner
    {
        /// <summary>
        /// Выполняет действие с обработкой возможных исключений
        /// </summary>
        /// <param name="action">Действие</param>
        /// <returns>Возвращает True в случае успешного выполнения действия, либо False, если возникло исключение</returns>
        public static Boolean TryInvoke(Action action)
        {
            // Any exception from the action becomes a false result, and the exception itself is
            // lost.
            if (action == null) throw new ArgumentNullException(nameof(action));
            try
            {
                action.Invoke();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Выполняет действие для каждого параметра из набора действий с обработкой возможных исключений
        /// и возвращает перечень возникших исключений
        /// </summary>
        /// <typeparam name="TEntry">Тип параметра</typeparam>
        /// <param name="parameters">Перечень параметров</param>
        /// <param name="action">Действие для которого выполняется попытка подстановки параметра</param>
        /// <returns>Возвращает перечень возникших исключений</returns>
        public static IList<Exception> ForEachCollectErrors<TEntry>(IEnumerable<TEntry> parameters, Action<TEntry> action)
        {
            // Runs the action for every element, even after failures, and returns the errors in
            // order. An empty list means every call succeeded.
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            if (action == null) throw new ArgumentNullException(nameof(action));

            var exceptions = new List<Exception>();
            foreach (var par in parameters)
            {
                try
                {
                    action.Invoke(par);
                }
                catch (Exception exception)
                {
                    exceptions.Add(exception);
                }
            }

            return exceptions;
        }
    }
}
