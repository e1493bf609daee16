/*
 * Pushes one report period's data for a set of units to an external web service, and finds units
 * by a code field, using field mappings read from the WstzConfigReader configuration.
 * SynUploadData reads the "mapping" tags and resolves each to a FieldDefine. It loads the rows
 * through GetDataTable, then sends one XML element per row and logs each call. GetDataTable,
 * FindUnit and the private helpers split a task's master entities into its period view (the first
 * one that IsPeriodEntity accepts) and its unit view (the first one it rejects). Both the send and
 * FindUnit key units by the trailing ten characters of the code field mapped under "dwzdm".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using com.miletra.period;
using com.miletra.expression.common;
using System.Collections;
using System.Xml;
using CaltaFen.ROL.Definitions;
using System.Globalization;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    ///  数据同步接口类
    /// </summary>
    public class UploadSynData : IUploadSynData
    {
        #region 构造函数
        public UploadSynData()
        {

        }
        #endregion

        /// <summary>
        /// Reads the "datasynaction" attribute of the "param" tag on every get. A missing or empty
        /// value gives 0, and so does any failure to read or parse it, because the catch swallows
        /// the exception.
        /// </summary>
        public int DataSynAction
        {
            get
            {
                try
                {
                    WstzConfigReader reader = new WstzConfigReader();
                    string datasynactionstr = reader.GetSingleAttrValue("param", "datasynaction");
                    if (string.IsNullOrEmpty(datasynactionstr))
                    {
                        return 0;//同步数据
                    }
                    return Convert.ToInt32(datasynactionstr);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 同步上报数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="task">任务id</param>
        /// <param name="period">报表时期</param>
        /// <param name="dataarea">数据域</param>
        /// <param name="entityKeys">单位主键</param>
        /// <param name="dwzdmlen">单位代码长度</param>
        public int SynUploadData(IContext context, int task, string period, string dataarea, List<string> entityKeys, int dwzdmlen)
        {
            // Only the period that equals this PeriodWrapper's string form is synced, and it is
            // built from the previous calendar year. Any other period returns 2 before any
            // configuration is read.
            PeriodWrapper currentperiod = new PeriodWrapper(DateTime.Now.Year - 1, 1, 1);
            if (period != currentperiod.ToString())//只同步上年数据
            {
                return 2;
            }

            // The unit code is later cut at offset dwzdmlen - 10. Values below 10 would make that
            // offset negative, so they stop here with 0.
            if (dwzdmlen < 10)//如果单位代码小于10不做同步
            {
                return 0;
            }
            string sendstr = "";//发送字符串
            WstzConfigReader reader = new WstzConfigReader();
            // mappings goes from config code to field ID, and mappings2 is the reverse lookup used
            // when building each row. Dictionary.Add throws if two mapping tags share a code, or
            // if two of them resolve to the same field ID.
            IDictionary<string, string> mappings = new Dictionary<string, string>();//解析映射关系文件
            IDictionary<string, string> mappings2 = new Dictionary<string, string>();//解析映射关系文件(反向查询)
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            List<FieldDefine> fieldlist = new List<FieldDefine>();
            IDataDefinitionsRuntimeController runTimeController = manager.GetRuntimeController();
            // Every mapping must resolve. An empty or zero mapfieldid, or an ID with no field
            // definition, aborts the whole sync with 0 before any data is queried.
            XmlNodeList mprs = reader.GetAllTags("mapping");
            FieldDefine dwzdm_fieldsDefine = null;
            for (int i = 0; i < mprs.Count; i++)
            {
                string field = mprs[i].Attributes["code"].InnerText;
                int mapfieldid = String.IsNullOrEmpty(mprs[i].Attributes["mapfieldid"].Value) ? 0 : Convert.ToInt32(mprs[i].Attributes["mapfieldid"].Value);
                if (mapfieldid == 0)
                {
                    mappings.Add(field, "0");
                    return 0;//映射不完整
                }
                FieldDefine fieldDefine = runTimeController.QueryFieldDefine(mapfieldid);//根据Id在现在的系统中找到字段
                if (fieldDefine == null)
                {
                    mappings.Add(field, "0");
                    return 0;//没有找到映射
                }
                // Every resolved field, the "dwzdm" one included, goes into the query column list
                // so that each row carries the unit code as well as the data values.
                fieldlist.Add(fieldDefine);
                if (field != "dwzdm")
                {
                    mappings.Add(field, fieldDefine.ID.ToString(CultureInfo.InvariantCulture));
                    mappings2.Add(fieldDefine.ID.ToString(CultureInfo.InvariantCulture), field);
                }
                else
                {
                    // The "dwzdm" field is kept apart from mappings. It becomes the element id
                    // instead of an attribute, and without it the method returns 0.
                    dwzdm_fieldsDefine = fieldDefine;
                }
            }
            if (dwzdm_fieldsDefine == null)
            {
                return 0;
            }
            // A null result (task not defined) or an empty table both end the sync with 0, so 1 is
            // returned only when at least one row was processed.
            IDataTable entityTable = GetDataTable(context, task, period, dataarea, entityKeys,fieldlist);
            if (entityTable == null||entityTable.Count<=0)
            {
                return 0;
            }

            string str = "";
            czreport service = WstzServicesManager.DataServices();
            // The endpoint comes from the "dataservices" tag and is set once. All rows are then
            // sent through the same client.
            service.Url = reader.GetTagText("dataservices");
            for (int j = 0; j < entityTable.Count; j++)
            {
                str = "";
           
                foreach (KeyValuePair<string, string> keyValue in mappings)
                {
                    if (keyValue.Value == "0")
                    {
                        str += "  " + keyValue.Key + "='0'";
                    }
                }
                foreach (FieldDefine fieldDefine in fieldlist)
                {
                    if (fieldDefine != dwzdm_fieldsDefine)
                    {
                        // An empty cell is sent as "0". Each value is escaped with
                        // SecurityElement.Escape so quotes and angle brackets cannot break the
                        // single-quoted XML attribute.
                        string value = string.IsNullOrEmpty(entityTable[j].GetAsString(fieldDefine)) ? "0" : entityTable[j].GetAsString(fieldDefine);
                        string code = "";
                        // Looks up the config code by field ID. Fields without a reverse entry are
                        // skipped, so the "dwzdm" field never becomes an attribute.
                        mappings2.TryGetValue(fieldDefine.ID.ToString(CultureInfo.InvariantCulture), out code);
                        if (!string.IsNullOrEmpty(code))
                        {
                            str += "  " + code + "='" + System.Security.SecurityElement.Escape(value) + "'";
                        }
                    }
                }
                // Example with dwzdmlen 12 and a stored code "AB1234567890": Substring(2) gives
                // "1234567890", and the first 9 of those give the id "123456789". The stored code
                // must be at least dwzdmlen characters long, or Substring throws outside the try.
                string dwzdm = string.IsNullOrEmpty(entityTable[j].GetAsString(dwzdm_fieldsDefine)) ? "0" : entityTable[j].GetAsString(dwzdm_fieldsDefine);
                if (dwzdm != "0")
                {
                    dwzdm = dwzdm.Substring((dwzdmlen - 10));
                    dwzdm=dwzdm.Substring(0,9);
                }
                if (!string.IsNullOrEmpty(str) && dwzdm != "0")
                {
                    // The row is sent as one self-closing element, comp id='…', followed by the
                    // space-separated code='value' attributes built above.
                    sendstr = "<comp id='" + System.Security.SecurityElement.Escape(dwzdm) + "'  " + str + " />";
                }
                if (!string.IsNullOrEmpty(sendstr))
                {
                    int datasynUserId = context.GetRolContext().UserID;
                    try
                    {
                        // A start entry holding the full payload is written inside the caller's
                        // transaction before the web call, so the attempt is recorded even if
                        // ReceiveData throws.
                        LogInfo datainfo = LogUtils.NewLogInfo((LogKind)17, "联合年检数据同步", ("开始同步；参数：" + sendstr), datasynUserId, "联合年检", task, dataarea);
                        context.LogInsideTransaction(datainfo);
                        service.ReceiveData(sendstr);
                    }
                    catch (Exception ex)
                    {
                        // On the first failure the error message and payload are logged and the
                        // method returns 0. Rows after this one are not sent, while rows already
                        // sent stay sent.
                        LogInfo datainfo = LogUtils.NewLogInfo((LogKind)48, "联合年检数据同步异常", (ex.Message + "；参数：" + sendstr), datasynUserId, "联合年检", task, dataarea);
                        context.LogInsideTransaction(datainfo);
                        return 0;//同步出现异常
                    }
                }
            }
            // 1 means every row reached the send step without an exception.
            return 1;
        }

        //检查该任务是否为外商投资同步任务
        public bool CheckIsWstzTask(int taskId)
        {
            try
            {
                WstzConfigReader reader = new WstzConfigReader();
                // Reads the "task" attribute of the "param" tag. Empty or "0" means no sync task
                // is configured, so every taskId gets false.
                string taskstr = reader.GetSingleAttrValue("param", "task");
                if (string.IsNullOrEmpty(taskstr) || taskstr == "0")
                {
                    return false;
                }
                // Only an exact match with the configured task ID returns true. A non-numeric
                // setting throws in Convert.ToInt32 and falls to the catch, which returns false.
                if (taskId != Convert.ToInt32(taskstr))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

       
        /// <summary>
        /// Builds a query with one column per given field, filters it to the given unit keys and
        /// the single period within the given data area, and runs it. It returns null when the task
        /// ID has no definition.
        /// </summary>
        public IDataTable GetDataTable(IContext context, int task, string period, string dataarea, 
           List<string> entityKeys, List<FieldDefine> fieldDefines)
        {
            IDataQuery dataQuery =DefaultDataAccessProvider.NewDataQuery(context);
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                dataQuery.AddColumn(fieldDefine);
            }
            List<string> periods = new List<string>(1);
            periods.Add(period);
            TaskDefine taskdefine = GetTaskDefine(task, context);
            if (taskdefine == null)
            {
                return null;
            }
            // The dimension names come from the task's own master entity views: the non-period
            // view filters units and the period view filters time. Either lookup throws if the
            // task lacks that kind of view.
            dataQuery.SetDimensionFilterValueList(GetEntityDimension(taskdefine.TaskSign, context), entityKeys);
            dataQuery.SetDimensionFilterValueList(GetPeriodDimension(taskdefine.TaskSign, context), periods);
            dataQuery.DataAreaCode = dataarea;
            return dataQuery.ExecuteQuery(context);
        }



        /// <summary>
        /// 获取描述任务的实体视图
        /// </summary>
        /// <param name="task"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        private TaskDefine GetTaskDefine(int task, IContext context)
        {
            IRunTimeViewCtlWithAuthority runtimeController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            return runtimeController.QueryTaskDefine(task);
        }

        private string GetPeriodDimension(string taskSign, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine periodEntityViewDefine = GetPeriodViewDefine(taskSign, rolContext);
            return simpleAccess.GetMasterDimensionName(periodEntityViewDefine.ID);
        }

        /// <summary>
        /// Scans the task's master entity views in order and returns the first whose table
        /// IsPeriodEntity accepts. It throws ApplicationException when none does.
        /// </summary>
        private EntityViewDefine GetPeriodViewDefine(string taskSign, IContext rolContext)
        {
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskSign);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] masterEntities = task.MasterEntitiesID;
            int entityViewId = 0;
            IDataDefinitionsManager dataDefineManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController controller = dataDefineManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < masterEntities.Length; i++)
            {
                entityViewDefine = controller.QueryEntityView(masterEntities[i]);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    entityViewId = masterEntities[i];
                    break;
                }
            }

            if (entityViewId == 0)
            {
                throw new ApplicationException("没有查找到EntityViewId");
            }
            return entityViewDefine;
        }

        private string GetEntityDimension(string taskSign, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine entityViewDefine = GetEntityViewDefine(taskSign, rolContext);
            return simpleAccess.GetMasterDimensionName(entityViewDefine.ID);
        }

        /// <summary>
        /// 取指定任务的单位实体视图
        /// </summary>
        /// <param name="taskSign"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private EntityViewDefine GetEntityViewDefine(string taskSign, IContext rolContext)
        {
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskSign);
            return GetEntityViewDefine(task, rolContext);
        }

        /// <summary>
        /// Mirror of GetPeriodViewDefine: it returns the first master entity view whose table is
        /// not a period entity, and throws when every view is a period view.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] masterEntities = taskDefine.MasterEntitiesID;
            int entityViewId = 0;

            IDataDefinitionsManager dataDefineManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController controller = dataDefineManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < masterEntities.Length; i++)
            {
                entityViewDefine = controller.QueryEntityView(masterEntities[i]);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    entityViewId = masterEntities[i];
                    break;
                }
            }

            if (entityViewId == 0)
            {
                throw new ApplicationException("没有查找到EntityViewId");
            }
            return entityViewDefine;
        }



        /// <summary>
        /// 查询单位
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public IList<string> FindUnit(int taskId, IContext rolContext, string compcode)
        {
            // Walks the task's master entity views and queries only the first non-period one for
            // units whose code matches compcode. It returns their entity keys, or null if the task
            // has no non-period view.
            TaskDefine _taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            List<string> entityKeys = new List<string>();
            for (int i = 0; i < _taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = _taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = GetEntityViewDefine(entityViewId);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    // The using block disposes the entity table once the keys have been copied out
                    // as strings.
                    using (IEntityTable entityTable = GetEntityTable(rolContext,entityViewDefine, false,compcode))
                    {
                        if (entityTable != null)
                        {
                            IList<IDataRow> entityRows = entityTable.GetAllRows();
                            for (int j = 0; j < entityRows.Count; j++)
                            {
                                entityKeys.Add(entityRows[j].EntityKey.ToString());
                            }
                        }
                        // Returns after the first non-period view even when the table was null or
                        // empty, so the caller can get an empty list as well as null.
                        return entityKeys;
                    }
                }
            }
            return null;
        }


        private  EntityViewDefine GetEntityViewDefine(int viewId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController controller = manager.GetEntityViewRuntimeController();
            EntityViewDefine entityView = controller.QueryEntityView(viewId);
            return entityView;
        }

        /// <summary>
        /// Loads rows of the given entity view, ignoring user authority and covering every date
        /// version, that match compcode on the trailing ten characters of the "dwzdm" mapped field.
        /// The column is resolved again from configuration on each call.
        /// </summary>
        private IEntityTable GetEntityTable(IContext context, EntityViewDefine entityViewDefine, bool allColumns,string compcode)
        {
            IDataDefinitionsManager dataDefineManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.FilterRowByAuthority = false;
            query.QueryVersionDate = TableDefine.DateVersionForAll;

            WstzConfigReader reader = new WstzConfigReader();
            XmlNodeList mprs = reader.GetAllTags("mapping");
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController runTimeController = manager.GetRuntimeController();
            string tableColumnName = "";
            foreach (XmlNode xnl in mprs)
            {
                string field = xnl.Attributes["code"].InnerText;
                if (field == "dwzdm")
                {
                    // A missing or zero mapfieldid, or an ID with no field definition, throws
                    // instead of returning, so FindUnit fails with an exception in those cases.
                    int mapfieldid = Convert.ToInt32(xnl.Attributes["mapfieldid"] == null ? "0" : xnl.Attributes["mapfieldid"].InnerText);
                    if (mapfieldid == 0)
                    {
                        throw new Exception("未设置对应的单位主代码！");
                    }
                    FieldDefine fieldDefine = runTimeController.QueryFieldDefine(mapfieldid);//根据Id在现在的系统中找到字段
                    if (fieldDefine == null)
                    {
                        throw new Exception("无法找到对应的单位主代码！");
                    }
                    //查询单位
                    query.AddColumn(fieldDefine);
                    // The filter expression refers to the column as TableName[Code]. For example,
                    // table T with code C gives "T[C]".
                    tableColumnName = fieldDefine.TableName + "[" + fieldDefine.Code + "]";
                    break;
                }
            }
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.WithResult;
            // compcode goes straight into a double-quoted filter literal, so any value containing
            // a double quote is refused with null before the query runs.
            if (compcode != null && compcode.IndexOf('"') >= 0)
            {
                return null;
            }
            // Compares the last 10 characters of the code column with compcode. For example,
            // compcode "1234567890" matches a stored "AB1234567890".
            query.RowFilter = "RIGHT(" + tableColumnName + ",10)=\"" + compcode + "\"";
            query.EntityView = entityViewDefine;
            IEntityTable entityTable = query.ExecuteQuery(context);
            return entityTable;
        }
    }
}
