/*
 * Implements a dictionary that also remembers the order in which keys were first added. A
 * Hashtable maps keys to values and an ArrayList keeps the keys in insertion order. Add, the
 * indexer setter, Remove and Clear update both, so they hold the same key set. Lookups use the
 * Hashtable, while Keys, Values and ElementAt follow the list order.
 */
namespace solvoDor.Collections
{
    using System;
    using System.Collections;

    public class Hashlist : IDictionary, ICollection, IEnumerable
    {
        private Hashtable m_hashValues = new Hashtable();
        private ArrayList m_alKeys = new ArrayList();

        public void Add(object key, object value)
        {
            // Hashtable.Add throws on a duplicate or null key before the list is touched, so the
            // list never holds a repeated key.
            this.m_hashValues.Add(key, value);
            this.m_alKeys.Add(key);
        }

        public void Clear()
        {
            this.m_hashValues.Clear();
            this.m_alKeys.Clear();
        }

        public bool Contains(object key)
        {
            return this.m_hashValues.Contains(key);
        }

        public bool ContainsKey(object key)
        {
            return this.m_hashValues.ContainsKey(key);
        }

        public bool ContainsValue(object value)
        {
            return this.m_hashValues.ContainsValue(value);
        }

        public void CopyTo(Array array, int arrayIndex)
        {
            this.m_hashValues.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Indexing follows insertion order: after Add("a",1) and Add("b",2), ElementAt(1) returns
        /// 2. An out-of-range index throws from the ArrayList.
        /// </summary>
        public object ElementAt(int index)
        {
            return this.m_hashValues[this.m_alKeys[index]];
        }

        /// <summary>
        /// Enumerates the Hashtable directly, so items come in hash order, not the insertion order
        /// that Keys and Values give.
        /// </summary>
        public IDictionaryEnumerator GetEnumerator()
        {
            return this.m_hashValues.GetEnumerator();
        }

        public void Remove(object key)
        {
            this.m_hashValues.Remove(key);
            this.m_alKeys.Remove(key);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.m_hashValues.GetEnumerator();
        }

        public int Count
        {
            get
            {
                return this.m_hashValues.Count;
            }
        }

        public bool IsFixedSize
        {
            get
            {
                return this.m_alKeys.IsFixedSize;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this.m_alKeys.IsReadOnly;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return this.m_hashValues.IsSynchronized;
            }
        }

        public object this[object key]
        {
            get
            {
                return this.m_hashValues[key];
            }
            set
            {
                // Presence is tested before the assignment, so overwriting an existing key keeps
                // its position and only a new key is appended.
                bool flag = !this.m_hashValues.ContainsKey(key);
                this.m_hashValues[key] = value;
                if (flag)
                {
                    this.m_alKeys.Add(key);
                }
            }
        }

        public ICollection Keys
        {
            get
            {
                return this.m_alKeys;
            }
        }

        public object SyncRoot
        {
            get
            {
                return this.m_hashValues.SyncRoot;
            }
        }

        public ICollection Values
        {
            get
            {
                // Builds a new list on each call by looking up each key in order, giving a
                // snapshot that later changes do not alter.
                ArrayList list = new ArrayList(this.m_alKeys.Count);
                foreach (object obj2 in this.m_alKeys)
                {
                    list.Add(this.m_hashValues[obj2]);
                }
                return list;
            }
        }
    }
}
