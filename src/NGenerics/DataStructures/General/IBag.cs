using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace NGenerics.DataStructures.General
{
    /// <summary>
    /// Represents a bag (a set of unordered items, 
    /// where each individual item may possess more than one reference) that allows the
    /// maintenance of multiple references to the same item.
    /// </summary>
#pragma warning disable 1591
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public interface IBag<T> : IEnumerable, ICollection<T>, IEnumerable<KeyValuePair<T, int>>
#pragma warning restore 1591
    {
        /// <summary>
        /// Adds the specified item to the bag, the specified number of times.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <param name="amount">The amount of times to add the specified item.</param>
        void Add(T item, int amount);

        /// <summary>
        /// Finds the difference between two bags.
        /// </summary>
        /// <param name="bag">The bag to difference with the current instance.</param>
        /// <returns>A bag containing the difference between the two bags.</returns>
        IBag<T> Subtract(IBag<T> bag);

        /// <summary>
        /// Finds the intersection between two bags.
        /// </summary>
        /// <param name="bag">The bag to intersect with the current instance.</param>
        /// <returns>A bag containing the intersection between the two bags.</returns>
        IBag<T> Intersection(IBag<T> bag);

        /// <summary>
        /// Removes the specified number of the given item from the collection.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <param name="maximum">The maximum number of times to remove the item from the collection.</param>
        /// <returns><c>True</c> if the item was removed at least one time; otherwise, <c>False</c>.</returns>
        bool Remove(T item, int maximum);

        /// <summary>
        /// Retrieves the count of the specified <typeparamref name="T"/> item within the bag.
        /// </summary>
        /// <param name="item">The item to retrieve the count for.</param>
        /// <returns>The count of the specified item within the bag.</returns>
        int this[T item] { get; }

        /// <summary>
        /// Finds the union of two bags.
        /// </summary>
        /// <param name="bag">The bag to perform a union with the current instance.</param>
        /// <returns>A new bag that contains the union between the current bag and the specified bag.</returns>
        IBag<T> Union(IBag<T> bag);


        /// <summary>
        /// Gets an enumerator that allows iteration over all unique items within the bag, 
        /// and their count.
        /// </summary>
        /// <returns>An enumerator that allows iteration over all unique items within the bag, 
        /// and their count.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        IEnumerator<KeyValuePair<T, int>> GetCountEnumerator();
    }
}
