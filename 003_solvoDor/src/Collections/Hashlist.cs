using System;
using System.Collections.Generic;

namespace solvoDor.Collections
{
	/// <summary>
	/// Provides a hashlist object, which is an ordered list of objects that are accessed by an associated unique key both
	/// by numeric index and also by string reference.
	/// </summary>
	public class Hashlist : System.Collections.IDictionary
	{
		/// <summary>
		/// Holds the values by key; a duplicate key in Add throws here before the key order list is
		/// touched, so both collections stay in step.
		/// </summary>
		private System.Collections.Hashtable	m_hashValues = new System.Collections.Hashtable();
		/// <summary>
		/// Keeps keys in insertion order; this order drives Keys, Values and ElementAt, but not
		/// enumeration, which follows the hashtable.
		/// </summary>
		private System.Collections.ArrayList	m_alKeys = new System.Collections.ArrayList();

        /// <summary>
        /// The number of items in the list.
        /// </summary>
        public int Count
		{
			get
			{
				return m_hashValues.Count;
			}
		}
		public bool IsSynchronized
		{
			get
			{
				return m_hashValues.IsSynchronized;
			}
		}
		public object SyncRoot
		{
			get
			{
				return m_hashValues.SyncRoot;
			}
		}
		public void CopyTo(System.Array array, int arrayIndex)
		{
			m_hashValues.CopyTo(array, arrayIndex);
		}
		/// <summary>
		/// Add a new item, with key and string index references
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="value">The new value</param>
		public void Add(object key, object value)
		{
			m_hashValues.Add(key, value);
			// Runs only after the hashtable accepted the key, so a duplicate never reaches the
			// order list.
			m_alKeys.Add(key);
		}
		public bool IsFixedSize
		{
			get
			{
				return m_alKeys.IsFixedSize;
			}
		}
		public bool IsReadOnly
		{
			get
			{
				return m_alKeys.IsReadOnly;
			}
		}
		public void Clear()
		{
			m_hashValues.Clear();
			m_alKeys.Clear();
		}
		public bool Contains(object key)
		{
			return m_hashValues.Contains(key);
		}
		public bool ContainsKey(object key)
		{
			return m_hashValues.ContainsKey(key);
		}
		public bool ContainsValue(object value)
		{
			return m_hashValues.ContainsValue(value);
		}
		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return m_hashValues.GetEnumerator();
		}
		public void Remove(object key)
		{
			m_hashValues.Remove(key);
			// ArrayList.Remove scans the list, so removal costs time in proportion to the number
			// of keys; a missing key is ignored by both calls.
			m_alKeys.Remove(key);
		}
		public object this[object key]
		{
			get
			{
				return m_hashValues[key];
			}
			set
			{
				// Checked before assigning, because afterwards the key would always exist and a
				// new key would never be appended to the order list.
				bool isNewKey = !m_hashValues.ContainsKey(key);

				m_hashValues[key] = value;

				if (isNewKey)
				{
					m_alKeys.Add(key);
				}
			}
		}
		/// <summary>
		/// Returns all the keys of the list, in order
		/// </summary>
		public System.Collections.ICollection Keys
		{
			get
			{
				// Returns the live order list, so a caller that changes it puts it out of step
				// with the values.
				return m_alKeys;
			}
		}
		/// <summary>
		/// Returns all the values of the list, in order
		/// </summary>
		public System.Collections.ICollection Values
		{
			get
			{
				// Built fresh on every call so the values follow key order; later changes to the
				// list are not reflected in it.
				System.Collections.ArrayList	alTempValues = new System.Collections.ArrayList(m_alKeys.Count);

				foreach (object key in m_alKeys)
				{
					alTempValues.Add(m_hashValues[key]);
				}

				return alTempValues;
			}
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Enumerates in hashtable order, not insertion order; use Keys or ElementAt for
			// ordered access.
			return m_hashValues.GetEnumerator();
		}
		/// <summary>
		/// Returns an object from the list by its position/index in the list
		/// </summary>
		/// <param name="index">The numeric index of the object to be retrieved</param>
		/// <returns>The object</returns>
		public object ElementAt(int index)
		{
			// An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the key
			// list.
			return this.m_hashValues[this.m_alKeys[index]];
		}
	}
}
