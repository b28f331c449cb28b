namespace ComponentOwl.BetterSplitButton.Collections {
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Provides an extended collection of type <see cref="ICollection{T}"/>.
    /// </summary>
    /// <typeparam name="TItem">The type of items.</typeparam>
    public interface IExtendedCollection<TItem> : ICollection<TItem>, ICollection {

        /// <summary>
        /// Adds multiple items to the collection.
        /// </summary>
        /// <param name="items">The items to add.</param>
        void AddRange(IEnumerable items);

        /// <summary>
        /// Removes multiple items from the collection.
        /// </summary>
        /// <param name="items">The items to remove.</param>
        void RemoveRange(IEnumerable items);
    }
}
