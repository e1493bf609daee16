/*
 * Defines the serializable data objects that pass between server and client for enum-style design
 * data and field usage. EnumClass carries a list of EnumNode trees together with display settings
 * and a ReturnObject for messages. EnumExtension pairs one table with its permitted fields and a
 * map of field-value strings. DefinitionTableType names the definition tables, and RefrenceEntity
 * is the flag set of entity kinds a reference check can cover. FieldRefrenceInfo records, for one
 * field, which entity views, fields, tables and data links use it; in MiniMode it keeps only
 * counts and ID lists.
 */
namespace CaltaFen.ROL.BM.BusinessInterface
{
    using System;
    using System.Collections.Generic;
    using CaltaFen.ROL.Definitions;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 树形结构数据节点
    /// </summary>
    [Serializable]
    public class EnumNode
    {       
        /// <summary>
        /// Backing field for Level. It starts at 0, and nothing here ties it to the depth of
        /// ParentNode.
        /// </summary>
        private int _level;
        /// <summary>
        /// _fieldIds and _values are created on the first read of FieldIds or Values, so those
        /// getters never return null. Assigning null only makes the next read create a new empty
        /// list.
        /// </summary>
        private List<int> _fieldIds;
        private List<string> _values;

        #region 属性数据

        /// <summary>
        /// 编码
        /// </summary>
        public string Code{get;set;}
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 编码层级数据
        /// </summary>
        public string[] CodeFormation { get; set; }
        /// <summary>
        /// 标题层级数据
        /// </summary>
        public string[] TitleFormation { get; set; }
        /// <summary>
        /// 层级
        /// </summary>
        public int Level { get { return _level; } set { _level = value; } }
        /// <summary>
        /// 赋值数据项ID集合
        /// </summary>
        public List<int> FieldIds { get { if (_fieldIds == null) _fieldIds = new List<int>(); return _fieldIds; } set { _fieldIds = value; } }
        /// <summary>
        /// 赋值数据项具体值
        /// </summary>
        public List<string> Values { get { if (_values == null) _values = new List<string>(); return _values; } set { _values = value; } }
        /// <summary>
        /// 图片代码
        /// </summary>
        public string ImgCode { get; set; }
        /// <summary>
        /// 上级节点，反向结构
        /// </summary>
        public EnumNode ParentNode { get; set; }
        /// <summary>
        /// 下属节点
        /// </summary>
        public List<EnumNode> ChildNodes { get; set; }
        #endregion
    }

    /// <summary>
    /// 在服务端与客户端传输的数据对象
    /// </summary>
    [Serializable]
    public class EnumClass
    {
        /// <summary>
        /// Unlike FieldIds, Nodes is not created lazily. The constructor fills it, but if null is
        /// assigned later, Nodes stays null.
        /// </summary>
        private List<EnumNode> _nodes;
        /// <summary>
        /// 数据节点集合
        /// </summary>
        public List<EnumNode> Nodes { get { return _nodes; } set { _nodes = value; } }
        /// <summary>
        /// 数据主键ID
        /// </summary>
        public int[] EntityKeyFieldId { get; set; }
        /// <summary>
        /// 数据展现列ID集合
        /// </summary>
        public int[] RowCaptionFieldId { get; set; }
        /// <summary>
        /// 数据图标字段
        /// </summary>
        public int IconFieldId { get; set; }
        /// <summary>
        /// 行内显示列数
        /// </summary>
        public int EnumColCount { get; set; }
        /// <summary>
        /// 上级指针
        /// </summary>
        public int ParentPointerId { get; set; }
        /// <summary>
        /// 数据表ID
        /// </summary>
        public int TableID { get; set; }
        /// <summary>
        /// 数据实体视图ID
        /// </summary>
        public int EntityViewId { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 树状结构编码层数
        /// </summary>
        public string DictTreeStruct { get; set; }

        /// <summary>
        /// Gives every instance an empty node list and a new ReturnObject, so callers can add nodes
        /// and read WebMessage right after construction without null checks.
        /// </summary>
        public EnumClass()
        {
            Nodes = new List<EnumNode>();
            WebMessage = new ReturnObject();
        }

        /// <summary>
        /// 服务端编码
        /// </summary>
        public string ServerCode{get;set;}

        /// <summary>
        /// 错误信息
        /// </summary>
        public ReturnObject WebMessage { get; set; }
    }

