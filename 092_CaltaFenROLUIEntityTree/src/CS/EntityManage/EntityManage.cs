/*
 * Backs an entity-management page model. Action maps a command name to handlers that load, create,
 * edit, delete, revoke, reorder, check and bulk-insert entity rows of the table whose id is in
 * Provider["TableID"]. Provider is both input and output: handlers read arguments such as Mode,
 * CurrentEntity, SelectedEntityKeys and QueryVersionDate from it, and write FieldsValue, JSDic,
 * TreeNodePath and AlertMessage back. Most handlers get the default view from
 * CreateEntityViewDefine and the date from GetQueryVersionDate, read a table, then re-query single
 * rows by their select info to change and commit them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree.New;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using System.Collections;
using CaltaFen.ROL.UI.Controls;
using System.Text;
using CaltaFen.ROL.Export;
using static com.miletra.authority.Integration;
using System.IO;

namespace CaltaFen.ROL.UI.EntityTree.CS.EntityManage
{
    using Model = CaltaFen.ROL.UI.Core.Model;
    /// <summary>
    /// Marked serializable, so its instance fields travel with the model when it is serialized: the
    /// cached table id, the first-load flag and the selector dictionary.
    /// </summary>
    [Serializable]
    public class EntityManage : Model
    {
        /// <summary>
        /// 展开树时一次展开的最大节点数
        /// </summary>
        private const int maxRenderSize = 20;

        /// <summary>
        /// Stays true until LoadFields has published AllFields and JSDic once; later LoadFields
        /// calls skip that work and rely on what Provider already holds.
        /// </summary>
        private bool _firsttime = true;
        
        /// <summary>
        /// 选择器字典
        /// </summary>
        private Dictionary<int, string> JSDic = new Dictionary<int, string>();

        #region Actions 页面加载命令

        /// <summary>
        /// -1 means the id has not been read yet; TableId replaces it on first access.
        /// </summary>
        private int _TableId = -1;

        /// <summary>
        /// Reads Provider["TableID"] on first use and caches any non-negative value. Later changes
        /// to that provider entry are not seen by this instance.
        /// </summary>
        private int TableId
        {
            get
            {
                if (_TableId < 0)
                {
                    _TableId = (int)this.Provider["TableID"];
                }
                return _TableId;
            }
        }

        /// <summary>
        /// Asks a new runtime controller for the default entity view of TableId on every call.
        /// AddNew, LoadFields, Save and the delete, move and batch-insert handlers all use this
        /// view.
        /// </summary>
        private EntityViewDefine CreateEntityViewDefine()
        {
            IEntityViewRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            return controller.GetDefaultEntityViewByTable(TableId);
        }

        /// <summary>
        /// Provider entries are unboxed with direct casts. A missing value-type entry or one of the
        /// wrong type throws before any handler runs, and an unknown command name does nothing.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "InitFieldGroup":
                    // InitFieldGroupTree reads ParentId, so the caller must set ParentId before
                    // sending this command.
                    this.Provider["InitFieldGroup"] = InitFieldGroupTree();
                    break;
                case "LoadFields":
                    LoadFields();
                    break;
                case "NewEntity":
                    Save();
                    break;
                case "DeleteOrLogOutEntity":
                    this._DeleteOrLogoutEntitys((int)this.Provider["OptType"], (int)this.Provider["Mode"], (bool)this.Provider["IsDeleteUser"]);
                    break;
                case "BatchDelete":                 
                    this.BatchDelete((List<string>)this.Provider["SelectedEntityKeys"], (bool)this.Provider["IsDeleteUser"]);
                    break;
                case "RefInsert":
                    // The selected keys are copied into an array in list order before the batch
                    // insert under the chosen view starts.
                    var entityKeys = (List<string>)this.Provider["SelectedEntityKeys"];
                    var entityKeyArr = new string[entityKeys.Count];
                    int index = 0;
                    foreach(string key in entityKeys)
                    {
                        entityKeyArr[index] = key;
                        index++;
                    }
                    OnInsertBAGuide((int)this.Provider["EntityViewId"], entityKeyArr);
                    break;
                case "Move":
                    this._MoveUpOrDown((int)this.Provider["Mode"]);
                    break;
                case "AddNew":
                    // Passing null for both arguments means a fresh empty row supplies every
                    // default, with nothing preset from a master selection.
                    this.AddNew(null,null);
                    break;
                case "EnumMaint":
                    this.EnumMaint();
                    break;
                case "EntityCheck":
                    var checkAll = false;
                    // IsAllChecked is parsed from its string form. Any text that is not a boolean
                    // leaves checkAll false, so only the selected keys are checked.
                    bool.TryParse(this.Provider["IsAllChecked"].ToString(),out checkAll);
                    string[] checkKeys = null;
                    if(checkAll)
                    {
                        // Checking all reads every row of the current view across all dated
                        // versions, so the keys cover the whole table, not just the selection.
                        var currentViewDefine = EntityUtil.GetEntityViewDefine((int)this.Provider["EntityViewId"]);
                        var currentQuery = EntityUtil.NewEntityQuery(this.Context, currentViewDefine, TableDefine.DateVersionForAll);
                        var currentTable = currentQuery.ExecuteReader(this.Context);
                        checkKeys = currentTable.GetAllRows().Select(n => n.EntityKeyData).ToArray();
                    }
                    else
                    {
                        checkKeys = ((List<string>)this.Provider["SelectedEntityKeys"]).ToArray();
                    }
                    
                    ShowCheckResult(checkKeys);
                    break;
                case "UpdateBgTime":
                    this.ExTime();
                    break;
            }
        }

        /// <summary>
        /// Extends the begin date of the selected units to QueryVersionDate, cut to a yyyy-MM-dd
        /// string, and reports the outcome through AlertMessage. The date is converted from its
        /// string form, so any text Convert.ToDateTime accepts works here.
        /// </summary>
        public void ExTime()
        {
            var bgTime = Convert.ToDateTime(this.Provider["QueryVersionDate"].ToString()).ToString("yyyy-MM-dd");
            var DW = ((List<string>)this.Provider["SelectedEntityKeys"]).ToArray();
            var successCount = DWMVController.GetInstance().ExBgTime(DW, bgTime, this.Context);
            StringBuilder alertMsg = new StringBuilder();
            alertMsg.Append("开始时期扩展成功，涉及单位" + successCount + "家");
            // The failure count is the difference between the number of keys sent and the success
            // count. For example, 5 keys with successCount 3 add a note of 2 failures, blamed on
            // the current version time being earlier than the extension time.
            if (successCount < DW.Length)
            {
                alertMsg.Append("，失败" + (DW.Length - successCount) + "家，失败原因：当前版本时间早于扩展时间。");
            }

            this.Provider["AlertMessage"] = alertMsg.ToString();
        }

        /// <summary>
        /// Regenerating enum trees here only means clearing every cached static tree. Success or
        /// the exception message is reported through AlertMessage.
        /// </summary>
        public void EnumMaint()
        {
            try
            {
                //先删除已生成的枚举树
                StaticTreeCacheManager.DelAllStaticTreeCahce();

                //保存单例录入页面警示信息
                this.Provider["AlertMessage"] = "枚举树生成成功！";
            }
            catch (Exception e)
            {
                this.Provider["AlertMessage"] = "枚举树生成失败！错误信息：" + e.Message;
            }
        }
        /// <summary>
        /// Runs the version-date check for the given unit keys. It publishes the codes of failing
        /// units as DWList and a downloadable log as CheckResult.
        /// </summary>
        private void ShowCheckResult(string[] DW)
        {
            List<string> result = DWMVController.GetInstance().CheckDate(DW, this.Context);
            ArrayList dwList = new ArrayList();
            for (int i = 0; i < result.Count; i++)
            {
                string[] delimeter = new string[] { " ", "|", "," };
                // Each result line is split on spaces, pipes and commas, and its first token is
                // taken as the unit code. For example, "1001|bad date" gives "1001".
                string[] sArray = result[i].Split(delimeter, StringSplitOptions.RemoveEmptyEntries);
                dwList.Add(sArray[0]);
            }
            this.Provider["DWList"] = dwList;
            StringBuilder bindingInfo = new StringBuilder();
            // An empty result means every unit passed. The log content is then empty and only the
            // pass message is shown.
            if (result.Count == 0)
            {
                result = (new List<string> { });
                bindingInfo.Append("单位检查通过，没有错误");

            }
            else
            {
                // On failure the summary lists each failing unit code followed by a semicolon, in
                // result order.
                bindingInfo.Append("单位版本检查未通过，存在错误单位：");
                foreach (object info in dwList)
                {
                    bindingInfo.Append(info + ";");
                }
            }
            // Each check gets a new GUID. The log body is every result line joined by newlines,
            // the summary is the description, and the download file name and window title are
            // fixed.
            var logInfoCache = new LoginfoCache()
            {
                LogInfoGuid = Guid.NewGuid(),
                LogContent = string.Join(Environment.NewLine, result.ToArray()),
                ShowLogDescription = bindingInfo.ToString(),
                OutPutDownLoadFileOutPutName = "检查结果.txt",
                ShowLogWindowTilte = "检查结果"
            };
            this.Provider["CheckResult"] = logInfoCache;
        }

        /// <param name="defaultValues">key表示字段编码,value[0]表示字段的值,value[1]表示引用字段的标题</param>
        private void AddNew(IDictionary<string, string[]> defaultValues,string masterSelectInfo)
        {
            // Builds the editable field list for a new entity. The query uses the table's default
            // view at the current query version date.
            EntityViewDefine define = CreateEntityViewDefine();
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, define, GetQueryVersionDate());

            EntityUtil.AddAllFields(query, false);
            // The filter 1=0 matches no rows, so the query returns only the table structure and
            // field info needed to make an empty row.
            query.RowFilter = "1=0";

            IEntityTable table = query.ExecuteQuery(Context);
            using (table)
            {
                List<FieldDefine> fields = EntityUtil.GetAllFieldsInTable(define.TableID).ToList();
                Provider["AllFields"] = fields;

                // Each field that refers to another field needs the static tree script of the
                // referenced table's default view. The script is fetched once per referred field
                // id, and JSDic is shared with LoadFields, so entries build up across calls on
                // this instance.
                foreach (var field in fields)
                {
                    if (field.ReferField > 0)
                    {
                        var RefField = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(field.ReferField);
                        var entityViewRefset = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(RefField.OwnerTableID);
                        if (!JSDic.ContainsKey(field.ReferField))
                        {
                            JSDic.Add(field.ReferField, GetFileById(entityViewRefset.ID));
                        }
                    }
                }
                Provider["JSDic"] = JSDic;

                // Positions of master (key) fields in the table's field info. Writable master
                // fields below get no preset value.
                int[] masterFields = FieldDefineHelper.GetMasterFieldIndexdArray(table);

                IDataRow row = null;
                // A new empty row is made only when there is no master selection; it supplies the
                // default values read further down.
                if (string.IsNullOrEmpty(masterSelectInfo))
                {
                    row = table.NewEmptyRow(true);
                }

                List<Dictionary<string, object>> fieldsValue = new List<Dictionary<string, object>>();

                for (int i = 0; i < fields.Count; i++)
                {
                    FieldDefine field = fields.ElementAt<FieldDefine>(i);
                    int fieldIndex = table.FieldsInfo.IndexOf(field);

                    // Writability is judged as for a new row when masterSelectInfo is empty. A
                    // writable field is still locked if a master selection gave it a default
                    // value, or if it is the view's parent pointer field.
                    bool fieldCanWrite = FieldDefineHelper.CanWrite(table.FieldsInfo, fieldIndex, string.IsNullOrEmpty(masterSelectInfo));
                    if (fieldCanWrite)
                    {
                        if ((masterSelectInfo != null) && (defaultValues != null) && defaultValues.ContainsKey(field.Code))
                        {
                            fieldCanWrite = false;
                        }
                        if (define.ParentPointerFieldID == field.ID)
                        {
                            fieldCanWrite = false;
                        }
                    }
                    var value = "";
                    var title = "";

                    // A value is filled only for non-master fields or read-only ones. A writable
                    // master field keeps an empty value and title, so the user must type it; a
                    // locked parent pointer field is filled.
                    if ((masterFields == null) || !masterFields.Contains<int>(fieldIndex) || !fieldCanWrite)
                    {
                        if ((defaultValues != null) && defaultValues.ContainsKey(field.Code))
                        {
                            // A supplied default is a value and title pair. When the title element
                            // is null, the title is looked up through the referenced field.
                            value = defaultValues[field.Code][0];
                            title = defaultValues[field.Code][1] ?? EntityUtil.GetTitleByFieldDefine(Context, field.ReferField, value);
                        }
                        else
                        {
                            value = row.GetAsString(field);
                            if (field.ReferField > 0)
                            {
                                if (!string.IsNullOrEmpty(value))
                                {
                                    title = EntityUtil.GetTitleByFieldDefine(Context, field.ReferField, value);
                                }
                                else
                                {
                                    // An empty parent pointer defaults to the entity selected in
                                    // the tree and its title, so the new entity is placed under
                                    // the selected node.
                                    if ((define.ParentPointerFieldID == field.ID) && (Provider["CurrentEntity"] != null))
                                    {
                                        value = ((EntityData)Provider["CurrentEntity"]).EntityId;
                                        title = Provider["CurrentEntityTitle"].ToString();
                                    }
                                }
                            }
                        }
                    }
                    // The read-only flag given to CreateValue is the inverse of writability.
                    fieldsValue.Add(EntityEdit.CreateValue(field, value, title, !fieldCanWrite));
                }
                Provider["FieldsValue"] = fieldsValue;
            }
        }
        #endregion

        #region ajax方法

        /// <summary>
        /// Id of the tree node being expanded; null or empty means root level. Its first two
        /// characters are dropped and the rest is parsed as a field group id.
        /// </summary>
        public string ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// 加载分组树
        /// </summary>
        /// <returns></returns>
        public List<EntityItem> InitFieldGroupTree() 
        { 
            // startIndex is fixed at 0, so listing always starts at the first group. allNodesCount
            // counts emitted nodes against maxRenderSize.
            int startIndex = 0;
            int allNodesCount = 0;
            List<EntityItem> result = new List<EntityItem>();

            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController controller = manager.GetRuntimeController();
            // Without ParentId the root groups are listed, otherwise the children of the parsed
            // group. Substring throws if ParentId is shorter than two characters, and int.Parse
            // throws if the rest is not a number.
            var fileArray = string.IsNullOrEmpty(ParentId) ? controller.QueryAllRootFieldGroups() : controller.GetChildFieldGroups(int.Parse(ParentId.Substring(2)));

            if (fileArray != null)
            {
                // At most maxRenderSize (20) nodes are emitted. Groups skipped for having no
                // entity tables do not count toward the limit.
                for (int i = startIndex + allNodesCount; i < fileArray.Count; i++)
                {
                    if (allNodesCount >= maxRenderSize)
                    {
                        break;
                    }
                    FieldGroup fieldGroup = fileArray.ElementAt<FieldGroup>(i);

                    // A group is shown only if it or any descendant group holds at least one
                    // non-period entity table. This recursive total is also the entity count in
                    // the description.
                    var tableDefines = QueryAllEntityTableDefinesByGroupId(fieldGroup.ID, controller);
                    if (tableDefines == null || tableDefines.Count == 0)
                    {
                        continue;
                    }

                    string des = "描述：" + fieldGroup.Description;
                    var childfieldGroups = controller.GetChildFieldGroups(fieldGroup.ID);
                    des += "子分组：" + (childfieldGroups == null ? 0 : childfieldGroups.Count) + "个";

                    // The child tables attached to the item are only those directly in this group,
                    // unlike the recursive count.
                    var childTables = this.FindEntityTableDefines(controller.QueryTableDefineByGroupId(fieldGroup.ID));
                    des += "实体：" + tableDefines.Count + "个";

                    EntityItem entityItem = new EntityItem(fieldGroup.ID, fieldGroup.Title, des, childTables, true);
                    allNodesCount++;

                    result.Add(entityItem);
                }
            }

            // Room left after the groups is filled with entity tables directly under the expanded
            // group; at root level no tables are added. For example, 15 groups rendered leave room
            // for 5 tables.
            if (allNodesCount < maxRenderSize)
            {
                if (!string.IsNullOrEmpty(ParentId))
                {                    
                    var tables = this.FindEntityTableDefines(controller.QueryTableDefineByGroupId(int.Parse(ParentId.Substring(2))));
                    for (int i = startIndex; i < tables.Count; i++)
                    {
                        if (allNodesCount >= maxRenderSize)
                        {
                            break;
                        }
                        TableDefine tableDefine = tables.ElementAt<TableDefine>(i);
                        string des = "描述：" + tableDefine.Description;
                        // Table items carry no children. They pass the table's SupportDatedVersion
                        // flag where group items pass true.
                        EntityItem entityItem = new EntityItem(tableDefine.ID, tableDefine.Title, des, null, tableDefine.SupportDatedVersion);
                        allNodesCount++;

                        result.Add(entityItem);
                    }
                }
            }
            
            return result; 
        }

        /// <summary>
        /// Keeps only tables of kind Entity whose default view is not a period view. A null input
        /// gives an empty list. Each table costs one default-view lookup.
        /// </summary>
        private List<TableDefine> FindEntityTableDefines(IEnumerable<TableDefine> allTableDefines) 
        {
            List<TableDefine> tableDefines = new List<TableDefine>(); 

            if (allTableDefines != null) 
            { 
                foreach (TableDefine table in allTableDefines) 
                { 
                    if (table.Kind == TableKind.Entity && !EntityUtil.IsPeriodView(this.Context, EntityUtil.GetDefaultView(table.ID).ID)) 
                    {
                        tableDefines.Add(table);
                    }
                }
            }

            return tableDefines;
        }

        /// <summary>
        /// Collects tables depth-first: tables of descendant groups come first, then the group's
        /// own. Each visited group costs one child-group query and one table query.
        /// </summary>
        private List<TableDefine> QueryAllEntityTableDefinesByGroupId(int groupId, IDataDefinitionsRuntimeController dataDefinitionsRuntimeController) 
        {
            List<TableDefine> results = new List<TableDefine>();
            ICollection<FieldGroup> childs = dataDefinitionsRuntimeController.GetChildFieldGroups(groupId);
            if (childs != null && childs.Count > 0) 
            {
                foreach (var child in childs) 
                {
                    results.AddRange(QueryAllEntityTableDefinesByGroupId(child.ID, dataDefinitionsRuntimeController));
                }
            }

            results.AddRange(FindEntityTableDefines(dataDefinitionsRuntimeController.QueryTableDefineByGroupId(groupId)));
            return results;
        }


        #endregion

        #region 创建和修改单例录入的实体

        public void LoadFields()
        {
            // With no current entity nothing is published, and FieldsValue keeps whatever it held
            // before.
            if (Provider["CurrentEntity"] == null)
            {
                return;
            }

            EntityData currentEntity = (EntityData)Provider["CurrentEntity"];

            //加载固定字段值
            EntityViewDefine define = CreateEntityViewDefine();
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, define, GetQueryVersionDate());
            // Parsing the entity's select info into MasterKeys narrows the query to that entity.
            // AddAllFields returns the name-to-index map that GetValue uses.
            query.MasterKeys.ParseString(currentEntity.EntitySelectInfo);
            Dictionary<string, int> fieldNameIndex = EntityUtil.AddAllFields(query, true);

            IEntityTable table = query.ExecuteQuery(Context);
            ICollection<IDataRow> rows = table.GetAllRows();
            // If the entity has no row at the query date, the method returns early and publishes
            // nothing.
            if (rows.Count == 0) { return; }

            FieldDefineHelper fieldHelper = new FieldDefineHelper(Context, define, GetQueryVersionDate());
            IDataRow row = rows.ElementAt(0);
            List<Dictionary<string, object>> fieldsValue = new List<Dictionary<string, object>>();
            List<FieldDefine> allFields = fieldHelper.AllFields;
            // The field list and selector scripts are published only on the first call per
            // instance; later calls reuse the values already in Provider and JSDic.
            if (_firsttime)
            {
                Provider["AllFields"] = allFields;
                foreach (var field in allFields)
                {
                    if (field.ReferField > 0)
                    {
                        var RefField = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().QueryFieldDefine(field.ReferField);
                        var entityViewRefset = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().GetDefaultEntityViewByTable(RefField.OwnerTableID);
                        if (!JSDic.ContainsKey(field.ReferField))
                        {
                            JSDic.Add(field.ReferField, GetFileById(entityViewRefset.ID));
                        }
                    }
                }
                Provider["JSDic"] = JSDic;
                _firsttime = false;
            }

            for (int i = 0; i < allFields.Count; i++)
            {
                var field = allFields[i];
                object[] rs = fieldHelper.GetValue(field, row, fieldNameIndex);
                var value = (string)rs[0];
                var title = (string)rs[1];

                // Edit permission is checked inside the field loop but depends only on the row, so
                // every field gets the same answer. Field-level writability is checked only when
                // the row is editable.
                bool canOperateEntity = DataAuthority.CanOperateEntity(this.Context, define, table.DataAreaCode, row.EntityKeyData, DataOperation.Edit, GetQueryVersionDate());
                if (canOperateEntity)
                {
                    canOperateEntity = FieldDefineHelper.CanWrite(table.FieldsInfo, table.FieldsInfo.IndexOf(field), false);
                }

                // Each value dictionary is copied before it is stored.
                fieldsValue.Add(new Dictionary<string, object>(EntityEdit.CreateValue(field, value, title, !canOperateEntity)));
            }

            Provider["FieldsValue"] = fieldsValue;

            // SupportInputOrder is true only when the table has a single order-by field whose
            // value type is Sequence. The table is disposed after this check, so it stays open
            // while the values above are read.
            using (table)
            {
                if (table.SingleOrderByFieldIndex >= 0 && table.FieldsInfo.GetFieldDefine(table.SingleOrderByFieldIndex).ValueType == FieldValueType.Sequence)
                {
                    Provider["SupportInputOrder"] = true;
                }
                else
                {
                    Provider["SupportInputOrder"] = false;
                }
            }
        }

        /// <summary>
        /// For dated tables, returns Provider["QueryVersionDate"] as a DateTime. If that cast
        /// fails, the exception is swallowed and DateVersionForAll is used, as it is for tables
        /// without dated versions. The SupportDatedVersion cast sits outside the try, so a missing
        /// flag still throws.
        /// </summary>
        private DateTime GetQueryVersionDate() 
        {
            if ((bool)Provider["SupportDatedVersion"])
            {
                try
                {
                    DateTime dt = (DateTime)Provider["QueryVersionDate"];
                    return dt;
                }
                catch (Exception e)
                {

                }
            }
            return TableDefine.DateVersionForAll;
        }

        string filePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Common\\StaticTree\\entitys");

        private string _jsStr;

        /// <summary>
        /// Returns the cached static tree of the given entity view decoded as UTF-8 text. It fills
        /// JSDic for each referenced field.
        /// </summary>
        private string GetFileById(int id)
        {
            _jsStr = Encoding.UTF8.GetString(StaticTreeCacheManager.GetStaticTreeInfoByEntityViewId(this.Context,id));
            return _jsStr;
        }

        #endregion

        #region 删除或注销实体

        /// <summary>
        /// One EntityEdit per model instance performs the row saves.
        /// </summary>
        EntityEdit __EntityEdit = new EntityEdit();

        /// <summary>
        /// Saves the values posted in GetFieldsValue: Mode 2 creates, any other mode edits, and the
        /// logs call Mode 3 an edit. On success it extends TreeNodePath to the saved node and
        /// resets Mode to 0.
        /// </summary>
        public void Save() 
        {
            string dwdm = null;
            string parent = null;
            try
            {
                EntityViewDefine define = CreateEntityViewDefine();
                // The entity count limit is checked only when creating.
                if ((int)this.Provider["Mode"] == 2 && EntityCountConfig.Current.IsOverLimitedEntityCount(define.ID, this.Context))
                {
                    this.Provider["AlertMessage"] = "保存失败：您创建的最大实体个数已经超过" + EntityCountConfig.Current.EntityCount + "个";
                    return;
                }
                //获取层级关系
                foreach (var item in (string[][])this.Provider["GetFieldsValue"])
                {
                    // SJDW holds the parent unit key and DWDM the unit code. If either appears
                    // more than once, the last one wins; if absent, it stays null.
                    if (item[0] == "SJDW")
                    {
                        parent = item[1];
                    }
                    if (item[0] == "DWDM")
                    {
                        dwdm = item[1];
                    }
                }

                // The begin date for the save is the query version date at root level. Otherwise
                // it is the controller's current begin time for the selected entity at that date.
                IDataRow row = __EntityEdit.Save((string[][])this.Provider["GetFieldsValue"], (int)this.Provider["EntityViewId"], (int)this.Provider["Mode"] == 2
                                            , this.Provider["CurrentEntity"] == null ? null : ((EntityData)this.Provider["CurrentEntity"]).EntityId
                                            , this.Provider["CurrentEntity"] == null ? this.GetQueryVersionDate() : DWMVController.GetInstance().GetCurrentBeginTime(((EntityData)this.Provider["CurrentEntity"]).EntityId, this.GetQueryVersionDate(), this.Context)
                                            , this.Context);
                // A null row is treated as a permission failure. It is logged outside the
                // transaction and reported as a plain failure.
                if (row == null) //错误处理
                {
                    this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Error, string.Format("单例录入-{0}", (int)this.Provider["Mode"] == 3 ? "编辑" : "新建"), string.Format("（Key:{0},Title:{1},Error:{2}）", this.Provider["CurrentEntity"] == null ? "根结点" : ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"], "操作失败，您无权进行此项操作！"), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                    this.Provider["AlertMessage"] = "操作失败！";
                    return;
                }

                if ((int)this.Provider["Mode"] == 2) //新增
                {
                    //查看是否是报表单位
                    for (int i = 0; i < row.FieldsInfo.FieldCount; i++)
                    {
                        var field = row.FieldsInfo.GetFieldDefine(i);
                        if (field.Code == "BBLX")
                        {
                            var v = row.GetAsString(field);

                            break;
                        }
                    }
                }

                EntityViewDefine currentEntityViewDefine = CreateEntityViewDefine();
                IEntityQuery cq = EntityUtil.NewEntityQuery(Context, currentEntityViewDefine, GetQueryVersionDate());

                // The whole view is read only to find the parent row and its ancestor path.
                using (IEntityTable parentEntitytable = cq.ExecuteReader(this.Context))
                {
                    if (parent != null)
                    {
                        var entityDataRow = parentEntitytable.FindByEntityKey(parent);
                        if (entityDataRow != null)
                        {
                            //添加树路径
                            for (int i = 0; i < entityDataRow.ParentsEntityKeyDataPath.Length; i++)
                            {
                                // TreeNodePath is appended to, not replaced: ancestors, then the
                                // parent, then the new unit code, joined by backslashes. For
                                // example, ancestors A and B, parent P and code 100 append
                                // "A\B\P\100".
                                this.Provider["TreeNodePath"] = this.Provider["TreeNodePath"] + entityDataRow.ParentsEntityKeyDataPath[i] + "\\";
                            }
                            this.Provider["TreeNodePath"] = this.Provider["TreeNodePath"] + parent + "\\" + dwdm;
                        }
                    }
                    if ((int)this.Provider["Mode"] == 3) //编辑
                    {
                        base.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, string.Format("单例录入-{0}", "编辑"), string.Format("（Key:{0},Title:{1},NewTitle:{2}）", ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"], row.RowCaption), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                    }
                    else //新建
                    {
                        base.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, string.Format("单例录入-{0}", "新建"), string.Format("（Key:{0},Title:{1}）", row.EntityKeyData, row.RowCaption), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                    }

                    // After a successful save the log entry is written inside the transaction and
                    // Mode returns to 0.
                    this.Provider["Mode"] = 0;
                    this.Provider["AlertMessage"] = "保存成功！";
                }
            }
            catch (Exception e)
            {
                // On failure the exception message becomes the alert, and a form-level log entry
                // inside the transaction records the attempted edit or create.
                this.Provider["AlertMessage"] = e.Message;
                if ((int)this.Provider["Mode"] == 3)
                {
                    base.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.FormInfo, string.Format("单例录入-{0}", "编辑"), string.Format("（Key:{0},Title:{1}）", ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"]), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                }
                else
                {
                    base.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.FormInfo, string.Format("单例录入-{0}", "新建"), "", Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                }
            }
        }

        /// <param name="mode">0表示删除  1表示注销</param>
        /// <param name="isDeleteUser">true表示需要删除用户</param>
        private void _DeleteOrLogoutEntitys(int optType,int mode,bool isDeleteUser) {
            // optType sets the scope: 1 means direct children, 2 means all descendants, and any
            // other value means no children. Without a current entity, scope 1 covers root rows
            // and scope 2 every row. Each row is handled separately, and the current entity itself
            // is processed last.
            try
            {
                EntityViewDefine define = CreateEntityViewDefine();
                if(define == null)
                {
                    return;
                }
                IEntityQuery query = EntityUtil.NewEntityQuery(this.Context, define, GetQueryVersionDate());
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    IList<IDataRow> children = null;
                    if (optType == 1)
                    {
                        if (this.Provider["CurrentEntity"] == null)
                        {
                            children = table.GetRootRows();
                        }
                        else
                        {
                            children = table.GetChildRows(((EntityData)this.Provider["CurrentEntity"]).EntityId);
                        }
                    }
                    else if (optType == 2)
                    {
                        if (this.Provider["CurrentEntity"] == null)
                        {
                            children = table.GetAllRows();
                        }
                        else
                        {
                            children = table.GetAllChildRows(((EntityData)this.Provider["CurrentEntity"]).EntityId);
                        }
                    }
                    if (children != null)
                    {
                        foreach (IDataRow child in children)
                        {
                            this._DeleteOrLogoutOneRow(table.EntityTableDefine, child, mode, isDeleteUser);
                        }
                    }
                    if (this.Provider["CurrentEntity"] != null)
                    {
                        // The current entity is looked up again in the same table and processed
                        // after its children.
                        this._DeleteOrLogoutOneRow(table.EntityTableDefine, table.FindByEntityKey(((EntityData)this.Provider["CurrentEntity"]).EntityId), mode, isDeleteUser);
                    }

                    // With user deletion, the alert already holds the per-row user message, so the
                    // result text is appended; otherwise the result text replaces the alert.
                    if (isDeleteUser)
                    {
                        this.Provider["AlertMessage"] = this.Provider["AlertMessage"] + ((mode == 0) ? "实体删除成功！" : "实体注销成功！");
                    }
                    else
                    {
                        this.Provider["AlertMessage"] = (mode == 0) ? "实体删除成功！" : "实体注销成功！";
                    }
                }
            }
            catch (System.Exception e)
            {
                // Failures are logged outside the transaction, with the root node named when no
                // entity is selected. Rows handled before the exception stay committed.
                this.Provider["AlertMessage"] = e.Message;
                this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.FormInfo, (mode == 0) ? "单例录入-删除" : "单例录入-注销", string.Format("（Key:{0},Title:{1},Error:{2}）", (this.Provider["CurrentEntity"] == null) ? "根节点" : ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"], e.Message), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
            }
        }

        /// <param name="optType">0表示删除  1表示注销</param>
        /// <param name="isDeleteUser">true表示需要删除用户</param>
        private void _DeleteOrLogoutOneRow(TableDefine tableDefine, IDataRow aRow, int optType, bool isDeleteUser)
        {

            // Re-queries the single row by its select info, then deletes it (0) or revokes it (any
            // other value). Changes are committed at once, so each row is its own commit.
            IEntityQuery query = EntityUtil.NewEntityQuery(this.Context, CreateEntityViewDefine(), GetQueryVersionDate());
            query.MasterKeys.ParseString(aRow.EntitySelectInfo);
            IEntityTable tableToDelete = query.ExecuteQuery(this.Context);
            using (tableToDelete)
            {
                string rowKey = aRow.EntityKeyData;
                string rowTitle = aRow.RowCaption;

                if (optType == 0)
                {
                    tableToDelete.DeleteRow(rowKey);
                }
                else
                {
                    tableToDelete.RevokeRow(rowKey);
                }
                tableToDelete.CommitChanges(false);

                // Linked users are deleted one at a time. A failed deletion does not stop the
                // loop, and the alert shows whatever the last user processed set.
                if (isDeleteUser)    // 删除实体对应的用户信息
                {
                    var userIds = new List<int>();
                    Default.UserEntityLinkManager.getEntityLinkedUsersKey(rowKey, userIds);     // 获取实体对应的userId
                    if (userIds.Count > 0)
                    {
                        for (int i = 0; i < userIds.Count; i++)
                        {
                            try
                            {
                                com.miletra.authority.Integration.Default.ActorManager.deleteUser(Nep.Context.GetRolContext(this.Context).UserID, userIds[i]);  // 删除对应用户
                                this.Provider["AlertMessage"] = "删除用户成功，共删除" + userIds.Count + "个关联用户。";
                                this.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, "单例录入-删除单位下的用户", string.Format("（实体主键:{0},单位名称:{1},用户ID:{2}）", rowKey, rowTitle, userIds[i]), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                            }
                            catch (Exception)
                            {
                                this.Provider["AlertMessage"] = "当前用户没有删除指定用户的权限，删除失败";
                            }
                        }
                    }
                    else if (userIds.Count == 0)
                    {
                        this.Provider["AlertMessage"] = "删除用户失败，此实体下没有关联用户。";
                    }
                }

                // Log entries are written only for 0 and 1. The row key and title were captured
                // before the row was deleted or revoked.
                if (optType == 0)
                {
                    this.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, "单例录入-删除", string.Format("（Key:{0},Title:{1},FieldGroup:{2}）", rowKey, rowTitle, tableDefine.OwnerGroupID), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                }
                else if (optType == 1)
                {
                    this.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, "单例录入-注销", string.Format("（Key:{0},Title:{1},FieldGroup:{2}）", rowKey, rowTitle, tableDefine.OwnerGroupID), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                }
            }
        }

        /// <param name="SelectedEntityKeys">需要多选的实体的key集合</param>
        /// <param name="IsDeleteUser">true表示需要删除用户  false表示不必删除用户</param>
        private void BatchDelete(List<string> SelectedEntityKeys, bool IsDeleteUser)
        {
            // Deletes each selected key's row; this path never revokes. An exception stops at the
            // failing key, and rows before it are already committed.
            try
            {
                if (SelectedEntityKeys == null || SelectedEntityKeys.Count == 0)
                {
                    this.Provider["AlertMessage"] = "未选择任何单位，请检查！";

                    return;
                }

                EntityViewDefine define = CreateEntityViewDefine();
                if(define == null)
                {
                    return;
                }
                IEntityQuery query = EntityUtil.NewEntityQuery(this.Context, define, GetQueryVersionDate());
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    foreach (string key in SelectedEntityKeys)
                    {
                        _DeleteOrLogoutOneRow(table.EntityTableDefine, table.FindByEntityKey(key), 0, IsDeleteUser);
                    }
                    // The success message replaces any user-deletion message set for individual
                    // rows.
                    this.Provider["AlertMessage"] = "删除成功！";
                }
            }
            catch (System.Exception e)
            {
                this.Provider["AlertMessage"] = e.Message;
            }
        }
        #endregion

        #region 批量插入下级非实体数据

        /// <param name="EntityViewId">当前的单例录入视图ID</param>
        /// <param name="SelectedEntityKeyDatas">选择的实体Key集合</param>
        private void OnInsertBAGuide(int EntityViewId, string[] SelectedEntityKeyDatas)
        {
            // Builds a data source that links the selected entities of this page's table to the
            // table behind the chosen view. The batch then runs against the default view at the
            // current query date.
            EntityViewDefine vd = EntityUtil.GetEntityViewDefine(EntityViewId);
            IInsertEntityDataSource source = new VersionInsertEntityDataSource(Context, TableId, vd.TableID, SelectedEntityKeyDatas);
            using (InsertEntityBAT bat = new InsertEntityBAT(Context, CreateEntityViewDefine().ID, GetQueryVersionDate(), source))
            {
                bat.Execute();
                // The batch's execution report, one line per entry, becomes both the alert and the
                // log text.
                string execInfo = bat.GetExecuteInfo(Environment.NewLine);
                Provider["AlertMessage"] = execInfo;
                Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, "批量插入", execInfo, Nep.Context.GetRolContext(Context).UserID, "实体管理"));
            }
        }

        #endregion

        #region 实体上移下移

        private void _MoveUpOrDown(int mode)
        {
            try
            {
                // Swaps the order value of the selected entity with its previous sibling (mode 5)
                // or next sibling (any other mode), and commits both rows.
                EntityData currentEntity = (EntityData)Provider["CurrentEntity"];

                EntityViewDefine define = CreateEntityViewDefine();
                if(define == null)
                {
                    return;
                }
                IEntityQuery query = EntityUtil.NewEntityQuery(Context, define, GetQueryVersionDate());
                IEntityTable table = query.ExecuteReader(Context);
                using (table)
                {
                    IList<IDataRow> brotherRows = null;
                    // Siblings are the root rows for a top-level entity, otherwise the children of
                    // the last key in its tree path.
                    if (currentEntity.TreePath.Length == 0)
                    {
                        brotherRows = table.GetRootRows();
                    }
                    else
                    {
                        string p = currentEntity.TreePath.Last();
                        brotherRows = table.GetChildRows(p);
                    }

                    // The stored Index must still point at the same entity. If another row now
                    // sits there, the move is refused with a message.
                    IDataRow rowMove = brotherRows[currentEntity.Index];

                    if (rowMove.EntityKeyData != ((EntityData)Provider["CurrentEntity"]).EntityId)
                    {
                        this.Provider["AlertMessage"] = "没有选中实体";
                        return;
                    }

                    IEntityTable rowMoveTable;
                    {
                        IEntityQuery linkQuery = EntityUtil.NewEntityQuery(Context, define, GetQueryVersionDate());
                        linkQuery.MasterKeys.ParseString(rowMove.EntitySelectInfo);
                        rowMoveTable = linkQuery.ExecuteQuery(Context);
                    }

                    using (rowMoveTable)
                    {
                        IDataRow moveRow = rowMoveTable.GetAllRows()[0];

                        IEntityTable anotherTable;
                        {
                            IEntityQuery anotherQuery = EntityUtil.NewEntityQuery(Context, define, GetQueryVersionDate());
                            // Moving up from index 0, or down from the last index, has no sibling.
                            // The resulting index exception ends up in the catch and is reported
                            // as the alert.
                            anotherQuery.MasterKeys.ParseString(mode == 5 ? brotherRows[currentEntity.Index - 1].EntitySelectInfo : brotherRows[currentEntity.Index + 1].EntitySelectInfo);
                            anotherTable = anotherQuery.ExecuteQuery(Context);
                        }


                        using (anotherTable)
                        {
                            IDataRow anotherRow = anotherTable.GetAllRows()[0];

                            //移动
                            string tmp = moveRow.GetAsString(rowMoveTable.SingleOrderByFieldIndex);
                            // The two single order-by values are swapped through a temporary copy.
                            // For example, order values 3 and 4 become 4 and 3.
                            FieldDefineHelper.SetValue(moveRow, rowMoveTable.EntityTableDefine, rowMoveTable.SingleOrderByFieldIndex, anotherRow.GetAsString(anotherTable.SingleOrderByFieldIndex), GetQueryVersionDate(), false, Context);
                            FieldDefineHelper.SetValue(anotherRow, anotherTable.EntityTableDefine, anotherTable.SingleOrderByFieldIndex, tmp, GetQueryVersionDate(), false, Context);
                            // Each table is committed separately: the moved row first, then its
                            // sibling.
                            rowMoveTable.CommitChanges(false);
                            anotherTable.CommitChanges(false);

                            // Mode is set to 6 after a successful move.
                            Provider["Mode"] = 6;

                            this.Provider["AlertMessage"] = mode == 5 ? "上移成功" : "下移成功";
                            this.Context.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.RowInfo, string.Format("单例录入-{0}", mode == 5 ? "上移" : "下移"), string.Format("（Key:{0},Title:{1}）", ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"]), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // On failure the exception message becomes the alert, and a form-level entry
                // naming the direction is logged outside the transaction.
                this.Provider["AlertMessage"] = e.Message;
                this.Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.FormInfo, string.Format("单例录入-{0}", mode == 5 ? "上移" : "下移"), string.Format("（Key:{0},Title:{1}）", ((EntityData)this.Provider["CurrentEntity"]).EntityId, this.Provider["CurrentEntityTitle"]), Nep.Context.GetRolContext(this.Context).UserID, "实体管理"));
            }

        }

        #endregion
    }
}
