/*
 * A plain byte window: Buffer, Offset and Length are fixed get-only values, and indexing, copying
 * and slicing all work from them. Slices are built by the static CreateSubReferencedBytes. It
 * checks the range against the source's Length, then points the new view straight at the source's
 * Buffer with an absolute offset, so views of views never chain through each other. Dispose does
 * nothing, and this class keeps no consumer count. Copies become standalone ReferencedBytes.
 */
using System;

namespace Gardalor.ReusableStorages {
    /// <summary>
    /// Ссылочные данные для байтового массива. Создаётся на базе ReusableArray,
    /// что позволяет использовать преимущества этой структуры в случае необходимости.
    /// 
    /// Все представления, которые создаются от байтовых ссылочных данных,
    /// работают через новые экземпляры таких данных (желательно использовать
    /// метод Dispose всякий раз когда представление данных больше не нужно,
    /// чтобы избежать излишнего выделения памяти в новых "хвостах" данных).
    /// </summary>
    /// <remarks>
    /// Уже реализовано сокращение цепочки хвостов с помощью CreateSubReferencedBytes(),
    /// т.е. запрос представления непосредственно к представлению назад к буферу представит
    /// новые данные, используя уже данные исходного буфера, а не следующие представления
    /// шагом назад к буферу. Правда, цепь ссылок остаётся, даже когда исходный объект уже
    /// уничтожен, до тех пор пока используется сам сьедобный кусок хвоста. Если всех потребителей
    /// (т.е. в цепочке будух обработок использующих как раз сами хвосты) задиспоузить после работы,
    /// то всё будет работать чисто/хорошо/правильно(!!!).
    /// </remarks>
    public partial class SubReferencedBytes : IReferencedBytes {

        /// <summary>
        /// Доступ к данным по смещению, относительно представления.
        /// </summary>
        public byte this[int relativeIndex] {
            // Relative to Offset, bounded only by the array itself, not by Length.
            get => Buffer[Offset + relativeIndex];
            set => Buffer[Offset + relativeIndex] = value;
        }

        /// <summary>
        /// Создаёт производные ссылочные данные с помощтю добавления смещения на основании
        /// исходного смещения и новой длины для этих данных. (Желательно на этих данных обязательно
        /// вызывать Dispose, так как любые уничтоженные данные будут создавать излишнее
        /// выделенеие памяти).
        /// </summary>
        /// <param name="referencedBytes">Источник ссылочных данных (оригинал).</param>
        /// <param name="startIndex">Изменение начального смещения относительно оригинала.</param>
        /// <param name="length">Новая длина.</param>
        /// <returns>Новый экземпляр данных.</returns>
        public static IReferencedBytes CreateSubReferencedBytes(IReferencedBytes referencedBytes, int startIndex, int length) {
            // startIndex must lie in [0, Length), so an empty source always throws, and startIndex
            // == Length is refused even for a length of 0.
            if ((startIndex < 0) || (startIndex >= referencedBytes.Length))
                throw new ArgumentOutOfRangeException(nameof(startIndex));
            // The end, startIndex + length, may not pass Length: for a 10-byte source, (2, 8) is
            // accepted and (2, 9) throws.
            if (((startIndex + length) < 0) || ((startIndex + length) > referencedBytes.Length))
                throw new ArgumentOutOfRangeException(nameof(length));

            // Offsets are made absolute: a source at Offset 100 sliced at 2 yields Offset 102 on
            // the same Buffer, and slicing that view at 3 gives 105.
            return new SubReferencedBytes(referencedBytes.Buffer, startIndex + referencedBytes.Offset, length);
        }
 
        /// <summary>
        /// Если раньше возникала проблема с освобождением памяти для представлений ссылочных данных,
        /// то теперь это исправлено.
        /// Можно уничтожать все данные, и в том числе:
        /// продьюсерский накопитель данных, относительно которого уже созданы представления, внешние потребители
        /// представления, внутренние сохранители представления.
        /// Желательно появление соответствующего документарного раздела для того чтобы подробно
        /// расписать применение такой функции.
        /// </summary>
        public void Dispose() {
        }

        /// <summary>
        /// Returns the same standalone copy as CreateReferencedBytesCopy.
        /// </summary>
        public IReferencedData CreateReferencedCopy() {
            return CreateReferencedBytesCopy();
        }

        #region IReferencedBytes Members
        /// <summary>
        /// Смещение данных в буфере.
        /// </summary>
        public int Offset { get; }

        /// <summary>
        /// Длина доступных данных.
        /// </summary>
        public int Length { get; }

        /// <summary>
        /// Буфер поставляющий данные.
        /// </summary>
        public byte[] Buffer { get; }

        /// <summary>
        /// Создаёт копию текущих данных на новом блоке памяти.
        /// Это наиболее безопасный способ работы, - полученный 
        /// MediaFrame можно будет без проблем использовать в любое время.
        /// </summary>
        /// <returns></returns>
        public IReferencedBytes CreateReferencedBytesCopy() {
            // Copies just the window into a new array, so the result no longer shares Buffer with
            // this view.
            var bytes = new byte[Length];
            Array.Copy(Buffer, Offset, bytes, 0, Length);

            // The copy is a ReferencedBytes starting at 0, not another SubReferencedBytes.
            return new ReferencedBytes(bytes, 0, Length);
        }

        /// <summary>
        /// Создаёт представление для данных из этого экземпляра.
        /// Внимание. Не забывайте явно Dispose для новых данных!
        /// </summary>
        public IReferencedBytes CreateSubReferencedBytes(int startIndex, int length) {
            // Passes this view to the static method, so the range is checked against this view's
            // Length and offsets stay absolute.
            return CreateSubReferencedBytes(this, startIndex, length);
        }
        #endregion
    }
}
