namespace ComponentOwl.BetterSplitButton.Collections {
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Provides an extended collection of type <see cref="IList{T}"/>.
    /// </summary>
    /// <typeparam name="TItem">The type of items.</typeparam>
    public interface IExtendedList<TItem> : IExtendedCollection<TItem>, IList<TItem>, IList {

        #region Methods.

        /// <summary>
        /// Returns a range of items on the current <see cref="IExtendedList{TItem}"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the first item to return.</param>
        /// <param name="count">The numer of items to return.</param>
        /// <returns>The range of items on the current <see cref="IExtendedList{TItem}"/>.</returns>
        List<TItem> GetRange(int index, int count);

        /// <summary>
        /// Returns a set of items on the current <see cref="IExtendedList{TItem}"/>.
        /// </summary>
        /// <param name="indices">The zero-based indices of the items to return</param>
        /// <returns>The set of items on the current <see cref="IExtendedList{TItem}"/>.</returns>
        List<TItem> GetRange(IEnumerable<int> indices);

        /// <summary>
        /// Inserts a range of items.
        /// </summary>
        /// <param name="index">The zero-based index starting at what to insert the range of items.</param>
        /// <param name="items">The items to insert.</param>
        void InsertRange(int index, IEnumerable items);

        /// <summary>
        /// Removes a range of items.
        /// </summary>
        /// <param name="index">The zero-based index starting at what to remove the range of items.</param>
        /// <param name="count">The number of items to remove.</param>
        void RemoveRange(int index, int count);

        /// <summary>
        /// Removes a set of items.
        /// </summary>
        /// <param name="indices">The zero-based indices of the set of items to remove.</param>
        void RemoveRange(IEnumerable<int> indices);

        /// <summary>
        /// Sorts the current <see cref="IExtendedList{TItem}"/> in ascending order by passing the items in this <see cref="IExtendedList{TItem}"/> to the standard comparer of type <typeparamref name="TItem"/>.
        /// </summary>
        void Sort();

        /// <summary>
        /// Sorts the current <see cref="IExtendedList{TItem}"/> in ascending order by passing the elements to the given <paramref name="comparer"/>.
        /// </summary>
        /// <param name="comparer">The comparer to define the order.</param>
        void Sort(IComparer<TItem> comparer);

        /// <summary>
        /// Sorts the given range in ascending order by passing the elements to the standard comparer of type <typeparamref name="TItem"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the first item to sort.</param>
        /// <param name="count">The number of items to sort.</param>
        void SortRange(int index, int count);

        /// <summary>
        /// Sorts the given range in ascending order by passing the elements to the given <paramref name="comparer"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the first item to sort.</param>
        /// <param name="count">The number of items to sort.</param>
        /// <param name="comparer">The comparer to define the order.</param>
        void SortRange(int index, int count, IComparer<TItem> comparer);

        /// <summary>
        /// Sorts the set of items in ascending order by passing the elements to the standard comparer of type <typeparamref name="TItem"/>.
        /// </summary>
        /// <param name="indices">The zero-based indices of the items to sort.</param>
        void SortRange(IEnumerable<int> indices);

        /// <summary>
        /// Sorts the set of items in ascending order by passing the elements to the given <paramref name="comparer"/>.
        /// </summary>
        /// <param name="indices">The zero-based indices of the items to sort.</param>
        /// <param name="comparer">The comparer to define the order.</param>
        void SortRange(IEnumerable<int> indices, IComparer<TItem> comparer);

        /// <summary>
        /// Sorts the given collection of items in ascending order by passing the elements to the standard comparer of type <typeparamref name="TItem"/>.
        /// </summary>
        /// <param name="items">The items to sort.</param>
        void SortRange(IEnumerable items);

        /// <summary>
        /// Sorts the given collection of items in ascending order by passing the elements to the given <paramref name="comparer"/>.
        /// </summary>
        /// <param name="items">The items to sort.</param>
        /// <param name="comparer">An instance of type <see cref="IComparer{TItem}"/> to use as a comparer.</param>
        void SortRange(IEnumerable items, IComparer<TItem> comparer);

        /// <summary>
        /// Returns a value indicating whether an item exists in the current <see cref="IExtendedList{TItem}"/> at the given <paramref name="index"/>.
        /// </summary>
        /// <param name="index">The zero-based index of the item to get.</param>
        /// <param name="item">On return, the item at <paramref name="index"/>.</param>
        /// <returns>true when an item exists at given index; otherwise, false.</returns>
        bool TryGetItem(int index, out TItem item);
        #endregion
    }
}