    /// <summary>
    /// 标识数据的扩展类型，保存自定义的类型
    /// </summary>
    [Serializable]
    public class EnumExtension
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="table">数据表对象</param>
        public EnumExtension(TableDefine table)
        {
            // This constructor leaves _fields null. Fields then creates an empty dictionary the
            // first time it is read.
            _ownerTable = table;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="table">数据表对象</param>
        /// <param name="fields">当前数据表下所允许的数据项</param>
        public EnumExtension(TableDefine table, Dictionary<int,FieldDefine> fields )
        {
            _ownerTable = table;
            // The dictionary is stored by reference, not copied. Changes made through Fields are
            // therefore seen by the caller who passed it, and the caller's changes are seen here.
            _fields = fields;
        }
        /// <summary>
        /// 当前数据表
        /// </summary>
        public TableDefine OwnerTable
        {
            get
            {
                return _ownerTable;
            }
        }

        /// <summary>
        /// _ownerTable is readonly and set only in the constructors, so OwnerTable cannot change
        /// after construction.
        /// </summary>
        private readonly TableDefine _ownerTable;
        
        /// <summary>
        /// Created on the first read of FieldValuePair. There is no setter, so callers fill the
        /// dictionary that the getter returns.
        /// </summary>
        private Dictionary<string, string> _fieldValuePair;
        /// <summary>
        /// 数据项与其所对应的值
        /// </summary>
        public Dictionary<string, string> FieldValuePair
        {
            get
            {
                if (_fieldValuePair == null)
                    _fieldValuePair = new Dictionary<string, string>();
                return _fieldValuePair;
            }
        }

        /// <summary>
        /// Fields also has no setter. Because its getter is lazy, passing null to the two-argument
        /// constructor still yields an empty dictionary on first read.
        /// </summary>
        private Dictionary<int, FieldDefine> _fields;
        /// <summary>
        /// 当前数据表所允许的数据项
        /// </summary>
        public Dictionary<int, FieldDefine> Fields
        {
            get
            {
                if (_fields == null)
                    _fields = new Dictionary<int, FieldDefine>();
                return _fields;
            }
        }
    }

    /// <summary>
    /// 枚举类型枚举类
    /// </summary>
    [Serializable]
    public enum DefinitionTableType :byte
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        dtt_Task = 0,
        /// <summary>
        /// 表单分组
        /// </summary>
        dtt_FormGroup = 1,
        /// <summary>
        /// 表单类型
        /// </summary>
        dtt_Form = 2,
        /// <summary>
        /// 数据区域
        /// </summary>
        dtt_DataRegion = 3,
        /// <summary>
        /// 数据链类型
        /// </summary>
        dtt_DataLink = 4,
        /// <summary>
        /// 数据项
        /// </summary>
        dtt_Field = 5,
        /// <summary>
        /// 数据表
        /// </summary>
        dtt_Table = 6,
        /// <summary>
        /// 字段分组
        /// </summary>
        dtt_FieldGroup = 7,
        /// <summary>
        /// 计算公式
        /// </summary>
        dtt_Formula = 8,
        /// <summary>
        /// 计算公式方案
        /// </summary>
        dtt_FormulaScheme = 9,
        /// <summary>
        /// 打印方案
        /// </summary>
        dtt_Print = 10,
        /// <summary>
        /// 打印方案分组
        /// </summary>
        dtt_PrintGroup = 11,
        /// <summary>
        /// 表单分组链接
        /// </summary>
        dtt_FormGroupLink = 12,
        /// <summary>
        /// 字段分组链接
        /// </summary>
        dtt_FieldGroupLink = 13,
        /// <summary>
        /// 实体视图
        /// </summary>
        dtt_EntityView = 14
    }

    /// <summary>
    /// 存在使用性的表定义枚举
    /// </summary>
    [Serializable]
    [Flags]
    public enum RefrenceEntity
    {
        /// <summary>
        /// 数据项
        /// </summary>
        re_Field = 1,
        /// <summary>
        /// 数据表
        /// </summary>
        re_Table = 2,
        /// <summary>
        /// 实体视图
        /// </summary>
        re_EntityView = 4,
        /// <summary>
        /// 数据链
        /// </summary>
        re_DataLink = 8,
        /// <summary>
        /// Indicator set: the value TaskDesignCtrl.DelTask uses.
        /// </summary>
        INDICATOR_SET = 16,
    }

    /// <summary>
    /// 字段的使用情况实现类
    /// </summary>
    [Serializable]
    public class FieldRefrenceInfo
    {
        /// <summary>
        /// _id backs the private IncludeId property and starts as false.
        /// </summary>
        private bool _id = false;
        /// <summary>
        /// For each entity kind three things are kept: a count, the object list and an ID list. The
        /// public list setters fill all three, except that the object list is skipped while
        /// MiniMode is on.
        /// </summary>
        private int _refrencedEntityViewCount;
        private List<EntityViewDefine> _refrencedEntityView;
        private List<int> _referencedEntityViewIds;

