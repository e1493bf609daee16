/*
 * Holds the current task, period, data area and entity selection for the data-entry screen on its
 * provider, and publishes it through Select(). Select refreshes the 7/H flag and initialises
 * IPFSServices. It raises the task event only when the task differs, then raises the entity event,
 * clears isolated-tree caches, writes environment variables and sends EntityChange. Two message
 * handlers feed it: a tree selection fills the provider from the chosen entity, and a view change
 * that leaves no entities clears the provider. Both end in Select. EntityKeys is parsed lazily
 * from Provider.EntityKeys into a cached set, so any code that changes that string must also null
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.MSG;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using DataInputEntityTreeModel = CaltaFen.ROL.UI.EntityTree.DataInputEntityTreeModel;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Plugin;
using System.Web;
using CaltaFen.ROL.DataState;
using CaltaFen.Nep;
using CaltaFen.ROL.Profile;
using CaltaFen.Nep.Extensions;
using CaltaFen.Library;
using CaltaFen.Framework;
using CaltaFen.Workflow.UI;
using CaltaFen.Workflow;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.UI.DataInput.EntitySelector
{
    /// <summary>
    /// 录入界面使用的实体选择器基类
    /// </summary>
    public class EntitySelectorBase : Model<IEntitySelectorProvider>, IEntitySelector, Plugin.IEntitySelector
    {
        /// <summary>
        /// 实体选择事件
        /// </summary>
        private readonly PriorityEvent<EntitySelectNotify> _onEntitySelect = new PriorityEvent<EntitySelectNotify>();
        /// <summary>
        /// 任务选择事件
        /// </summary>
        private readonly PriorityEvent<TaskChangeNotify> _onTaskSelect = new PriorityEvent<TaskChangeNotify>();

        /// <summary>
        /// Saved key sets. PushEntity pushes the active set here and PopEntity restores it, so pops
        /// must not outnumber pushes or Stack.Pop throws InvalidOperationException.
        /// </summary>
        private readonly Stack<NameValueSet> _entityKeyss = new Stack<NameValueSet>();
        /// <summary>
        /// Cached parse of Provider.EntityKeys, or a set installed by PushEntity. Null means the
        /// next read of EntityKeys re-parses the provider string.
        /// </summary>
        private NameValueSet _entityKeys;

        /// <summary>
        /// 录入界面使用的实体选择器
        /// </summary>
        public override void OnInit(HttpContext context)
        {
            base.OnInit(context);
            // Tree selections and view changes are the two inputs that rewrite the provider and
            // then call Select.
            Register<DataInputEntityTreeModel.DataInputEntityTreeTaskSelectData>(OnDataInputEntityTreeSelectData);
            Register<MSChangeView>(OnChangeView);
        }

        #region IEntitySelector Members
        /// <summary>
        /// 实体选择时间(OnEntitySelect)事件的被调用返回值类型为EntitySelectNotify，
        /// 可以进入用户指定的一个实体选择通知方法，
        /// 当实体选择改变时，该方法会被调用；
        /// 参数：String Entity：所选实体
        /// 参数：Integer EntityTable：实体表的ID值
        /// 参数：Integer NewEntityId：所选实体的ID值
        /// </summary>
        public PriorityEvent<EntitySelectNotify> OnEntitySelect
        {
            get { return _onEntitySelect; }
        }

        /// <summary>
        /// 任务选择事件(OnTaskSelect)事件的被调用返回值类型为TaskChangeNotify，
        /// 可以进入用户指定的一个任务选择通知方法，
        /// 当任务选择改变时，该方法会被调用；
        /// </summary>
        public PriorityEvent<TaskChangeNotify> OnTaskSelect
        {
            get { return _onTaskSelect; }
        }

        /// <summary>
        /// 强制实体选择组件的执行触发选择动作
        /// </summary>
        public void Select()
        {
            // Refreshed first so that the event handlers and later readers see the flag for the
            // keys being published.
            Provider.Is7HTable = DataInputCommon.Is7orHTable(Context, Provider.TaskId, Provider.EntityKeys, Provider.DataAreaCode);
            // Checked before ifs.Init is given the same task id, so the comparison reflects the
            // working task as it stood before this selection.
            var taskChanged = IsTaskChanged();
            var ifs = Domain.FindModel<IPFSServices>();
            // NewEntityId is typed object and ToString is called on it next, so a null id becomes
            // an empty string instead of throwing.
            if (Provider.NewEntityId == null)
                Provider.NewEntityId = string.Empty;
            ifs.Init(Provider.TaskId, Provider.Period, Provider.DataAreaCode, Provider.NewEntityId.ToString());
            if (taskChanged)
            {
                // Task handlers run before entity handlers, so they can react to the new task
                // before the entity switch.
                _onTaskSelect.Invoke(Provider.TaskId, Provider.Period, Provider.DataAreaCode);
            }
            // Recorded before the entity event is raised, so IsEntityChanged returns false inside
            // the handlers and afterwards until the keys change again.
            Provider.OldEntityKeys = Provider.EntityKeys;
            // Handlers receive the parsed, cached key set rather than the raw provider string.
            _onEntitySelect.Invoke(EntityKeys, Provider.EntityTableId, Provider.NewEntityId, Provider.EntityTitle);
            DelIsolatedViewCache();//清掉独立树的的缓存
            //给环境变量中的两个自定义中文环境变量赋值
            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.CurDw).Value = Provider.NewEntityId;
            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.CurSq).Value = Provider.Period;
            Context.GetRolContext().EnvVariables.find(EnvironmentVariables.SYS_UNITTITLE).Value = Provider.EntityTitle;
            SendMessage(new EntityChange(Provider.EntityKeys));
        }
        #endregion

        #region...public...
        /// <summary>
        /// 实体名称
        /// </summary>
        public string EntityTitle
        {
            get
            {
                return Provider.EntityTitle;
            }

        }



        /// <summary>
        /// 实体键值集合
        /// </summary>
        public NameValueSet EntityKeys {
            get
            {
                // The provider string is parsed only on first access. Writers of
                // Provider.EntityKeys reset _entityKeys to null to force a fresh parse.
                if (this._entityKeys == null)
                {
                    this._entityKeys = new NameValueSet();
                    this._entityKeys.ParseString(Provider.EntityKeys);
                }
                return this._entityKeys;
            }
        }

        /// <summary>
        /// 禁用实体选择
        /// </summary>
        public void DisableEntitySelect()
        {
            Provider.Disabled = true;
        }

        /// <summary>
        /// 允许实体选择
        /// </summary>
        public void EnableEntitySelect()
        {
            Provider.Disabled = false;
        }

        /// <summary>
        /// 设置实体状态
        /// </summary>
        /// <param name="entityKeyString">实体键值</param>
        /// <param name="state">状态</param>
        public void UpdataEntityState(string entityKeyString, int state)
        {
        }

        /// <summary>
        /// Filled by OnDataInputEntityTreeSelectData from the serialised EntityData of the chosen
        /// entity.
        /// </summary>
        public Dictionary<string, object> EntityData
        {
            get
            {
                return Provider.EntityData;
            }
        }


        #endregion

        #region...private...

        /// <summary>
        /// 实体树选中，选择消息模型,被任务变更模块模型触发
        /// </summary>
        /// <param name="sender">消息发送者模型实例</param>
        /// <param name="msg">处理的消息实例</param>
        private void OnDataInputEntityTreeSelectData(object sender, DataInputEntityTreeModel.DataInputEntityTreeTaskSelectData msg)
        {
            // Task fields are copied before the default-entity check, so Select uses the new task
            // even when no entity comes with it.
            Provider.TaskId = msg.TaskInfo.TaskId;
            Provider.Period = msg.TaskInfo.PeriodKeyData;
            Provider.DataAreaCode = msg.TaskInfo.DataAreaCode;
            // With no default entity, Select runs with the new task but with the entity fields
            // left over from the previous selection.
            if (msg.DefaultEntity == null)
            {
                this.Select();
                return;
            }
            Provider.NewEntityId = msg.DefaultEntity.EntityKeyData;
            Provider.Is7HTable = false;
            string entityKeys = msg.DefaultEntity.EntitySelectInfo;
            List<string> tList = new List<string> { entityKeys, msg.TaskInfo.PeriodEntitySelectInfo };
            // The entity selection info and the period selection info are joined with no
            // separator, e.g. "X" and "Y" give "XY".
            Provider.EntityKeys = string.Join("", tList.ToArray());
            // Drops the cached key set so that EntityKeys re-parses the string just built.
            this._entityKeys = null;

            // The number of child rows of the chosen entity is stored in EntityData.
            var childRows = msg.ReloadData.EntityTable.GetChildRows(Provider.NewEntityId);
            int msdType;
            string msdUnitKey;
            // Both out values are passed straight into the EntityData built below.
            MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsMsdEntity(msg.DefaultEntity.ParentsEntityKeyDataPath, msg.DefaultEntity.EntityKeyData, out msdType, out msdUnitKey);
            var ed = new EntityData(msg.ReloadData.EntityViewId,
                msg.ReloadData.EntityTable.EntityTableDefine.ID,
                msg.DefaultEntity.EntityKeyData, msg.DefaultEntity.EntitySelectInfo,
                msg.DefaultEntity.RowKeyData, childRows.Count, msg.DefaultEntity.ParentsEntityKeyDataPath, 0, 0,msdType, msdUnitKey);
            // The report-type value is attached only when the entity table has a BBLX or DWLX
            // field.
            FieldDefine bblx = FindBBLXField(msg.ReloadData.EntityTable.FieldsInfo);
            if (bblx != null)
            {
                ed.BBLX = msg.DefaultEntity.GetAsString(bblx);
            }
            // The EntityData is stored on the provider as the JsonObject converted from its string
            // form, and is later exposed through the EntityData property.
            Provider.EntityData = (JsonObject)ed.ToString();
            Provider.EntityTableId = msg.ReloadData.EntityTable.EntityTableDefine.ID;
            Provider.EntityTitle = msg.DefaultEntity.RowCaption;

            var pf = Domain.FindModel<IPFSServices>();
            // HasEntityLevel is published to the IPFSServices model before Select runs, so it is
            // set before Select's events fire.
            pf.UserData["HasEntityLevel"] = msg.HasEntityLevel;
            //选择动作
            Select();
        }

        /// <summary>
        /// Scans fields in index order, skips null definitions and returns the first whose Code is
        /// exactly "BBLX" or "DWLX". It returns null when no field matches or FieldCount is 0.
        /// </summary>
        private FieldDefine FindBBLXField(DataAccess.IFieldsInfo fieldsInfo)
        {
            for (int i = 0; i < fieldsInfo.FieldCount;i++ )
            {
                FieldDefine field = fieldsInfo.GetFieldDefine(i);
                if (field != null)
                {
                    if (field.Code == "BBLX" || field.Code == "DWLX")
                    {
                        return field;
                    }
                }
            }
            return null;
        }

        
        /// <summary>
        /// 当视图改变时，实体选择插件做的操作：把实参置为NULL，为了提示用户重新选择，主要针对文件上传。
        /// </summary>
        /// <param name="sender">消息发送者模型实例</param>
        /// <param name="msg">处理的消息实例</param>
        public void OnChangeView(object sender, MSChangeView msg)
        {
            // Only view changes from the model named DefaultEntityModel are handled; all others
            // are ignored.
            if (!msg.ModelName.Equals("DefaultEntityModel"))
            {
                return;
            }
            // The count used depends on the group: when EntityGroupId is greater than 0 (e.g. 3)
            // AllEntityCount is used, otherwise the row count of the entity table.
            var allEntityCount = msg.ResetEntityTreeData.EntityGroupId > 0 ? msg.ResetEntityTreeData.AllEntityCount : msg.ResetEntityTreeData.EntityTable.Count;
            // A non-zero count leaves the current selection unchanged; only an empty view resets
            // it.
            if (allEntityCount.Equals(0))
            {//实体改变，把实体键信息设置为默认
                Provider.NewEntityId = string.Empty;
                Provider.Is7HTable = false;
                // The cache and the provider string are cleared together, so EntityKeys re-parses
                // from the null string on its next read.
                _entityKeys = null;
                Provider.EntityKeys = null;
                Provider.EntityTableId = 0;
                Provider.EntityTitle = string.Empty;
                var pf = Domain.FindModel<IPFSServices>();
                pf.UserData["HasEntityLevel"] = false;
                // Publishes the cleared selection, so listeners and environment variables receive
                // the empty entity.
                this.Select();
            }
        }
        /// <summary>
        /// 实体已发生变化
        /// </summary>
        /// <returns>true-有变化；false-无变化</returns>
        public bool IsEntityChanged()
        {
            // Compares the current key string with the one recorded by the last Select, using
            // string value comparison.
            return Provider.EntityKeys != Provider.OldEntityKeys;
        }
        /// <summary>
        /// 任务改变判断：ifs的任务找不到或者是与provider中的任务不同表明任务内容已经改变。
        /// </summary>
        /// <returns>true-表示任务已经改变；false-表示任务没有改变</returns>
        private bool IsTaskChanged()
        {
            var ifs = Domain.FindModel<IPFSServices>();
            // Returns true when no working task exists yet or when its ID differs from
            // Provider.TaskId.
            if (ifs.WorkingTask == null || ifs.WorkingTask.ID != Provider.TaskId)
                return true;
            else
                return false;
        }
        /// <summary>
        /// 替换实体键状态栈并入栈
        /// </summary>
        /// <param name="entityKeys">实体键</param>
        public void PushEntity(string entityKeys)
        {
            // Reading EntityKeys here parses the provider string if nothing is cached yet.
            // Provider.EntityKeys itself stays unchanged; only the cached set is replaced.
            _entityKeyss.Push(EntityKeys);
            _entityKeys = new NameValueSet();
            _entityKeys.ParseString(entityKeys);
        }
        /// <summary>
        /// 出实体键状态栈并返回给页面
        /// </summary>
        /// <returns>实体键状态栈出栈后顶端的实体键</returns>
        public string PopEntity()
        {
            // Restores the set saved by the matching PushEntity and returns its string form.
            _entityKeys = _entityKeyss.Pop();
            return _entityKeys.ToString();
        }

        /// <summary>
        /// 获得独立树组件的ID
        /// </summary>
        /// <returns>独立树组件ID集合</returns>
        private List<int> GetIsolatedViewIds()
        {
            // Collects the distinct view IDs over all filter-user-data tables. It returns null
            // when there are no table definitions, and an empty list when the tables have no
            // views.
            IDataDefinitionsRuntimeController runCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IEntityViewRuntimeController entityViewctl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var tableDefines = runCtl.GetAllFilterUserDataTable();
            if (tableDefines == null)
            {
                return null;
            }
            var viewIds = new List<int>();
            foreach (TableDefine tableDefine in tableDefines)
            {
                var entityViewDefines = entityViewctl.GetFilterUserDataEntityView(tableDefine);
                foreach (EntityViewDefine entityViewDefine in entityViewDefines)
                {
                    if (!viewIds.Contains(entityViewDefine.ID))
                    {
                        viewIds.Add(entityViewDefine.ID);
                    }
                }
            }
            return viewIds;
        }

        /// <summary>
        /// 删除独立树的缓存
        /// </summary>
        private void DelIsolatedViewCache()
        {
            // The ID list is computed once and kept on the provider. A null result is recomputed
            // on the next call.
            if (Provider.IsolatedViewIds == null)
            {
                Provider.IsolatedViewIds = GetIsolatedViewIds();
            }
            if (Provider.IsolatedViewIds == null)
            {
                return;
            }
            foreach (int viewId in Provider.IsolatedViewIds)
            {
                // The view ID in text form is the keyword used to drop each static tree cache
                // entry.
                StaticTreeCacheManager.DelStaticTreeCacheByKeyWord(viewId.ToString());
            }
        }
        #endregion       
    }

    #region 提供者
    /// <summary>
    /// 录入界面使用的实体选择器提供者
    /// </summary>
    public class EntitySelectorProvider : IEntitySelectorProvider
    {

        public int TaskId { get; set; }
         /// <summary>
        /// 任务时期键值
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// 数据区键值
        /// </summary>
        public string DataAreaCode { get; set; }
        /// <summary>
        /// 实体分组
        /// </summary>
        public int EntityGroupId { get; set; }
        /// <summary>
        /// 实体视图
        /// </summary>
        public int EntityViewId { get; set; }

        /// <summary>
        /// Raw entity key string. The selector parses it into a NameValueSet on demand.
        /// </summary>
        public string EntityKeys { get; set; }

        public string EntityTitle { get; set; }

        public bool Disabled { get; set; }

        public int EntityTableId { get; set; }

        /// <summary>
        /// Typed object; Select replaces null with an empty string before using it.
        /// </summary>
        public object NewEntityId { get; set; }

        public Dictionary<string, object> EntityData { get; set; }

        public bool Is7HTable { get; set; }

        /// <summary>
        /// Keys published by the last Select, compared by IsEntityChanged.
        /// </summary>
        public string OldEntityKeys { get; set; }

        /// <summary>
        /// Cached result of GetIsolatedViewIds; null until the first Select computes it.
        /// </summary>
        public List<int> IsolatedViewIds { get; set; }
    }
    #endregion
}
