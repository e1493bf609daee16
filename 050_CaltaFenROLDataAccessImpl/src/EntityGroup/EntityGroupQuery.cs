/*
 * Answers queries about entity groups and maintains them. Group definitions and tree structure are
 * stored through EntityGroupDao, and explicit membership is stored through EntityGroupLinkDao.
 * Group and membership changes other than AddGroup and AddGroupTree first ask the authority judger
 * whether the operator may update or delete the group. Entity-key queries build an IEntityQuery
 * from the instance's view, context, data area, period and version settings and read the entity
 * table. They then keep either the keys linked to a manual group or the rows that pass an
 * automatic group's filter expression, optionally through the EntityGroupCache singleton keyed
 * "groupId_viewId_dataArea". Several public queries overwrite EntityView and Context on the
 * instance, so those values carry into later calls on the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;

using CaltaFen.ROL.DataAccess.EntityGroup;
using com.miletra.authority;
using com.miletra.authority.resources;
using CaltaFen.ROL.DataAccess.EntityGroup.Resource;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl.EntityGroup
{

    /// <summary>
    /// 实体分组规则定义查询
    /// </summary>
    public class EntityGroupQuery : IEntityGroupQuery
    {
        /// <summary>
        /// 分组资源类别名称
        /// </summary>
        private const string ResourceCategoryName = "EntityGroupResc";
        /// <summary>
        /// 分组的修改操作
        /// </summary>
        private const int UpdateAction = 0;
        /// <summary>
        /// 分组的删除操作
        /// </summary>
        private const int DeleteAction = 1;
        /// <summary>
        /// 记录权限过滤：读取
        /// </summary>
        private const int ReadOperation = 0;
        /// <summary>
        /// 记录权限过滤：不过滤
        /// </summary>
        private const int NoneOperation = -1;

        /// <summary>
        /// Resolved once in the constructor for the "EntityGroupResc" category. Each permission
        /// check passes the operator, the group ID and UpdateAction (0) or DeleteAction (1) to
        /// canAct.
        /// </summary>
        private AuthorityJudger _judger;

        /// <summary>
        /// 分组表的数据库访问
        /// </summary>
        private EntityGroupDao _groupdao { get; set; }
        /// <summary>
        /// 实体分组连接表的数据库之间访问
        /// </summary>
        private EntityGroupLinkDao _linkdao { get; set; }
        /// <summary>
        /// Backing value for the obsolete FilterRowByAuthority property. The setter writes it only
        /// after AuthorityOperations has been brought in line, so a throwing set leaves it
        /// unchanged.
        /// </summary>
        private bool _filterRowByAuthority = true;

        /// <summary>
        /// Sets defaults: no task (-1), both caches off, and authority filtering on. The order
        /// matters because FilterRowByAuthority is assigned last, when AuthorityOperations still
        /// holds its default 0.
        /// </summary>
        public EntityGroupQuery()
        {
            _groupdao = new EntityGroupDao();
            _linkdao = new EntityGroupLinkDao();
            DefaultTaskId = -1;
            // The judger comes from the shared Integration.Default registry. It is looked up by
            // the same category name that AddGroup uses to register new groups.
            _judger = Integration.Default.GetJudger(ResourceCategoryName);
            IsUseNormalCache = false;
            IsUseFilterCache = false;
            // This goes through the property setter rather than the field. AuthorityOperations is
            // 0 (ReadOperation) at this point, so the setter keeps it at 0 and records true.
            FilterRowByAuthority = true;
        }
        #region 属性
        /// <summary>
        /// 实体表定义（主要是为检查key是否存在）
        /// </summary>
        public TableDefine EntityTable { get; set; }
        /// <summary>
        /// 数据域
        /// </summary>
        public string DataArea { get; set; }
        /// <summary>
        /// （某个）任务ID，无任务时取-1
        /// </summary>
        public int DefaultTaskId { get; set; }
        /// <summary>
        /// 实体视图定义（主要是为了明确实体表、视图记录类型、数据域等信息）
        /// </summary>
        public EntityViewDefine EntityView { get; set; }

        /// <summary>
        /// 当前任务时期，非空时作为“时期”主键参与查询，否则按QueryVersionDate查询
        /// </summary>
        public object PeriodData { get; set; }

        /// <summary>
        /// 设置当前实体表静态区版本或动态区版本日期
        /// </summary>
        public DateTime QueryVersionDate { get; set; }

        /// <summary>
        /// 设置查询版本的起始日期
        /// </summary>
        public DateTime QueryVersionStartDate { get; set; }
        /// <summary>
        /// 调用者上下文，用于获取当前登陆账户信息，以便在最终结果集中过滤出与该用户相关的数据记录
        /// </summary>
        public IContext Context { get; set; }
        /// <summary>
        ///  [Obsolete]Deprecated ; Use  <see cref="AuthorityOperations"/>  instead 
        /// </summary>
        [Obsolete("此属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤")]
        public bool FilterRowByAuthority
        {
            // Reports the last value accepted by the setter. It is not recomputed from
            // AuthorityOperations, so it can disagree after AuthorityOperations is set directly.
            get { return _filterRowByAuthority; }
            set
            {
                // The flag is mapped onto AuthorityOperations only while that property holds 0
                // (read) or -1 (no filtering). Any other value is treated as a real operation set
                // by the newer API.
                if (value)
                {
                    // When turning filtering on, 0 or -1 becomes 0. Another value, for example 2,
                    // is left untouched, and the flag is still recorded as true.
                    if (this.AuthorityOperations.Equals(ReadOperation) || this.AuthorityOperations.Equals(NoneOperation))
                    {
                        this.AuthorityOperations = ReadOperation;
                    }
                }
                else
                {
                    // When turning filtering off, 0 or -1 becomes -1, so entity queries built
                    // later skip record-level authority filtering.
                    if (this.AuthorityOperations.Equals(ReadOperation) || this.AuthorityOperations.Equals(NoneOperation))
                    {
                        this.AuthorityOperations = NoneOperation;
                    }
                    else
                    {
                        // Reached when turning the flag off while AuthorityOperations holds some
                        // other operation, for example 2. The exception stops the setter before
                        // _filterRowByAuthority changes.
                        throw new Exception("FilterRowByAuthority属性已废弃，请使用AuthorityOperations属性对实体记录设置权限过滤");
                    }
                }
                // Only reached when no exception was thrown above.
                _filterRowByAuthority = value;
            }
        }

        /// <summary>
        /// 实体操作类型，作为记录权限过滤的依据
        /// </summary>
        public int AuthorityOperations { get; set; }

        /// <summary>
        /// 是否使用过滤表达式创建缓存（false：采用默认方式，一次性缓存对实体表记录的连接表达式）
        /// </summary>
        public bool IsUseFilterCache { get; set; }

        /// <summary>
        /// 是否使用连接关系表格创建缓存（false：采用默认方式，当实体表记录被过滤而出现无连接关系时，通过查询连接关系型然后用关系型构建连接表达式）
        /// </summary>
        public bool IsUseNormalCache { get; set; }
        #endregion

        #region 成员方法
        #region 分组操作
        /// <summary>
        /// 增加某一层级的分组
        /// </summary>
        /// <param name="item">分组</param>
        /// <returns>新分组的ID</returns>
        public int AddGroup(EntityGroupDefine item, int operatorId)
        {
            // Validation runs before anything is written, so an invalid definition adds no row.
            item.Check();
            // The category is looked up by casting the shared Integration.Default to
            // ResourceRegistry. A null result only skips the owner registration below; the group
            // is still added.
            ResourceCategory category = ((ResourceRegistry)Integration.Default).getResourceCategory(ResourceCategoryName);
            // The dao returns the new group's ID. The condition below treats 0 or less as "not
            // added".
            int groupId = _groupdao.Add(item);
            
            //注册该资源的所有者和操作员
            if (groupId > 0 && category != null)
            {
                // Gives the operator the owner control string for the new group ID, which is what
                // later canAct checks consult. The cast requires the registered category to be an
                // EntityGroupResourceCategory.
                category.ControlStringManager.forceControlString(operatorId, groupId, ((EntityGroupResourceCategory)category).OwnerControlString);
            }
            return groupId;
        }
        /// <summary>
        /// 增加整个分组树
        /// </summary>
        /// <param name="item">分组树</param>
        /// <returns>成功失败</returns>
        public bool AddGroupTree(EntityGroupDefine item, int operatorId)
        {
            // A null root returns false. A non-null tree always returns true, because the
            // recursive calls' results are ignored and failures surface only as exceptions.
            if (item != null)
            {
                item.Check();
                //检查是否有同名的分组
                IList<EntityGroupDefine> groups = _groupdao.QueryGroupByName(item.Name, item.EntityTableID);
                if (groups != null && groups.Count > 0)
                {
                    throw new ROLDataException("同一实体表上已经存在同名的分组，请修改！");
                }
                _groupdao.Add(item);
            }
            else
            {
                return false;
            }
            // The tree is walked depth first, parent before children, with the same operator
            // passed down. The nodes come from the in-memory Childs collection, not from the
            // database.
            if (item.Childs == null || item.Childs.Count < 1)
            {
                return true;
            }
            foreach (EntityGroupDefine child in item.Childs)
            {
                AddGroupTree(child, operatorId);
            }
            return true;
        }

        /// <summary>
        /// 分组中加入实体列表
        /// </summary>
        /// <param name="entitykeys">实体ID列表</param>
        /// <param name="groupid">分组ID</param>
        /// <returns>失败的列表</returns>
        public Dictionary<string, string> AddEntityToGroup(IList<string> entitykeys, int groupid, int operatorId)
        {
            // Requires update permission on the target group. The dao returns a dictionary
            // describing the keys it could not add, rather than throwing for them.
            if (!_judger.canAct(operatorId, groupid, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            return _linkdao.AddEntitysToGroup(entitykeys, groupid);
        }

        
        /// <summary>
        /// 分组中直接加入实体列表
        /// </summary>
        /// <param name="entitykeys">实体ID列表</param>
        /// <param name="groupid">分组ID</param>
        public void InsertEntitysToGroup(IList<string> entitykeys, int groupid, int operatorId)
        {
            // Same update-permission check as AddEntityToGroup. Here the dao call returns nothing,
            // so the caller gets no per-key failure report.
            if (!_judger.canAct(operatorId, groupid, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            _linkdao.InsertEntitysToGroup(entitykeys, groupid);
        }

        /// <summary>
        /// 分组中删除实体列表
        /// </summary>
        /// <param name="entitykeys">实体ID列表</param>
        /// <param name="groupid">分组ID</param>
        public void RemoveEntityFromGroup(IList<string> entitykeys, int groupid, int operatorId)
        {
            // Removing keys from a group needs update permission, not delete permission.
            // DeleteAction is reserved for deleting the group itself.
            if (!_judger.canAct(operatorId, groupid, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            _linkdao.RemoveEntitysFromGroup(entitykeys, groupid);
        }
        /// <summary>
        /// 分组中删除全部
        /// </summary>
        /// <param name="groupid"></param>
        public void RemoveAllEntityFromGroup(int groupid, int operatorId)
        {
            if (!_judger.canAct(operatorId, groupid, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            // Removes every link row of the group through one dao call. The group definition
            // itself stays.
            _linkdao.DeleteByGoupID(groupid);
        }
        /// <summary>
        /// 修改某一层分组信息
        /// </summary>
        /// <param name="item">分组信息</param>
        /// <returns>成功失败</returns>
        public bool UpdateGroup(EntityGroupDefine item, int operatorId)
        {
            // Permission is checked before validation, so an unauthorized operator gets the
            // permission error even for invalid data. Name uniqueness is not checked here;
            // UpdateGroupTree does that through CheckForUpdate.
            if (!_judger.canAct(operatorId, item.ID, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            item.Check();
            return _groupdao.Update(item);
        }

        /// <summary>
        /// 修改整个分组的信息（分组和下属分组）
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool UpdateGroupTree(EntityGroupDefine item, int operatorId)
        {
            // Each node in the tree is checked for permission, validity and name uniqueness just
            // before it is updated. A failing child throws after its parent and earlier siblings
            // have already been written.
            if (item != null)
            {
                if (!_judger.canAct(operatorId, item.ID, UpdateAction))
                    throw new ROLDataException("当前用户对分组无修改权限");
                item.Check();
                //检查是否有同名的分组
                if (!CheckForUpdate(item))
                {
                    throw new ROLDataException("同一实体表上已经存在同名的分组，请修改！");
                }
                _groupdao.Update(item);
            }
            else
            {
                return false;
            }
            if (item.Childs == null || item.Childs.Count < 1)
            {
                return true;
            }
            foreach (EntityGroupDefine child in item.Childs)
            {
                UpdateGroupTree(child, operatorId);
            }
            return true;
        }

        /// <summary>
        /// 交换两个分组的序列
        /// </summary>
        /// <param name="itemL">较小的序号的分组</param>
        /// <param name="itemR">较大的序号的分组</param>
        public void ExChangeOrder(EntityGroupDefine itemL, EntityGroupDefine itemR, int operatorId)
        {
            // Both groups must be updatable before either one is written, so a refusal leaves both
            // orders unchanged.
            if (!_judger.canAct(operatorId, itemL.ID, UpdateAction)
                || !_judger.canAct(operatorId, itemR.ID, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            
                // The Order strings are swapped on the objects and each is saved separately. For
                // example, L "01" and R "02" end as L "02" and R "01". If the second save fails,
                // the first save has already been applied.
                string tempstr = itemL.Order;
                itemL.Order = itemR.Order;
                _groupdao.UpdataOrder(itemL);
                itemR.Order = tempstr;
                _groupdao.UpdataOrder(itemR);
        }

        /// <summary>
        /// 更新当前分组序号
        /// </summary>
        /// <param name="item"></param>
        public void UpdateGroupOrder(EntityGroupDefine item, int operatorId)
        {
            if (!_judger.canAct(operatorId, item.ID, UpdateAction))
                throw new ROLDataException("当前用户对分组无修改权限");
            // Saves whatever Order the caller placed on the item. Nothing here recomputes it or
            // checks it against sibling groups.
            _groupdao.UpdataOrder(item);
        }
        /// <summary>
        /// 删除某一层分组
        /// </summary>
        /// <param name="item">分组信息</param>
        public void DeleteGroup(EntityGroupDefine item, int operatorId)
        {
            // A null item is ignored silently. For a non-null item, delete permission on its ID is
            // required.
            if (item != null)
            {
                if (!_judger.canAct(operatorId, item.ID, DeleteAction))
                    throw new ROLDataException("当前用户无删除分组权限");
                _groupdao.Delete(item);
            }
        }

        /// <summary>
        /// Same delete-permission check as DeleteGroup, but by ID. The group does not need to be
        /// loaded first.
        /// </summary>
        public void DeleteGroupByID(int id, int operatorId)
        {
            if (!_judger.canAct(operatorId, id, DeleteAction))
                throw new ROLDataException("当前用户无删除分组权限");
            _groupdao.DeleteGourpByID(id);
        }
        /// <summary>
        /// 删除整个树
        /// </summary>
        /// <param name="item"></param>
        public void DeleteGroupTree(EntityGroupDefine item, int operatorId)
        {
            // Parents are deleted before their children. A child that the operator may not delete
            // throws after its ancestors are already gone.
            if (item != null)
            {
                if (!_judger.canAct(operatorId, item.ID, DeleteAction))
                    throw new ROLDataException("当前用户无删除分组权限");
                _groupdao.Delete(item);
            }
            else
            {
                return;
            }
            // Recursion follows the in-memory Childs list, so the caller must pass a fully loaded
            // tree; otherwise only the top node is deleted. DeleteGroupTreeByID loads such a tree
            // first.
            if (item.Childs == null || item.Childs.Count < 1)
            {
                return;
            }
            foreach (EntityGroupDefine child in item.Childs)
            {
                DeleteGroupTree(child, operatorId);
            }
        }

        public void DeleteGroupTreeByID(int id, int operatorId)
        {
            // Loads the group with all descendants so that DeleteGroupTree can visit every node.
            // For an unknown ID the tree is null and nothing is deleted.
            EntityGroupDefine item = QueryGoupTreeByID(id, operatorId);
            this.DeleteGroupTree(item, operatorId);
        }
        /// <summary>
        /// 获取所有的分组方案
        /// </summary>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetAllGroups(int operatorId)
        {
            // Requires EntityTable to be set, but the dao call takes no table, so the result is
            // not limited to that table.
            if (EntityTable == null)
            {
                throw new ROLDataException("不存在要查询分组的实体表");
            }
            return _groupdao.GetAllGroups();
        }
        /// <summary>
        /// 获取所有分组的ID
        /// </summary>
        /// <param name="operatorId"></param>
        /// <returns></returns>
        public IList<int> GetAllGroupIDs(int operatorId)
        {
            // The operatorId parameter here and in the other plain lookups below is accepted but
            // not used for any filtering.
            return _groupdao.GetAllGroupIDs();

        }

        /// <summary>
        /// 获取某实体表的所有分组ID
        /// </summary>
        /// <param name="entityTableID"></param>
        /// <param name="operatorId"></param>
        /// <returns></returns>
        public IList<int> GetAllGroupIDsByEntityTable(int entityTableID, int operatorId)
        {
            return _groupdao.GetAllGroupIDs(entityTableID);
        }

        /// <summary>
        /// 获取某实体表的所有分组方案
        /// </summary>
        /// <param name="entityTable">实体表</param>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetAllGroupsByEntityTable(TableDefine entityTable, int operatorId)
        {
            if (entityTable == null)
            {
                throw new ROLDataException("不存在要查询分组的实体表");
            }
            return _groupdao.GetAllGroups(entityTable.ID);
        }

        /// <summary>
        /// 获取某实体表的所有分组方案
        /// </summary>
        /// <param name="entityTableID">实体表ID</param>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetAllGroupsByEntityTable(int entityTableID, int operatorId)
        {
            // Table IDs of 0 or less are rejected before the dao is asked.
            if (entityTableID <= 0)
            {
                throw new ROLDataException("不存在要查询分组的实体表");
            }
            return _groupdao.GetAllGroups(entityTableID);
        }
        /// <summary>
        /// 根据ID查询单个分组内容（不包含任何子类）
        /// </summary>
        /// <param name="id">分组ID</param>
        /// <returns>单个分组方案或者为null（在没有查到该记录）</returns>
        public EntityGroupDefine QueryGroupByID(int id, int operatorId)
        {
            return _groupdao.QueryGroupByID(id);
        }
        /// <summary>
        /// 根据名称查询分组内容（不包含任何子类）
        /// </summary>
        /// <param name="name">分组名称</param>
        /// <returns>同名的分组列表</returns>
        public IList<EntityGroupDefine> QueryGroupByName(string name, int operatorId)
        {
            return _groupdao.QueryGroupByName(name);
        }

        /// <summary>
        /// 根据名称查询单个分组内容（不包含任何子类）
        /// </summary>
        /// <param name="name">分组名称</param>
        /// <returns>单个分组方案或者为null（在没有查到该记录）</returns>
        public EntityGroupDefine QueryGroupByName(string name, int entityTableID, int operatorId)
        {
            // Several groups may share a name on one table in storage. Only the first returned one
            // is given, and no match gives null.
            IList<EntityGroupDefine> glist = _groupdao.QueryGroupByName(name, entityTableID);
            if (glist == null || glist.Count < 1)
            {
                return null;
            }
            return glist[0];
        }
        /// <summary>
        /// 查询某分组是否是叶节点
        /// </summary>
        /// <param name="id"></param>
        /// <param name="operatorId"></param>
        /// <returns></returns>
        public bool QueryIsEndGroup(int id, int operatorId)
        {
            // Delegates the leaf test to the dao; nothing is loaded into memory here.
            return _groupdao.QueryGroupIsEnd(id);
        }
        /// <summary>
        /// 查询包含当前分组下属的子类的所有分组
        /// </summary>
        /// <param name="id">分组id</param>
        /// <returns>当前id对应的有子树的分组或者为null（没有查到该分组）</returns>
        public EntityGroupDefine QueryGoupTreeByID(int id, int operatorId)
        {
            // An unknown ID gives null from the dao, and QueryGoupTree passes that null straight
            // back.
            EntityGroupDefine group = _groupdao.QueryGroupByID(id);
            return QueryGoupTree(group, operatorId);
        }
        /// <summary>
        /// 查询分组树（包含当前分组下属的子类）
        /// </summary>
        /// <param name="group">当前分组</param>
        /// <returns>当前分组的有子树的分组</returns>
        public EntityGroupDefine QueryGoupTree(EntityGroupDefine group, int operatorId)
        {
            // Builds the subtree recursively, one dao query per node. A node without children
            // keeps its existing Childs value, which may be null.
            if (group == null)
            {
                return group;
            }
            IList<EntityGroupDefine> childGroups = _groupdao.GetChildGroupsByID(group.ID);
            if (childGroups == null || childGroups.Count < 1)
            {
                return group;
            }
            foreach (EntityGroupDefine item in childGroups)
            {
                // Childs is created lazily. Children are appended to any entries the passed group
                // already had, so passing a loaded tree again adds its children twice.
                if (group.Childs == null)
                    group.Childs = new List<EntityGroupDefine>();
                // Links each child back to its parent object so that callers can walk upward
                // without reloading.
                item.Parent = group;
                group.Childs.Add(QueryGoupTree(item, operatorId));
            }
            return group;
        }
        /// <summary>
        /// 获取所有顶层分组方案
        /// </summary>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetRootGroups(int operatorId)
        {
            return _groupdao.GetRootGroups();
        }

        /// <summary>
        /// 获取某实体表的所有顶层分组方案
        /// </summary>
        /// <param name="entityTableID">实体表ID</param>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetRootGroupsByEntityTable(int entityTableID, int operatorId)
        {
            if (entityTableID <= 0)
            {
                throw new ROLDataException("不存在要查询分组的实体表");
            }
            // The same dao call used by the TableDefine overload; here the ID is validated
            // directly instead of the object.
            return _groupdao.GetRootGroups(entityTableID);
        }
        /// <summary>
        /// 获取某实体表的所有顶层分组方案
        /// </summary>
        /// <param name="entityTable">实体表</param>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetRootGroupsByEntityTable(TableDefine entityTable, int operatorId)
        {
            if (entityTable == null)
            {
                throw new ROLDataException("不存在要查询分组的实体表");
            }
            return _groupdao.GetRootGroups(entityTable.ID);
        }

        /// <summary>
        /// 获取某groupID的下一级所有子分组
        /// </summary>
        /// <param name="parentid">上级分组ID</param>
        /// <returns>排序的分组列表首先按照序号排序，如果序号相同则按照当前时间升序。</returns>
        public IList<EntityGroupDefine> GetChildGroups(int parentid, int operatorId)
        {
            // Returns only the direct children of the group. GetAllChildGroups collects the whole
            // subtree.
            return _groupdao.GetChildGroupsByID(parentid);
        }


        /// <summary>
        /// 将某分组下的所有下级分组递归加入allchilds
        /// </summary>
        public void GetAllChildGroups(int parentid, ref IList<EntityGroupDefine> allchilds, int operatorId)
        {
            // A null list is replaced with a new one, and ref hands that new list back to the
            // caller.
            if (allchilds == null)
            {
                allchilds = new List<EntityGroupDefine>();
            }
            IList<EntityGroupDefine> childgroups = _groupdao.GetChildGroupsByID(parentid);
            if (childgroups == null || childgroups.Count < 1)
            {
                return;
            }
            // Depth first, each child is added before its own descendants. For example, parent 1
            // with children 2 and 3, where 2 has child 4, yields [2, 4, 3].
            foreach (EntityGroupDefine group in childgroups)
            {
                allchilds.Add(group);
                GetAllChildGroups(group.ID, ref allchilds, operatorId);
            }
        }

        /// <summary>
        /// 获取某分组的父分组
        /// </summary>
        /// <param name="groupid">当前分组ID</param>
        /// <returns>具体的上级分组或者null（当前节点是顶层分组或者不存在该分组）</returns>
        public EntityGroupDefine GetParentGroup(int groupid, int operatorId)
        {
            EntityGroupDefine group = QueryGroupByID(groupid, operatorId);
            if (group == null)
            {
                return null;
            }
            // For a top-level group, the result is whatever QueryGroupByID finds for its ParentID
            // value.
            return QueryGroupByID(group.ParentID, operatorId);
        }

        /// <summary>
        /// 获取那些是自动分组方式的组ID列表
        /// </summary>
        /// <returns></returns>
        public IList<int> GetAllAutoGroup(int operatorId)
        {
            return _groupdao.GetAllAutoGroup();
        }


        /// <summary>
        ///  获取实体表下那些是自动分组方式的组ID列表
        /// </summary>
        /// <param name="entityTableID"></param>
        /// <returns></returns>
        public IList<int> GetAllAutoGroup(int entityTableID, int operatorId)
        {
            return _groupdao.GetAllAutoGroup(entityTableID);
        }
        #endregion
        #region 实体查询操作
        /// <summary>
        /// 根据分组ID查询出实体列表(根据客户信息过滤掉不是该客户相关的信息)
        /// </summary>
        /// <param name="id">分组ID</param>
        /// <param name="context">上下文信息</param>
        /// <returns>实体列表</returns>
        public IList<string> QueryEntitysByGroupID(int id, IContext context, EntityViewDefine entityView, int operatorId)
        {
            // Looks the group up fresh from the dao. An unknown ID passes null on, which
            // QueryEntitysByGroup rejects with an exception.
            EntityGroupDefine group = _groupdao.QueryGroupByID(id);
            return QueryEntitysByGroup(group, context, entityView, operatorId);
        }
        /// <summary>
        /// 根据某一个分组查询出实体列表(根据客户信息过滤掉不是该客户相关的信息)
        /// </summary>
        /// <param name="group">分组</param>
        /// <param name="context">上下文信息</param>
        /// <returns>实体列表</returns>
        public IList<string> QueryEntitysByGroup(EntityGroupDefine group, IContext context, EntityViewDefine entityView, int operatorId)
        {
            // The view passed in replaces the instance view only when it is not null. The later
            // assignment keeps the instance view when the argument is null.
            if (entityView != null)
            {
                this.EntityView = entityView;
            }
            // Context is replaced even when the argument is null. The check below then throws
            // rather than falling back to the previous value.
            this.Context = context;
            if (EntityView == null)
            {
                throw new ROLDataException("不存在要查询实体数据的实体视图");
            }
            if (Context == null)
            {
                throw new ROLDataException("不存在上下文信息");
            }
            if (group == null)
            {
                throw new ROLDataException("分组信息为空");
            }
            this.EntityView = entityView ?? this.EntityView;
            IList<string> retlist = null;
            IEntityQuery query = null;
            IEntityTable entityTable = null;
            // Built from the instance state only after EntityView and Context are settled. It
            // carries AuthorityOperations, the data area and the period or version settings, so
            // its rows are limited to what this caller may read.
            IEntityQuery entityQuery = this.GetEntityQuery();
            IEntityTable table = null;
            IList<string> tempValue = null;
            try
            {
                    // Manual groups take their members from the link table. Automatic groups take
                    // their members from rows that match the group's FilterExp.
                    if (!group.IsAuto)
                    {
                        if (!IsUseNormalCache)
                        {
                            // Reads every row visible through the query and keeps only the keys
                            // linked to the group.
                            table = entityQuery.ExecuteReader(this.Context);
                            retlist = GetEntitys(table, group.ID);
                        }
                        else
                        {
                            // Cache key format, for example group 12, view 5 and a null DataArea
                            // gives "12_5_". The same format is used by every cache path in this
                            // class.
                            string key = string.Format("{0}_{1}_{2}", group.ID.ToString(), this.EntityView.ID.ToString(), this.DataArea == null ? string.Empty : this.DataArea);
                            EntityGroupCache cache = EntityGroupCache.Instance();
                            retlist = cache.GetEntitys(key);
                            // The table is read whether or not the cache hit, because cached keys
                            // are always intersected with the rows that this caller can currently
                            // read.
                            table = entityQuery.ExecuteReader(this.Context);
                            if (retlist == null)
                            {
                                // The tag says whether the entry should be rebuilt. A missing tag
                                // gives null, which Convert.ToBoolean turns into false, so no
                                // cache is written and the next call recomputes.
                                object obj = cache.GetGroupEntityTag(key);
                                IList<string> listWithoutPermission = this._linkdao.QueryEntitysByGroup(group.ID);
                                // The caller's result is the linked keys restricted to the rows
                                // this query returned.
                                retlist = this.GetEntitys(listWithoutPermission, table);
                                if (Convert.ToBoolean(obj))
                                {
                                    // The cache is rebuilt from the default query, which turns off
                                    // authority filtering. The stored list therefore is not
                                    // narrowed to this caller, and each reader filters it again on
                                    // a hit.
                                    query = GetDefaultEntityQuery(context);
                                    entityTable = query.ExecuteReader(context);
                                    tempValue = GetEntitys(listWithoutPermission, entityTable);
                                    CreateCache(key, tempValue);
                                    cache.UpdateGroupEntityTag(key, false);
                                }
                            }
                            else
                            {
                                // On a cache hit, the cached keys that do not appear in this
                                // caller's rows are dropped.
                                retlist = this.GetEntitys(retlist, table);
                            }
                        }
                    }
                    else
                    {
                        if (!IsUseFilterCache)
                        {
                            // For automatic groups the filter runs inside the query, so every
                            // returned row is a member.
                            entityQuery.RowFilter = group.FilterExp;
                            table = entityQuery.ExecuteReader(this.Context);
                            retlist = GetEntitys(table);
                        }
                        else
                        {
                            string key = string.Format("{0}_{1}_{2}", group.ID.ToString(), this.EntityView.ID.ToString(), this.DataArea == null ? string.Empty : this.DataArea);
                            EntityGroupCache cache = EntityGroupCache.Instance();
                            retlist = cache.GetEntitys(key);
                            // This read has no group filter and is used only when the cache hits,
                            // to restrict cached keys to readable rows. On a miss the query is run
                            // again with the filter.
                            table = entityQuery.ExecuteReader(this.Context);
                            if (retlist == null)
                            {
                                entityQuery.RowFilter = group.FilterExp;
                                table = entityQuery.ExecuteReader(this.Context);
                                retlist = GetEntitys(table);
                                object obj = cache.GetGroupEntityTag(key);
                                // Same rebuild rule as the manual path, using the default query
                                // plus the group's filter expression.
                                if (Convert.ToBoolean(obj))
                                {
                                    query = GetDefaultEntityQuery(context);
                                    query.RowFilter = group.FilterExp;
                                    entityTable = query.ExecuteReader(context);
                                    tempValue = GetEntitys(entityTable);
                                    CreateCache(key, tempValue);
                                    cache.UpdateGroupEntityTag(key, false);
                                }
                            }
                            else
                            {
                                retlist = this.GetEntitys(retlist, table);
                            }
                        }
                    }
            }
            catch (Exception e)
            {
                // Every failure, including the ROLDataException raised by helpers, is rethrown as
                // System.Data.DataException carrying only the message. The original exception type
                // and stack are lost.
                throw new DataException(e.Message);
            }

            return retlist;
        }
        /// <summary>
        /// 根据allEntitys中某一个分组查询出实体的最上层列表(根据客户信息过滤掉不是该客户相关的信息)
        /// </summary>
        /// <param name="allEntitys">分组中的实体列表，为null的时候，执行QueryEntitysByGroup获取实体列表</param>
        /// <param name="group">指定分组</param>
        /// <param name="context">操作上下文（用于查询其中那些行是与用户相关没有添加的所，不想关，则从查询结果中去掉）</param>
        /// <returns>实体行列表,得到的结果必须赋值给IItemCustomAdditionEx.AddtionData</returns>
        public IList<IDataRow> QueryRootEntitysByGroup(IList<string> allEntitys, EntityGroupDefine group, 
            IContext context, EntityViewDefine entityView, int operatorId)
        {
            // When the caller gives no keys, they are computed here. That call also stores
            // entityView and context on the instance.
            if (allEntitys == null || allEntitys.Count < 1)
            {
                allEntitys = QueryEntitysByGroup(group, context, entityView,operatorId);
            }
            if(entityView!=null)
            {
                EntityView=entityView;
            }
            Context = context;
            IEntityQuery query = GetEntityQuery();
            // No keys even after computing means the group has nothing visible, so the result is
            // null rather than an empty list.
            if (allEntitys == null || allEntitys.Count < 1)
            {
                return null;
            }
            // Restricts a fresh query to the group's keys, so that the entity table's hierarchy
            // methods see only group members.
            string filterstr = GetFilterStr(this.EntityView, allEntitys);
            if (String.IsNullOrEmpty(filterstr))
            {
                return null;
            }
            query.RowFilter = filterstr;
            IEntityTable table = query.ExecuteReader(Context);
            // Root rows of the filtered table. A row whose parent is not in the group may appear
            // as a root, depending on how GetRootRows treats missing parents.
            return table.GetRootRows();
        }

        /// <summary>
        /// 根据allEntitys中某一个分组，得到entityKey的第一层实体列表(根据客户信息过滤掉不是该客户相关的信息)
        /// </summary>
        /// <param name="allEntitys">分组中的实体列表，为null的时候，执行QueryEntitysByGroup获取实体列表</param>
        /// <param name="group">指定分组</param>
        /// <param name="entityKey">指定的实体id</param>
        /// <param name="context">操作上下文（用于查询其中那些行是与用户相关没有添加的所，不想关，则从查询结果中去掉）</param>
        /// <returns>实体行列表,得到的结果必须赋值给IItemCustomAdditionEx.AddtionData</returns>
        public IList<IDataRow> QueryChildEntitysInGroup(IList<string> allEntitys, EntityGroupDefine group,
            string entityKey, IContext context, EntityViewDefine entityView, int operatorId)
        {
            // Same key preparation and filtering as QueryRootEntitysByGroup; only the final row
            // selection differs.
            if (allEntitys == null || allEntitys.Count < 1)
            {
                allEntitys = QueryEntitysByGroup(group, context, entityView, operatorId);
            }
            if (entityView != null)
            {
                this.EntityView = entityView;
            }
            Context = context;
            IEntityQuery query = GetEntityQuery();
            if (allEntitys == null || allEntitys.Count < 1)
            {
                return null;
            }
            string filterstr = this.GetFilterStr(this.EntityView, allEntitys);
            if (String.IsNullOrEmpty(filterstr))
            {
                return null;
            }
            query.RowFilter = filterstr;
            IEntityTable table = query.ExecuteReader(Context);
            // Direct children of entityKey among the group's rows, as found by the entity table.
            return table.GetChildRows(entityKey);
        }

        /// <summary>
        /// 根据allEntitys中某一个分组，得到entityKey所有实体列表(根据客户信息过滤掉不是该客户相关的信息)
        /// </summary>
        /// <param name="allEntitys">分组中的实体列表，为null的时候，执行QueryEntitysByGroup获取实体列表</param>
        /// <param name="group">指定分组</param>
        /// <param name="entityKey">指定的实体id</param>
        /// <param name="context">操作上下文（用于查询其中那些行是与用户相关没有添加的所，不想关，则从查询结果中去掉）</param>
        /// <returns>实体行列表,得到的结果必须赋值给IItemCustomAdditionEx.AddtionData</returns>
        public IList<IDataRow> QueryAllChildEntitysInGroup(IList<string> allEntitys, EntityGroupDefine group,
            string entityKey, IContext context, EntityViewDefine entityView, int operatorId)
        {
            // Same preparation again; it differs from QueryChildEntitysInGroup only in asking for
            // every descendant.
            if (allEntitys == null || allEntitys.Count < 1)
            {
                allEntitys = QueryEntitysByGroup(group, context, entityView, operatorId);
            }
            if (entityView != null)
            {
                this.EntityView = entityView;
            }
            Context = context;
            IEntityQuery query = GetEntityQuery();
            if (allEntitys == null || allEntitys.Count < 1)
            {
                return null;
            }
            string filterstr = GetFilterStr(this.EntityView, allEntitys);
            if (String.IsNullOrEmpty(filterstr))
            {
                return null;
            }
            query.RowFilter = filterstr;
            IEntityTable table = query.ExecuteReader(Context);
            // All descendants of entityKey within the filtered table, not only the first level.
            return table.GetAllChildRows(entityKey);
        }
        #endregion
        #region 缓存操作
        /// <summary>
        /// 根据groupid分组，创建缓存
        /// </summary>
        /// <param name="groupid">分组id</param>
        /// <param name="entityView">实体视图</param>
        /// <param name="context">上下文</param>
        /// <returns>成功或者失败</returns>
        public bool CreateCache(int groupid, EntityViewDefine entityView, IContext context)
        {
            // An unknown ID yields null, which the overload below rejects with an exception.
            EntityGroupDefine group = _groupdao.QueryGroupByID(groupid);
            return CreateCache(group, entityView, context);
        }

        /// <summary>
        /// 根据最新的分组数据，更新分组下实体缓存
        /// </summary>
        /// <param name="group">分组</param>
        /// <param name="entityView">实体视图定义</param>
        /// <param name="context">上下文</param>
        /// <returns>成功失败</returns>
        public bool CreateCache(EntityGroupDefine group, EntityViewDefine entityView, IContext context)
        {
            // Unlike the query methods, this takes context only from the argument and uses the
            // default query. The stored keys therefore do not depend on this caller's read rights.
            if (context == null)
            {
                throw new ROLDataException("构造上下文信息失败");
            }

            if (entityView == null)
            {
                throw new ROLDataException("不存在要查询实体数据的实体视图");
            }
            if (group == null)
            {
                throw new ROLDataException("分组信息为空");
            }
            // Stored on the instance because GetDefaultEntityQuery reads EntityView and the key
            // uses its ID. This keeps the key equal to the one built by QueryEntitysByGroup.
            this.EntityView = entityView;
            IEntityQuery query = GetDefaultEntityQuery(context);
            IEntityTable table = null;
            try
            {
                // The key matches the one QueryEntitysByGroup builds for the same group, view and
                // data area, so a later read can hit this entry.
                string key = string.Format("{0}_{1}_{2}", group.ID.ToString(), this.EntityView.ID.ToString(), this.DataArea == null ? string.Empty : this.DataArea);
                IList<string> value = null;
                if (group.IsAuto)
                {
                    query.RowFilter = group.FilterExp;
                    // The query is created and run with the context argument.
                    table = query.ExecuteReader(context);
                    value = GetEntitys(table);
                }
                else
                {
                    table = query.ExecuteReader(context);
                    // Manual groups keep only the table rows linked to the group.
                    value = GetEntitys(table, group.ID);
                }
                return CreateCache(key, value);
            }
            catch (Exception e)
            {
                // Failures are converted to DataException with the message only, as in
                // QueryEntitysByGroup.
                throw new DataException(e.Message);
            }
        }
        /// <summary>
        /// 标记指定分组的缓存需要重建
        /// </summary>
        /// <param name="groups"></param>
        /// <returns></returns>
        public bool ResetCache(IList<int> groups)
        {
            // Only sets the rebuild tag; no data is removed. The group ID string is passed as a
            // sub key because it is the first part of every key built here. The method always
            // returns true once the loop finishes.
            EntityGroupCache cache = EntityGroupCache.Instance();
            foreach (int groupid in groups)
            {
                cache.UpdateGroupEntityTagBySubKey(groupid.ToString(), true);
            }
            return true;
        }

        /// <summary>
        /// 根据分组查询出实体列表,获取的是当前实体视图的所有实体行（没有考虑版本号和任务号）
        /// </summary>
        /// <param name="group">分组</param>
        /// <param name="context">上下文信息</param>
        /// <returns>实体列表</returns>
        private IList<string> QueryEntitysByGroupNoVersion(EntityGroupDefine group, EntityViewDefine entityView, IContext context)
        {
            // Runs on the default query, without task, period or version settings and with
            // authority filtering off. It also replaces EntityView on the instance.
            if (entityView == null)
            {
                throw new ROLDataException("不存在要查询实体数据的实体视图");
            }
            if (group == null)
            {
                throw new ROLDataException("分组信息为空");
            }
            this.EntityView = entityView;
            IList<string> retlist = null;
            IEntityQuery query = GetDefaultEntityQuery(context);
            IEntityTable table = null;
            try
            {
                if (!group.IsAuto)
                {
                    if (!IsUseNormalCache)
                    {
                        table = query.ExecuteReader(context);
                        retlist = GetEntitys(table, group.ID);
                    }
                    else
                    {
                        string key = string.Format("{0}_{1}_{2}", group.ID.ToString(), this.EntityView.ID.ToString(), this.DataArea == null ? string.Empty : this.DataArea);
                        EntityGroupCache cache = EntityGroupCache.Instance();
                        // Unlike QueryEntitysByGroup, a cache hit is returned as stored, without
                        // intersecting it with freshly read rows.
                        retlist = cache.GetEntitys(key);
                        if (retlist == null)
                        {
                            object obj = cache.GetGroupEntityTag(key);
                            // On a miss the table is read once and reused for both the result and
                            // the cache rebuild.
                            table = query.ExecuteReader(context);
                            retlist = GetEntitys(table, group.ID);
                            if (Convert.ToBoolean(obj))
                            {
                                IList<string> listWithoutPermission = _linkdao.QueryEntitysByGroup(group.ID);
                                IList<string> clist = GetEntitys(listWithoutPermission, table);
                                CreateCache(key, clist);
                                cache.UpdateGroupEntityTag(key, false);
                            }
                        }
                    }
                }
                else
                {
                    // The filter is set before the cache branch, so both the direct read and the
                    // cache-miss read return only matching rows.
                    query.RowFilter = group.FilterExp;
                    if (!IsUseFilterCache)
                    {
                        table = query.ExecuteReader(context);
                        retlist = GetEntitys(table);
                    }
                    else
                    {
                        string key = string.Format("{0}_{1}_{2}", group.ID.ToString(), this.EntityView.ID.ToString(), this.DataArea == null ? string.Empty : this.DataArea);
                        EntityGroupCache cache = EntityGroupCache.Instance();
                        retlist = cache.GetEntitys(key);
                        if (retlist == null)
                        {
                            table = query.ExecuteReader(context);
                            retlist = GetEntitys(table);
                            object obj = cache.GetGroupEntityTag(key);
                            if (Convert.ToBoolean(obj))
                            {
                                // Stores the same list that is returned, since this query is not
                                // narrowed by the caller's rights.
                                CreateCache(key, retlist);
                                cache.UpdateGroupEntityTag(key, false);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are flattened to DataException with the original message only.
                throw new DataException(e.Message);
            }

            return retlist;
        }

        /// <summary>
        /// 根据实体视图的过滤信息和实体列表创建过滤的字符串
        /// </summary>
        /// <param name="entityview">实体视图</param>
        /// <param name="allEntitys">实体列表</param>
        /// <returns>字符串</returns>
        private string GetFilterStr(EntityViewDefine entityview, IList<string> allEntitys)
        {
            StringBuilder builder = new StringBuilder();
            // The table definition comes from the view's TableID, and its Code names both the
            // table and the key field lookup.
            TableDefine table = this.GetTableDefine(entityview.TableID);
            // Produces INLIST(code[field],"k1","k2"). For example, table "T", key field "K" and
            // keys a and b give INLIST(T[K],"a","b").
            builder.Append("INLIST(").Append(table.Code).Append(string.Format("[{0}]", GetFieldName_Dwzdm(table.Code))).Append(",");
            // Join puts "," between keys, and the quotes added before and after close the first
            // and last key. Every caller returns early on an empty list before calling this.
            StringBuilder sb = new StringBuilder(string.Join("\",\"",allEntitys.ToArray()));
            sb.Append("\"");
            sb.Insert(0, "\"");
            builder.Append(sb.ToString()).Append(")");
            return builder.ToString();
        }

        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="item">待更新的分组数据</param>
        /// <returns>成功或者失败</returns>
        private bool CheckForUpdate(EntityGroupDefine item)
        {
            // Reads without cache so that groups written earlier in the same tree update are seen.
            IList<EntityGroupDefine> groups = _groupdao.QueryGroupByNameNoCache(item.Name, item.EntityTableID);
            // Cases: null or an empty list passes. More than one match fails even if one of them
            // is this item. A single match passes only when it is the item itself.
            if (groups == null)
            {
                return true;
            }
            if (groups.Count > 1)
            {
                return false;
            }
            if (groups.Count == 1 && groups[0].ID != item.ID)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 创建缓存
        /// </summary>
        /// <param name="key">缓存key</param>
        /// <param name="value">缓存值（实体key）</param>
        /// <returns></returns>
        private bool CreateCache(string key, IList<string> value)
        {
            // Replaces any previous entry and clears the rebuild tag in one sequence. It always
            // returns true.
            EntityGroupCache cache = EntityGroupCache.Instance();
            cache.RemoveFromGroup(key);
            cache.UpdateGroupEntiys(key, value);
            cache.UpdateGroupEntityTag(key, false);
            return true;
        }
        /// <summary>
        /// 获取标准的查询实体表数据的对象
        /// </summary>
        /// <returns>基本查询工具</returns>
        private IEntityQuery GetEntityQuery()
        {
            // Requires EntityView to be set; its TableID selects the table definition.
            TableDefine table = GetTableDefine(EntityView.TableID);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(this.Context);
            // Entity CSS is loaded only for TableKind.Define tables.
            query.LoadEntityCss = table.Kind == TableKind.Define;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.MANUALLY;
            query.AuthorityOperations = this.AuthorityOperations;
            query.EntityView = this.EntityView;
            query.DataAreaCode=this.DataArea;
            // With a period value, the query is keyed on the "时期" master key and uses the start
            // date. Without one, only QueryVersionDate is applied.
            if (this.PeriodData != null)
            {
                query.MasterKeys["时期"] = this.PeriodData;
                // A DefaultTaskId of 0 or less falls back to the table's own task. For example,
                // the constructor default -1 uses table.TaskId.
                query.DefaultTaskId = this.DefaultTaskId > 0 ? this.DefaultTaskId : table.TaskId;
                query.QueryVersionStartDate = this.QueryVersionStartDate;
            }
            else
            {
                query.QueryVersionDate = this.QueryVersionDate;
            }
            return query;
        }
        /// <summary>
        /// 获取完整的查询实体表数据的默认对象
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns>基本查询工具</returns>
        private IEntityQuery GetDefaultEntityQuery(IContext context)
        {
            try
            {
                // Unlike GetEntityQuery, this sets no period, task or authority operations and
                // clears the data area.
                IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.MasterKeys = new NameValueSet();
                query.EntityView = this.EntityView;
                query.QueryVersionDate = TableDefine.DateVersionForAll;
                query.LoadMode = EntityLoadMode.MANUALLY;
                query.FilterRowByAuthority = false;
                // This assignment replaces DateVersionForAll set above, so the query runs with the
                // instance QueryVersionDate.
                query.QueryVersionDate = this.QueryVersionDate;
                query.DataAreaCode = string.Empty;
                return query;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 根据实体表ID得到实体表定义元件
        /// </summary>
        /// <param name="tableid">实体表ID</param>
        /// <returns>实体表定义</returns>
        private TableDefine GetTableDefine(int tableid)
        {
           
                // A new manager and controller are requested on each call, and the table is looked
                // up by ID.
                IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();
                return controller.QueryTableDefine(tableid);
        
        }
        /// <summary>
        /// 获取实体键的列表（要排除掉实体表中不满足分组关系中的键值）
        /// </summary>
        /// <param name="entitytable">实体表</param>
        /// <returns>实体列表</returns>
        private IList<string> GetEntitys(IEntityTable entitytable,int groupid)
        {
            // Membership comes from the link table, while visibility comes from the rows the query
            // returned. The result keeps table row order, and each Contains call scans the list.
            IList<string> filterlist = _linkdao.QueryEntitysByGroup(groupid);
            IList<IDataRow> rows = entitytable.GetAllRows();
            IList<string> retlist = new List<string>();
            foreach (IDataRow row in rows)
            {
                if (filterlist.Contains(row.EntityKeyData))
                {
                    retlist.Add(row.EntityKeyData);
                }
            }
            return retlist;
        }

        /// <summary>
        /// 获取实体键的列表
        /// </summary>
        /// <param name="entityTable">实体表</param>
        /// <returns>实体列表</returns>
        private IList<string> GetEntitys(IEntityTable entityTable)
        {
            // Every row's entity key in table order. Used for automatic groups, where the query's
            // RowFilter has already selected the members.
            IList<IDataRow> rows = entityTable.GetAllRows();
            IList<string> retlist = new List<string>();
            foreach (IDataRow row in rows)
            {
                retlist.Add(row.EntityKeyData);
            }
            return retlist;
        }

        /// <summary>
        /// 在表中过滤实体
        /// </summary>
        /// <param name="filterEntitys"></param>
        /// <param name="entityTable"></param>
        /// <returns></returns>
        private IList<string> GetEntitys(IList<string> filterEntitys, IEntityTable entityTable)
        {
            // Keeps table rows whose key is in filterEntitys, so the result follows table row
            // order, not filter order. Keys absent from the table are dropped.
            IList<IDataRow> rows = entityTable.GetAllRows();
            IList<string> retlist = new List<string>();
            foreach (IDataRow row in rows)
            {
                if (filterEntitys.Contains(row.EntityKeyData))
                {
                    retlist.Add(row.EntityKeyData);
                }
            }
            return retlist;

        }

        private string GetFieldName_Dwzdm(string tableCode)
        {
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // The table is resolved from its code, and its business key fields are scanned in
            // their stored order.
            TableDefine tab = runtimeController.QueryTableDefineByCode(tableCode);

            //跳过时期字段，返回第一个单位字段的名称
            foreach (int fieldId in tab.BizKeyFieldsID)
            {
                // The period field is skipped even if it would pass IsDwzdmField.
                if (fieldId == tab.PeriodFieldID) continue;
                // For example, with key fields [10, 11, 12] where 10 is the period field and only
                // 12 passes, the name of field 12 is returned.
                if (IsDwzdmField(fieldId))
                {
                    FieldDefine tempField = runtimeController.QueryFieldDefine(fieldId);
                    if (tempField != null) return tempField.FieldName;
                }
            }
            // Falls back to this fixed name when no key field qualifies or none can be resolved.
            return "DWZDM";
        }

        //判断某栏位是否为单位栏位
        private bool IsDwzdmField(int fieldId)
        {
            // A field qualifies if its own table is a TableKind.Define table. If that check fails,
            // the field it refers to (ReferField) is checked the same way. An unknown field gives
            // false.
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine sfd = controller.QueryFieldDefine(fieldId);
            if (sfd != null)
            {
                // An OwnerTableID of 0 skips the owner check and goes straight to the ReferField
                // check.
                if (sfd.OwnerTableID != 0)
                {
                    TableDefine tab = controller.QueryTableDefine(sfd.OwnerTableID);
                    if (tab != null && tab.Kind == TableKind.Define) return true;
                }
                FieldDefine sfd2 = controller.QueryFieldDefine(sfd.ReferField);
                if (sfd2 != null)
                {
                    TableDefine tab = controller.QueryTableDefine(sfd2.OwnerTableID);
                    if (tab != null && tab.Kind == TableKind.Define) return true;
                }
            }
            return false;
        }
        #endregion
        #endregion


    }
}
