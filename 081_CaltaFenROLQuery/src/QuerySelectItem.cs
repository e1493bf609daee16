/*
 * Serializable settings for one selected item of a query, covering identity, display, gathering,
 * sorting, position and warning options. Each item gets a new numeric ID from QueryResConst.NewId
 * and, unless one is passed in, a new Guid string of 32 hex digits without hyphens.
 * GetFieldGatherType resolves the effective gather type against a field definition,
 * GetPreWarnSetting parses the PreWarn text on demand, and AsignFrom and Clone copy one item into
 * another.
 */
using System;

using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QuerySelectItem : BaseDefine
    {
        public QuerySelectItem()
        {
            ID = QueryResConst.NewId();
            Guid = System.Guid.NewGuid().ToString("N");
            ShowCodeImp = DataLinkEnumStyle.Name;
        }

        /// <summary>
        /// The only difference from the parameterless constructor is that the Guid is taken as
        /// given instead of generated.
        /// </summary>
        public QuerySelectItem(string guid)
        {
            ID = QueryResConst.NewId();
            Guid = guid;
            ShowCodeImp = DataLinkEnumStyle.Name;
        }
        
        public int DragId { get; set; }
        
        public string Code { get; set; }
        
        public QueryGatherType GatherType { get; set; }

        public int HideType { get; set; }
                
        public FieldGatherType GetFieldGatherType(FieldDefine fieldDefine)
        {
            // SameAsField defers to the field's own gather type and falls back to ForeSee when no
            // field is given; any other value is mapped by its numeric value, narrowed to byte,
            // rather than by name.
            if (GatherType == QueryGatherType.SameAsField)
            {
                if (fieldDefine != null)
                {
                    return fieldDefine.GatherType;
                }
                else
                {
                    return FieldGatherType.ForeSee;
                }
            }
            else
            {
                return (FieldGatherType)(byte)GatherType;
            }

        }

        public QueryGatherType QueryGatherType { get; set; }

        public FieldType FieldType { get; set; }

        public int DotNum { get; set; }

        public double JECS { get; set; }

        public bool IsHotZB { get; set; }

        public string HotRelatedBlock { get; set; }

        public DataLinkEnumStyle ShowCodeImp { get; set; }

        public int TaskId { get; set; }

        public FieldIncreaceType IncreaceType { get; set; }

        public int RowNum { get; set; }

        public int ColNum { get; set; }

        public string PreWarn { get; set; }

        public TimePointFieldOptions TimePointFieldOptions { get; set; }

        public PeriodicFieldOptions PeriodicFieldOptions { get; set; }

        bool _selected = true;
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }
        
        /// <summary>
        /// 获得指标预警设置
        /// </summary>
        /// <returns></returns>
        public QueryPreWarn GetPreWarnSetting()
        {
            // Returns null for a null or empty PreWarn; otherwise it builds a new QueryPreWarn
            // from the text on every call, so changes to the result are not written back to
            // PreWarn.
            if (string.IsNullOrEmpty(PreWarn))
            {
                return null;
            }
            else
            {
                return new QueryPreWarn(PreWarn);
            }
        }
       
        /// <summary>
        /// 排序方式
        /// </summary>
        public QuerySortType SortType { get; set; }

        public string Guid { get; set; }

        public object SourceTag { get; set; }

        /// <summary>
        /// Copies a fixed set of properties, ID and Guid included, so the target takes on the
        /// source's identity; properties not assigned here, such as TaskId, HideType and SourceTag,
        /// keep the target's own values.
        /// </summary>
        public virtual void AsignFrom(QuerySelectItem value)
        {

            ID = value.ID;
            Title = value.Title;
            Order = value.Order;
            DragId = value.DragId;
            Code = value.Code;
            GatherType = value.GatherType; 
            FieldType = value.FieldType;
            DotNum = value.DotNum;
            JECS = value.JECS;
            RowNum = value.RowNum;
            ColNum = value.ColNum;
            Selected = value.Selected;
            SortType = value.SortType;
            PreWarn = value.PreWarn;
            Guid = value.Guid;
            IsHotZB = value.IsHotZB;
            ShowCodeImp = value.ShowCodeImp;
        }

        public virtual QuerySelectItem Clone()
        {
            QuerySelectItem obj = new QuerySelectItem();
            // Reflects over QuerySelectItem's public properties rather than the runtime type's, so
            // a derived instance cloned here yields a plain QuerySelectItem. Each writable value,
            // Guid included, overwrites the new item's own, and reference values such as SourceTag
            // are shared, not duplicated.
            System.Reflection.PropertyInfo[] infos = typeof(QuerySelectItem).GetProperties();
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
