namespace ComponentOwl.BetterSplitButton.Collections {
    using System.Collections.Generic;

    /// <summary>
    /// Provides an unordered collection of distinct items.
    /// </summary>
    /// <typeparam name="TItem">The type of items.</typeparam>
    internal class Set<TItem> : HashSet<TItem> {
    }
}
