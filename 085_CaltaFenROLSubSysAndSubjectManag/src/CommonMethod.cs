/*
 * Helper routines for the subsystem and subject management module. Some produce UI values: default
 * period strings, per-month HTML attribute fragments and business-mode labels. Others resolve
 * field definitions within a form, and CanOperate decides whether an apply code may be changed for
 * a period by checking ApplyStateManager and then IsFormUploaded, which builds one form code per
 * task and asks ApplyManager. MSDRun reads province and task codes from domain.UserState, runs the
 * multi-stage sync scheme when IsMsdEntity allows it, then logs the outcome and appends alert
 * script to domain.AfterScript. WriteLogToFile serialises appends through a static lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.miletra.period;
using CaltaFen.Framework.Asm;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions.Support;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy.DataManage;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.UI.Model;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class CommonMethod
    {
        /// <summary>
        /// Instance methods use these two controllers; static methods fetch their own controllers,
        /// and GetBusinessModeField builds a separate CommonMethod.
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        /// <summary>
        /// Static, so appends from every instance in the process share one lock.
        /// </summary>
        private static readonly object LockFlag = new object();

        /// <summary>
        /// Explicit byte values are fixed at 0 to 5, so stored or transmitted numbers keep their
        /// meaning if members are added.
        /// </summary>
        public enum OperateType : byte
        {
            Unknown = 0,
            Add = 1,
            Edit = 2,
            Delete = 3,
            Backout = 4,
            Revoke = 5
        }

        /// <summary>
        /// 格式化经营模式
        /// </summary>
        /// <param name="businessMode"></param>
        /// <returns></returns>
        public string GetFormBusinessMode(int businessMode)
        {
            // Maps 1 and 2 to a "value|label" string; any other mode yields an empty string.
            string str = string.Empty;
            switch (businessMode)
            { 
                case 1:
                    str = "1|销售同时激活";
                    break;
                case 2:
                    str = "2|先激活后销售";
                    break;
                
            }
            return str;
        }

        public string GetTabItemModel(int itemIndex)
        {
            // Indexes 0 to 3 map to table model names; any other index returns an empty string.
            string tabItemModel = string.Empty;

            switch (itemIndex)
            {
                case 0:
                    tabItemModel = "SubSysInfoTable";
                    break;
                case 1:
                    tabItemModel = "SubSysApplyTable";
                    break;
                case 2:
                    tabItemModel = "SubjectInfoTable";
                    break;
                case 3:
                    tabItemModel = "SubjectApplyTable";
                    break;
            }
            return tabItemModel;
        }

        /// <summary>
        /// WidgetComboboxList 控件默认期选项
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultPeriod(int type)
        {
            // Builds a PeriodWrapper of the given type, with day as the index within the year. For
            // example, type 3 in May gives ceil(5/3.0)=2. Types 1, 3 and 4 first step back a month
            // while today is on or before the configured month start day.
            DateTime now = DateTime.Now;
            if (type == 4 || type == 3 || type == 1)
            {
                // The option name and its group are passed literally; the day of the month is
                // compared against the configured integer.
                if (now.Day <= SystemOptionManager.GetSystemOptionValue<int>("EntityTree_MonthStartDay", "实体管理"))
                {
                    now = now.AddMonths(-1);
                }
            }

            // Types not handled below keep an index of 1.
            int day = 1;
            switch (type)
            {
                case 1:
                    day = 0;
                    break;
                case 2:
                    day = now.Month <= 6 ? 1 : 2;
                    break;
                case 3:
                    day = (int)Math.Ceiling(now.Month / 3.0);
                    break;
                case 4:
                    // Type 4 steps back one more month. With a start day of 5, March 3 moves to
                    // February in the step above and then to January here, so the index is 1. On
                    // January 3 the year also rolls back and the index is 11.
                    now = now.AddMonths(-1);
                    day = now.Month;
                    break;
                case 5:
                    // Ten-day periods are capped at 36, so day 365 gives ceil(36.5)=37 and is
                    // clamped to 36.
                    day = Math.Min((int)Math.Ceiling(now.DayOfYear / 10.0), 36);
                    break;
                case 6:
                    day = now.DayOfYear;
                    break;
                case 7:
                    // For example, day of year 8 gives ceil(8/7.0)=2.
                    day = (int)Math.Ceiling(now.DayOfYear / 7.0);
                    break;
            }
            return new PeriodWrapper(now.Year, type, day).ToString();
        }

        /// <summary>
        /// 获取年度月度应用状态
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="applyCode">代码</param>
        /// <param name="applyKind">所属类型code|子系统/科目</param>
        /// <returns></returns>
        public static Dictionary<int, string> GetApplyStateInYear(int year, string applyCode, ApplyKind applyKind)
        {
            // Returns months 1 to 12, each mapped to a checked attribute fragment or an empty
            // string, for embedding in HTML checkboxes. It runs one query per month, for monthly
            // (type 4) periods.
            Dictionary<int, string> dicMonthState = new Dictionary<int, string>();
            for (int month = 1; month <= 12; month++)
            {
                string tempIscheck = string.Empty;
                IApplyStateManager bll = new ApplyStateManager();
                ApplyStateDefine applyStateDefine = bll.QueryApplyState(applyCode, applyKind, new PeriodWrapper(year, 4, month).ToString());
                // A missing record and a record that is not applied both leave the month
                // unchecked.
                if (applyStateDefine != null && applyStateDefine.IsApplied)
                {
                    tempIscheck = " checked='checked'";
                }
                dicMonthState.Add(month, tempIscheck);
            }
            return dicMonthState;
        }


        /// <summary>
        /// 默认期以前置灰
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="defaultPeriod">当前期</param>
        /// <returns></returns>
        public static Dictionary<int, string> GetPeriodStateInYear(int year, string defaultPeriod)
        {
            // Months before the default period get a disabled attribute fragment. The default
            // month and later months stay enabled, because only a strictly greater default period
            // disables a month.
            Dictionary<int, string> dicMonthState = new Dictionary<int, string>();
            for (int month = 1; month <= 12; month++)
            {
                string tempStr = string.Empty;
                if (new PeriodWrapper(defaultPeriod).CompareTo(new PeriodWrapper(year, 4, month)) > 0)
                {
                    tempStr = " disabled='disabled'";
                }
                dicMonthState.Add(month, tempStr);
            }
            return dicMonthState;
        }

        /// <summary>
        /// Returns "formCode-tableCode[fieldCode]". The link expression must be a numeric field ID,
        /// because int.Parse throws on anything else. Returns null when no field has that ID.
        /// </summary>
        public string GetCodeExpression(int dataLinkId)
        {
            DataLinkDefine dataLinkDefine = _runTimeViewController.QueryDataLinkDefine(dataLinkId);
            string expression = dataLinkDefine.LinkExpression;
            FieldDefine fieldDefine = _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(expression));
            if (fieldDefine == null) return null;

            // Re-queries the same data link to get its region, then goes from region to form and
            // from the field's owner table to the table definition.
            int dataRegionID = _runTimeViewController.QueryDataLinkDefine(dataLinkId).DataRegionID;
            FormDefine formDefine = _runTimeViewController.QueryFormById(_runTimeViewController.QueryDataRegionDefine(dataRegionID).FormID);
            TableDefine tableDefine = _dataDefinitionsRuntimeController.QueryTableDefine(fieldDefine.OwnerTableID);

            return formDefine.Code + "-" + tableDefine.Code + "[" + fieldDefine.Code + "]";
        }

        /// <summary>
        /// 获取应用时子系统及科目过滤对应的指标
        /// </summary>
        /// <param name="taskCode"></param>
        /// <returns></returns>
        public FieldDefine GetBusinessModeField(string taskCode,int formId)
        {
            // The configured apply-field map is keyed by task code, and each value has the form
            // "x|fieldCode". Only the segment after the first '|' is used. A missing task entry
            // throws, and a value without '|' throws on the index.
            var configureManager = new ConfigureManager();
            var applyFieldInfo = configureManager.GetApplyField();
            if (applyFieldInfo == null || !applyFieldInfo.ContainsKey(taskCode) || applyFieldInfo[taskCode] == null)
                throw new Exception("未找到应用时子系统及过滤对应的指标！");

            try
            {
                string fieldCode = applyFieldInfo[taskCode].Split('|')[1];
                CommonMethod method = new CommonMethod();
                return method.GetFieldDefineInForm(formId, fieldCode);
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取指标
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="fieldCode"></param>
        /// <returns></returns>
        public FieldDefine GetFieldDefineInForm(int formId, string fieldCode)
        {
            //遍历窗体下的区域
            IList<DataRegionDefine> regionDefines = _runTimeViewController.GetAllRegionsInForm(formId);
            // Walks regions, then tables, then fields, and returns the first field whose code
            // matches exactly (case-sensitive). The order of the controller lists decides which
            // one wins when codes repeat; null if none match.
            foreach (DataRegionDefine regionDefine in regionDefines)
            {
                //遍历区域下的表格
                IList<TableDefine> tableDefines =
                    _runTimeViewController.GetAllTableDefineInRegion(regionDefine.ID);
                foreach (TableDefine tableDefine in tableDefines)
                {
                    //遍历表格下的指标
                    ICollection<FieldDefine> fieldDefines =
                        _dataDefinitionsRuntimeController.GetAllFieldsInTable(tableDefine.ID);
                    foreach (FieldDefine fieldDefine in fieldDefines)
                    {
                        if (fieldDefine.Code.Equals(fieldCode))
                            return fieldDefine;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 判断子系统及科目是否可以操作
        /// 规则如下：1.根据已激活状态历史表判断历史表中是否已经存在相应记录，如果没有就可以操作，否则就不能操作；历史表是指将非每月应用的激活记录以月份来记录的表
        ///           2.如果不存在历史记录，则判断状态表，状态表存在记录，再判断状态表状态是否已掺入（1|0）----（对每月应用的子系统及科目而言）
        /// </summary>
        /// <param name="applyCode"></param>
        /// <param name="applyKind"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool CanOperate(ApplyManager applyManager,IContext context, string applyCode, ApplyKind applyKind, string period)
        {
            // The order of checks matters. With no state record at all, the code can be operated
            // on. A history record for the period forbids it. A state record for the period
            // forbids it only when some task's form is already uploaded. Any other case is
            // allowed.
            IApplyStateManager applyStateManager = new ApplyStateManager();
            //状态表不存在记录，可以继续
            if (!applyStateManager.IsApplyStateExist(applyCode, applyKind))
            {
                return true;
            }
            //存在历史记录，不可以操作
            if (applyStateManager.IsApplyInHistory(applyCode, applyKind, period))
            {
                return false;
            }
            //状态表存在记录
            if (applyStateManager.IsApplyStateExist(applyCode, applyKind, period))
            {
                // Reuses the caller's ApplyManager rather than creating one per task.
                bool flag = IsFormUploaded(applyManager, context, applyCode, period);
                if (flag) return false;
            }
            return true;
        }

        /// <summary>
        /// 判断报表是否已经上传
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool IsFormUploaded(IContext context, string applyCode, string period)
        {
            bool succssFlag = false;
            IList<TaskDefine> taskDefines = _runTimeViewController.GetAllTaskDefines();
            foreach (TaskDefine taskDefine in taskDefines)
            {
                // The apply code must have at least four '-' separated segments or the index
                // throws. The second segment is replaced with each task's sign, so "A-B-C-D" with
                // sign T becomes "A-T-C-D"; segments after the fourth are dropped. The loop stops
                // at the first uploaded form.
                string applyFormCode = applyCode.Split('-')[0] + "-" + taskDefine.TaskSign + "-" + applyCode.Split('-')[2] + "-" + applyCode.Split('-')[3];
                // This overload creates a new ApplyManager for every task; the overload below
                // shares the one passed in.
                var applyManager = new ApplyManager();
                bool ret = applyManager.IsFormUploaded(context, applyFormCode, period);
                if (ret)
                {
                    succssFlag = true;
                    break;
                }
            }
            return succssFlag;
        }

        /// <summary>
        /// 判断报表是否已经上传
        /// </summary>
        /// <param name="context"></param>
        /// <param name="applyCode"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool IsFormUploaded(ApplyManager applyManager, IContext context, string applyCode, string period)
        {
            bool succssFlag = false;
            IList<TaskDefine> taskDefines = _runTimeViewController.GetAllTaskDefines();
            foreach (TaskDefine taskDefine in taskDefines)
            {
                string applyFormCode = applyCode.Split('-')[0] + "-" + taskDefine.TaskSign + "-" + applyCode.Split('-')[2] + "-" + applyCode.Split('-')[3];
                bool ret = applyManager.IsFormUploaded(context, applyFormCode, period);
                if (ret)
                {
                    succssFlag = true;
                    break;
                }
            }
            return succssFlag;
        }

        public void MSDRun(ModelDomain domain, IContext context)
        {
            // When IsMsdEntity is false, this returns before the try block, so AfterScript is left
            // untouched, including the loading-bar hide.
            if (!IsMsdEntity(domain))
            {
                return;
            }
            int userId = Nep.Context.GetRolContext(context).UserID;
            try
            {
                // UserState must be a Dictionary<string, object> holding "ProvinceInfo" and
                // "TaskInfo" values of the form "code|..."; only the first segment of each is
                // used.
                string provinceCode = ((Dictionary<string, object>)domain.UserState)["ProvinceInfo"].ToString().Split('|')[0];
                string taskCode = ((Dictionary<string, object>)domain.UserState)["TaskInfo"].ToString().Split('|')[0];
                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                ISynchSchemeManager mgr = MSDManagerFactory.GetDataManageInstance().SchemeManager;
                // Run returns the IDs of the sync records it created. A null list means there is
                // nothing to check, and the finally block still appends the loading-bar hide.
                IList list = mgr.Run(context, provinceCode, null, userId, taskDefine.ID, string.Empty, string.Empty);
                if (list == null)
                {
                    return;
                }
                var taskDic = new Dictionary<string, string>();
                foreach (var item in list)
                {
                    // Each record that did not reach SuccessState is collected against its target
                    // server; only the server codes are reported.
                    SynchRecord record = MSDManagerFactory.GetDataManageInstance().HistoryManager.GetRecord(item.ToString());
                    if (record.State != SynchState.SuccessState)
                    {
                        taskDic.Add(item.ToString(), record.TargetServer.ToString());
                    }
                }
                if (taskDic.Count > 0)
                {
                    string errorInfo = string.Empty;
                    // Builds one line per failed server, joined with <br />, then shows it in a
                    // jAlert and writes it to the sync log.
                    foreach (string serverCode in taskDic.Values)
                    {
                        errorInfo += "服务器【" + serverCode + "】同步失败！<br />";
                    }
                    domain.AfterScript += "jAlert('" + errorInfo + "', '系统提示', null);";
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Synch, "同步子系统及科目枚举", errorInfo, userId, "子系统及科目管理"));
                }
                else
                {
                    context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Synch, "同步子系统及科目枚举", "同步成功！", userId, "子系统及科目管理"));
                }
            }
            catch (Exception e)
            {
                // The failure alert is put before any existing script, so it runs ahead of script
                // queued earlier.
                string afterScript = domain.AfterScript;
                domain.AfterScript = "jAlert('枚举同步失败！', '系统提示', null);" + afterScript;
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Synch, "同步子系统及科目枚举", e.Message, userId, "子系统及科目管理"));
            }
            finally
            {
                // Always runs once the try block is entered, so the loading bar is hidden on
                // success, failure and the null-list return.
                domain.AfterScript += "$('#divTableArea').hideloadingbar();";
            }
        }

        /// <summary>
        /// 枚举多级部署的方法。注意：这个方法不能置于ModelServiceRTProxy类中，不然会导致ModelControl实例不能够被正常释放
        /// </summary>
        /// <param name="param"></param>
        public void MSDRun(object param)
        {
            // Takes a single object so it fits a callback with one object argument. The list must
            // hold the ModelDomain at index 0 and the IContext at index 1, and anything else
            // throws. Unlike the other overload, it does not inspect record states, does not touch
            // AfterScript, and logs success whenever Run does not throw.
            ModelDomain domain = ((IList)param)[0] as ModelDomain;
            IContext context = ((IList)param)[1] as IContext;
            if (domain == null || context == null)
            {
                throw new Exception("多级部署参数传递错误！");
            }
            if (!IsMsdEntity(domain))
            {
                return;
            }
            int userId = Nep.Context.GetRolContext(context).UserID;
            try
            {
                string provinceCode = ((Dictionary<string, object>)domain.UserState)["ProvinceInfo"].ToString().Split('|')[0];
                string taskCode = ((Dictionary<string, object>)domain.UserState)["TaskInfo"].ToString().Split('|')[0];
                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                ISynchSchemeManager mgr = MSDManagerFactory.GetDataManageInstance().SchemeManager;
                mgr.Run(context, provinceCode, null, userId, taskDefine.ID, string.Empty, string.Empty);
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Synch, "同步子系统及科目枚举", "同步成功！", userId, "子系统及科目管理"));
            }
            catch (Exception e)
            {
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Synch, "同步子系统及科目枚举", e.Message, userId, "子系统及科目管理"));
            }
        }

        /// <summary>
        /// 是否多级部署
        /// </summary>
        public static bool CanMsd
        {
            get
            {
                // True when multi-stage deployment is off, or when it is on and the local server
                // code is empty; false only when it is on and the local server has a code.
                if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy)
                {
                    if (string.IsNullOrEmpty(MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString()))
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 是否多级部署上级机构
        /// </summary>
        public static bool IsMsdServer
        {
            get
            {
                // True only when multi-stage deployment is on and the local server code is empty.
                if (MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy && string.IsNullOrEmpty(MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 是否多级部署单位，启用多级部署时，上级机构不允许进行任何样式的保存操作
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        public static bool IsMsdEntity(ModelDomain domain)
        {
            // Returns false on any non-MSD server without reading UserState. Otherwise it asks the
            // upload manager about the province code under the "DWDM" key for the task, and
            // returns true if any returned key is true. An empty result gives false and a null
            // result throws.
            if (!IsMsdServer)
            {
                return false;
            }
            string provinceCode = ((Dictionary<string, object>)domain.UserState)["ProvinceInfo"].ToString().Split('|')[0];
            string taskCode = ((Dictionary<string, object>)domain.UserState)["TaskInfo"].ToString().Split('|')[0];
            IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = runTimeViewController.QueryTaskDefineByCode(taskCode);
            Dictionary<bool, Dictionary<string, int>> dictionary = MSDManagerFactory.GetDataManageInstance().MSDDataUploadManager.IsMsdEntity(provinceCode, "DWDM", taskDefine.ID, string.Empty, string.Empty);
            if (dictionary == null)
            {
                throw new Exception("根据单位代码判断是否多级部署单位时出错！");
            }
            foreach (KeyValuePair<bool, Dictionary<string, int>> item in dictionary)
            {
                if (item.Key)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 以文本文件方式输出日志(客户端共享只读文件方式)
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="logInfo"></param>
        public static void WriteLogToFile(string fileName, string logInfo)
        {
            // Backslashes in the root path are turned into forward slashes before the module log
            // folder is appended. The folder and the file are created when missing, and these
            // checks run outside the lock.
            string filePath = SettingsEngine.Current.RootPath;
            filePath = filePath.Replace(@"\", @"/") + "/Modules/SubSysAndSubjectManager/Log/";
            if (!System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.CreateDirectory(filePath);
            }
            fileName = filePath + fileName;

            if (!System.IO.File.Exists(fileName))
            {
                System.IO.FileStream fs = System.IO.File.Create(fileName);
                fs.Close();
                fs.Dispose();
            }
            // Only the append is serialised; two callers may race on the existence check and
            // create steps above.
            lock (LockFlag) //判断与执行
            {
                using (var fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Append))
                {
                    // Encoding.Default writes in the system's default code page. Each entry is
                    // followed by a blank line.
                    using (var writer = new System.IO.StreamWriter(fileStream, System.Text.Encoding.Default))
                    {
                        writer.WriteLine(logInfo);
                        writer.WriteLine("");
                    }
                }
            }
        }
    }
}
