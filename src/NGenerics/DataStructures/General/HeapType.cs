namespace NGenerics.DataStructures.General
{
    /// <summary>
    /// Represents the type of priority queue; either minimum or maximum.
    /// </summary>
    /// <remarks>
    /// A minimum queue has the lowest valued item at its head, whereas a maximum
    /// queue has the largest valued item at its head.
    /// </remarks>
    public enum HeapType
    {
        /// <summary>
        /// Specifies that the heap is a min-heap.
        /// </summary>
        /// <remarks>
        /// In a min-heap, the lowest-valued items are placed at the root node.
        /// </remarks>
        Minimum,
        /// <summary>
        /// Specifies that the heap is a max-heap.
        /// </summary>
        /// <remarks>
        /// In a max-heap, the heighest-valued items are placed at the root node.
        /// </remarks>
        Maximum
    }
}