        private int _refrencedFieldCount;
        private List<FieldDefine> _refrencedField;
        private List<int> _referencedFieldIds;

        private int _refrencedTableCount;
        private List<TableDefine> _refrencedTable;
        private List<int> _referencedTableIds;

        private int _refrencedDataLinkCount;
        private List<DataLinkDefine> _refrencedDataLink;
        private List<int> _referencedDataLinkIds;

        /// <summary>
        /// 数据项
        /// </summary>
        public FieldDefine Field { get; set; }

        /// <summary>
        /// 是否小模式
        /// </summary>
        public bool MiniMode { get; set; }

        /// <summary>
        /// IncludeId is private, so only members of this class can read or change _id.
        /// </summary>
        private bool IncludeId { get { return _id; } set { _id = value; } }

        #region 实体视图

        /// <summary>
        /// 引用到指定实体视图数量
        /// </summary>
        public int RefrencedEntityViewCount
        {
            get
            {
                // The count is taken from the list only when the stored count is 0 and the list is
                // not empty; otherwise the stored count wins. Example: a list of 2 views is set
                // with MiniMode off, then MiniMode is turned on and a list of 5 is set. The held
                // list keeps its 2 items, but this returns 5.
                if (_refrencedEntityViewCount == 0 && RefrencedEntityView != null && RefrencedEntityView.Count != 0)
                    _refrencedEntityViewCount = RefrencedEntityView.Count;
                return _refrencedEntityViewCount;
            }
        }

        /// <summary>
        /// Stores a count without objects, but does nothing while a non-empty list is held.
        /// </summary>
        private void SetRefrencedEntityViewCount(int count)
        {
            if (RefrencedEntityView != null && RefrencedEntityView.Count != 0)
                return;
            _refrencedEntityViewCount = count;
        }

        /// <summary>
        /// 引用到指定实体视图
        /// </summary>
        public List<EntityViewDefine> RefrencedEntityView 
        { 
            get { return _refrencedEntityView; }
            set 
            {
                // MiniMode is read at the moment of assignment, so it must be set before the list.
                // While it is on, the object list held earlier (null on a new instance) is kept,
                // and the count and IDs come from the new value.
                if (!MiniMode)
                    _refrencedEntityView = value;
                // A null value gives a count of 0, and MakeEVIdList then returns an empty ID list
                // rather than null.
                _refrencedEntityViewCount = value != null ? value.Count : 0;
                ReferencedEntityViewIds = MakeEVIdList(value);
            }
        }

        /// <summary>
        /// The ID list is kept in both modes, so the IDs of the referencing views remain after the
        /// objects are dropped in MiniMode.
        /// </summary>
        private List<int> ReferencedEntityViewIds { get { return _referencedEntityViewIds; } set { _referencedEntityViewIds = value; } }

        #endregion

        #region 数据项

        /// <summary>
        /// 引用到指定数据项数量
        /// </summary>
        public int RefrencedFieldCount 
        {
            get
            {
                // Same rule as for entity views: a stored count other than 0 is returned even if
                // it differs from the size of the held list.
                if (_refrencedFieldCount == 0 && RefrencedField != null && RefrencedField.Count != 0)
                    _refrencedFieldCount = RefrencedField.Count;
                return _refrencedFieldCount;
            }
        }

        /// <summary>
        /// Ignored while a non-empty RefrencedField list is held, so a count set this way applies
        /// only when no objects are kept.
        /// </summary>
        private void SetRefrencedFieldCount(int count)
        {
            if (RefrencedField != null && RefrencedField.Count != 0)
                return;
            _refrencedFieldCount = count;
        }

        /// <summary>
        /// 引用到指定数据项
        /// </summary>
        public List<FieldDefine> RefrencedField 
        {
            get { return _refrencedField; }
            set 
            {
                // With MiniMode on, the previous field list stays in place and only the count and
                // IDs follow the new value.
                if(!MiniMode)
                    _refrencedField = value;
                _refrencedFieldCount = value !=null ? value.Count : 0 ;
                // IDs are read from every element, so the list must not contain null entries.
                ReferencedFieldIds = MakeFDIdList(value);
            }
        }

        private List<int> ReferencedFieldIds { get { return _referencedFieldIds; } set { _referencedFieldIds = value; } }

        #endregion

        #region 数据表

