namespace Norvezo.Helper
{
    /// <summary>
    ///     A heap-based priority queue supporting insertion and deletion of items. Depending on the comparison returned, may be a min-heap or a max-heap.
    /// </summary>
    /// <typeparam name="T">The type of elements in the queue.</typeparam>
    public interface IPriorityQueue<T>
    {
        /// <summary>
        ///     Pushes an item onto the queue.
        /// </summary>
        /// <param name="item">The item to insert.</param>
        /// <returns>The comparison returned by inserting the item (<see cref="System.Collections.Generic.Comparer.Compare" />).</returns>
        int Push(T item);

        /// <summary>
        ///     Removes the item with highest comparison from this queue and returns it.
        /// </summary>
        /// <returns>The item with highest comparison from this queue.</returns>
        T Pop();

        /// <summary>
        ///     Retrieves the item with highest comparison from this queue but does not remove it.
        /// </summary>
        /// <returns>The item with highest comparison from this queue.</returns>
        T Peek();

        /// <summary>
        ///     Gets the number of items in this queue.
        /// </summary>
        int Count { get; }

        /// <summary>
        ///     Removes all items from the queue.
        /// </summary>
        void Clear();
    }
}
