/*
 * Serializable level entry with drag ID, level, width, visibility and field ID, whose constructor
 * draws a fresh ID from QueryResConst.NewId. Clone creates a new instance and copies each public
 * writable property onto it by reflection, assigning the values as they are instead of
 * deep-copying them.
 */
using System;

using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryLevelDefine : BaseDefine
    {
        public QueryLevelDefine()
        {
            ID = QueryResConst.NewId();
        }

        int _DragId;
        public int DragId
        {
            get { return _DragId; }
            set { _DragId = value; }
        }

        int _Level;
        public int Level
        {
            get { return _Level; }
            set { _Level = value; }
        }

        public int Width { get; set; }

        bool _visible;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        public int FieldId { get; set; }
        
        public QueryLevelDefine Clone()
        {
            QueryLevelDefine obj = new QueryLevelDefine();
            // Uses typeof(QueryLevelDefine) rather than GetType(), so a derived instance clones
            // into a plain QueryLevelDefine.
            System.Reflection.PropertyInfo[] infos = typeof(QueryLevelDefine).GetProperties();
            foreach (System.Reflection.PropertyInfo info in infos)
            {
                if (info.CanWrite)
                {
                    info.SetValue(obj, info.GetValue(this, null), null);
                }
            }
            return obj;
        }
    }
}
