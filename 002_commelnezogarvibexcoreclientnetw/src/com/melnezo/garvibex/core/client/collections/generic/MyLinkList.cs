/*
 * A doubly linked list that acts as a double-ended queue. Values go in at either end, and AddRange
 * appends in order at the tail. Both Peek methods remove the end node they read. The head and tail
 * fields are either both null or both set. Every add and remove relinks Prev and Next so each end
 * node's outer link stays null.
 */
using System.Collections.Generic;

namespace com.melnezo.garvibex.core.client.collections.generic
{
    public class MyLinkList<T>
    {
        private class MyLinkListItem<TI>
        {
            public MyLinkListItem<TI> Prev;
            public MyLinkListItem<TI> Next;
            public TI Value;
        }
        private MyLinkListItem<T> _head = null;
        private MyLinkListItem<T> _tail = null;
        public MyLinkList<T> AddHead(T value)
        {
            MyLinkListItem<T> newItem = new MyLinkListItem<T>();
                newItem.Value = value;
            if (_head != null)
                _head.Prev = newItem;
                newItem.Next = _head;
                _head = newItem;
            if (_tail == null)
                _tail = _head;
            return this;
        }
        public MyLinkList<T> AddTail(T value)
        {
            MyLinkListItem<T> newItem = new MyLinkListItem<T>();
                newItem.Value = value;
            if (_tail != null)
                _tail.Next = newItem;
                newItem.Prev = _tail;
                _tail = newItem;
            if (_head == null)
                _head = _tail;
            return this;
        }
        /// <summary>
        /// A null array adds nothing. Otherwise items are appended in order, so AddRange(1, 2)
        /// followed by PeekHead returns 1.
        /// </summary>
        public MyLinkList<T> AddRange(params T[] args)
        {
            if (args == null)
                return this;
            foreach (T item in args)
                AddTail(value: item);
            return this;
        }
        public MyLinkList<T> AddRange(IEnumerable<T> args)
        {
            if (args == null)
                return this;
            foreach (T item in args)
                AddTail(value: item);
            return this;
        }
        /// <summary>
        /// Removes the head node and returns its value. An empty list returns default(T), which
        /// cannot be told apart from a stored default value. Taking the last node also clears
        /// _tail.
        /// </summary>
        public T PeekHead()
        {
            if (_head == null)
                return default(T);
            T result = _head.Value;
            _head = _head.Next;
            if (_head == null)
                _tail = null;
            else
                _head.Prev = null;
            return result;
        }
        /// <summary>
        /// The mirror of PeekHead: it removes the tail node and returns its value. Emptying the
        /// list clears _head, so the two ends stay consistent.
        /// </summary>
        public T PeekTail()
        {
            if (_tail == null)
                return default(T);
            T result = _tail.Value;
            _tail = _tail.Prev;
            if (_tail == null)
                _head = null;
            else
                _tail.Next = null;
            return result;
        }
    }
}
