namespace NGenerics.DataStructures.General
{
    /// <summary>
    /// Represents a specialised binary tree whereby a single root node generally functions in a
    /// somewhat well-defined act of handing back items added to the heap, usually based upon some
    /// comparability test (be it natural or through a supplied comparison function).
    /// </summary>
#pragma warning disable 1591
    public interface IHeap<T>
#pragma warning restore 1591
    {
        /// <summary>
        /// Attempts to 'add' an item to the heap.
        /// </summary>
        /// <param name="item">The item to add to the heap.</param>
        void Add(T item);

        /// <summary>
        /// Returns and removes the item at the root of the heap (which is the top of the heap).
        /// </summary>
        /// <returns>The item from the root of the heap.</returns>
        /// <remarks>
        /// Depending upon implementation and sorting, the item at the root
        /// may be the smallest item in the heap (minimum-heap), or the largest item
        /// (maximum-heap).
        /// </remarks>
        T RemoveRoot();

        /// <summary>
        /// Attempts to retrieve the item at the root of the heap without removing it.
        /// </summary>
        /// <value>The item at the root of the heap.</value>
        T Root { get; }
    }
}
