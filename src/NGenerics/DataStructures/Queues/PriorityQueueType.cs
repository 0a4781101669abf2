namespace NGenerics.DataStructures.Queues
{
    /// <summary>
    /// Represents the type of priority queue; either minimum or maximum.
    /// </summary>
    /// <remarks>
    /// A minimum queue allows retrieval of the lowest valued item, whereas a maximum
    /// queue allows retrieval of the greatest valued item.
    /// </remarks>
    public enum PriorityQueueType
    {
        /// <summary>
        /// Specifies that the queue is a minimum queue.
        /// </summary>
        /// <remarks>
        /// In a minimum queue, items are ordered from least to greatest as defined by
        /// the natural sort of the comparer specified.
        /// </remarks>
        Minimum,

        /// <summary>
        /// Specifies that the queue is a maximum queue.
        /// </summary>
        /// <remarks>
        /// In a maximum queue, items are ordered from greatest to least as defined by
        /// the natural sort of the comparer specified.
        /// </remarks>
        Maximum
    }
}
