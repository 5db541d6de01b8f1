using System;

namespace Mp4Boxes
{
    /// <summary>
    /// Структура, описывающая разрешение.
    /// </summary>
    [Obsolete("Устарело от 01.10.2014. Следует использовать выбор профилей на камере")]
    public class Dimensions
    {
        private int width; //Ширина разрешения
        private int height; //Высота разрешения

        /// <summary>
        /// Ширина разрешения
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetWidth() { return width; }
        /// <summary>
        /// Ширина разрешения
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetWidth(int value) { width = value; }

        /// <summary>
        /// Высота разрешения
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int GetHeight() { return height; }
        /// <summary>
        /// Высота разрешения
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public void SetHeight(int value) { height = value; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="WidthIn">Ширина разрешения</param>
        /// <param name="HeightIn">Высота разрешения</param>
        public Dimensions(int WidthIn, int HeightIn)
        {
            SetWidth(WidthIn);
            SetHeight(HeightIn);
        }

        /// <summary>
        /// Вычислить размер разрешения
        /// </summary>
        /// <returns></returns>
        public int CalculateArea()
        {
            // The product is an int, so very large sides can overflow without an exception in an
            // unchecked context.
            return GetHeight() * GetWidth();
        }
    }
}
