/*
 * Manages merging and splitting of data areas by handing work to collaborators it obtains at
 * construction: an area manager, a runtime data-area controller, a merge/detach helper, a data
 * assist, a view controller and a table-definitions controller. Most public methods pass their
 * arguments to one of these unchanged and return its result. The logic it adds itself is gathering
 * forms and tables for a task by walking its root form groups, and turning forms into
 * DuplicateDataDefine rows. It also has InitAllTable, which creates or empties a per-area copy of
 * every defined table and adds primary keys to new copies. ActiveDataAreaDefine relies on
 * InitAllTable finishing before it marks and saves an area as active.
 */
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.BLL
{
    internal class DataMergeNDetachManager : IDataMergeNDetachManager
    {
        //数据域业务管理器
        IAreaManager _areaManager;

        /// <summary>
        /// Runtime data-area controller from the data definitions factory. It serves area listing,
        /// deactivation and lookup by code.
        /// </summary>
        private IDataAreaRuntimeManager _dataAreaRuntimeManager;
        //业务处理接口
        private IDataMergeNDetach _dataMergeNDetach;

        /// <summary>
        /// The only use of this helper is GetTableDefineByTableId, which looks a table definition
        /// up by its ID.
        /// </summary>
        private IDataAssist _dataAssist;

        /// <summary>
        /// Source of the root form groups of a task and of the forms inside each group.
        /// </summary>
        private IRunTimeViewController _runtimeViewController;

        /// <summary>
        /// Supplies the table definitions attached to a form. The task-wide table and form queries
        /// below use it.
        /// </summary>
        private IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController;

        IContext _localRolContext;
        /// <summary>
        /// Method DataMergeNDetachManager
        /// </summary>
        public DataMergeNDetachManager(IContext rolContext)
        {
            _localRolContext = rolContext;

            if (_areaManager == null)
            {
                // Used only by GetTableFullName, which leaves the rule for building full table
                // names to the area manager.
                _areaManager = AreaManagerFactory.NewInstance();
            }

            if (_dataAreaRuntimeManager == null)
            {
                _dataAreaRuntimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            }
            if (_dataMergeNDetach == null)
            {
                // Created directly rather than through a factory. The merge, cover, detach and
                // SQL-building methods further down forward to this object.
                _dataMergeNDetach = new DataMergeNDetach();
            }

            if (_dataAssist == null)
            {
                // This is the only collaborator built from the passed context. The others come
                // from parameterless factories or a plain constructor.
                _dataAssist = DefaultDataAccessProvider.NewDataAssist(rolContext);
            }

            if (_runtimeViewController == null)
            {
                _runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            }

            if (_dataDefinitionsRuntimeController == null)
            {
                _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            }
        }



        /// <summary>
        /// 获取所有的数据域
        /// </summary>
        /// <returns></returns>
        public List<DataAreaDefine> GetAllDataAreas()
        {
            // Returns the controller's list as is, with no filtering by task or state.
            return _dataAreaRuntimeManager.GetAllDataAreas();
        }

        /// <summary>
        /// 禁用数据域
        /// </summary>
        /// <param name="mDataAreaDefine"></param>
        public void DeactiveDataAreaDefine(DataAreaDefine mDataAreaDefine)
        {
            // Deactivation only goes through the controller and leaves the area tables alone.
            // Activation, in contrast, prepares and truncates tables.
            _dataAreaRuntimeManager.DeactivateDataArea(mDataAreaDefine);
        }

        /// <summary>
        /// 获取当前环境下存在的所有当前任务下的所有表单的的表名信息
        /// </summary>
        /// <returns></returns>
        public List<DuplicateDataDefine> GetFormDefines(int taskId)
        {
            // Forms come in root-group order and then in the order each group returns them, so the
            // output rows keep that order.
            List<FormDefine> allFDefines = GetAllFromDefinesByTaskId(taskId);
            List<DuplicateDataDefine> duplicateDefines = new List<DuplicateDataDefine>();
            DuplicateDataDefine diffData;
            foreach (FormDefine fDefine in allFDefines)
            {
                diffData = new DuplicateDataDefine();
                diffData.Code = fDefine.Code;
                // The conversion throws for form types it does not map, so a single such form
                // fails the whole call and no partial list comes back.
                diffData.DataType = FormType2DataObjectType(fDefine.FormType);
                diffData.Name = fDefine.Title;
                // Every row starts as Skip. Id, the table names, TempCode and DuplicateType keep
                // their default values for the caller to fill in.
                diffData.OperateType = DataMergeType.Skip;
                duplicateDefines.Add(diffData);
            }
            return duplicateDefines;
        }

        /// <summary>
        /// Flattens the forms of every root group of the task into one list. Unlike
        /// GetAllTableDefinesByTaskId, it does not add the groups of task 0.
        /// </summary>
        public List<FormDefine> GetAllFromDefinesByTaskId(int taskId)
        {
            List<FormDefine> fDefineList = new List<FormDefine>();

            IList<FormGroup> rootGroups = new List<FormGroup>();
            rootGroups = _runtimeViewController.QueryRootGroupsByTask(taskId);

            IList<FormDefine> allForms = new List<FormDefine>();
            foreach (FormGroup rootGroup in rootGroups)
            {
                // Each group's result replaces allForms, and its items are copied into the output
                // first. Forms from earlier groups are therefore kept.
                allForms = _runtimeViewController.GetAllFormsInGroup(rootGroup.ID);
                foreach (FormDefine fDefine in allForms)
                {
                    fDefineList.Add(fDefine);
                }
            }
            return fDefineList;
        }

        /// <summary>
        /// 获取当前任务下的所有的表定义对象
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public List<TableDefine> GetAllTableDefinesByTaskId(int taskId)
        {
            List<TableDefine> tableDefines = new List<TableDefine>();
            IList<FormGroup> rootGroups = new List<FormGroup>();
            IList<FormGroup> templetRootGroups = new List<FormGroup>();
            rootGroups = _runtimeViewController.QueryRootGroupsByTask(taskId);
            // Root groups of task 0 are read as well. The tables of their forms are appended after
            // those of the requested task, and no duplicates are removed.
            templetRootGroups = _runtimeViewController.QueryRootGroupsByTask(0);
            IList<FormDefine> allForms = new List<FormDefine>();
            foreach (FormGroup rootGroup in rootGroups)
            {
                allForms = _runtimeViewController.GetAllFormsInGroup(rootGroup.ID);
                foreach (FormDefine fDefine in allForms)
                {
                    // One form can yield several table definitions, and all of them are appended.
                    var formList = _dataDefinitionsRuntimeController.QueryTableDefineByForm(fDefine.ID);
                    foreach (TableDefine t in formList)
                    {
                        tableDefines.Add(t);
                    }
                }
            }
            // This second pass repeats the first one, but over the task 0 groups collected above.
            foreach (FormGroup rootGroup in templetRootGroups)
            {
                allForms = _runtimeViewController.GetAllFormsInGroup(rootGroup.ID);
                foreach (FormDefine fDefine in allForms)
                {
                    var formList = _dataDefinitionsRuntimeController.QueryTableDefineByForm(fDefine.ID);
                    foreach (TableDefine t in formList)
                    {
                        tableDefines.Add(t);
                    }
                }
            }
            return tableDefines;
        }


        /// <summary>
        /// 判断是否是重复的数据
        /// </summary>
        /// <param name="table"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static bool IsRedundantData(IEntityTable table, String data)
        {
            for (int j = 0; j < table.Count; j++)
            {
                IDataRow fillRow = table[j];
                string rowData = fillRow.GetAsString(1);
                if (rowData.Equals(data))
                {
                    return true;
                }


            }
            return false;
        }

        /// <summary>
        /// 各种表单类型到最基本类型的转换
        /// </summary>
        /// <param name="ft"></param>
        /// <returns></returns>
        private static DataObjectType FormType2DataObjectType(FormType ft)
        {
            // Formula and Db forms count as Form. Mapping, Tfm and Folder forms count as File.
            switch (ft)
            {
                case FormType.Formula:
                    return DataObjectType.Form;
                case FormType.Db:
                    return DataObjectType.Form;
                case FormType.Mapping:
                    return DataObjectType.File;
                case FormType.Tfm:
                    return DataObjectType.File;
                case FormType.Folder:
                    return DataObjectType.File;
                default:
                    // Any other form type, including values added to the enum later, raises a
                    // plain Exception. GetFormDefines lets it propagate.
                    throw new Exception("表单类型不明确。");
            }
        }


        /// <summary>
        /// 创建一个新的数据域定义对象，该对象的属性值与待创建的数据域处于相同的状态
        /// </summary>
        /// <param name="dataAreaProperty">新数据域的静态属性</param> 
        /// <param name="newDataAreaCode">新数据域的code</param> 
        /// <param name="newDataAreaTitle">新数据域的title</param> 
        /// <returns></returns>
        public DataAreaDefine CreateNewDataAreaDefine(DataAreaProperty dataAreaProperty, string newDataAreaCode, string newDataAreaTitle)
        {
            // The helper only builds the area object here. Storing it is a separate step done by
            // InsertDataAreaDefine.
            return _dataMergeNDetach.CreateNewDataArea(dataAreaProperty, newDataAreaCode, newDataAreaTitle);
        }

        /// <summary>
        /// 根据数据域的title查询数据域对象
        /// </summary>
        /// <param name="dataAreaTitle"></param>
        /// <returns></returns>
        public DataAreaDefine QueryDataAreaByTitle(string dataAreaTitle)
        {
            // Lookup by title goes through the merge/detach helper, while lookup by code below
            // uses the runtime controller.
            return _dataMergeNDetach.QueryDataAreaByTitle(dataAreaTitle);
        }

        /// <summary>
        /// 根据数据域的Code查询数据域对象
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public DataAreaDefine QueryDataAreaByCode(string dataAreaCode)
        {
            return _dataAreaRuntimeManager.QueryDataAreaByCode(dataAreaCode);
        }

        /// <summary>
        /// 在数据库中存储新的数据域对象
        /// </summary>
        /// <param name="rolContext">rol上下文对象</param>
        /// <param name="newDataAreaDefine">新的数据域对象</param>
        /// <returns></returns>
        public bool InsertDataAreaDefine(IContext rolContext, DataAreaDefine newDataAreaDefine)
        {
            // A new auth-checked controller is built from the context argument on every call. The
            // context given to the constructor is not used here.
            IRunTimDataAreaCtrlWithAuth runTimDataAreaCtlWithAuth = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(rolContext);
            // A positive affected count means success. For example, 1 gives true and 0 gives
            // false.
            return runTimDataAreaCtlWithAuth.InsertDataArea(newDataAreaDefine) > 0;
        }

        /// <summary>
        /// 激活数据域对象
        /// </summary>
        /// <param name="newDataAreaDefine">激活的数据域</param>
        public void ActiveDataAreaDefine(DataAreaDefine newDataAreaDefine)
        {
            // An area that is already active returns at once, so its tables are not truncated a
            // second time.
            if (newDataAreaDefine.Active)
            {
                return;
            }
            // Tables are prepared and emptied first. The flag is set and saved only after
            // InitAllTable returns, so an exception there leaves the area inactive in memory and
            // in storage.
            InitAllTable(newDataAreaDefine, true);
            newDataAreaDefine.InteralSetActive(true);
            // Saves the area, now flagged active, through the merge/detach helper.
            _dataMergeNDetach.UpdateDataArea(newDataAreaDefine);
        }



        /// <summary>
        ///  初始化表,将原来的表中的数据清除
        /// </summary>
        /// <param name="area">数据域</param>
        /// <param name="clearData">是否清除数据</param>
        public void InitAllTable(DataAreaDefine area, Boolean clearData)
        {
            // Takes a fresh controller from the factory instead of the field and reads every table
            // definition, not only those of one task.
            IDataDefinitionsRuntimeController dataDefMrg = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //表定义列表
            var tableDefines = dataDefMrg.GetAllTableDefine();
            // For area code A1 and table T, a Configuration area gives A1_T, and any other area
            // type gives A1.T.
            String prefix = area.Code + (area.AreaType == DataAreaType.Configuration ? "_" : ".");
            // Database access comes from the current application context, not from the context
            // given to the constructor.
            IDao dao = AppUtils.CurrentContext.Dao;
            // Holds the full prefixed names, so the key pass can match them against prefix +
            // table.Code.
            HashSet<String> createdTables = new HashSet<String>();
            foreach (TableDefine table in tableDefines)
            {
                // Every table definition is checked against its per-area name.
                string newTableName = prefix + table.Code;
                // Note that an existing table is truncated only when clearData is true.
                if (dao.ExistsTable(newTableName))
                {
                    if (clearData)
                    {
                        // Truncation touches only the per-area copy. The base table named by
                        // table.Code is never emptied here.
                        dao.ExecuteNonQuery("truncate table " + newTableName);
                    }
                }
                else if (dao.ExistsTable(table.Code))
                {
                    // The always-false condition copies the column layout of the base table with
                    // no rows. A definition with neither an area table nor a base table is
                    // skipped.
                    dao.ExecuteNonQuery(" create table " + newTableName + " as select * from " + table.Code + " where 1=0 ");
                    createdTables.Add(newTableName);
                }
            }
            // Keys are added only to the area tables that were newly created above.
            if (createdTables.Count > 0)
            {
                // Placeholders are the table, the key name and the column list. For area A1 (not
                // Configuration), table T and key columns C1 and C2, the result is alter table
                // A1.T add constraint A1_PK_T primary key (C1,C2).
                const String sqlPlm = "alter table {0} add constraint {1} primary key ({2})";
                StringBuilder fieldsText = new StringBuilder();

                foreach (TableDefine table in tableDefines)
                {
                    // Tables without business key fields get no key. Area tables that already
                    // existed before this call also get none.
                    if (table.BizKeyFieldCount != 0 && createdTables.Contains(prefix + table.Code))
                    {
                        // The builder is shared across tables, so it is emptied here to keep the
                        // previous table's columns out.
                        fieldsText.Length = 0;
                        String realtableName = prefix + table.Code;
                        // The key name is cut to 30 characters. For example, A1_ plus PK_
                        // plus a 26-character code gives 32 characters, which becomes 30. Two long
                        // codes can end up with the same key name.
                        String keyname = area.Code + "_PK_" + table.Code;
                        if (keyname.Length > 30)
                        {
                            keyname = keyname.Substring(0, 30);
                        }
                        foreach (int fieldId in table.BizKeyFieldsID)
                        {
                            // Each key field ID is resolved to its definition to get the column
                            // name, and the columns keep the order of BizKeyFieldsID.
                            FieldDefine fd = dataDefMrg.QueryFieldDefine(fieldId);
                            fieldsText.Append(fd.FieldName).Append(",");
                        }
                        // Drops the trailing comma, so C1,C2, becomes C1,C2.
                        fieldsText.Length -= 1;

                        try
                        {
                            dao.ExecuteNonQuery(String.Format(sqlPlm, realtableName, keyname, fieldsText.ToString()));
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }


        /// <summary>
        /// 根据表Id获取表定义对象
        /// </summary>
        /// <param name="tableId">表ID号</param>
        public TableDefine GetTableDefineByTableId(int tableId)
        {
            // Looked up through the data assist built from the constructor's context.
            return _dataAssist.GetTableByID(tableId);
        }

        /// <summary>
        /// 根据表单Id获取当前登陆用户条线下的所有表定义对象
        /// </summary>
        /// <param name="formId">表单Id</param>
        /// <returns></returns>
        public List<TableDefine> QueryTableDefinesByFormId(int formId)
        {
            List<TableDefine> tableDefines = new List<TableDefine>();
            // Results are copied into a new list, so callers can change it without touching the
            // controller's collection.
            foreach (TableDefine tDefine in _dataDefinitionsRuntimeController.QueryTableDefineByForm(formId))
            {
                tableDefines.Add(tDefine);
            }
            return tableDefines;
        }

        /// <summary>
        /// Returns the form's table whose TaskId matches. A later match overwrites an earlier one,
        /// and with no match a new TableDefine is returned rather than null.
        /// </summary>
        public TableDefine QueryTableDefineByTaskIdNPeriodNFormId(int taskId, String period, int formId)
        {
            TableDefine tableDef = new TableDefine();
            foreach (TableDefine tDefine in _dataDefinitionsRuntimeController.QueryTableDefineByForm(formId))
            {
                if (tDefine.TaskId == taskId)
                {
                    tableDef = tDefine;
                }
            }
            return tableDef;
        }

        /// <summary>
        /// 取得表的全名
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public String GetTableFullName(String dataAreaCode, String tableName)
        {
            // The area manager decides how the area code and table name are combined.
            return this._areaManager.GetFullName(dataAreaCode, tableName);
        }

        /// <summary>
        /// 从指定任务下获取表单列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="formType"></param>
        /// <returns></returns>
        public List<FormDefine> GetAllFormDefineByType(int taskId, FormType formType)
        {
            // Only forms of the given formType are returned.
            IList<FormDefine> selectedForms = _runtimeViewController.QueryAllFormDefinesByTask(taskId);
            List<FormDefine> fDefines = new List<FormDefine>();
            foreach (FormDefine fDefine in selectedForms)
            {
                // Matching is by exact enum value, and the task's own order of forms is kept.
                if (fDefine.FormType == formType)
                {
                    fDefines.Add(fDefine);
                }
            }
            return fDefines;
        }

        /// <summary>
        /// GetDuplicacyDWCodeSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODE"></param>
        /// <param name="DWMCCODE"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetDuplicacyDWCodeSets(IList<FieldItem> fieldItems, String DWZDMCODE, String DWMCCODE, String originalTableName, String targetTableName)
        {
            // Passed on unchanged. The list of code/name pairs comes straight from the
            // merge/detach helper.
            return _dataMergeNDetach.GetDuplicacyDWCodeSets(fieldItems, DWZDMCODE, DWMCCODE, originalTableName, targetTableName);
        }

        /// <summary>
        /// GetDuplicacyCorpSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="DWMCCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="SplittedDWCODEList"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, String DWZDMCODEName, String DWMCCODEName, String originalTableName, String targetTableName, IList<IEnumerable<String>> SplittedDWCODEList)
        {
            // This overload passes unit codes as a list of code groups. The next one passes a temp
            // table name instead.
            return _dataMergeNDetach.GetDuplicacyCorpSets(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, SplittedDWCODEList);
        }

        /// <summary>
        /// GetDuplicacyCorpSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="DWMCCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="Temp_TableName"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, String DWZDMCODEName, String DWMCCODEName, String originalTableName, String targetTableName, String Temp_TableName)
        {
            // Same lookup as above, with the unit codes supplied through the named temp table.
            return _dataMergeNDetach.GetDuplicacyCorpSets(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, Temp_TableName);
        }

        /// <summary>
        /// GetNonDuplicacyCorpSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODE"></param>
        /// <param name="DWMCCODE"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, String DWZDMCODE, String DWMCCODE, String originalTableName, String targetTableName)
        {
            // Counterpart of GetDuplicacyDWCodeSets with the same five arguments, forwarded as is.
            return _dataMergeNDetach.GetNonDuplicacyCorpSets(fieldItems, DWZDMCODE, DWMCCODE, originalTableName, targetTableName);
        }

        /// <summary>
        /// GetNonDuplicacyCorpSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="DWMCCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="SplittedDWCODEList"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, String DWZDMCODEName, String DWMCCODEName, String originalTableName, String targetTableName, IList<IEnumerable<String>> SplittedDWCODEList)
        {
            // This overload takes the codes as a list of code groups, like the matching
            // GetDuplicacyCorpSets overload.
            return _dataMergeNDetach.GetNonDuplicacyCorpSets(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, SplittedDWCODEList);
        }

        /// <summary>
        /// GetNonDuplicacyCorpSets
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="DWMCCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="Temp_TableName"></param>
        /// <returns></returns>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, String DWZDMCODEName, String DWMCCODEName, String originalTableName, String targetTableName, String Temp_TableName)
        {
            // This overload takes the codes through a temp table instead.
            return _dataMergeNDetach.GetNonDuplicacyCorpSets(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, Temp_TableName);
        }

        /// <summary>
        /// 非重复数据域拆分
        /// </summary>
        /// <param name="fieldItems">表出参FieldItems</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        public void DataAreaDetach(IList<FieldItem> fieldItems, String originalTableName, String targetTableName)
        {
            // No return value, so success or failure is only visible through what the helper
            // throws.
            _dataMergeNDetach.DataAreaDetach(fieldItems, originalTableName, targetTableName);
        }


        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="fieldItems">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        /// <param name="Temp_TableName">dwTemp表名</param>
        public void DuplicateDWCover(IList<FieldItem> fieldItems, String DWZDMCODEName, String originalTableName, String targetTableName, String Temp_TableName)
        {
            // This overload reads the unit codes from a temp table and returns nothing.
            _dataMergeNDetach.DuplicateDWCover(fieldItems, DWZDMCODEName, originalTableName, targetTableName, Temp_TableName);
        }

        /// <summary>
        /// DuplicateDWCover
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="DWCODEList"></param>
        public bool DuplicateDWCover(IList<FieldItem> fields, String DWZDMCODEName, String originalTable, String targetTable, IList<string> DWCODEList)
        {
            // This overload takes the unit codes as a list and passes back the helper's bool.
            return _dataMergeNDetach.DuplicateDWCover(fields, DWZDMCODEName, originalTable, targetTable, DWCODEList);
        }

        /// <summary>
        /// DuplicateDWCoverKeepTreeStruct
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="Temp_TableName"></param>
        /// <param name="SJDWCODE"></param>
        public void DuplicateDWCoverKeepTreeStruct(IList<FieldItem> fieldItems, String DWZDMCODEName, String originalTableName, String targetTableName, String Temp_TableName, String SJDWCODE)
        {
            // Same arguments as the temp-table cover, plus SJDWCODE, and all are passed to the
            // helper in this order.
            _dataMergeNDetach.DuplicateDWCoverKeepTreeStruct(fieldItems, DWZDMCODEName, originalTableName, targetTableName, Temp_TableName, SJDWCODE);
        }

        /// <summary>
        /// 覆盖
        /// </summary>
        /// <param name="fieldItems">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="SQCODEName">SQCODE Field</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        /// <param name="Temp_TableName">dwTemp表名</param>
        /// <param name="period">当前期间</param>
        public bool DuplicateTableCover(IList<FieldItem> fieldItems, String DWZDMCODEName, String SQCODEName, String originalTableName, String targetTableName, String Temp_TableName, String period)
        {
            // Covers table data using the temp table of unit codes and the period, and returns the
            // helper's bool.
            return _dataMergeNDetach.DuplicateTableCover(fieldItems, DWZDMCODEName, SQCODEName, originalTableName, targetTableName, Temp_TableName, period);
        }

        /// <summary>
        /// 覆盖文本区域数据
        /// </summary>
        /// <param name="fieldItems">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="SQCODEName">SQCODE Field</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        /// <param name="dwCodeList">DWZDM集合</param>
        /// <param name="period">当前期间</param>
        public bool TextTableCover(IList<FieldItem> fieldItems, String DWZDMCODEName, String SQCODEName, String originalTableName, String targetTableName, IList<String> dwCodeList, String period)
        {
            // Text-area counterpart of the table cover that takes a list of unit codes instead of
            // a temp table.
            return _dataMergeNDetach.TextTableCover(fieldItems, DWZDMCODEName, SQCODEName, originalTableName, targetTableName, dwCodeList, period);
        }

        /// <summary>
        /// DuplicateTableMerge
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <returns></returns>
        public bool DuplicateTableMerge(IList<FieldItem> fields, String originalTable, String targetTable)
        {
            // Short overload that needs only the fields and the two table names.
            return _dataMergeNDetach.DuplicateTableMerge(fields, originalTable, targetTable);
        }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="fieldItems">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="SQCODEName">SQCODE Field</param>
        /// <param name="originalTableName">原始表名</param>
        /// <param name="targetTableName">目标表名</param>
        /// <param name="Temp_TableName">dwTemp表名</param>
        /// <param name="period">当前期间</param>
        public bool DuplicateTableMerge(IList<FieldItem> fieldItems, String DWZDMCODEName, String SQCODEName, String originalTableName, String targetTableName, String Temp_TableName, String period)
        {
            // Full overload that uses the unit and SQ field names, the temp table and the period,
            // and is forwarded as is.
            return _dataMergeNDetach.DuplicateTableMerge(fieldItems, DWZDMCODEName, SQCODEName, originalTableName, targetTableName, Temp_TableName, period);
        }

        /// <summary>
        /// CheckNCreateTable
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="tableName"></param>
        public void CheckNCreateTable(IList<FieldItem> fields, String tableName)
        {
            // Passed to the helper, which does the check and create work for tableName.
            _dataMergeNDetach.CheckNCreateTable(fields, tableName);
        }

        /// <summary>
        /// 获取表add SQL
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        public string GetTableInsertSql(IList<FieldItem> fields, String originalTable, String targetTable)
        {
            // Returns SQL text without running it. This overload takes no unit or period filter.
            return _dataMergeNDetach.GetTableInsertSql(fields, originalTable, targetTable);
        }

        /// <summary>
        /// 获取表add SQL
        /// </summary>
        /// <param name="fields">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="SQCODEName">SQCODE Field</param>
        /// <param name="originalTable">原始表名</param>
        /// <param name="targetTable">目标表名</param>
        /// <param name="TEMP_TableName">DWDM暂存表</param>
        /// <param name="period">当前期间</param>
        public String GetTableInsertSql(IList<FieldItem> fields, String DWZDMCODEName, String SQCODEName, String originalTable, String targetTable, String TEMP_TableName, String period)
        {
            // Returns SQL text only. Units here come from the temp table argument.
            return _dataMergeNDetach.GetTableInsertSql(fields, DWZDMCODEName, SQCODEName, originalTable, targetTable, TEMP_TableName, period);
        }

        /// <summary>
        /// 获取表add SQL
        /// </summary>
        /// <param name="fields">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="SQCODEName">SQCODE Field</param>
        /// <param name="originalTable">原始表名</param>
        /// <param name="targetTable">目标表名</param>
        /// <param name="DWCODEList">表出参目标表DWZDM集合</param>
        /// <param name="period">当前期间</param>
        public String GetTableInsertSql(IList<FieldItem> fields, String DWZDMCODEName, String SQCODEName, String originalTable, String targetTable, IList<String> DWCODEList, String period)
        {
            // Returns SQL text only. Units here come from the DWCODEList argument.
            return _dataMergeNDetach.GetTableInsertSql(fields, DWZDMCODEName, SQCODEName, originalTable, targetTable, DWCODEList, period);
        }

        /// <summary>
        /// GetTableDeleteSql
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="SQCODEName"></param>
        /// <param name="targetTable"></param>
        /// <param name="DWCODEList"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public String GetTableDeleteSql(IList<FieldItem> fields, String DWZDMCODEName, String SQCODEName, String targetTable, IList<String> DWCODEList, String period)
        {
            // Delete-side counterpart of the list-based insert overload, with the same unit and
            // period arguments except the original table.
            return _dataMergeNDetach.GetTableDeleteSql(fields, DWZDMCODEName, SQCODEName, targetTable, DWCODEList, period);
        }

        /// <summary>
        /// 获取主键SQL
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="DWCODEList"></param>
        public string GetFMDMInsertSql(IList<FieldItem> fields, String DWZDMCODEName, String originalTable, String targetTable, IList<String> DWCODEList)
        {
            // Returns insert SQL for the codes in DWCODEList. Nothing is run here.
            return _dataMergeNDetach.GetFMDMInsertSql(fields, DWZDMCODEName, originalTable, targetTable, DWCODEList);
        }

        /// <summary>
        /// 获取主键SQL
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="Temp_TableName"></param>
        public string GetFMDMInsertSql(IList<FieldItem> fields, String DWZDMCODEName, String originalTable, String targetTable, String Temp_TableName)
        {
            // Same as above, with the codes taken from the temp table.
            return _dataMergeNDetach.GetFMDMInsertSql(fields, DWZDMCODEName, originalTable, targetTable, Temp_TableName);
        }

        /// <summary>
        /// 获取主键SQL
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="targetTable"></param>
        /// <param name="DWCODEList"></param>
        public string GetFMDMDeleteSql(IList<FieldItem> fields, String DWZDMCODEName, String targetTable, IList<String> DWCODEList)
        {
            // Returns the delete SQL for the codes in the list, for use alongside the list-based
            // insert above.
            return _dataMergeNDetach.GetFMDMDeleteSql(fields, DWZDMCODEName, targetTable, DWCODEList);
        }


        /// <summary>
        /// 查询当前登陆条线下的所有明细数据域对象
        /// </summary>
        /// <param name="fields">表出参FieldItems</param>
        /// <param name="DWZDMCODEName">DWZDM Field</param>
        /// <param name="DWMCCODEName">DWMC Field</param>
        /// <param name="targetTable">目标表名</param>
        /// <returns></returns>
        public List<CodeNameSet> QueryFMDMDetailByDataAreaCode(IList<FieldItem> fields, String DWZDMCODEName, String DWMCCODEName, String targetTable)
        {
            // Returns the helper's code/name pairs read from targetTable using the two given field
            // names.
            return _dataMergeNDetach.QueryFMDMDetailByDataAreaCode(fields, DWZDMCODEName, DWMCCODEName, targetTable);
        }
    }
}
