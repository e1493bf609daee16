/*
 * Keeps caches for the function code: an entity data manager and a query manager, each created on
 * first request, plus a key-value cache held in a struct field. DisposeData releases all three.
 * The struct is exposed by reference so writes through FunctionCache land in this instance's
 * field.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.Impl.Functions.Complex.DataQuery.Impl;
namespace CaltaFen.ROL.DataAccess.Impl.Functions.Data
{
    internal sealed class DataCachesForFuncs
    {
        private EntityDataManager _entityData;
        private EBDQ_QueryManager _queryManager;
        private FunctionCaches _functionCaches;
        
        internal void DisposeData()
        {
            // Each dispose is wrapped so an exception from one does not stop the remaining
            // cleanup; the exception is discarded.
            IDisposable tmp = this._entityData;
            if (tmp != null)
            {
                try
                {
                    tmp.Dispose();
                }
                catch { }
            }
            tmp = this._queryManager;
            if (tmp != null)
            {
                try
                {
                    tmp.Dispose();
                }
                catch { }
            }
            // Called on the field itself, not a copy, so the stored dictionary is cleared and
            // dropped.
            this._functionCaches.DisposeData();
        }

        public DataCachesForFuncs()
        {
        }

        internal IEntityDataManager GetEntityDataManager()
        {
            // Created on the first request and reused on later calls.
            return this._entityData ?? (this._entityData = new EntityDataManager());
        }

        internal IEBDQ_QueryManager GetEBDQQueryManager()
        {
            return this._queryManager ?? (this._queryManager = new EBDQ_QueryManager());
        }

        /// <summary>
        /// Returns the field itself by reference, so a write made through it reaches the field's
        /// dictionary even when the first set creates it.
        /// </summary>
        internal ref FunctionCaches FunctionCache
        {
            get
            {
                return ref this._functionCaches;
            }
        }

    }

    /// <summary>
    /// Dictionary wrapper whose storage is allocated on the first set. As a struct, it must be
    /// reached by reference for a set to persist, since a copy would allocate its own dictionary.
    /// </summary>
    internal struct FunctionCaches
    {
        private Dictionary<object, object> _keyValues;

        internal object this[object key]
        {
            // Returns null both for a missing key and for a stored null; ContainsKey tells them
            // apart. A null key throws in every member.
            get
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }
                if (this._keyValues == null)
                {
                    return null;
                }
                object val;
                this._keyValues.TryGetValue(key, out val);
                return val;
            }
            set
            {
                if (key == null)
                {
                    throw new ArgumentNullException("key");
                }
                if (this._keyValues == null)
                {
                    this._keyValues = new Dictionary<object, object>();
                }
                this._keyValues[key] = value;
            }
        }

        internal bool ContainsKey(object key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (this._keyValues == null)
            {
                return false;
            }
            return this._keyValues.ContainsKey(key);
        }

        internal bool Remove(object key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            if (this._keyValues == null)
            {
                return false;
            }
            return this._keyValues.Remove(key);
        }

        /// <summary>
        /// The dictionary is dropped after clearing, so the next set allocates a fresh one.
        /// </summary>
        internal void DisposeData()
        {
            if (this._keyValues != null)
            {
                this._keyValues.Clear();
                this._keyValues = null;
            }
        }
    }
}
