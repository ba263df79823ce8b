/*
 * A double-ended queue over a LinkedList: Enqueue adds at the back, EnqueueFront adds at the
 * front, and Dequeue removes from the front. An item put in front is therefore taken out before
 * items queued earlier. Enumeration runs from front to back.
 */
using System;
using System.Collections.Generic;

namespace QuaviTix {
    public class Deque<T> : IEnumerable<T> {
        private readonly LinkedList<T> _linkedList = new LinkedList<T>();

        public void Enqueue(T value) {
            _linkedList.AddLast(value);
        }

        public void EnqueueFront(T value) {
            _linkedList.AddFirst(value);
        }

        /// <summary>
        /// An empty deque throws InvalidOperationException with no message.
        /// </summary>
        public T Dequeue() {
            if(_linkedList.First == null) {
                throw new InvalidOperationException();
            }

            T value = _linkedList.First.Value;
            _linkedList.RemoveFirst();

            return value;
        }

        public IEnumerator<T> GetEnumerator() {
            return _linkedList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public int Count { get { return _linkedList.Count; } }

        public void Clear() {
            _linkedList.Clear();
        }
    }
}
