/*
 * A thread-safe set built on the keys of a ConcurrentDictionary whose values are all null. Add,
 * remove, contains, count and enumeration go straight to the dictionary, while each set-algebra
 * method throws NotSupportedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections;

namespace com.melnezo.garvibex.core.share.thread
{
	public class ConcurrentHashSet<T> : ISet<T>
	{
		private readonly ConcurrentDictionary<T, object> _data = new ConcurrentDictionary<T, object>();
		#region ISet[T] implementation
		#region ICollection[T] implementation
		public bool Add (T item)
		{
			// Returns false when the item is already present. A null item makes
			// ConcurrentDictionary throw ArgumentNullException.
			return _data.TryAdd(item, null);
		}

		public void Clear ()
		{
			_data.Clear();
		}

		public bool Contains (T item)
		{
			return _data.ContainsKey(item);
		}

		public void CopyTo (T[] array, int arrayIndex)
		{
			// The array must have room from arrayIndex onward for all current keys, or the copy
			// throws.
			_data.Keys.CopyTo(array, arrayIndex);
		}

		public int Count {
			get {
				return _data.Count;
			}
		}

		public bool IsReadOnly {
			get {
				return false;
			}
		}

		public bool Remove (T item)
		{
			object value;
			return _data.TryRemove(item, out value);
		}
		#endregion
		#region IEnumerable[T] implementation
		public IEnumerator<T> GetEnumerator ()
		{
			// Enumerates the dictionary's Keys collection, in no defined order.
			return _data.Keys.GetEnumerator ();
		}
		#endregion
		public void ExceptWith (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public void IntersectWith (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool IsProperSubsetOf (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool IsProperSupersetOf (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool IsSubsetOf (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool IsSupersetOf (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool Overlaps (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public bool SetEquals (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public void SymmetricExceptWith (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}

		public void UnionWith (IEnumerable<T> other)
		{
			throw new NotSupportedException ();
		}
		#endregion
		#region ICollection[T] implementation

		/// <summary>
		/// ICollection&lt;T&gt;.Add has no return value, so the duplicate result from Add is
		/// discarded.
		/// </summary>
		void ICollection<T>.Add (T item)
		{
			Add(item);
		}
		#endregion
		#region IEnumerable implementation

		IEnumerator IEnumerable.GetEnumerator ()
		{
			return GetEnumerator ();
		}
		#endregion
	}
}
