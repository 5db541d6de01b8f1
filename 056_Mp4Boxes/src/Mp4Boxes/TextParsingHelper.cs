using System;

namespace Mp4Boxes
{
    /// <summary>
    /// Вспомогательные функции разбора строк.
    /// </summary>
    public static class TextParsingHelper
    {
        /// <summary>
        /// Получить строку из строки
        /// </summary>
        /// <param name="string_in"></param>
        /// <param name="what"></param>
        /// <param name="seps_in"></param>
        /// <param name="seps_out"></param>
        /// <returns></returns>
        [Obsolete("Устарело от 01.10.2014. Следует использовать парсинг через регулярки")]
        public static string ExtractLineValue(string string_in, string what, char[] seps_in, char[] seps_out)
        {
            // Lines are split on CR and LF with empties dropped, so CRLF and bare LF input both
            // work.
            var lines = string_in.Split(new char[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);
            var start = 0;
            var end = 0;

            foreach (var line in lines)
            {
                // The key is matched case-insensitively anywhere in the line, not only at its
                // start, and the first matching line with a value wins.
                start = line.ToUpper().IndexOf(what.ToUpper());

                if (start != -1)
                {
                    start = line.IndexOfAny(seps_in, start);

                    // A start separator in the last position has no value after it, so the search
                    // goes on to the next line.
                    if (start != -1 && start < line.Length - 1)
                    {
                        end = line.IndexOfAny(seps_out, start + 1);

                        if (end == -1)
                        {
                            // With no end separator the value runs to the end of the line; for
                            // "Key=abc" the result is "abc".
                            end = line.Length - 1;

                            if(end - start > 0)
                                return line.Substring(start + 1, end - start);
                        }
                        else
                        {
                            if(end - start - 1 > 0)
                                return line.Substring(start + 1, end - start - 1);
                        }
                    }
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Получение данных в конкретной строке, которую определяет разделитель sep. В этой строке ищем подстроку и возвращаем данные между sep_in и sep_out
        /// </summary>
        /// <param name="string_in">Строка источник</param>
        /// <param name="what">Искомая подстрока</param>
        /// <param name="sep">Разделитель-указатель на строку в которой ищем данные</param>
        /// <param name="seps_in">Стартовый разделитель строки</param>
        /// <param name="seps_out">Финишный разделитель строки</param>
        /// <returns></returns>
        [Obsolete("Устарело от 01.10.2014. Следует использовать парсинг через регулярки")]
        public static string ExtractBetweenMarkers(string string_in, string what, string sep, char[] seps_in, char[] seps_out)
        {
            // Unlike ExtractLineValue, this returns null rather than an empty string when any
            // marker is missing.
            var start = string_in.IndexOf(what, StringComparison.InvariantCultureIgnoreCase);

            if (start == -1) return null;

            start += what.Length;
            start = string_in.IndexOf(sep, start, StringComparison.InvariantCultureIgnoreCase);
            if (start == -1) return null;
            start += sep.Length;
            // The value begins one character after the first start separator found after sep; a
            // start separator directly followed by an end separator gives an empty string.
            start = string_in.IndexOfAny(seps_in, start);
            if (start == -1) return null;
            start++;
            var end = string_in.IndexOfAny(seps_out, start);
            if (end == -1) return null;

            return string_in.Substring(start, end - start);
        }

        /// <summary>
        /// Обработка адреса на основе адреса и запроса
        /// </summary>
        /// <param name="Host">URI запрос</param>
        /// <param name="Request">Запрос</param>
        [Obsolete("Устарело от 01.10.2014. Используется в старых Basic'ах. Следует использовать парсинг через регулярки")]
        public static string AppendPathBeforeQuery(string Host, string Request)
        {
            string URI = null;

            // The request is put between path and query; "cam/a?x=1" with "img" gives
            // "cam/a/img?x=1".
            if (Host.Contains("?"))
            {
                var Index = Host.IndexOf("?");
                var path = Host.Substring(0, Index);
                var query = Host.Substring(Index, Host.Length - Index);

                URI = path + "/" + Request + query;
            }
            else
                URI = Host + "/" + Request;

            return URI;
        }
    }
}
