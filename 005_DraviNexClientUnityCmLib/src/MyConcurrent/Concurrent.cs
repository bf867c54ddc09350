/*
 * Wraps a generic Dictionary and Queue so that one instance can be shared across threads. Every
 * member except the constructors locks the private inner collection, so calls run one at a time,
 * but a sequence of separate calls is not atomic. Members that hand out contents copy them while
 * locked, into a new list or array, so callers get a snapshot that later writes leave unchanged.
 * TryRemove, TryGetValue, TryDequeue and TryPeek report a missing key or an empty queue through
 * their bool result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraviNex.ClientUnity.CmLib.MyConcurrent
{
	public class ConcurrentDictionary<TKey, TValue> : System.Collections.Generic.IDictionary<TKey, TValue>
	{
		/// <summary>
		/// Serves as the lock object for every member; each constructor sets it once and nothing
		/// replaces it.
		/// </summary>
		System.Collections.Generic.IDictionary<TKey, TValue> _dic = null;

		public ConcurrentDictionary()
		{
			 _dic = new System.Collections.Generic.Dictionary<TKey, TValue>();
		}

		public ConcurrentDictionary(int capacity)
		{
			 _dic = new System.Collections.Generic.Dictionary<TKey, TValue>(capacity);
		}

		public ConcurrentDictionary(int capacity,IEqualityComparer<TKey> comparer)
		{
			_dic = new System.Collections.Generic.Dictionary<TKey, TValue>(capacity,comparer);
		}

		public ConcurrentDictionary(IDictionary<TKey, TValue> dic)
		{
			// Copies the given entries into a new Dictionary with the default key comparer, so
			// later changes to the argument are not seen here.
			_dic = new System.Collections.Generic.Dictionary<TKey, TValue>(dic);
		}

		public KeyValuePair<TKey, TValue>[] ToArray()
		{
			lock (_dic)
			{
				return _dic.ToArray();
			}
		}

		public bool TryAdd(TKey key, TValue value)
		{
			lock (_dic)
			{
				 // Writes through the indexer, so an existing key is overwritten and the method
				 // returns true in every case.
				 _dic[key] = value;
				 return true;
			}
		}

		public bool TryRemove(TKey key, out TValue value)
		{
			lock (_dic)
			{
				 // The lookup fills value before the removal so the caller receives the removed
				 // entry, and both steps share one lock so no other thread can change the key in
				 // between.
				 bool exists = _dic.TryGetValue(key, out value);
				 if (!exists) return false;
				 return _dic.Remove(key);
			}
		}

		public bool IsEmpty
		{ 
			get
			{
			   lock(_dic)
			   {
				   return _dic.Count <= 0;
			   }
			}
		}

		#region IDictionary<TKey,TValue> Members

		public TValue this[TKey key]
		{
			get
			{
				lock(_dic)
				{
					return _dic[key];
				}
			}
			set
			{
				lock(_dic)
				{
					_dic[key] = value;
				}
			}
		}

		public ICollection<TKey> Keys
		{
			get
			{
				lock (_dic)
				{
					// Copies the keys into a new List while locked, so the caller can read the
					// list after the lock is released.
					List<TKey> list = _dic.Keys.ToList();///////////////warning: may lose performance, but safe
					return list ;
				}
			}
		}

		public ICollection<TValue> Values
		{
			get 
			{
				lock(_dic)
				{
					 List<TValue> list = _dic.Values.ToList();///////////////warning: may lose performance, but safe
					 return list ;
				}
			}
		}

		public void Add(TKey key, TValue value)
		{
			lock(_dic)
			{
				// Uses the indexer rather than Add, so a duplicate key replaces the old value
				// instead of throwing.
				_dic[key] = value;
			}
		}

		public bool ContainsKey(TKey key)
		{
			lock (_dic)
			{
				return _dic.ContainsKey(key);
			}
		}

		public bool Remove(TKey key)
		{
			lock(_dic)
			{
				return  _dic.Remove(key);
			}
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			lock(_dic)
			{
				return _dic.TryGetValue(key,out value);
			}
		}

		#endregion

		#region ICollection<KeyValuePair<TKey,TValue>> Members

		public int Count
		{
			get
			{
				lock(_dic)
				{
					return _dic.Count;
				}
			}
		}

		public bool IsReadOnly
		{
			get 
			{
				lock(_dic)
				{
					return _dic.IsReadOnly;
				}
			}
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			lock (_dic)
			{
				// Goes through the inner collection's Add, so unlike Add(key, value) a duplicate
				// key throws.
				_dic.Add(item);
			}
		}

		public void Clear()
		{
			lock(_dic)
			{
				_dic.Clear();
			}
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			lock (_dic)
			{
				return _dic.Contains(item);
			}
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			lock(_dic)
			{
				_dic.CopyTo(array,arrayIndex);
			}
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			lock(_dic)
			{
				return _dic.Remove(item);
			}
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			lock(_dic)
			{
				 // The caller's loop runs over a copy taken under the lock, so concurrent writes
				 // neither block it nor invalidate it.
				 List<KeyValuePair<TKey, TValue>> list = _dic.ToList();///////////////warning: may lose performance, but safe
				 return list.GetEnumerator() ;
			}
		}

		#endregion

		#region IEnumerable<KeyValuePair<TKey,TValue>> Members

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			lock(_dic)
			{
				 List<KeyValuePair<TKey, TValue>> list = _dic.ToList();///////////////warning: may lose performance, but safe
				 return list.GetEnumerator() ;
			}
		}

		#endregion
	}


	public class ConcurrentQueue<T>
	{
		Queue<T>  _q = null;

		public ConcurrentQueue()
		{
			_q = new Queue<T>();
		}

		public ConcurrentQueue(int capacity)
		{
			_q = new Queue<T>(capacity);
		}

		public ConcurrentQueue(IEnumerable<T> collection)
		{
			_q = new Queue<T>(collection);
		}

		public int Count
		{
			get
			{
				lock(_q)
				{
					return _q.Count;
				}
				
			}
		}

		public bool IsEmpty 
		{
			get
			{
				lock (_q)
				{
					return _q.Count <= 0;
				}
			}
		}

		public void CopyTo(T[] array, int index)
		{
			lock(_q)
			{
				_q.CopyTo(array,index);
			}
		}

		public void Enqueue(T item)
		{
			lock(_q)
			{
				_q.Enqueue(item);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			lock(_q)
			{
				List<T> list = _q.ToList();///////////////warning: may lose performance, but safe
				return list.GetEnumerator();
			}
		}

		public T[] ToArray()
		{
			lock(_q)
			{
				return _q.ToArray();
			}
		}

		public bool TryDequeue(out T result)
		{
			// Setting result before taking the lock means it holds default(T) whenever the queue
			// is empty and false is returned.
			result = default(T);
			lock (_q)
			{
				if (_q.Count > 0)
				{
					result = _q.Dequeue();
					return true;
				}
				return false;
			}
		}

		public bool TryPeek(out T result)
		{
			result = default(T);
			lock (_q)
			{
				if (_q.Count > 0)
				{
					result = _q.Peek();
					return true;
				}
				return false;
			}
		}
	}
}
