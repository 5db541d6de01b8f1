using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor
{
    /// <summary>
    /// Задает набор выбранных элементов
    /// </summary>
    /// <typeparam name="T">Тип выбираемых элементов</typeparam>
    [Serializable]
    [Gardalor.Common.SerializationMarker]
    public class SelectedItems<T>
    {
        /// <summary>
        /// OptionalField lets older serialized data without these fields load.
        /// </summary>
        [OptionalField]
        private readonly List<T> _items;
        [OptionalField]
        private readonly bool _all;
        [OptionalField]
        private readonly bool _nothing;

        /// <summary>
        /// Выбранные элементы
        /// </summary>
        public ReadOnlyCollection<T> Items
        {
            // A new read-only wrapper is built on each read, over the live list rather than a
            // copy.
            get { return new ReadOnlyCollection<T>(_items); }
        }

        /// <summary>
        /// Выбраны все элементы
        /// </summary>
        public bool All
        {
            get { return _all; }
        }

        /// <summary>
        /// Не выбрано ни одного элемента
        /// </summary>
        public bool Nothing
        {
            get { return _nothing; }
        }

        /// <summary>
        /// Перегруженный конструктор
        /// </summary>
        protected SelectedItems(IEnumerable<T> items)
        {
            // A null or empty sequence makes a selection with Nothing set.
            _items = items != null ? items.ToList() : new List<T>();
            _nothing = _items.Count == 0;
            _all = false;
        }

        /// <summary>
        /// Перегруженный конструктор
        /// </summary>
        protected SelectedItems(bool nothing)
            : this(new List<T>())
        {
            _nothing = nothing;
            _all = !nothing;
        }


        public SelectedItems<T> GetCopy()
        {
            if (All)
                return CreateAll();
            if (Nothing)
                return CreateNothing();
            return CreateSelective(Items);
        }

        /// <summary>
        /// Контекст "Все"
        /// </summary>
        public static SelectedItems<T> CreateAll()
        {
            return new SelectedItems<T>(false);
        }

        /// <summary>
        /// Контекст "Ничего"
        /// </summary>
        public static SelectedItems<T> CreateNothing()
        {
            return new SelectedItems<T>(true);
        }

        /// <summary>
        /// Выборочный контекст
        /// </summary>
        /// <param name="items">Параметр в контексте</param>
        /// <returns>Выборочный контекст с параметром</returns>
        public static SelectedItems<T> CreateSelective(IEnumerable<T> items)
        {
            return new SelectedItems<T>(items);
        }

        /// <summary>
        /// Выборочный контекст одним элементом
        /// </summary>
        public static SelectedItems<T> CreateSelective(T item)
        {
            return new SelectedItems<T>(new List<T> { item });
        }

        /// <summary>
        /// Сравнение с другим объектом
        /// </summary>
        public override bool Equals(object obj)
        {
            SelectedItems<T> other = obj as SelectedItems<T>;
            if (other == null)
                return false;
            return Equals(other);
        }

        /// <summary>
        /// Хеш-код
        /// </summary>
        public override int GetHashCode()
        {
            // Matches Equals: equal selections have equal item counts and All flags.
            return (_items.Count * 397) ^ _all.GetHashCode();
        }

        /// <summary>
        /// Сравнение с другим набором выбранных элементов
        /// </summary>
        private bool Equals(SelectedItems<T> other)
        {
            if (other.All && All)
                return true;
            if (other.All != All)
                return false;
            if (other.Items.Count != Items.Count)
                return false;
            // Order is ignored, and duplicates are matched only by membership, so [a, a, b] equals
            // [a, b, b].
            if (Items.Any(item => !other.Items.Contains(item)))
                return false;
            return true;
        }

    }
}
