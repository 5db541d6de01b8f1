namespace Mp4Boxes
{
    /// <summary>
    /// Текстовая метка парсера.
    /// </summary>
    public class ParserLabel
    {
        private string _text;

        /// <summary>
        /// Получить текст метки.
        /// </summary>
        public string GetText()
        {
            return _text;
        }

        /// <summary>
        /// Установить текст метки.
        /// </summary>
        public void SetText(string text)
        {
            _text = text;
        }

        public ParserLabel()
        {
            // The label text starts as null, not as an empty string.
            SetText(null);
        }
    }
}
