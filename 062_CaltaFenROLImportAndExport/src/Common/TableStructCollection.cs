/*
 * Holds a serializable map from string keys to lists of T; the constructor creates it empty and
 * the Collections property can replace it.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.ImportAndExport.Common
{
    /// <summary>
    /// 带有树的至上而下的表结构组织
    /// </summary>
    [Serializable]
    public class TableStructCollection<T>
    {
        private Dictionary<String , List<T>> _collections;
        public TableStructCollection()
        {
            _collections = new Dictionary<String , List<T>>();
        }

        public Dictionary<String , List<T>> Collections
        {
            get {
                if (_collections == null)
                {
                    // A null field yields a fresh empty dictionary that is not stored, so anything
                    // added to it is lost.
                    return new Dictionary<string, List<T>>();
                }

                return _collections;                
                    
            }
            set {
                _collections = value;
            }
        }
    }
}
