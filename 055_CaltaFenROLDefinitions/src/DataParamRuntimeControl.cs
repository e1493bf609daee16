/*
 * Keeps an in-memory cache of design-time table, field and field-group metadata and answers
 * lookups by ID, code, group, table, form and task. The constructor loads tables first, then the
 * fields of each table, then the group tree from its roots, and finally maps each group to its
 * fields. Only fields found through some table enter the caches. Most lookups read dictionaries
 * filled at load time without locking. Three per-form and per-field caches are filled lazily on
 * first request under ReaderWriterLockSlim locks, and each of those loads calls a DAO once per
 * missing key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 实现数据属性，分组，表相关元数据运行时控制接口类
    /// </summary>
    internal class DataParamRuntimeControl : IDataDefinitionsRuntimeController, IDataDefinitionsRuntimeControllerExtend
    {
        //属性、分组、表定义元数据运行时缓存
        List<TableDefine> m_TableList;

        //load方法用到的属性、分组、数据表定义缓存
        Dictionary<int, TableDefine> m_TableFinderByID = new Dictionary<int, TableDefine>();
        /// <summary>
        /// One entry per field ID across all tables; a field ID met twice during load makes Add
        /// throw and aborts construction.
        /// </summary>
        Dictionary<int, FieldDefine> m_FieldFinderByID = new Dictionary<int, FieldDefine>();
        Dictionary<int, FieldGroup> m_GroupFinderByID = new Dictionary<int, FieldGroup>();

        /// <summary>
        /// Holds the first field loaded for each code; later fields sharing that code are reachable
        /// only through m_FieldsIdFinderByCode.
        /// </summary>
        Dictionary<string, FieldDefine> m_FieldFinderByCode = new Dictionary<string, FieldDefine>();
        /// <summary>
        /// Every field ID for a code, in load order, so callers can see all tables that define the
        /// same code.
        /// </summary>
        Dictionary<string, List<int>> m_FieldsIdFinderByCode = new Dictionary<string, List<int>>();
        /// <summary>
        /// The value is either a single TableDefine or, once a code repeats, a
        /// List&lt;TableDefine&gt;; every reader must test the runtime type before casting.
        /// </summary>
        Dictionary<string, object> m_TableFinderByCode = new Dictionary<string, object>();
        /// <summary>
        /// Group ID to its fields; built after the group tree, so it covers exactly the groups
        /// reachable from the root groups.
        /// </summary>
        Dictionary<int, List<FieldDefine>> m_FieldFinderByGroup = new Dictionary<int, List<FieldDefine>>();
        Dictionary<int, List<FieldDefine>> m_FieldFinderByTable = new Dictionary<int, List<FieldDefine>>();
        /// <summary>
        /// Group ID to its tree node, for every group reached from a root; used for descendant
        /// walks and parent paths.
        /// </summary>
        Dictionary<int, SimpleTreeNode> m_TreeFinder = new Dictionary<int, SimpleTreeNode>();
        /// <summary>
        /// Root nodes only, in the order the DAO returned the root groups.
        /// </summary>
        List<SimpleTreeNode> m_GroupTree = new List<SimpleTreeNode>();
        /// <summary>
        /// Keyed by each table's OwnerGroupID, so a group with no owned tables has no entry.
        /// </summary>
        Dictionary<int, List<TableDefine>> m_TableFinderByFieldGroup = new Dictionary<int, List<TableDefine>>();

        //属性缓存
        Dictionary<int, List<FieldDefine>> m_FieldsByFormId = new Dictionary<int, List<FieldDefine>>();
        /// <summary>
        /// Lazily filled from the link DAO under m_groupLock; m_FieldsByFormId follows the same
        /// pattern under m_fieldLock.
        /// </summary>
        Dictionary<int, List<FieldGroup>> m_GroupsByFieldId = new Dictionary<int, List<FieldGroup>>();
        Dictionary<int, List<TableDefine>> m_TableFinderByForm = new Dictionary<int, List<TableDefine>>();

        //创建三个同步锁辅助对象
        readonly ReaderWriterLockSlim m_groupLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Guards only m_FieldsByFormId; the load-time dictionaries are read without any lock.
        /// </summary>
        readonly ReaderWriterLockSlim m_fieldLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Guards only m_TableFinderByForm.
        /// </summary>
        readonly ReaderWriterLockSlim m_tableLock = new ReaderWriterLockSlim();
        /// <summary>
        /// 初始化属性、分组、表元数据运行时缓存
        /// </summary>
        public DataParamRuntimeControl()
        {
            // Loading runs synchronously, so any exception from the DAOs or from a duplicate key
            // escapes the constructor.
            LoadData();
        }
        /// <summary>
        /// 加载元数据并且创建元数据之间的简单关系缓存
        /// </summary>
        void LoadData()
        {
            //加载所有存储表属性及其所属的分组关系集合
            FieldLocalDAO fieldDao = new FieldLocalDAO(ParamType.Design);
            FieldGroupLocalDAO groupDao = new FieldGroupLocalDAO(ParamType.Design);
            // The same field DAO object also answers group-to-field link queries through this
            // interface.
            IFieldGroupLinkDAO link = (IFieldGroupLinkDAO)fieldDao;
            //加载所有统一表定义，创建表缓存
            TableDefineLocalDAO tableDao = new TableDefineLocalDAO(ParamType.Design);
            // Tables are loaded first because fields are fetched per table; a field attached to no
            // table never enters the caches.
            List<TableDefine> tableList = tableDao.GetAllTableDefines();
            //加载该表全部定义（组、属性和表的对应关系）
            m_TableList = new List<TableDefine>();
            // m_TableList is a separate list so that GetAllTableDefine can return it read-only in
            // load order.
            m_TableList.AddRange(tableList);
            foreach (TableDefine table in tableList)
            {
                // A table ID returned twice makes Add throw.
                m_TableFinderByID.Add(table.ID, table);

                // The list object returned here is stored as-is in m_FieldFinderByTable below, so
                // its order is the DAO's order.
                List<FieldDefine> tableFields = fieldDao.GetFieldByTable(table.ID);
                foreach (FieldDefine field in tableFields)
                {
                    m_FieldFinderByID.Add(field.ID, field);
                    //属性Code对属性表的缓存
                    if (!m_FieldFinderByCode.ContainsKey(field.Code))
                    {
                        // First-wins: if tables T1 and T2 both define code "X",
                        // FindFieldDefine("X") returns T1's field.
                        m_FieldFinderByCode.Add(field.Code, field);
                    }
                    if (!m_FieldsIdFinderByCode.ContainsKey(field.Code))
                    {
                        List<int> fieldIds = new List<int>();
                        fieldIds.Add(field.ID);
                        m_FieldsIdFinderByCode.Add(field.Code, fieldIds);
                    }
                    else
                    {
                        // For the same example, the list under "X" becomes [T1's field ID, T2's
                        // field ID].
                        m_FieldsIdFinderByCode[field.Code].Add(field.ID);
                    }

                }
                // GetAllFieldsInTable later wraps this same list read-only instead of copying it.
                m_FieldFinderByTable.Add(table.ID, tableFields);

                //缓存表code和表的对应关系，可能会有重复的
                object tableItem;
                // Keys are stored exactly as loaded, while both lookups upper-case their argument,
                // so only upper-case codes can match. For three tables with code "A": the first is
                // stored alone, the second turns the entry into [t1, t2], and the third is
                // appended, giving [t1, t2, t3].
                if (m_TableFinderByCode.TryGetValue(table.Code, out tableItem))
                {
                    //重复时,如果已是列表，则添加到列表中；如果不是列表，则生成列表，先将原来的放入列表，再将此放入列表
                    if (tableItem.GetType() == typeof(TableDefine))
                    {
                        var tables = new List<TableDefine>();
                        tables.Add((TableDefine)tableItem);
                        tables.Add(table);
                        m_TableFinderByCode[table.Code] = tables;
                    }
                    else if (tableItem.GetType() == typeof(List<TableDefine>))
                    {
                        var tables = (List<TableDefine>)tableItem;
                        tables.Add(table);
                    }
                }
                else
                {
                    m_TableFinderByCode.Add(table.Code, table);
                }

                // Creates the bucket on the first table that names this owner group.
                if (!m_TableFinderByFieldGroup.ContainsKey(table.OwnerGroupID))
                {
                    m_TableFinderByFieldGroup.Add(table.OwnerGroupID, new List<TableDefine>());
                }
                m_TableFinderByFieldGroup[table.OwnerGroupID].Add(table);

            }

            //加载所有分组定义并创建分组结构的树形结构
            //根级组加载
            List<FieldGroup> rootGrouops = groupDao.GetAllRootFieldGroup();
            foreach (FieldGroup g in rootGrouops)
            {
                // The recursive call also registers each group and its node in m_GroupFinderByID
                // and m_TreeFinder, which the loop below depends on.
                SimpleTreeNode tree = InitGroupTreeSub(groupDao, g);
                m_GroupTree.Add(tree);
            }

            //每个分组的属性定义集合
            foreach (FieldGroup g in m_GroupFinderByID.Values)
            {
                // Runs only after the tree is complete so that m_GroupFinderByID already holds
                // every group; linked field IDs with no loaded field are skipped.
                List<FieldDefine> fields = new List<FieldDefine>();
                var fieldIDs = link.GetAllFieldIDsByGroup(g.ID);
                foreach (int id in fieldIDs)
                {
                    FieldDefine F;
                    if (m_FieldFinderByID.TryGetValue(id, out F))
                    {
                        fields.Add(F);
                    }
                }
                // Every reachable group gets an entry, even one with an empty field list.
                m_FieldFinderByGroup.Add(g.ID, fields);
            }
        }

        /// <summary>
        /// 递归添加分组到运行时树缓存中
        /// </summary>
        /// <param name="groupDao">分组数据访问</param>
        /// <param name="group">要初始化的分组</param>
        SimpleTreeNode InitGroupTreeSub(IFieldGroupDAO groupDao, FieldGroup group)
        {
            SimpleTreeNode tree = new SimpleTreeNode(group);
            // A group reached a second time, whether as the child of two parents or through a
            // cycle, makes Add throw and stops the load.
            m_GroupFinderByID.Add(group.ID, group);
            m_TreeFinder.Add(group.ID, tree);
            //递归添加孩子结点
            List<FieldGroup> groupChildren = groupDao.GetChildGroup(group.ID);
            foreach (FieldGroup child in groupChildren)
            {
                // Depth-first: each child subtree is fully built before it is inserted under this
                // node.
                tree.InsertChild(InitGroupTreeSub(groupDao, child));
            }
            return tree;
        }

        /// <summary>
        /// 查询指定idd的表定义对象
        /// </summary>
        /// <param name="tableId">表ID</param>
        /// <returns>表结构对象</returns>
        public TableDefine QueryTableDefine(int tableId)
        {
            TableDefine table;
            // Unknown IDs give null rather than throwing.
            if (!m_TableFinderByID.TryGetValue(tableId, out table))
            {
                return null;
            }
            return table;
        }

        /// <summary>
        /// 查询指定表Code的表定义对象
        /// </summary>
        /// <param name="tableDefineCode">表Code</param>
        /// <returns>表结构对象</returns>
        public TableDefine QueryTableDefineByCodeInTask(int taskId, string tableDefineCode)
        {
            object table;
            // The argument is upper-cased before lookup, so a null code throws here.
            if (m_TableFinderByCode.TryGetValue(tableDefineCode.ToUpper(), out table))
            {
                //当数据库视图定义元数据时，
                if (table.GetType() == typeof(TableDefine))
                {
                    // A single table under a code is returned whatever its TaskId.
                    return (TableDefine)table;
                }
                else if (table.GetType() == typeof(List<TableDefine>))
                {
                    //当存在同编号的视图时，view指向列表，优先找出属于同一个任务的结果
                    var tables = (List<TableDefine>)table;
                    // With duplicates, the first table in load order whose TaskId equals taskId
                    // wins; if none matches, the method falls through to null.
                    foreach (var t in tables)
                    {
                        if (t.TaskId == taskId)
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 查询指定表Code的表定义对象，存在同编号的表时返回第一个
        /// </summary>
        /// <param name="tableDefineCode">表Code</param>
        /// <returns>表结构对象</returns>
        public TableDefine QueryTableDefineByCode(string tableDefineCode)
        {
            object table;
            // Same upper-casing rule as QueryTableDefineByCodeInTask, but the task is ignored.
            if (m_TableFinderByCode.TryGetValue(tableDefineCode.ToUpper(), out table))
            {
                //当数据库视图定义元数据时，
                if (table.GetType() == typeof(TableDefine))
                {
                    return (TableDefine)table;
                }
                else if (table.GetType() == typeof(List<TableDefine>))
                {
                    //当存在同编号的视图时，view指向列表
                    return ((List<TableDefine>)table)[0];
                }
            }
            return null;
        }

        /// <summary>
        /// 查询指定任务中的所有表定义
        /// </summary>
        /// <param name="taskId">任务id</param>
        /// <returns>以泛型列表信息封装表定义只读结果集</returns>
        public ICollection<TableDefine> QueryAllTableDefineByTask(int taskId)
        {
            //表的获取通过表单
            List<TableDefine> tables = new List<TableDefine>();
            // Tables are reached only through the task's forms, so a table in two forms is added
            // twice; each form's tables come from the lazy QueryTableDefineByForm cache.
            var forms = ViewDefinitionsManagerFactory.NewInstance()
                                     .GetRuntimeViewController()
                                     .QueryAllFormDefinesByTask(taskId);
            foreach (FormDefine fd in forms)
            {
                foreach (TableDefine td in QueryTableDefineByForm(fd.ID))
                {
                    tables.Add(td);
                }
            }

            return tables;
        }

        /// <summary>
        /// 根据分组id查询该分组下的所有表定义
        /// </summary>
        /// <param name="fieldGroupId">表所属组Id</param>
        /// <returns>以泛型列表信息封装表定义只读结果集</returns>
        public ICollection<TableDefine> QueryTableDefineByGroupId(int fieldGroupId)
        {

            List<TableDefine> tables;
            // An unknown group gives an empty read-only list, never null.
            if (!m_TableFinderByFieldGroup.TryGetValue(fieldGroupId, out tables))
            {
                return new List<TableDefine>().AsReadOnly();
            }
            return tables.AsReadOnly();
        }

        /// <summary>
        ///  查询某个分组下的所有表定义，是否递归查询所有的子分组
        /// </summary>
        /// <param name="fieldGroupId">属性分组Id</param>
        /// <param name="isRecursive">是否递归查询所有子节点</param>
        /// <returns>以泛型列表信息封装表定义只读结果集</returns>
        public ICollection<TableDefine> QueryTableDefineByGroupId(int fieldGroupId, bool isRecursive)
        {
            //表栏目，需要递归检索下级分组下的表，且不重复

            if (!isRecursive)
            {
                // Non-recursive calls see only tables whose OwnerGroupID equals the given ID.
                return QueryTableDefineByGroupId(fieldGroupId);
            }

            //根据指定组获取其所有的子孙组信息
            SimpleTreeNode parentNode;
            if (!m_TreeFinder.TryGetValue(fieldGroupId, out parentNode))
            {
                // A group outside the tree falls back to the tables it owns directly.
                return QueryTableDefineByGroupId(fieldGroupId);
            }

            List<TableDefine> retList = new List<TableDefine>();

            //添加父结点
            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            // The starting group is included along with its descendants, so its own tables count.
            fieldGroups.Add((FieldGroup)parentNode.LinkValue);
            //递归获取所有孩子结点
            GetChildFieldGroups(parentNode, true, ref fieldGroups);

            // Keyed by table ID so that a table reached through more than one group appears once.
            Dictionary<int, TableDefine> tables = new Dictionary<int, TableDefine>();
            foreach (FieldGroup group in fieldGroups)
            {
                ICollection<TableDefine> curTables = QueryTableDefineByGroupId(group.ID);
                foreach (var table in curTables)
                {
                    if (!tables.ContainsKey(table.ID))
                    {
                        tables.Add(table.ID, table);
                    }
                }
            }

            //去除重复的内容
            retList.AddRange(tables.Values);
            return retList;
        }

        /// <summary>
        /// 查询当前参数服务缓存中所有的数据表
        /// </summary>
        /// <returns>泛型列表信息，封装数据表元数据运行时结构的结果集</returns>
        public ICollection<TableDefine> GetAllTableDefine()
        {
            // The read-only wrapper views m_TableList directly rather than a snapshot.
            return m_TableList.AsReadOnly();
        }
        /// <summary>
        /// 查询指定属性元数据运行时结构
        /// </summary>
        /// <param name="fieldId">属性Id号</param>
        /// <returns>属性元数据运行时结构对象</returns>
        public FieldDefine QueryFieldDefine(int fieldId)
        {
            FieldDefine fieldDefine;
            if (!m_FieldFinderByID.TryGetValue(fieldId, out fieldDefine))
            {
                return null;
            }
            return fieldDefine;
        }

        /// <summary>
        /// 获取一个表下的指定属性
        /// </summary>
        /// <param name="fieldCode">属性Code</param>
        /// <param name="tableId">表Id</param>
        /// <returns>属性对象</returns>
        public FieldDefine QueryFieldByCodeInTable(string fieldCode, int tableId)
        {
            // Matches case-insensitively against the fields of one table and returns the first
            // match in load order, or null.
            ICollection<FieldDefine> fields = GetAllFieldsInTable(tableId);
            foreach (var item in fields)
            {
                if (item.Code.Equals(fieldCode, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 根据属性code获取所有属性
        /// </summary>
        /// <param name="fieldCode">属性Code</param>
        /// <returns>属性对象</returns>
        public ICollection<FieldDefine> QueryFieldByCode(string fieldCode)
        {
            // An unknown code gives an empty list, and this method does not upper-case its
            // argument.
            List<int> fieldIds;
            if (!m_FieldsIdFinderByCode.TryGetValue(fieldCode, out fieldIds))
            {
                return new List<FieldDefine>();
            }
            List<FieldDefine> fields = new List<FieldDefine>();
            foreach (var id in fieldIds)
            {
                FieldDefine F;
                // IDs come from the same load pass as m_FieldFinderByID, so each lookup is
                // expected to succeed.
                if (m_FieldFinderByID.TryGetValue(id, out F))
                {
                    fields.Add(F);
                }
            }
            return fields;
        }

        /// <summary>
        /// 查询指定属性元数据运行时结构，根据属性编码
        /// </summary>
        /// <param name="fieldDefineCode">属性定义编码</param>
        /// <returns>属性元数据运行时结构对象，如果不存在该对象返回 Null</returns>
        public FieldDefine FindFieldDefine(string fieldDefineCode)
        {
            FieldDefine fieldDefine;
            // Returns the first-loaded field for the upper-cased code, not one tied to any table.
            if (!m_FieldFinderByCode.TryGetValue(fieldDefineCode.ToUpper(), out fieldDefine))
            {
                return null;
            }
            return fieldDefine;
        }

        /// <summary>
        /// 查询指定表的下所有属性
        /// </summary>
        /// <param name="tableId">表Id</param>
        /// <returns>以泛型列表信息封装属性元数据运行时结构只读结果集</returns>
        public ICollection<FieldDefine> GetAllFieldsInTable(int tableId)
        {
            List<FieldDefine> fields;
            // An unknown table gives an empty read-only list.
            if (!m_FieldFinderByTable.TryGetValue(tableId, out fields))
            {
                return new List<FieldDefine>().AsReadOnly();
            }
            return fields.AsReadOnly();
        }

        /// <summary>
        /// 查询指定表单页面下所有的属性，无分组
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <returns>以泛型列表信息封装属性元数据运行时结果集</returns>
        public List<FieldDefine> GetAllFieldsInForm(int formId)
        {
            var fieldsInForm = new List<FieldDefine>();

            // Only one thread at a time can hold the upgradeable lock, so concurrent callers of
            // this method run one after another while still allowing plain readers.
            m_fieldLock.EnterUpgradeableReadLock();

            try
            {
                // On a miss TryGetValue sets fieldsInForm to null, so it must be assigned a new
                // list before use.
                if (!m_FieldsByFormId.TryGetValue(formId, out fieldsInForm))
                {
                    m_fieldLock.EnterWriteLock();

                    try
                    {
                        //加载该表单的所有属性
                        var fields = new List<FieldDefine>();

                        fieldsInForm = new List<FieldDefine>();
                        FieldLocalDAO fd = new FieldLocalDAO(ParamType.Design);
                        // The DAO's field objects are only used for their IDs; each is replaced by
                        // the cached instance, and an ID not loaded at startup adds a null entry.
                        fields = fd.GetFieldsByForm(formId);

                        foreach (FieldDefine item in fields)
                        {
                            fieldsInForm.Add(QueryFieldDefine(item.ID));
                        }

                        // Later calls for this form get the same list object back.
                        m_FieldsByFormId.Add(formId, fieldsInForm);
                    }
                    finally
                    {
                        m_fieldLock.ExitWriteLock();
                    }
                }

                return fieldsInForm;
            }
            finally
            {
                m_fieldLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 查询指定分组元数据运行时结构
        /// </summary>
        /// <param name="fieldGroupId">属性分组Id</param>
        /// <returns>属性分组元数据运行时结构</returns>
        public FieldGroup QueryFieldGroup(int fieldGroupId)
        {
            FieldGroup fieldGroup;
            // An unknown group gives null.
            if (!m_GroupFinderByID.TryGetValue(fieldGroupId, out fieldGroup))
            {
                return null;
            }
            return fieldGroup;
        }

        /// <summary>
        /// 查询所有根级分组
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <returns>泛型列表信息封装属性分组元数据运行时结构只读结果集</returns>
        public ICollection<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId)
        {
            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            // Only root groups are tested against taskId; child groups are never returned here,
            // even when their TaskId matches.
            for (int i = 0; i < m_GroupTree.Count; i++)
            {
                FieldGroup tempFG = (FieldGroup)m_GroupTree[i].LinkValue;
                if (tempFG.TaskId == taskId)
                {
                    fieldGroups.Add(tempFG);//只添加根节点
                }
            }

            return fieldGroups;
        }

        /// <summary>
        /// 查询所有根级分组
        /// </summary>
        /// <returns>泛型列表信息封装属性分组元数据运行时结构只读结果集</returns>
        public ICollection<FieldGroup> QueryAllRootFieldGroups()
        {
            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            for (int i = 0; i < m_GroupTree.Count; i++)
            {
                // Every root is returned whatever its task; descendants are left out.
                FieldGroup tempFG = (FieldGroup)m_GroupTree[i].LinkValue;
                fieldGroups.Add(tempFG);//只添加根节点
            }

            return fieldGroups;
        }

        /// <summary>
        /// 查询指定分组下所有下级分组
        /// </summary>
        /// <param name="fieldGroupId">属性分组Id</param>
        /// <returns>泛型列表信息，封装属性分组元数据运行时结构的只读结果集合</returns>
        public ICollection<FieldGroup> GetChildFieldGroups(int fieldGroupId)
        {
            //包含根级分组的树结构
            SimpleTreeNode node;
            // Collects direct children only, since the private overload is called non-recursively.
            if (m_TreeFinder.TryGetValue(fieldGroupId, out node))
            {
                List<FieldGroup> fieldGroups = new List<FieldGroup>();
                GetChildFieldGroups(node, false, ref fieldGroups);
                // The list holds the children in node order.
                return fieldGroups;
            }
            // Returns null for an unknown group, not an empty list.
            return null;
        }

        /// <summary>
        /// 递归获取分组中所有子结点信息并且封装给集合对象
        /// </summary>
        /// <param name="parentNode">父结点</param>
        /// <param name="isRecursive">递归查询属性分组，true:是，false:否</param>
        /// <param name="fieldGroups">子分组的集合对象</param>
        private void GetChildFieldGroups(SimpleTreeNode parentNode, bool isRecursive, ref List<FieldGroup> fieldGroups)
        {
            // With isRecursive set the walk is post-order: for root R with child A and grandchild
            // B, B is appended before A, and the starting node itself is never added.
            for (int i = 0; i < parentNode.Count; i++)
            {
                SimpleTreeNode node = parentNode.GetChild(i);
                if (isRecursive)
                {
                    // Descendants are appended before the child itself.
                    GetChildFieldGroups(node, true, ref fieldGroups);
                }
                fieldGroups.Add((FieldGroup)parentNode.GetChild(i).LinkValue);
            }
        }

        /// <summary>
        /// 获取属性分组路径
        /// </summary>
        /// <param name="fieldGroupId">分组Id</param>
        /// <returns>属性分组路径</returns>
        public string GetFieldGroupPath(int fieldGroupId)
        {
            //包含根级分组的树结构
            SimpleTreeNode node;
            // Returns the ancestor IDs from the root down, joined by ';', without the group's own
            // ID: for chain 1 → 5 → 9, ID 9 gives "1;5". A root group gives an empty string and an
            // unknown ID gives null.
            if (m_TreeFinder.TryGetValue(fieldGroupId, out node))
            {
                SimpleTreeNode parentNode = node.Parent;
                if (parentNode == null)
                {
                    return string.Empty;
                }
                StringBuilder pathString = new StringBuilder();
                while (parentNode != null)
                {
                    // Each step prepends ";id", so after walking from 9 the buffer reads ";1;5"
                    // and the leading separator is removed below.
                    pathString.Insert(0, ";" + ((FieldGroup)parentNode.LinkValue).ID);
                    parentNode = parentNode.Parent;
                }
                if (pathString.Length > 0)
                {
                    pathString.Remove(0, 1);
                }
                return pathString.ToString();
            }
            return null;
        }


        /// <summary>
        /// 查询指定分组下的所有属性
        /// </summary>
        /// <param name="fieldGroupId">属性分组Id</param>
        /// <returns>泛型列表信息封装属性元数据运行时结构只读结果集</returns>
        public ICollection<FieldDefine> GetAllFieldsInGroup(int fieldGroupId)
        {
            List<FieldDefine> fields;
            // Groups are keyed by every reachable group, so an empty list here means the ID is
            // unknown.
            if (!m_FieldFinderByGroup.TryGetValue(fieldGroupId, out fields))
            {
                return new List<FieldDefine>().AsReadOnly();
            }
            return fields.AsReadOnly();
        }

        /// <summary>
        /// 查询指定属性所在分组
        /// </summary>
        /// <param name="fieldId">属性Id</param>
        /// <returns>泛型列表信息封装属性分组元数据运行时结构只读结果集</returns>
        public ICollection<FieldGroup> GetAllFieldGroupByFieldId(int fieldId)
        {
            List<FieldGroup> fieldGroups;

            // Same lazy upgradeable-then-write pattern as GetAllFieldsInForm, guarded by
            // m_groupLock.
            m_groupLock.EnterUpgradeableReadLock();

            try
            {
                if (!m_GroupsByFieldId.TryGetValue(fieldId, out fieldGroups))
                {
                    m_groupLock.EnterWriteLock();

                    try
                    {
                        //该属性下分组
                        fieldGroups = new List<FieldGroup>();
                        IFieldGroupLinkDAO link = new FieldLocalDAO(ParamType.Design);
                        // Group IDs from the DAO that did not load into the tree are skipped.
                        List<int> groupIDs = link.GetAllGroupIDsByFieldId(fieldId);
                        FieldGroup group;
                        foreach (var groupId in groupIDs)
                        {
                            if (m_GroupFinderByID.TryGetValue(groupId, out group))
                            {
                                fieldGroups.Add(@group);
                            }
                        }

                        m_GroupsByFieldId.Add(fieldId, fieldGroups);
                    }
                    finally
                    {
                        m_groupLock.ExitWriteLock();
                    }
                }

                // Unlike the per-form field cache, this cached list is returned behind a read-only
                // wrapper.
                return fieldGroups.AsReadOnly();
            }
            finally
            {
                m_groupLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// 查询指定属性所在分组
        /// </summary>
        /// <param name="fieldCode">属性Code</param>
        /// <returns>泛型列表信息封装属性分组元数据运行时结构只读结果集</returns>
        public ICollection<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode)
        {
            // The code is upper-cased before lookup; an unknown code gives an empty result.
            var fields = QueryFieldByCode(fieldCode.ToUpper());
            // Only the first field with this code is used: the loop returns on its first pass, so
            // groups of later same-code fields are ignored.
            foreach (var field in fields)
            {
                var groups = GetAllFieldGroupByFieldId(field.ID);
                return groups;
            }

            return new List<FieldGroup>().AsReadOnly();

        }

        /// <summary>
        /// 查询除数据库中的所有分组
        /// </summary>
        /// <returns>泛型列表信息，封装属性分组元数据运行时结构，数据库中的所有分组</returns>
        public ICollection<FieldGroup> QueryAllFieldGroups()
        {
            List<FieldGroup> fieldGroups = new List<FieldGroup>();
            // Each root is followed by all its descendants in post-order, so one root's subtree is
            // complete before the next root begins.
            for (int i = 0; i < m_GroupTree.Count; i++)
            {
                FieldGroup tempFG = (FieldGroup)m_GroupTree[i].LinkValue;
                fieldGroups.Add(tempFG);
                GetChildFieldGroups(m_GroupTree[i], true, ref fieldGroups);
            }

            return fieldGroups;
        }

        /// <summary>
        /// 获取浮动代码对应属性
        /// </summary>
        /// <param name="taskId">任务Id</param>
        /// <param name="tableId">表Id</param>
        /// <returns>浮动代码对应的属性列表</returns>
        public List<FieldDefine> GetFloatCodeFields(int taskId, int tableId)
        {

            // tableId must name a loaded table, because table is dereferenced below without a null
            // check.
            var task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            var table = QueryTableDefine(tableId);
            List<FieldDefine> repeatedFields = new List<FieldDefine>();
            // A table with no business-key fields cannot have floating-code fields.
            if (table.BizKeyFieldCount < 1)
            {
                return repeatedFields;
            }
            //application master ralation view
            Dictionary<int, bool> masterTablesID = new Dictionary<int, bool>();
            // Gathers the IDs of master tables: the table behind each master entity view, plus the
            // tables reached by following relation tables back to the tables they refer to.
            foreach (int masterEntityId in task.MasterEntitiesID)
            {
                var entityview = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(masterEntityId);
                if (!masterTablesID.ContainsKey(entityview.TableID))
                {
                    masterTablesID.Add(entityview.TableID, false);
                }
                var masterTable = QueryTableDefine(entityview.TableID);
                //找到此视图的主表
                while (masterTable.Kind == TableKind.Ralation && masterTable.BizKeyFieldCount > 0)  //关联表只有主键有值
                {
                    var bkField = QueryFieldDefine(masterTable.BizKeyFieldsID[0]);
                    if (bkField.ReferField <= 0)
                    {
                        break;
                    }
                    var masterField = QueryFieldDefine(bkField.ReferField);
                    if (!masterTablesID.ContainsKey(masterField.OwnerTableID))
                    {
                        masterTablesID.Add(masterField.OwnerTableID, false);
                    }
                    if (masterField.ReferField <= 0)
                    {
                        break;
                    }
                    masterTable = QueryTableDefine(masterField.OwnerTableID);
                }
            }

            //如果此表是主表，则不会有浮动代码字段
            if (masterTablesID.ContainsKey(table.ID))
            {
                return repeatedFields;
            }

            int repeatNumber = 0;
            // Order-type key fields and the period field are excluded. Each remaining key field is
            // traced through its ReferField chain to its origin. The first field whose origin is a
            // master table is skipped and later ones are kept, as are fields whose origin is not a
            // master table. For keys [unit→master, period, item→master, code] the result is [item,
            // code].
            foreach (var bkId in table.BizKeyFieldsID)
            {
                var field = QueryFieldDefine(bkId);
                if (field != null && field.ValueType != FieldValueType.Order && field.ID != table.PeriodFieldID)
                {
                    var originalField = field;
                    while (originalField.ReferField > 0)
                    {
                        originalField = QueryFieldDefine(originalField.ReferField);
                    }
                    if (masterTablesID.ContainsKey(originalField.OwnerTableID))
                    {
                        repeatNumber++;
                        if (repeatNumber < 2) //第一次循环不会有重复代码字段
                        {
                            continue;
                        }
                    }
                    repeatedFields.Add(field);
                }
            }
            return repeatedFields;
        }

        /// <summary>
        /// 根据属性类型来获取属性列表
        /// </summary>
        /// <param name="valueType">属性类型</param>
        /// <returns>属性列表</returns>
        public ICollection<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            // Scans every loaded field; the result is a new list.
            var fields = m_FieldFinderByID.Values.Where(f => f.ValueType == valueType);
            return fields.ToList();
        }

        /// <summary>
        /// 判断数据表是否有排序字段
        /// </summary>
        /// <param name="tableId">表Id</param>
        /// <returns>是否有排序字段</returns>
        public bool HasOrderField(int tableId)
        {
            var table = QueryTableDefine(tableId);
            if (table == null)
            {
                // An unknown table throws instead of returning false.
                throw new Exception(string.Format("id为{0}的存储表不存在", tableId));
            }

            foreach (var bkId in table.BizKeyFieldsID)
            {
                // The table has an order field when any of its business-key fields is of Order
                // type.
                var field = QueryFieldDefine(bkId);
                if (field.ValueType == FieldValueType.Order)
                { return true; }
            }
            return false;
        }


        /// <summary>
        /// 按照给定表单获取该表单下的数据表定义集合
        /// </summary>
        /// <param name="formId">FormId.</param>
        /// <returns>表单下的数据表定义只读结果集</returns>
        public ICollection<TableDefine> QueryTableDefineByForm(int formId)
        {
            List<TableDefine> tables = null;
            bool isInCache = false;
            m_tableLock.EnterUpgradeableReadLock();
            try
            {
                // Same upgradeable-then-write caching as the other lazy lookups, guarded by
                // m_tableLock.
                isInCache = m_TableFinderByForm.TryGetValue(formId, out tables);
                if (!isInCache)
                {
                    m_tableLock.EnterWriteLock();
                    try
                    {
                        //曾经没有此表单下的表缓存
                        tables = new List<TableDefine>();//此表单下所有表定义信息
                        TableDefineLocalDAO tables_dao = new TableDefineLocalDAO(ParamType.Design);
                        List<TableDefine> realTables = tables_dao.GetTableDefinesByForm(formId);
                        foreach (TableDefine currentTable in realTables)
                        {
                            // The DAO's tables are swapped for the instances cached at load, so a
                            // table ID missing from the startup load throws KeyNotFoundException
                            // here.
                            tables.Add(m_TableFinderByID[currentTable.ID]);
                        }
                        m_TableFinderByForm.Add(formId, tables);
                    }
                    finally
                    {
                        m_tableLock.ExitWriteLock();
                    }

                }
                else
                {
                    return tables.AsReadOnly();
                }
            }
            finally
            {
                m_tableLock.ExitUpgradeableReadLock();
            }
            // Both return paths wrap the cached list read-only.
            return tables.AsReadOnly();
        }

        /// <summary>
        /// 获取数据字典GP表中用于过滤用户数据的属性
        /// </summary>
        /// <param name="tableId">数据表id.</param>
        /// <returns>如果是数据字典有过滤用户数据的属性返回过滤用户数据的属性表.</returns>
        public FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId)
        {
            TableDefine dictionTable;
            FieldDefine fieldDefine = null;
            // An unknown table gives null.
            if (!m_TableFinderByID.TryGetValue(tableId, out dictionTable))
            {
                return fieldDefine;
            }
            fieldDefine = GetFilterUserDataFieldInDictionaryTable(dictionTable);
            return fieldDefine;
        }
        /// <summary>
        /// 获取数据字典一个GP表中用于过滤当前登录用户管辖下的数据的属性
        /// </summary>
        /// <param name="dicTable">数据表.</param>
        /// <returns>如果是数据字典有过滤用户数据的属性返回过滤用户数据的属性表.</returns>
        private FieldDefine GetFilterUserDataFieldInDictionaryTable(TableDefine dicTable)
        {
            FieldDefine fieldDefine = null;
            // Only Dictionary-kind tables are considered; any other kind gives null.
            if (dicTable.Kind != TableKind.Dictionary)
            {
                return fieldDefine;
            }
            var fields = GetAllFieldsInTable(dicTable.ID);
            foreach (FieldDefine field in fields)
            {
                // The comparison is exact and case-sensitive on code "UNITID", and the first such
                // field in table order is returned.
                if (field.Code == "UNITID")
                {
                    return field;
                }
            }
            return fieldDefine;
        }
        /// <summary>
        /// 获取所有具有用户过滤条件的数据表
        /// </summary>
        /// <returns>若存在目标表,则返回一个有效的数据表之列表,反之则为帮助初始化的empty list</returns>
        public List<TableDefine> GetAllFilterUserDataTable()
        {
            List<TableDefine> lstRetTables = new List<TableDefine>();
            // Scans every loaded table and keeps the dictionary tables that have a "UNITID" field.
            foreach (TableDefine table in m_TableFinderByID.Values)
            {
                FieldDefine field = GetFilterUserDataFieldInDictionaryTable(table);
                if (field != null)
                {
                    lstRetTables.Add(table);
                }
            }
            return lstRetTables;
        }

        /// <summary>
        /// 获取任务下指定属性id被引用的属性列表
        /// </summary>
        /// <param name="field">指定属性</param>
        /// <returns>任务下指定属性id被引用的属性列表</returns>
        public List<FieldDefine> GetRefrencedFieldsByField(FieldDefine field)
        {
            Dictionary<int, FieldDefine> refrencedFields = new Dictionary<int, FieldDefine>();
            foreach (var f in m_FieldFinderByID)
            {
                // Finds only fields whose ReferField is exactly this field's ID; fields that refer
                // to it through a chain are not included.
                if (f.Value.ReferField == field.ID && !refrencedFields.ContainsKey(f.Key))
                    refrencedFields.Add(f.Key, f.Value);
            }
            return refrencedFields.Values.ToList();
        }

        public List<FieldGroup> GetAllFieldGroups()
        {
            // Same order as QueryAllFieldGroups: each root followed by its descendants in
            // post-order.
            return QueryAllFieldGroups().ToList();
        }

        public List<FieldDefine> GetAllFields()
        {
            // Every field loaded at startup, copied into a new list.
            return m_FieldFinderByID.Values.ToList();
        }
    }





}
