/*
 * Implements the non-generic IDictionary contract with no storage behind it. Each member,
 * including Count, the indexer and the Keys and Values collections, throws
 * NotImplementedException. An instance can therefore be passed where an IDictionary is typed, but
 * any read, write or enumeration of it throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.New.Global
{
    public class MyDic: IDictionary
    {
        #region IDictionary 成员

        public bool Contains(object key)
        {
            throw new NotImplementedException();
        }

        public void Add(object key, object value)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public void Remove(object key)
        {
            throw new NotImplementedException();
        }

        public object this[object key]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public ICollection Keys
        {
            get { throw new NotImplementedException(); }
        }

        public ICollection Values
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// IsReadOnly and IsFixedSize throw as well, so code that checks them before writing fails
        /// at the check itself.
        /// </summary>
        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsFixedSize
        {
            get { throw new NotImplementedException(); }
        }

        #endregion


        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Forwards to the public IDictionaryEnumerator version, so a foreach over a MyDic
            // throws the same NotImplementedException.
            return this.GetEnumerator();
        }

        #endregion

        #region ICollection 成员

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
    }
}
