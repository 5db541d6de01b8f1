/*
 * IReferencedBytes over a ReusableArray<byte>: offset, length, buffer and consumer counting are
 * all forwarded to that array, so releasing and sharing follow its counter. Copies become new
 * standalone ReferencedBytes, while sub-views are made by the array's CreateReferenceToSubArray.
 */
using System;
using System.Runtime.CompilerServices; // нужно для NoInlining
using Gardalor;

namespace Gardalor.ReusableStorages {
    [Serializable]
    [GardalorSerializable(GardalorSerializationVersions.V1)]
    public partial class ReferencedBytes : IReferencedBytes {
        /// <summary>
        /// Смещение данных в буфере.
        /// </summary>
        public int Offset => ReusableArray.Offset;

        /// <summary>
        /// Длина доступных данных.
        /// </summary>
        public int Length => ReusableArray.Length;

        /// <summary>
        /// Буфер поставляющий данные.
        /// </summary>
        public byte[] Buffer => ReusableArray.Data;

        /// <summary>
        /// Relative to Offset; only the buffer's own bounds are checked.
        /// </summary>
        public byte this[int relativeIndex] {
            get => Buffer[Offset + relativeIndex];
            set => Buffer[Offset + relativeIndex] = value;
        }

        /// <summary>
        /// Создаёт копию текущих данных на новом блоке памяти.
        /// Это наиболее безопасный способ работы, - полученный 
        /// MediaFrame можно будет без проблем использовать в любое время.
        /// </summary>
        /// <returns></returns>
        public IReferencedBytes CreateReferencedBytesCopy() {
            // Copies just the window, so later changes to the pooled buffer do not reach the copy.
            var bytes = new byte[Length];
            Array.Copy(Buffer, Offset, bytes, 0, Length);

            // The copy starts at offset 0 and spans the whole new array.
            return new ReferencedBytes(bytes, 0, Length);
        }

        /// <summary>
        /// Создаёт представление для данных из этого экземпляра.
        /// Внимание. Не забывайте явно Dispose для новых данных!
        /// </summary>
        public IReferencedBytes CreateSubReferencedBytes(int startIndex, int length) {
            // The view comes from ReusableArray.CreateReferenceToSubArray, so any range check
            // happens there.
            return new ReferencedBytes(ReusableArray.CreateReferenceToSubArray(startIndex, length));
        }

        /// <summary>
        /// Не используется для большинства обработок, но может послужить для 
        /// ручного раннего освобождение данных, а потому уже никто их
        /// освобождать не должен… но не факт… -_-’
        /// </summary>
        public void Dispose() {
            // Forwards to the wrapped array's Dispose.
            ReusableArray.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetBytesCopy() {
            // When Offset is 0 and Length equals Buffer.Length, the live Buffer itself is returned
            // rather than a copy, so writes to the result change the shared data; otherwise only
            // the window is copied into a new array.
            if (Offset == 0 && Buffer.Length == Length) return Buffer;
            var bytes = new byte[Length];
            Array.Copy(Buffer, Offset, bytes, 0, Length);
            return bytes;
        }

        #region IReferencedData Members

        /// <summary>
        /// Добавляет потребителей данных.
        /// </summary>
        public void AddConsumers(int cnt) => ReusableArray.AddConsumers(cnt);

        /// <summary>
        /// Убирает потребителей данных, при отсутствии потребителей данные освобождаются.
        /// </summary>
        public void DelConsumers(int cnt) => ReusableArray.DelConsumers(cnt);

        /// <summary>
        /// Создаёт копию текущих данных на новом блоке памяти.
        /// </summary>
        public IReferencedData CreateReferencedCopy() {
            // Same copy as CreateReferencedBytesCopy, typed as IReferencedData to satisfy the
            // interface.
            return CreateReferencedBytesCopy();
        }
        #endregion

        /// <summary>
        /// Возвращает массив, на котором основаны данные.
        /// </summary>
        public ReusableArray<byte> AsReusableArray() => ReusableArray;
    }
}
