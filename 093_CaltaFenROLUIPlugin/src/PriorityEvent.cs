/*
 * A prioritized handler list of delegates of type T. Add keeps the list sorted from highest to
 * lowest priority, with ties kept in insertion order. Invoke calls every handler in that order
 * through DynamicInvoke. A lock on the internal list guards Add, Remove and Invoke.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.Plugin
{
    public class PriorityEventCancel : Exception { }
    public class PriorityEvent<T>
    {
        private readonly List<DeligateInfo> _deligates = new List<DeligateInfo>(4);

        /// <summary>
        /// The five levels are 0, 63, 127, 191 and 255, so all of them fit in the byte priority
        /// taken by Add.
        /// </summary>
        public const int PriorityLowest = 0;
        public const int PriorityLow = PriorityLowest + 63;
        public const int PriorityNormal = PriorityLow + 64;
        public const int PriorityHigh = PriorityNormal + 64;
        public const int PriorityHighest = PriorityHigh + 64;

        public void Add(T deligate)
        {
            Add(deligate, PriorityNormal);
        }

        /// <summary>
        /// Inserts before the first entry with a strictly lower priority, so the list runs from
        /// high to low. For example, adding 127 to [191,127] gives [191,127,127new], and adding 255
        /// puts it at index 0.
        /// </summary>
        public void Add(T deligate, byte priority)
        {
            lock (this._deligates)
            {
                for (int i = 0; i < this._deligates.Count; i++)
                {
                    DeligateInfo info = this._deligates[i];
                    if (info.Priority < priority)
                    {
                        this._deligates.Insert(i, new DeligateInfo(deligate, priority));
                        return;
                    }
                }
                this._deligates.Add(new DeligateInfo(deligate, priority));
            }
        }

        /// <summary>
        /// The source entries are appended as they are, without re-sorting and without taking the
        /// lock.
        /// </summary>
        public void AddRange(PriorityEvent<T> sourceEvent)
        {
            this._deligates.AddRange(sourceEvent._deligates);
        }

        /// <summary>
        /// Matches on handler alone, so the first entry for it is found whatever its priority.
        /// </summary>
        public void Remove(T deligate)
        {
            lock (this._deligates)
            {
                for (int i = 0; i < this._deligates.Count; i++)
                {
                    if (object.Equals(this._deligates[i].Deligate, deligate))
                    {
                        this._deligates.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The arguments go to every handler unchanged. A handler that throws stops the handlers
        /// after it.
        /// </summary>
        public void Invoke(params object[] parameters)
        {
            List<DeligateInfo> ls;
            lock (this._deligates)
            {
                // Handlers run on a snapshot of the list. The lock is reentrant, so a handler on
                // the same thread may call Add or Remove without breaking this enumeration.
                ls = new List<DeligateInfo>();
                foreach (DeligateInfo deligate in this._deligates)
                {
                    ls.Add(deligate);
                }
                foreach (DeligateInfo deligate in ls)
                {
                    try
                    {
                        (deligate.Deligate as Delegate).DynamicInvoke(parameters);
                    }
                    catch (Exception ex)
                    {
                        // DynamicInvoke wraps a handler's exception in a
                        // TargetInvocationException. Unwrapping it rethrows the handler's own
                        // exception.
                        throw ex.InnerException ?? ex;
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a handler with its priority. Equality needs both the handler and the priority to
        /// match.
        /// </summary>
        private struct DeligateInfo : IComparable<DeligateInfo>
        {
            public readonly T Deligate;
            public readonly byte Priority;

            public int CompareTo(DeligateInfo other)
            {
                // Both bytes are promoted to int, so the result stays within -255..255 and cannot
                // overflow.
                return this.Priority - other.Priority;
            }

            public DeligateInfo(T deligate, byte priority)
            {
                this.Deligate = deligate;
                this.Priority = priority;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (obj.GetType() != typeof(DeligateInfo)) return false;
                return this.Equals((DeligateInfo)obj);
            }

            private bool Equals(DeligateInfo other)
            {
                return object.Equals(other.Deligate, Deligate) && other.Priority == Priority;
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    return (Deligate.GetHashCode() * 397) ^ Priority.GetHashCode();
                }
            }
        }
    }


}
