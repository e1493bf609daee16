using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Portal.API
{
    /// <summary>
    /// A dictionary that can be serialized with the page state or session it is kept in (e.g.
    /// FormulaRunUtil's cache of check errors by form).
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary()
        {
        }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