        /// <summary>
        /// 引用到指定数据表数量
        /// </summary>
        public int RefrencedTableCount
        {
            get
            {
                // Returns the stored table count, or the size of the held list when the stored
                // count is 0 and the list has items.
                if (_refrencedTableCount == 0 && RefrencedTable != null && RefrencedTable.Count != 0)
                    _refrencedTableCount = RefrencedTable.Count;
                return _refrencedTableCount;
            }
        }

        /// <summary>
        /// Does nothing while a non-empty RefrencedTable list is held.
        /// </summary>
        private void SetRefrencedTableCount(int count)
        {
            if (RefrencedTable != null && RefrencedTable.Count != 0)
                return;
            _refrencedTableCount = count;
        }

        /// <summary>
        /// 引用到指定数据表
        /// </summary>
        public List<TableDefine> RefrencedTable 
        {
            get { return _refrencedTable; }
            set 
            {
                // MiniMode must already be set; otherwise the table objects are stored even in a
                // call meant to be mini.
                if(!MiniMode)
                    _refrencedTable = value;
                _refrencedTableCount = value != null ? value.Count : 0;
                // A null list yields an empty ID list, so ReferencedTableIds is never null after
                // the setter has run once.
                ReferencedTableIds = MakeTDIdList(value);
            }
        }

        private List<int> ReferencedTableIds { get { return _referencedTableIds; } set { _referencedTableIds = value; } }

        #endregion

        #region 数据链

        /// <summary>
        /// 引用到指定数据链数量
        /// </summary>
        public int RefrencedDataLinkCount
        {
            get
            {
                // Same fallback as the other counts: the list size is used only when the stored
                // count is 0.
                if (_refrencedDataLinkCount == 0 && RefrencedDataLink != null && RefrencedDataLink.Count != 0)
                    _refrencedDataLinkCount = RefrencedDataLink.Count;
                return _refrencedDataLinkCount;
            }
        }

        /// <summary>
        /// Does nothing while a non-empty RefrencedDataLink list is held.
        /// </summary>
        private void SetRefrencedDataLinkCount(int count)
        {
            if (RefrencedDataLink != null && RefrencedDataLink.Count != 0)
                return;
            _refrencedDataLinkCount = count;
        }

        /// <summary>
        /// 引用到指定数据链
        /// </summary>
        public List<DataLinkDefine> RefrencedDataLink 
        {
            get { return _refrencedDataLink; }
            set 
            {
                // In MiniMode the data link objects are not kept, but the count and IDs below are
                // still updated.
                if (!MiniMode)
                    _refrencedDataLink = value;
                _refrencedDataLinkCount = value != null ? value.Count : 0;
                // A null value gives a count of 0 and an empty ID list.
                ReferencedDataLinkIds = MakeDLIdList(value);
            }
        }

        private List<int> ReferencedDataLinkIds { get { return _referencedDataLinkIds; } set { _referencedDataLinkIds = value; } }

        #endregion

        #region 制作小模式ID集合数据

        /// <summary>
        /// Builds the ID list in input order and keeps duplicates; a null input gives an empty
        /// list. Example: links with IDs 7, 7 and 9 give [7, 7, 9]. Each element's ID is read, so a
        /// null element would throw.
        /// </summary>
        private List<int> MakeDLIdList(IEnumerable<DataLinkDefine> value)
        {
            List<int> des = new List<int>();
            if (value == null)
                return des;
            foreach (DataLinkDefine define in value)
            {
                des.Add(define.ID);
            }

            return des;
        }

        /// <summary>
        /// Same mapping for fields: order and duplicates are kept, and null input gives an empty
        /// list.
        /// </summary>
        private List<int> MakeFDIdList(IEnumerable<FieldDefine> value)
        {
            List<int> des = new List<int>();
            if (value == null)
                return des;
            foreach (FieldDefine define in value)
            {
                des.Add(define.ID);
            }

            return des;
        }

        /// <summary>
        /// Same mapping for tables: order and duplicates are kept, and null input gives an empty
        /// list.
        /// </summary>
        private List<int> MakeTDIdList(IEnumerable<TableDefine> value)
        {
            List<int> des = new List<int>();
            if (value == null)
                return des;
            foreach (TableDefine define in value)
            {
                des.Add(define.ID);
            }

            return des;
        }

        /// <summary>
        /// Same mapping for entity views: order and duplicates are kept, and null input gives an
        /// empty list.
        /// </summary>
        private List<int> MakeEVIdList(IEnumerable<EntityViewDefine> value)
        {
            List<int> des = new List<int>();
            if (value == null)
                return des;
            foreach (EntityViewDefine define in value)
            {
                des.Add(define.ID);
            }

            return des;
        }
        #endregion
    }
}
