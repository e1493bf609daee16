/*
 * Holds the definition of one query block: its position and display flags, the drag definitions
 * that place entities and fields on rows, columns and conditions, the title definitions, the grid
 * cell properties, and a settings object read from BinaryData. Most query methods filter the drag
 * list by DragType, LayoutType and HideDrag, and CheckDrags and CheckTitles reload those lists by
 * BlockId when they are null. Sort state lives in the ';'-separated SortFlag string, which
 * GetSortDrag and GetSortItems parse. IsMaxDetail, IsContainAllBizKeys, IsHistoryQuery and
 * HasGroupQuery compare the drags with task-group data reached through QueryInfo, so QueryInfo
 * must be set before calling them.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CaltaFen.Library.Model;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query.Common;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.Survey.Statistical;
using CaltaFen.ROL.UI.Model.Types;

#endregion

namespace CaltaFen.ROL.Query
{
    /// <summary>
    ///     查询块
    /// </summary>
    public class QueryBlock : IQueryBlock
    {
        #region 成员变量

        /// <summary>
        /// Sibling blocks exposed as _allBlocks; FindQueryBlock searches this list by BlockId, and
        /// Clone shares the same list instance with the copy.
        /// </summary>
        private List<IQueryBlock> _allblocks = new List<IQueryBlock>();
        private List<IQueryBlock> _mergedrelatedblocks = new List<IQueryBlock>();
        private string _blockCondition;
        private int _blockId;
        private string _blockName;
        private string _blockTitle;
        /// <summary>
        /// Serialized block settings; JsonData deserializes this on first access and caches the
        /// result in _jsonObject.
        /// </summary>
        private byte[] _binaryData;
        private string _blockType;
        private bool _autoMake;
        /// <summary>
        /// Cache for JsonData, filled on first read; it is not cleared when BinaryData is assigned,
        /// so replace BinaryData before JsonData is first read.
        /// </summary>
        private JsonObject _jsonObject;

        private QueryHorzAlign _horzAlign;
        /// <summary>
        /// Backing field of HorzIndent.
        /// </summary>
        private int _horzindex;
        private int _height;
        private int _modalId;
        private int _ownerID;
        private int _posX;
        private int _posY;
        /// <summary>
        /// Starts true, so a new block shows its list unless ShowList is turned off.
        /// </summary>
        private bool _showList = true;
        /// <summary>
        /// Starts as an empty list; CheckDrags only reloads from the definitions store when this
        /// has been set to null through QueryDrags.
        /// </summary>
        private List<QueryDragDefine> _queryDrags = new List<QueryDragDefine>();
        private List<QueryTitleDefine> _queryTitles = new List<QueryTitleDefine>();
        /// <summary>
        /// Only set inside GetSortDrag's ViewId branch; GetSortDragId returns 0 until then.
        /// </summary>
        private int _sortDragId;
        /// <summary>
        /// Starts empty so GetSortItems and GetSortDrag see no sort entries on a new block; layout
        /// is the sort drag id first, then item codes ending in '+' or '-'.
        /// </summary>
        private string _sortFlag = "";
        private List<QuerySelectItem> _sortList = new List<QuerySelectItem>();
        private QueryVertAlign _vertAlign;
        private int _width;

        private string _textdata;
        private byte[] _xlsdata;

        /// <summary>
        /// Grid cell properties and head info; GridHead and CellProps recreate it when null, so
        /// callers through those properties never see null.
        /// </summary>
        private CellPropList _cellList = new CellPropList();

        #endregion

        #region 构造函数

        /// <summary>
        /// Gives each block a fresh Guid string and the short column-title style; Clone later
        /// overwrites that Guid with the source's value because Guid is a writable property.
        /// </summary>
        public QueryBlock()
        {
            Guid = System.Guid.NewGuid().ToString();
            FieldTitleShowType = FieldTitleShowType.ShortTitle;
        }

        #endregion

        #region 添加统计专题

        /// <summary>
        /// Flags for the statistical-topic extension, alongside Topics and TopicRules below; this
        /// class only stores them.
        /// </summary>
        public bool SamePeriodIncrease { get; set; }

        public bool PreviousPeriodIncrease { get; set; }

        public StatiscalSurvey Topics { get; set; }
        public Dictionary<string, StatiscalBase> TopicRules { get; set; }

        #endregion

        #region IQueryBlock成员

        /// <summary>
        ///     数据块名称
        /// </summary>
        public string BlockName
        {
            get { return _blockName; }
            set { _blockName = value; }
        }

        /// <summary>
        ///     数据块标题
        /// </summary>
        public string BlockTitle
        {
            get { return _blockTitle; }
            set { _blockTitle = value; }
        }

        /// <summary>
        ///     数据块条件
        /// </summary>
        public string BlockCondition
        {
            get { return _blockCondition; }
            set { _blockCondition = value; }
        }

        /// <summary>
        ///     关联视图ID
        /// </summary>
        public int BlockId
        {
            get { return _blockId; }
            set { _blockId = value; }
        }

        /// <summary>
        ///     关联视图ID
        /// </summary>
        public int ModalId
        {
            get { return _modalId; }
            set { _modalId = value; }
        }

        /// <summary>
        ///     左边距
        /// </summary>
        public int PosX
        {
            get { return _posX; }
            set { _posX = value; }
        }

        /// <summary>
        ///     上边距
        /// </summary>
        public int PosY
        {
            get { return _posY; }
            set { _posY = value; }
        }

        /// <summary>
        ///     宽度
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        ///     高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        ///     自动创建
        /// </summary>
        public bool AutoMake
        {
            get { return _autoMake; }
            set { _autoMake = value; }
        }

        /// <summary>
        ///     水平布局
        /// </summary>
        public QueryHorzAlign HorzAlign
        {
            get { return _horzAlign; }
            set { _horzAlign = value; }
        }

        /// <summary>
        ///     水平缩进
        /// </summary>
        public int HorzIndent
        {
            get { return _horzindex; }
            set { _horzindex = value; }
        }

        /// <summary>
        ///     垂直对齐
        /// </summary>
        public QueryVertAlign VertAlign
        {
            get { return _vertAlign; }
            set { _vertAlign = value; }
        }

        /// <summary>
        ///     是否显示零
        /// </summary>
        public bool ShowZero { get; set; }

        /// <summary>
        ///     是否显示总和
        /// </summary>
        public bool ShowSum { get; set; }

        /// <summary>
        ///     是否显示列表
        /// </summary>
        public bool ShowList
        {
            get { return _showList; }
            set { _showList = value; }
        }

        /// <summary>
        ///     求和范围
        /// </summary>
        public string SumRange { get; set; }

        /// <summary>
        ///     条件是否显示
        /// </summary>
        public QueryConditionShowType ConditionShow { get; set; }

        /// <summary>
        ///     是否自动换行
        /// </summary>
        public bool AutoRow { get; set; }

        /// <summary>
        ///     间距
        /// </summary>
        public int Distance { get; set; }

        /// <summary>
        ///     是否是分页信息
        /// </summary>
        public bool IsShowPage { get; set; }

        /// <summary>
        ///     分页行数
        /// </summary>
        public int PageRowCount { get; set; }

        /// <summary>
        ///     打印数据
        /// </summary>
        public string PrintData { get; set; }

        /// <summary>
        ///     打印标签
        /// </summary>
        public string PrintLabels { get; set; }

        /// <summary>
        ///     是否用户自定义生成
        /// </summary>
        public bool IsCustTemplate { get; set; }

        /// <summary>
        ///     排序标志
        /// </summary>
        public string SortFlag
        {
            get { return _sortFlag; }
            set { _sortFlag = value; }
        }

        /// <summary>
        ///     能显示的最大行数
        /// </summary>
        public int ViewRowCount { get; set; }

        /// <summary>
        ///     是否是临时
        /// </summary>
        public bool IsTemp { get; set; }

        /// <summary>
        ///     对应的entity的id,blocktype=entity时,有值
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        ///     布局块归属ID
        /// </summary>
        public int OwnerId
        {
            get { return _ownerID; }
            set { _ownerID = value; }
        }

        /// <summary>
        ///     关联子表块
        /// </summary>
        public List<IQueryBlock> _allBlocks
        {
            get { return _allblocks; }
            set { _allblocks = value; }
        }

        /// <summary>
        ///     合并的块
        /// </summary>
        public List<IQueryBlock> MergedRelatedblocks
        {
            get { return _mergedrelatedblocks; }
            set { _mergedrelatedblocks = value; }
        }

        /// <summary>
        ///     查询数据块类型
        /// </summary>
        public string BlockType
        {
            get { return _blockType; }
            set { _blockType = value; }
        }

        /// <summary>
        ///     标题默认值集合设置d
        /// </summary>
        public List<QueryTitleDefine> QueryTitles
        {
            get { return _queryTitles; }
            set { _queryTitles = value; }
        }

        /// <summary>
        ///     拖拽集合
        /// </summary>
        public List<QueryDragDefine> QueryDrags
        {
            get { return _queryDrags; }
            set { _queryDrags = value; }
        }

        /// <summary>
        /// Raw serialized settings; reading JsonData turns these bytes into a JsonObject through
        /// BinaryFormatter restricted by BinaryDataBinder.
        /// </summary>
        public byte[] BinaryData
        {
            get { return _binaryData; }
            set { _binaryData = value; }
        }

        public JsonObject JsonData
        {
            // Lazily builds the settings object: with no BinaryData it is an empty JsonObject,
            // otherwise the deserialized graph is used directly when it is a JsonObject or wrapped
            // when it is a string-keyed dictionary; any other root type makes the cast throw.
            get
            {
                if (_jsonObject == null)
                {
                    if (BinaryData == null)
                    {
                        _jsonObject = new JsonObject();
                    }
                    else
                    {
                        var stream = new MemoryStream(BinaryData);
                        stream.Flush();
                        var bin = new BinaryFormatter();
                        // The binder is attached before Deserialize so every type name in the
                        // stream is resolved through BindToType; a type outside the allowed set
                        // aborts deserialization with SerializationException.
                        bin.Binder = new BinaryDataBinder();
                        var obj = bin.Deserialize(stream);
                        _jsonObject = obj is JsonObject
                            ? (JsonObject)obj
                            : new JsonObject((IDictionary<string, object>)obj);
                    }
                }
                return _jsonObject;
            }
        }

        /// <summary>
        /// 只允许反序列化块设置（BinaryData）所带的类型：JsonObject 的键值、数组与简单值，及问卷统计规则（SURVEYINFO）。
        /// 读同一 BinaryData 的 RunTimeQueryController.SetTopicRule 与 QueryBlockItemService.BlockToItem 也用它。
        /// </summary>
        internal sealed class BinaryDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name without throwing; a name that does not load
            /// gives null and is reported through the same SerializationException as a disallowed
            /// type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type != null && IsAllowed(type))
                    return type;
                throw new SerializationException("Unexpected type in block data: " + typeName);
            }

            /// <summary>
            /// Checks a type recursively: arrays by element type, closed generics by definition
            /// plus each type argument, so Dictionary&lt;string, object&gt; passes while
            /// List&lt;SomeOtherType&gt; fails on its argument.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type == typeof(JsonObject) || type == typeof(System.Collections.ArrayList))
                    return true;
                // Any type in the same assembly and namespace as StatiscalBase is accepted, which
                // admits the survey rule objects stored under the statistical settings.
                if (type.Assembly == typeof(StatiscalBase).Assembly && type.Namespace == typeof(StatiscalBase).Namespace)
                    return true;
                // Only generics defined in the core library are considered; generic types from any
                // other assembly fall through to false.
                if (type.IsGenericType && type.Assembly == typeof(object).Assembly)
                {
                    Type def = type.GetGenericTypeDefinition();
                    // The comparer names ending in "EqualityComparer`1" cover the comparer objects
                    // a serialized Dictionary carries with it, for example the default comparer
                    // for string keys.
                    bool known = def == typeof(Dictionary<,>) || def == typeof(List<>) || def == typeof(KeyValuePair<,>) || def == typeof(Nullable<>)
                        || (def.Namespace == "System.Collections.Generic" && def.Name.EndsWith("EqualityComparer`1"));
                    if (!known)
                        return false;
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowed(arg))
                            return false;
                    }
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Read-only alias of BlockTitle, so it follows any change to the title.
        /// </summary>
        public string Caption
        {
            get { return BlockTitle; }
        }

        /// <summary>
        ///     布局方式
        /// </summary>
        /// <returns></returns>
        public QueryLayoutType FieldDragType
        {
            // Returns the layout of the first field-type drag, hidden or not, or the enum value 0
            // when the block has no field drag; GetFieldlayoutType returns lyt_none instead in
            // that case.
            get
            {
                foreach (var dragInfo in _queryDrags)
                {
                    if (dragInfo.DragType == QueryDragType.qdt_Field)
                    {
                        return dragInfo.LayoutType;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        ///     是否是历史数据
        /// </summary>
        /// <returns></returns>
        public bool IsHistoryQuery(IContext context)
        {
            // returnValue is true only for "text" blocks, and isPeriodEntity becomes true when one
            // of their visible condition entity drags points at a table the data access layer
            // reports as a period entity.
            bool returnValue = false;
            bool isPeriodEntity = false;
            if (BlockType == "text")
            {
                returnValue = true;
                List<QueryDragDefine> contionDrags = GetContionDrags();
                foreach (var drag in contionDrags)
                {
                    if (drag.DragType == QueryDragType.qdt_Entity)
                    {
                        // Each entity condition drag resolves view, then table definition, then
                        // asks the data access created from the context; the loop stops at the
                        // first period-entity table.
                        IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                        IEntityViewRuntimeController viewContr = manager.GetEntityViewRuntimeController();
                        EntityViewDefine viewDefine = viewContr.QueryEntityView(drag.ViewId);
                        IDataDefinitionsRuntimeController runtimeContr = manager.GetRuntimeController();
                        TableDefine tableDefine = runtimeContr.QueryTableDefine(viewDefine.TableID);
                        if (tableDefine != null)
                        {
                            ISimpleAccess dataAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
                            if (dataAccess.IsPeriodEntity(tableDefine.ID))
                            {
                                isPeriodEntity = true;
                                break;
                            }
                        }
                    }
                }
            }

            // Only the first task id of QueryInfo is examined, so QueryInfo must be non-null with
            // at least one task id or this line throws.
            int taskId = QueryInfo.TaskIds[0];
            ITaskLinkControllerManager taskLinkManager = TaskLinkManagerFactory.NewInstance();
            ITaskLinkRuntimeController taskLinkContr = taskLinkManager.GetRuntimeController();
            IList<TaskLinkDefine> linkDefines = taskLinkContr.QueryLinksByTask(taskId);
            // Returns true on the first period link when the block is not "text", or when it is
            // "text" and a period-entity condition was found; with no period link the result is
            // false.
            foreach (var taskLinkDefine in linkDefines)
            {
                if (taskLinkDefine.IsLinkPeriod)
                {
                    if (isPeriodEntity)
                    {
                        return true;
                    }
                    else
                    {
                        if (!returnValue)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        ///     任务视图是否包含了所有的业务键
        /// </summary>
        /// <returns></returns>
        public bool IsContainAllBizKeys(IContext context)
        {
            // Returns false without a QueryInfo; otherwise every usable entity view of the task
            // group must be matched by some entity drag, hidden drags included.
            IQueryParaController paraContr = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            IQueryInfo queryInfo = QueryInfo;
            if (queryInfo == null)
            {
                return false;
            }
            QTaskGroup qTaskGroup = paraContr.GetQTaskGroupByRange(queryInfo.Range, false, context);
            IList<QEntityView> entityViews = paraContr.GetEntityViewByQTaskGroup(qTaskGroup, context);
            var entityDrags = new List<QueryDragDefine>();
            foreach (var queryDragDefine in _queryDrags)
            {
                if (queryDragDefine.DragType == QueryDragType.qdt_Entity)
                {
                    entityDrags.Add(queryDragDefine);
                }
            }

            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewContr = manager.GetEntityViewRuntimeController();
            // A drag matches an entity view when its ViewId is one of the views defined on that
            // view's table, so a drag on any view of the same table counts; one unmatched table
            // makes the result false.
            foreach (var entityView in entityViews)
            {
                var isExists = false;
                int rowCount = 0;
                List<EntityViewDefine> entityViewDefines =
                    entityViewContr.GetEntityViewByTable(entityView.TableID);
                foreach (var usableEntityDrag in entityDrags)
                {
                    List<EntityViewDefine> drags = entityViewDefines;
                    if (drags.Any(t => t.ID == usableEntityDrag.ViewId))
                    {
                        isExists = true;
                        if (usableEntityDrag.LayoutType == QueryLayoutType.lyt_Condition)
                        {
                            rowCount++;
                        }
                    }
                }
                if (!isExists)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        ///     是否是最大明细
        /// </summary>
        /// <returns></returns>
        public bool IsMaxDetail(IContext context)
        {
            // Decides whether the block shows rows at the finest detail level; early exits happen
            // while scanning the drags, and the table matching below runs only when entity drags
            // sit on rows or columns.
            IQueryParaController paraContr = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            IQueryInfo queryInfo = QueryInfo;
            if (queryInfo == null)
            {
                return false;
            }
            QTaskGroup taskGroup = paraContr.GetQTaskGroupByRange(queryInfo.Range, false, context);
            IList<QEntityView> usableEntityViews = paraContr.GetEntityViewByQTaskGroup(taskGroup, context);
            var entityDrags = new List<QueryDragDefine>();
            int noShowRowcount = 0;
            // Hidden drags and field drags are ignored; a visible entity drag is collected, a
            // visible non-entity drag on a row or column returns false, and any visible non-field
            // drag with ShowSum returns false.
            foreach (QueryDragDefine queryDragDefine in _queryDrags)
            {
                if (queryDragDefine.HideDrag)
                {
                    continue;
                }

                if (queryDragDefine.DragType == QueryDragType.qdt_Field)
                {
                    continue;
                }
                if (queryDragDefine.DragType == QueryDragType.qdt_Entity)
                {
                    entityDrags.Add(queryDragDefine);
                    if (queryDragDefine.LayoutType == QueryLayoutType.lyt_Col ||
                        queryDragDefine.LayoutType == QueryLayoutType.lyt_Row)
                    {
                        noShowRowcount++;
                    }
                }
                else if (queryDragDefine.LayoutType == QueryLayoutType.lyt_Col ||
                         queryDragDefine.LayoutType == QueryLayoutType.lyt_Row)
                {
                    return false;
                }
                if (queryDragDefine.ShowSum) //有合并单元格
                {
                    return false;
                }
            }
            // With no entity drag on a row or column nothing groups the data, so the block counts
            // as maximum detail without checking tables.
            if (noShowRowcount == 0)
            {
                return true;
            }
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewContr = manager.GetEntityViewRuntimeController();
            // Each usable entity view's table needs at least one matching entity drag, at most one
            // condition drag, and every matching condition drag must have Prepose None or Self;
            // for example two condition drags on views of the same table give rowCount 2 and
            // return false.
            foreach (var entityView in usableEntityViews)
            {
                var isExists = false;
                int rowCount = 0;
                List<EntityViewDefine> entityViewDefines =
                    entityViewContr.GetEntityViewByTable(entityView.TableID);
                foreach (var usableEntityDrag in entityDrags)
                {
                    List<EntityViewDefine> drags = entityViewDefines;
                    if (drags.Any(t => t.ID == usableEntityDrag.ViewId))
                    {
                        isExists = true;
                        if (usableEntityDrag.LayoutType == QueryLayoutType.lyt_Condition)
                        {
                            rowCount++;
                            if (usableEntityDrag.Prepose != QueryPreposeType.None && usableEntityDrag.Prepose != QueryPreposeType.Self)
                            {
                                return false;
                            }
                        }
                    }
                }
                if (!isExists)
                {
                    return false;
                }
                if (rowCount > 1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     根据列头部关键字获得宽度
        /// </summary>
        /// <param name="col"></param>
        /// <returns></returns>
        public int GetColWidth(int col)
        {
            // ColWidths is read as a dictionary keyed by the invariant-culture column number; a
            // value such as "72.5" is split on '.' and its integer part 72 is returned.
            object colJson = JsonData["ColWidths"];
            // A null entry or a missing key gives 0; a non-null entry that is not a
            // Dictionary<string, object> makes the cast throw.
            if (colJson != null)
            {
                var dic = (Dictionary<string, object>)colJson;
                if (dic.Keys.Contains(col.ToString(CultureInfo.InvariantCulture)))
                {
                    string str = dic[col.ToString(CultureInfo.InvariantCulture)].ToString();
                    string[] arr = str.Split('.');
                    return Convert.ToInt32(arr[0]);
                }
            }
            return 0;
        }

        /// <summary>
        ///     根据行头部关键字获得行高
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public int GetRowHeight(int row)
        {
            // Same lookup as GetColWidth against the RowHeights entry: key "4" with value "20.25"
            // returns 20, absence returns 0.
            object colJson = JsonData["RowHeights"];
            if (colJson != null)
            {
                var dic = (Dictionary<string, object>)colJson;
                if (dic.Keys.Contains(row.ToString(CultureInfo.InvariantCulture)))
                {
                    string str = dic[row.ToString(CultureInfo.InvariantCulture)].ToString();
                    string[] arr = str.Split('.');
                    return Convert.ToInt32(arr[0]);
                }
            }
            return 0;
        }


        public string TextData
        {
            get { return _textdata; }
            set { _textdata = value; }
        }

        public byte[] XlsData
        {
            get { return _xlsdata; }
            set { _xlsdata = value; }
        }

        /// <summary>
        /// Empties the existing cell list or creates one, then loads the given bytes; passing null
        /// leaves an empty list, which also resets the grid head kept in the list only if Clear
        /// resets it.
        /// </summary>
        public void SetGridData(byte[] gridData)
        {
            if (_cellList != null)
            {
                _cellList.Clear();
            }
            else
            {
                _cellList = new CellPropList();
            }

            if (gridData != null)
            {
                _cellList.SavePropDatas(gridData);
            }
        }

        /// <summary>
        /// Serializes the cell list through CellPropList; returns null only when the list itself is
        /// null, which the GridHead and CellProps properties otherwise prevent.
        /// </summary>
        public byte[] GetGridData()
        {
            if (_cellList != null)
            {
                return _cellList.GetPropDatas();
            }

            return null;
        }

        public int[] MasterEntitiesid { get; set; }

        /// <summary>
        /// Returns true when any usable entity view of the task group is absent from the row and
        /// column drags, or when any such drag with a positive ViewId has EnumSplit set; otherwise
        /// it returns hasGroupButton, which stays false.
        /// </summary>
        public bool HasGroupQuery(IContext context)
        {
            IDataDefinitionsRuntimeController runtimecontr =
                DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IQueryParaController paraContr = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeParaController();
            bool hasGroupButton = false;
            // rowdrags holds the column drags and coldrags the row drags; both are merged into
            // allViewIds and rowColdrags, so only list order depends on which is which.
            List<QueryDragDefine> rowdrags = GetColDrags();
            List<QueryDragDefine> coldrags = GetRowDrags();
            var refFieldIds = new List<int>();
            var allBizKeys = new List<int>();
            var allViewIds = new List<int>();
            var rowColdrags = new List<IQueryDrag>();
            foreach (var colDrag in rowdrags)
            {
                allViewIds.Add(colDrag.ViewId);
                rowColdrags.Add(colDrag);
            }
            foreach (var rowDrag in coldrags)
            {
                allViewIds.Add(rowDrag.ViewId);
                rowColdrags.Add(rowDrag);
            }
            // QueryInfo is dereferenced here without a null check, unlike IsMaxDetail and
            // IsContainAllBizKeys, so it must be set first.
            QTaskGroup taskGroup = paraContr.GetQTaskGroupByRange(QueryInfo.Range, false, context);
            IList<QEntityView> usableEntityViews = paraContr.GetEntityViewByQTaskGroup(taskGroup, context);
            foreach (var entityView in usableEntityViews)
            {
                if (allViewIds.IndexOf(entityView.ID) < 0)
                {
                    return true;
                }
            }

            foreach (var queryDrag in rowColdrags)
            {
                if (queryDrag.ViewId > 0)
                {
                    if (queryDrag.EnumSplit) //枚举分解
                    {
                        return true;
                    }
                }
            }
            foreach (var rowdrag in rowdrags)
            {
                if(rowdrag.ViewId != 0 && rowdrag.RefFieldId > 0)
                {
                    refFieldIds.Add(rowdrag.RefFieldId);
                    FieldDefine fieldDefine = runtimecontr.QueryFieldDefine(rowdrag.RefFieldId);
                    TableDefine tableDefine = runtimecontr.QueryTableDefine(fieldDefine.OwnerTableID);
                    for (int i = 0; i < tableDefine.BizKeyFieldsID.Length; i++)
                    {
                        if (refFieldIds.IndexOf(tableDefine.BizKeyFieldsID[i]) < 0)
                        {
                            allBizKeys.Add(tableDefine.BizKeyFieldsID[i]);
                        }
                    }
                }
            }
            return hasGroupButton;
        }

        public bool HasGroupQueryBeforeDelete(int dragid)
        {
            return false;
        }

        /// <summary>
        ///     获取到的上下文的值
        /// </summary>
        public IContext Context { get; set; }

        /// <summary>
        ///     检查拖拽集合及标题集合
        /// </summary>
        private void CheckDrags()
        {
            // Reloads drags from the runtime query controller by BlockId only when the list has
            // been set to null; the row, column and condition getters and GetSelectsByDrag and
            // GetFieldlayoutType call this first.
            if (_queryDrags == null)
            {
                _queryDrags = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController().
                    GetQueryDragDefinesByBlock(BlockId);
            }
        }

        private void CheckTitles()
        {
            // Same lazy reload for titles, used by GetHeadTitle and GetHailTitle.
            if (_queryTitles == null)
            {
                _queryTitles = QueryDefinitionsManagerFactory.NewInstance().GetRuntimeQueryController().
                    GetQueryTitleDefinesByBlock(BlockId);
            }
        }

        public BlockRelationType RelationType { get; set; }

        public List<QueryDragDefine> GetRowDrags()
        {
            var rowDrags = new List<QueryDragDefine>();
            CheckDrags();
            // Null entries are skipped here and in the column and condition getters, and hidden
            // drags are never returned by these three getters.
            foreach (QueryDragDefine drag in _queryDrags)
            {
                if (drag != null)
                {
                    if (!drag.HideDrag && drag.LayoutType == QueryLayoutType.lyt_Row)
                    {
                        rowDrags.Add(drag);
                    }
                }
            }
            return rowDrags;
        }

        public List<QueryDragDefine> GetColDrags()
        {
            var colDrags = new List<QueryDragDefine>();
            CheckDrags();
            foreach (QueryDragDefine drag in _queryDrags)
            {
                if (drag != null)
                {
                    if (!drag.HideDrag && drag.LayoutType == QueryLayoutType.lyt_Col)
                    {
                        colDrags.Add(drag);
                    }
                }
            }
            return colDrags;
        }

        public List<QueryDragDefine> GetContionDrags()
        {
            var conditionDrags = new List<QueryDragDefine>();
            CheckDrags();
            foreach (QueryDragDefine drag in _queryDrags)
            {
                if (drag != null)
                {
                    if (!drag.HideDrag && drag.LayoutType == QueryLayoutType.lyt_Condition)
                    {
                        conditionDrags.Add(drag);
                    }
                }
            }
            return conditionDrags;
        }

        public List<QueryTitleDefine> GetHeadTitle()
        {
            var headTiltes = new List<QueryTitleDefine>();
            CheckTitles();
            // Head titles are those whose Align is at most HeadRange; GetHailTitle takes the rest,
            // so each title lands in exactly one of the two lists.
            foreach (QueryTitleDefine title in _queryTitles)
            {
                if (title.Align <= QueryTitleLayoutType.HeadRange)
                {
                    headTiltes.Add(title);
                }
            }
            return headTiltes;
        }

        public List<QueryTitleDefine> GetHailTitle()
        {
            var hailTitles = new List<QueryTitleDefine>();
            CheckTitles();
            foreach (QueryTitleDefine title in _queryTitles)
            {
                if (title.Align > QueryTitleLayoutType.HeadRange)
                {
                    hailTitles.Add(title);
                }
            }
            return hailTitles;
        }

        /// <summary>
        ///     根据拖拽ID获得选择集
        /// </summary>
        public List<string> GetSelectsByDrag(int dragid)
        {
            var selectItem = new List<string>();
            CheckDrags();
            // Collects the SelectList strings of every drag whose Id matches, so duplicate Ids
            // would append several lists in drag order.
            foreach (QueryDragDefine dragdef in _queryDrags)
            {
                if (dragdef.Id == dragid)
                {
                    string[] selects = dragdef.SelectList;
                    for (int i = 0; i < selects.Length; i++)
                    {
                        selectItem.Add(selects[i]);
                    }
                }
            }
            return selectItem;
        }

        /// <summary>
        ///     根据拖拽获得级次集合
        /// </summary>
        /// <param name="dragid">拖拽ID</param>
        /// <returns></returns>
        public List<QueryLevelDefine> GetEnumLevelByDrag(int dragid)
        {
            var queryLevelDefines = new List<QueryLevelDefine>();
            // An unknown drag id yields an empty list rather than null; otherwise the drag builds
            // its own level list.
            QueryDragDefine drag = FindDragById(dragid);
            if (drag == null)
            {
                return queryLevelDefines;
            }
            return drag.GetEnumLevelByDrag();
        }

        public List<QueryLevelDefine> GetEnumLevelSelectedByDrag(int dragid)
        {
            // Keeps only levels marked Visible, preserving their order.
            List<QueryLevelDefine> queryLevelDefines = GetEnumLevelByDrag(dragid);
            var querySelectedLevelDefines = new List<QueryLevelDefine>();
            foreach (QueryLevelDefine queryLevelDefined in queryLevelDefines)
            {
                if (queryLevelDefined.Visible)
                {
                    querySelectedLevelDefines.Add(queryLevelDefined);
                }
            }
            return querySelectedLevelDefines;
        }

        public List<QueryLevelDefine> GetAllEnumLevelSelecs()
        {
            var selectsDefines = new List<QueryLevelDefine>();
            // Walks _queryDrags directly without CheckDrags, so the list must already be non-null;
            // the result concatenates each drag's visible levels in drag order.
            foreach (QueryDragDefine drag in _queryDrags)
            {
                List<QueryLevelDefine> selectedDefineList =
                    GetEnumLevelSelectedByDrag(drag.Id);
                selectsDefines.AddRange(selectedDefineList);
            }
            return selectsDefines;
        }

        /// <summary>
        /// Returns a new empty list whatever the view id is.
        /// </summary>
        public List<int> GetEnumLevelFieldIdInView(int viewid)
        {
            var fieldIds = new List<int>();
            return fieldIds;
        }

        /// <summary>
        ///     获得布局方式
        /// </summary>
        public QueryLayoutType GetFieldlayoutType()
        {
            // Returns the layout of the first field drag after ensuring drags are loaded, or
            // lyt_none when there is no field drag.
            CheckDrags();
            var fielddrag = QueryLayoutType.lyt_none;
            foreach (QueryDragDefine drag in _queryDrags)
            {
                if (drag.DragType == QueryDragType.qdt_Field)
                {
                    fielddrag = drag.LayoutType;
                    break;
                }
            }
            return fielddrag;
        }

        /// <summary>
        ///     根据Key获得指定GridCell
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public QueryGridCell2 GetGridCell(string key)
        {
            // Looks the cell up by the key used in AddGridCells, which is the cell's Name.
            return _cellList.Find(key);
        }

        /// <summary>
        ///     添加GridCell集合
        /// </summary>
        /// <param name="cells"></param>
        public void AddGridCells(QueryGridCell2[] cells)
        {
            // A null array is ignored; each cell is stored under its Name.
            if (cells == null)
            {
                return;
            }

            foreach (QueryGridCell2 cell in cells)
            {
                _cellList.Add(cell.Name, cell);
            }
        }

        /// <summary>
        ///     根据Key,移除对应的GridCell
        /// </summary>
        /// <param name="key"></param>
        public void RemoveGridCell(string key)
        {
            _cellList.Remove(key);
        }

        public QueryGridHeadInfo GridHead
        {
            get
            {
                // The getter creates the cell list and head info on demand, so it never returns
                // null.
                if (_cellList == null)
                {
                    _cellList = new CellPropList();
                }
                if (_cellList.Headinfo == null)
                {
                    _cellList.Headinfo = new QueryGridHeadInfo();
                }

                return _cellList.Headinfo;
            }
            set
            {
                if (_cellList == null)
                {
                    _cellList = new CellPropList();
                }
                if (_cellList.Headinfo == null)
                {
                    _cellList.Headinfo = new QueryGridHeadInfo();
                }

                // Assigning null installs a fresh empty head info instead of null, keeping the
                // getter's non-null rule.
                if (value == null)
                {
                    _cellList.Headinfo = new QueryGridHeadInfo();
                    return;
                }

                _cellList.Headinfo = value;
            }
        }

        public CellPropList CellProps
        {
            get
            {
                if (_cellList == null)
                {
                    _cellList = new CellPropList();
                }
                return _cellList;
            }
            set
            {
                // A null assignment is replaced by a new empty list so later grid calls can rely
                // on a non-null _cellList.
                _cellList = value;
                if (_cellList == null)
                {
                    _cellList = new CellPropList();
                }
            }
        }
        /// <summary>
        ///     获取排序的实体集合
        /// </summary>
        /// <returns></returns>
        public QuerySelectItem[] GetSortItems()
        {
            //选择项目的顺序
            var sortedSelectItem = new List<QuerySelectItem>();
            // Element 0 of the split sort flag is the sort drag id used by GetSortDrag, so item
            // parsing starts at index 1.
            string[] selectItemsString = QueryArrayUtil.SplictStrArr(_sortFlag, ';');
            for (int i = 1; i < selectItemsString.Length; i++)
            {
                string itemString = selectItemsString[i];
                // Entries of one character or less are skipped, so a bare "+" or "-" never selects
                // an item.
                if (itemString.Length > 1)
                {
                    //找出选择实体
                    string selectItemCode = itemString.TrimEnd('+');
                    // Strips the direction marker; for "101+" the code is "101", for "102-" it is
                    // "102".
                    selectItemCode = selectItemCode.TrimEnd('-');
                    // Entries without a trailing '+' or '-' are skipped, so every returned item
                    // has its direction set from that marker.
                    if (itemString.EndsWith("+") || itemString.EndsWith("-"))
                    {
                        // The item comes from the field drag's SelectItems, so setting SortType
                        // changes that shared object; for entries "12", "101+", "102-" the codes
                        // 101 and 102 come back as Asc and Desc in that order.
                        QuerySelectItem selectItem =
                            GetSelectItemByCode(selectItemCode);
                        if (selectItem != null)
                        {
                            if (itemString.EndsWith("+"))
                            {
                                selectItem.SortType = QuerySortType.Asc;
                            }
                            else
                            {
                                if (itemString.EndsWith("-"))
                                {
                                    selectItem.SortType = QuerySortType.Desc;
                                }
                                else
                                {
                                    selectItem.SortType = QuerySortType.None;
                                }
                            }
                            sortedSelectItem.Add(selectItem);
                        }
                    }
                }
            }
            return sortedSelectItem.ToArray();
        }

        /// <summary>
        ///     获得排序的拖拽(视图定义)
        /// </summary>
        /// <returns></returns>
        public int GetSortDragId()
        {
            // Meaningful only after GetSortDrag has matched a drag by ViewId; otherwise it keeps
            // its earlier value, 0 on a new block.
            return _sortDragId;
        }

        public QueryDragDefine GetSortDrag()
        {
            QueryDragDefine result = null;
            //排序的拖拽ID
            string[] selectItemsString = QueryArrayUtil.SplictStrArr(_sortFlag, ';');
            if (selectItemsString.Length > 0 && selectItemsString[0] != null && selectItemsString[0] != "")
            {
                // int.Parse throws when element 0 is not an integer; an empty flag or empty first
                // element skips the lookup and returns null.
                int sortDragId = int.Parse(selectItemsString[0]);
                // Reads _queryDrags without CheckDrags, so the drag list must be non-null here.
                foreach (QueryDragDefine queryDragDefine in _queryDrags)
                {
                    // A match by drag Id is returned without changing _sortDragId.
                    if (queryDragDefine.Id == sortDragId)
                    {
                        result = queryDragDefine;
                        break;
                    }
                    // The second match form stores a view id as its bitwise complement: a parsed
                    // value of -6 gives ~(-6) = 5, so the drag with ViewId 5 matches.
                    if (queryDragDefine.ViewId == (~sortDragId))
                    {
                        // The stored sort drag id becomes the matched drag's Id when that is
                        // positive, else the parsed value from the flag.
                        if (queryDragDefine.Id > 0)
                        {
                            _sortDragId = queryDragDefine.Id;
                        }
                        else
                        {
                            _sortDragId = sortDragId;
                        }
                        result = queryDragDefine;
                        break;
                    }
                }
            }
            return result;
        }

        public QueryDragDefine GetFiedDrag()
        {
            // Returns the first field-type drag, hidden or not, or null; GetSelectItemByCode and
            // GetAllFieldDefines build on it.
            foreach (QueryDragDefine queryDragDefine in _queryDrags)
            {
                if (queryDragDefine.DragType == QueryDragType.qdt_Field)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        public QueryDragDefine GetCorpDrag()
        {
            // Returns the first entity-type drag, hidden or not, or null.
            foreach (QueryDragDefine queryDragDefine in _queryDrags)
            {
                if (queryDragDefine.DragType == QueryDragType.qdt_Entity)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        private QuerySelectItem GetSelectItemByCode(string code)
        {
            QueryDragDefine fieldDrag = GetFiedDrag();
            if (fieldDrag == null)
            {
                return null;
            }
            // Codes are compared exactly after the sort markers were trimmed; the first item with
            // that code wins.
            foreach (QuerySelectItem selectItem in fieldDrag.SelectItems)
            {
                if (selectItem.Code == code)
                {
                    return selectItem;
                }
            }
            return null;
        }

        public IQueryInfo QueryInfo { get; set; }

        public RelationObject RelationCondition { get; set; }

        public GridFieldWrapper GridField { get; set; }

        public RelationOptions RelationOptions { get; set; }

        public bool IsDialogView { get; set; }

        public string MergeDirection { get; set; }

        public IQueryBlock Clone()
        {
            var queryBlock = new QueryBlock();
            // Copies every public writable property by reference, so lists such as _allBlocks and
            // MergedRelatedblocks, CellProps and BinaryData are shared with the original, and Guid
            // replaces the one the constructor made.
            foreach (PropertyInfo item in typeof (QueryBlock).GetProperties())
            {
                if (item.CanWrite)
                {
                    item.SetValue(queryBlock, item.GetValue(this, null), null);
                }
            }
            // Titles and drags are then replaced with new lists of per-item clones, so editing the
            // copy's drags or titles leaves the original untouched; a null source list becomes an
            // empty one.
            if (QueryTitles == null)
            {
                queryBlock.QueryTitles = new List<QueryTitleDefine>();
            }
            else
            {
                queryBlock.QueryTitles = new List<QueryTitleDefine>();
                for (int i = 0; i < QueryTitles.Count; i++)
                {
                    queryBlock.QueryTitles.Add(QueryTitles[i].Clone());
                }
            }
            if (QueryDrags == null)
            {
                queryBlock.QueryDrags = new List<QueryDragDefine>();
            }
            else
            {
                queryBlock.QueryDrags = new List<QueryDragDefine>();
                for (int j = 0; j < QueryDrags.Count; j++)
                {
                    queryBlock.QueryDrags.Add(QueryDrags[j].Clone());
                }
            }
            // RelationOptions must be non-null here; private state such as the cached JsonData and
            // _sortDragId is not copied, so the clone deserializes BinaryData again when JsonData
            // is first read.
            queryBlock.RelationOptions = RelationOptions.Clone();
            return queryBlock;
        }

        public void DeleteDragDefineById(int dragId)
        {
            // Removes only the first drag with the given Id and then stops.
            for (int i = 0; i < QueryDrags.Count; i++)
            {
                if (QueryDrags[i].Id == dragId)
                {
                    QueryDrags.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        ///     根据Id查找拖拽定义
        /// </summary>
        /// <param name="dragid"></param>
        /// <returns></returns>
        public QueryDragDefine FindDragById(int dragid)
        {
            // Returns the first drag with this Id or null; like the sort lookups it reads
            // _queryDrags without reloading it.
            foreach (QueryDragDefine queryDragDefine in _queryDrags)
            {
                if (queryDragDefine.Id == dragid)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        public QueryDragDefine FindFieldDrag()
        {
            // Goes through the QueryDrags property, which returns the same list as _queryDrags;
            // returns the first field drag or null.
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                if (queryDragDefine.DragType == QueryDragType.qdt_Field)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        /// <summary>
        ///     是否全部都是字段
        /// </summary>
        /// <returns></returns>
        public bool IsOnlyZB()
        {
            QueryDragDefine qiedrag = null;
            // Any visible non-field drag on a row or column makes the answer false; hidden ones
            // are ignored, and the block also needs at least one field drag, so an empty drag list
            // gives false.
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                if (queryDragDefine.LayoutType == QueryLayoutType.lyt_Col ||
                    queryDragDefine.LayoutType == QueryLayoutType.lyt_Row)
                {
                    if (!queryDragDefine.HideDrag && queryDragDefine.DragType != QueryDragType.qdt_Field)
                    {
                        return false;
                    }
                }
                if (queryDragDefine.DragType == QueryDragType.qdt_Field)
                {
                    qiedrag = queryDragDefine;
                }
            }
            return qiedrag != null;
        }

        /// <summary>
        ///     判断布局上是否全是字段
        /// </summary>
        /// <param name="type">布局方式</param>
        /// <returns></returns>
        public bool IsOnlyZB(QueryLayoutType type)
        {
            // Checks only the given layout; with no drag on that layout the answer is true.
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                if (queryDragDefine.LayoutType == type)
                {
                    if (!queryDragDefine.HideDrag && queryDragDefine.DragType != QueryDragType.qdt_Field)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public List<int> QueryGroupDrags()
        {
            var ids = new List<int>();
            // Collects the Ids of non-field drags on rows or columns, hidden ones included, in
            // drag order.
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                if (queryDragDefine.LayoutType == QueryLayoutType.lyt_Col
                    || queryDragDefine.LayoutType == QueryLayoutType.lyt_Row)
                {
                    if (queryDragDefine.DragType != QueryDragType.qdt_Field)
                    {
                        ids.Add(queryDragDefine.Id);
                    }
                }
            }
            return ids;
        }

        public List<FieldDefine> GetAllFieldDefines()
        {
            var result = new List<FieldDefine>();
            QueryDragDefine fieldDrag = GetFiedDrag();
            if (fieldDrag != null)
            {
                if (fieldDrag.SelectItems != null)
                {
                    IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                    IDataDefinitionsRuntimeController dataDefinitionsRuntimeController =
                        manager.GetRuntimeController();
                    // Each select item code is parsed as a field id; non-positive ids and ids with
                    // no field definition are skipped.
                    foreach (QuerySelectItem querySelectItem in fieldDrag.SelectItems)
                    {
                        try
                        {
                            int fieldId = int.Parse(querySelectItem.Code);
                            if (fieldId > 0)
                            {
                                FieldDefine fieldDefine =
                                    dataDefinitionsRuntimeController.QueryFieldDefine(fieldId);
                                if (fieldDefine != null)
                                {
                                    result.Add(fieldDefine);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return result;
        }

        public QueryDragDefine FindGridFieldRowDrag()
        {
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                // Returns the first drag of the grid-field-row type, or null.
                if (queryDragDefine.DragType == QueryDragType.qdt_GridField_Row)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        public QueryDragDefine FindGridFieldColDrag()
        {
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                // Returns the first drag of the grid-field-column type, or null.
                if (queryDragDefine.DragType == QueryDragType.qdt_GridField_Col)
                {
                    return queryDragDefine;
                }
            }
            return null;
        }

        /// <summary>
        ///     显示列头的类型
        /// </summary>
        public FieldTitleShowType FieldTitleShowType { get; set; }

        ///<summary>
        ///  获取热点字段果的相关块的ID
        /// </summary>
        ///<param name="querySelectItem"></param>
        ///<returns></returns>
        public string GetHotZbRelatedblock(QuerySelectItem querySelectItem)
        {
            // Searches the select items of every drag for the same Guid; the last match wins, and
            // "" is returned when none matches.
            string hotblock = "";
            foreach (QueryDragDefine queryDragDefine in QueryDrags)
            {
                foreach (QuerySelectItem selectItem in queryDragDefine.SelectItems)
                {
                    if (selectItem.Guid == querySelectItem.Guid)
                    {
                        hotblock = selectItem.HotRelatedBlock;
                    }
                }
            }
            return hotblock;
        }

        public IQueryBlock FindQueryBlock(int blockId)
        {
            // Returns the first sibling block with the given BlockId, or null.
            foreach (IQueryBlock queryBlock in _allBlocks)
            {
                if (queryBlock.BlockId == blockId)
                {
                    return queryBlock;
                }
            }
            return null;
        }

        public MergeDirection GetMergedBlockDirection(IQueryBlock block)
        {
            // The merge string belongs to the other block and holds ';'-separated
            // "master:sub:flag" entries; it must be non-null, and each entry needs three parts or
            // the index access throws.
            string mergedString = block.MergeDirection;
            List<string> mergeDirectionList = mergedString.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).ToList();
            foreach (string mergedDirection in mergeDirectionList)
            {
                string[] directions = mergedDirection.Split(new[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                string masterId = directions[0];
                string subId = directions[1];
                string subAttribute = directions[2];
                // For this block 5 and a merged block 7, the entry "5:7:1" gives Horizontal while
                // "5:7:0" gives Vertical; without a matching entry the direction is Vertical.
                if (BlockId.ToString() == masterId && block.BlockId.ToString() == subId)
                {
                    return subAttribute == "1" ? Query.MergeDirection.Horizontal : Query.MergeDirection.Vertical;
                }
            }
            return Query.MergeDirection.Vertical;
        }

        #endregion
    }
}
