/*
 * Supplies the constants and static helpers used by the batch check and calculation wizards:
 * wizard form names, quick-execution config names, UserState keys, base URLs and status texts,
 * plus checks run before an operation. FilterEntitys splits entity keys into writable and
 * non-writable groups with AuthorityOfDataDic. GetUnUpLoadEntitys and
 * HasEntityOnlyUploadPartialForm reject entities whose data or forms are in Confirm or Submit
 * state. GetNoWriteEntityWarning turns keys into row captions through GetDataTable. The warning
 * builders list at most 20 entities and then append a suffix. GetEntitySelect lets an entity list
 * stored in the model domain override the one passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.StaticNames;
using System.Web;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 审核运算信息类
    /// </summary>
    public class CheckCalInfo
    {
        /// <summary>
        /// 窗口默认高度：审核运算弹出模式框窗口高度
        /// </summary>
        public const int WindowHeight = 517;
        /// <summary>
        /// These are const, so their values are compiled into every calling assembly; changing one
        /// requires rebuilding the callers.
        /// </summary>
        public const string CheckLogModuleName = "数据批量审核";
        public const string CalLogModuleName = "数据批量运算";
        public const string CheckResultLogModuleName = "审核结果查看模块";

        /// <summary>
        /// 实体选择向导名称
        /// </summary>
        public const string DataCheckSelectEntityName = "SelectEntitysModel";
        /// <summary>
        /// 任务时期选择向导名称
        /// </summary>
        public const string DataCheckTaskPeriodModelName = "TaskSelectClient";
        /// <summary>
        /// 公式选择向导名称
        /// </summary>
        public const string DataCheckFmlModelName = "FmlChooseForm";
        /// <summary>
        /// 表单选择向导名称
        /// </summary>
        public const string DataCheckFormModelName = "FormChooseForm";
        /// <summary>
        /// 审核方式选择向导名称
        /// </summary>
        public const string DataCheckOptionFormName = "DataCheckOption";
        /// <summary>
        /// 审核向导
        /// </summary>
        public const string DataCheckWizardName = "DataCheckManagerForm";
        /// <summary>
        /// 审核快捷执行配置类
        /// </summary>
        public const string CheckDomainsName = "Client_DataCheck";
        /// <summary>
        /// 数据导入导出快捷执行配置类
        /// </summary>
        public const string ExportDomainsName = "Client_Export";


        /// <summary>
        /// 运算向导
        /// </summary>
        public const string DataCalWizardName = "DataCalManagerForm";
        /// <summary>
        /// 运算快捷配置类
        /// </summary>
        public const string DataCalDomainsName = "Client_DataCal";


        /// <summary>
        /// 导出向导
        /// </summary>
        public const string ExportWizardName = "ExportWizardForm";

        /// <summary>
        /// 时期选择UserState中的时期视图ID
        /// </summary>
        public const string PeriodViewIdKey = "PeriodViewId";
        /// <summary>
        /// 时期选择UserState中的实体信息
        /// </summary>
        public const string PeriodEntitySelectInfoKey = "PeriodEntitySelectInfo";
        /// <summary>
        /// 时期选择UserState中的时期标题
        /// </summary>
        public const string PeriodTitle = "PeriodTitle";
        /// <summary>
        /// 时期选择UserState中的时期KeyData
        /// </summary>
        public const string PeriodKeyData = "PeriodKeyData";
        /// <summary>
        /// 任务ID
        /// </summary>
        public const string TaskIdKey = "TaskId";
        /// <summary>
        /// 数据分区
        /// </summary>
        public const string DataAreaCodeKey = "DataAreaCode";

        /// <summary>
        /// 审核运算URL
        /// </summary>
        public const string BaseUrl = "~/Modules/Formula/DataCheck/";
        /// <summary>
        /// 数据导入导出URL
        /// </summary>
        public const string OptionUrl = "~/Modules/DataExchange/DataImportExport/";
        /// <summary>
        /// 状态栏设置文本
        /// </summary>
        public const string CheckStatuInfo = "逻辑有效性审核";
        /// <summary>
        /// 状态栏设置文本
        /// </summary>
        public const string CalStatuInfo = "逻辑有效性运算";

        /// <summary>
        /// 域中WpmStateKey对应字符串
        /// </summary>
        public const string DomainUserStateEntitys = "CheckCalWriteEntitys";

        /// <summary>
        /// 根据实体Key和任务ID获取有权限和没权限实体
        /// </summary>
        /// <param name="entityKeys"></param>
        /// <param name="taskId"></param>
        /// <param name="period">时期</param>
        /// <returns>key是实体的KEY；value是-1表示没权限；1表示有权限</returns>
        public static AuthorityOfDataDic<string, int> FilterEntitys(string[] entityKeys, int taskId, string period, IContext context, string DataAreaCode)
        {
            // The task's entity view is looked up once and reused for every key's write check.
            EntityViewDefine evDef = QueryCommon.GetEntityViewDefine(taskId, context);
            // The capacity is the entity count, though at most two groups (1 and -1) are ever
            // created; entityKeys must not be null because Length is read here.
            AuthorityOfDataDic<string, int> dic = new AuthorityOfDataDic<string, int>(entityKeys.Length);

            // The period's start and end dates bound the write check, so the same entity can be
            // writable in one period and not in another.
            TaskPeriodDurDefine tpd = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            DateTime endDate = tpd.EndDate;
            DateTime startDate = tpd.StartDate;

            // Each key lands in exactly one group; a duplicate key is added again, and an empty
            // array gives a result where both groups read back as null from
            // GetListDataByAuthority.
            foreach (string key in entityKeys)
            {
                if (DataAuthority.CanWriteEntity(context, evDef, DataAreaCode, key, startDate, endDate))
                {
                    dic.AddData(new AuthorityOfData<string, int>(key, 1));
                }
                else
                {
                    dic.AddData(new AuthorityOfData<string, int>(key, -1));
                }
            }

            return dic;
        }

        /// <summary>
        /// 获取没有提交的
        /// </summary>
        /// <param name="entitys"></param>
        /// <param name="errorStr"></param>
        /// <returns></returns>
        public static List<string> GetUnUpLoadEntitys(List<string> entitys, int taskId, string period, string dataArea, IContext rolContext, out string errorStr)
        {
            // errorStr is assigned first so that it is set even on the early return.
            errorStr = string.Empty;
            if (entitys == null || entitys.Count == 0)
            {
                // Null or empty input returns null rather than an empty list, so callers must
                // check for null.
                return null;
            }
            List<string> ret = new List<string>(entitys.Count);

            StringBuilder builder = new StringBuilder("以下实体由于不是未" + StaticName.Upload + "或者" + StaticName.Return + "状态，不执行当前操作：");

            // The states are read by index, so the list must hold one entry per entity in the same
            // order as entitys.
            List<RolDataState> states = DataUploadManager.Instance.GetEntitiesState(taskId, period, dataArea,entitys);

            int maxCount = 0;

            for (int i = 0; i < entitys.Count; i++)
            {
                RolDataState state = states[i];
                // Confirm and Submit entities are excluded and named in the message (only the
                // first 20); None, IsAdjusting and Return entities are kept; any other state is
                // dropped without being named.
                if (state == RolDataState.Confirm || state == RolDataState.Submit)
                {
                    if (maxCount < 20)
                    {
                        builder.Append(entitys[i]).Append("、");
                        maxCount++;
                    }
                }
                else if (state == RolDataState.None || state == RolDataState.IsAdjusting || state == RolDataState.Return)
                {
                    ret.Add(entitys[i]);
                    continue;
                }
            }

            if (builder.Length > 0)
            {
                builder.Length = builder.Length - "、".Length;
            }

            if (maxCount >= 20)
            {
                // For example, with 25 entities where 22 are Submit and 3 are None, 20 keys are
                // listed, then " 等22家" is appended, because the count covers every entity not
                // kept, including those in unnamed states.
                builder.Append(" 等").Append(entitys.Count - ret.Count).Append("家");
            }

            // The message is only handed back when at least one entity was left out; otherwise
            // errorStr stays empty.
            if (ret.Count != entitys.Count)
            {
                errorStr = builder.ToString();
            }

            // The returned keys keep their input order.
            return ret;
        }


        /// <summary>
        /// 获取实体加载的DataTable（没有权限）
        /// </summary>
        /// <param name="entityViewDefine"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        public static IEntityTable GetDataTable(EntityViewDefine entityViewDefine, IContext rolContext, int taskId, string dataAreaCode, string period)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            // Only captions are loaded, and rows are filtered by the current user's authority.
            query.LoadMode = EntityLoadMode.OnlyCaption;
            query.FilterRowByAuthority = true;
            query.EntityView = entityViewDefine;
            query.DefaultTaskId = taskId;
            query.MasterKeys = new com.miletra.expression.common.NameValueSet();
            // With a period, rows are keyed by it through the "时期" master key; without one, the
            // query uses the version date covering all dates.
            if (!string.IsNullOrEmpty(period))
            {
                query.MasterKeys["时期"] = period;
            }
            else
            {
                query.QueryVersionDate = TableDefine.DateVersionForAll;
            }
            query.DataAreaCode = dataAreaCode;
            // The returned table is disposable; the callers in this class wrap it in using.
            return query.ExecuteReader(rolContext);
        }

        /// <summary>
        /// 获取没有权限实体提示信息
        /// </summary>
        /// <param name="warningObjects"></param>
        /// <param name="taskId"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string GetNoWriteEntityWarning(List<string> warningObjects, int taskId, string dataAreaCode, string period, IContext context)
        {
            if (warningObjects == null || warningObjects.Count == 0)
            {
                // Null or empty input returns null, not an empty message.
                return null;
            }
            EntityViewDefine evDef = QueryCommon.GetEntityViewDefine(taskId, context);
            using (IEntityTable table = CheckCalInfo.GetDataTable(evDef, context, taskId, dataAreaCode, period))
            {
                List<string> strObjecs = new List<string>(warningObjects.Count);
                foreach (string entityKey in warningObjects)
                {
                    // Each key is mapped to its row caption, so the message shows captions, not
                    // keys.
                    strObjecs.Add(table.FindByEntityKey(entityKey).RowCaption);
                }

                StringBuilder sb = new StringBuilder();
                sb.Append("以下实体由于没有权限不能进行运算：");
                // Only the first 20 captions are listed, each followed by "；", and the trailing
                // separator is then removed.
                for (int i = 0; i < 20 && i < strObjecs.Count; i++)
                {
                    sb.Append(strObjecs[i]).Append("；");
                }
                if (sb.Length > 0)
                {
                    sb.Length -= "；".Length;
                }
                // For example, 23 keys give 20 captions followed by "等23家", while exactly 20 keys
                // give no suffix.
                if (strObjecs.Count > 20)
                {
                    sb.Append("等" + strObjecs.Count + "家");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// 获取实体选择值
        /// </summary>
        /// <param name="entitys">通用实体选择方式获取到的实体</param>
        /// <param name="domain">模型域</param>
        /// <returns>模型域中获取的实体选择</returns>
        public static string[] GetEntitySelect(string[] entitys, ModelDomain domain)
        {
            string[] ret;
            object userEntitys = null;
            // A list stored in the domain's UserState under DomainUserStateEntitys takes
            // precedence over the passed array; the stored value must be an IList, or the cast
            // throws.
            if (domain.UserState.TryGetValue(DomainUserStateEntitys, out userEntitys))
            {
                System.Collections.IList entityArray = (System.Collections.IList)userEntitys;
                ret = new string[entityArray.Count];
                int i = 0;
                foreach (object entity in entityArray)
                {
                    // Each stored item is converted with ToString, so non-string items appear in
                    // their string form.
                    ret[i++] = entity.ToString();
                }
            }
            else
            {
                // Without a stored list, the caller's own array instance is returned unchanged.
                ret = entitys;
            }
            return ret;
        }

        /// <summary>
        /// Returns true with a message when any entity has at least one of the task's forms in
        /// Confirm or Submit state. Returns false with an empty message when there are no entities,
        /// the task has no forms, or no such form exists.
        /// </summary>
        internal static bool HasEntityOnlyUploadPartialForm(IContext context, List<string> entitys, int taskId, string period, string dataArea, out string errorMsg)
        {
            errorMsg = string.Empty;
            if (entitys == null || entitys.Count == 0)
            {
                return false;
            }
            IRunTimeViewCtlWithAuthority runViewCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
            // Authority is switched off so that every form of the task is considered, not only
            // those the current user can access.
            runViewCtrl.Authority = AuthorityOptions.None;
            IList<FormDefine> forms = runViewCtrl.GetAllFormByTask(taskId);
            if (forms == null || forms.Count == 0)
            {
                return false;
            }
            List<int> formIDs = new List<int>(forms.Count);
            foreach (FormDefine form in forms)
            {
                formIDs.Add(form.ID);
            }

            // 查询每个单位内部表单的上报情况
            Dictionary<string, Dictionary<int, RolDataState>> entityFormStates = DataUploadManager.Instance.GetEachFormStateInEntities(taskId, period, dataArea, entitys, formIDs);
            // A null result is treated as a query failure and thrown with the task, period, data
            // area and entity keys in the message.
            if (entityFormStates == null)
            {
                throw new NullReferenceException(string.Format("查询任务{0}，时期{1}，数据分区{2}，单位【{3}】下的各个表单" + StaticName.Upload + "状态出错！", taskId, period, dataArea, string.Join(";", entitys.ToArray())));
            }
            List<string> erroObjects = new List<string>(entitys.Count);
            foreach (KeyValuePair<string, Dictionary<int, RolDataState>> item in entityFormStates)
            {
                Dictionary<int, RolDataState> dic = item.Value;
                foreach (KeyValuePair<int, RolDataState> subItem in dic)
                {
                    // One Confirm or Submit form is enough to flag the entity, and break stops
                    // scanning its other forms so that it is added only once.
                    if (subItem.Value == RolDataState.Confirm || subItem.Value == RolDataState.Submit)
                    {
                        erroObjects.Add(item.Key);
                        break;
                    }
                }
            }
            if (erroObjects.Count == 0)
            {
                return false;
            }

            EntityViewDefine evDef = QueryCommon.GetEntityViewDefine(taskId, context);
            using (IEntityTable table = CheckCalInfo.GetDataTable(evDef, context, taskId, dataArea, period))
            {
                StringBuilder sb = new StringBuilder(128);
                sb.Append("当前有部分表单处于" + StaticName.Upload + "状态，不允许批量运算！单位为：");
                int countt = 0;
                foreach (string entityKey in erroObjects)
                {
                    // The caption is fetched before the limit test; the counter reaches 20 on the
                    // 21st entity, so at most 20 captions are appended.
                    string cur = table.FindByEntityKey(entityKey).RowCaption;
                    /// 超过20行，则中断
                    if (countt++ >= 20)
                    {
                        break;
                    }
                    sb.Append(cur).Append("、");
                }
                // The last "、" is removed; at least one caption was appended, because erroObjects
                // is not empty at this point.
                sb.Length -= "、".Length;
                if (erroObjects.Count > 20)
                {
                    // More than 20 flagged entities end with "等！" instead of a count.
                    sb.Append("等！");
                }
                errorMsg = sb.ToString();
                return true;
            }
        }

        /// <summary>
        /// 根据检查结果文件名称获取URL地址
        /// </summary>
        /// <param name="currentRequest">当前请求</param>
        /// <param name="fileName">检查结果文件名称</param>
        /// <param name="downLoadFileName">下载到本地的文件名</param>
        /// <returns></returns>
        public static string GetCheckResultDownloadUrl(HttpRequest currentRequest, string fileName, string downLoadFileName)
        {
            string ipUrlPath = "~/Modules/Formula/DataCheckResult/PrintOrDown.ashx?";
            // The application path comes from HttpContext.Current.Request. For a root application
            // "~" is dropped; otherwise it becomes the application path, so "/rol" gives
            // "/rol/Modules/Formula/DataCheckResult/PrintOrDown.ashx?".
            if (HttpContext.Current.Request.ApplicationPath == "/")
            {
                ipUrlPath = ipUrlPath.Replace("~", "");
            }
            else
            {
                ipUrlPath = ipUrlPath.Replace("~", HttpContext.Current.Request.ApplicationPath);
            }

            // The result is a JavaScript statement that sends the browser to the handler with
            // FileName, IsExport=True and DownLoadFileName, and the two names are inserted as
            // given.
            return string.Format("window.location='{0}FileName={1}&IsExport={2}&DownLoadFileName={3}';",
                    ipUrlPath, fileName, true.ToString(), downLoadFileName);
        }
    }

    /// <summary>
    /// Pairs a data object with its authority value; both are public fields set by the constructor.
    /// </summary>
    public class AuthorityOfData<DataType, AuthorityType>
    {
        public DataType DataObject;
        public AuthorityType AuthorityObject;

        public AuthorityOfData(DataType dataObjetct, AuthorityType authorityObject)
        {
            this.DataObject = dataObjetct;
            this.AuthorityObject = authorityObject;
        }
    }

    /// <summary>
    /// Groups AuthorityOfData items by their authority value; within a group, items keep their
    /// insertion order.
    /// </summary>
    public class AuthorityOfDataDic<DataType, AuthorityType>
    {
        /// <summary>
        /// 数据字典表
        /// </summary>
        private Dictionary<AuthorityType, List<AuthorityOfData<DataType, AuthorityType>>> Data;

        public AuthorityOfDataDic(int count)
        {
            // count sets the dictionary's initial capacity, which is sized per distinct authority
            // value, not per item.
            this.Data = new Dictionary<AuthorityType, List<AuthorityOfData<DataType, AuthorityType>>>(count);
        }

        public AuthorityOfDataDic()
        {
            this.Data = new Dictionary<AuthorityType, List<AuthorityOfData<DataType, AuthorityType>>>();
        }

        /// <summary>
        /// 添加数据到字典表中
        /// </summary>
        /// <param name="data"></param>
        public void AddData(AuthorityOfData<DataType, AuthorityType> data)
        {
            List<AuthorityOfData<DataType, AuthorityType>> value = null;
            // The first item with a new authority value creates that value's group.
            if (!this.Data.TryGetValue(data.AuthorityObject, out value))
            {
                value = new List<AuthorityOfData<DataType, AuthorityType>>();
                this.Data.Add(data.AuthorityObject, value);
            }

            value.Add(data);
        }

        /// <summary>
        /// 根据权限对象获取数据
        /// </summary>
        /// <param name="authorityType"></param>
        /// <returns></returns>
        private List<AuthorityOfData<DataType, AuthorityType>> GetDataByAuthority(AuthorityType authorityType)
        {
            List<AuthorityOfData<DataType, AuthorityType>> data = null;
            if (this.Data.TryGetValue(authorityType, out data))
            {
                return data;
            }
            // A missing group gives null, not an empty list.
            return null;
        }

        /// <summary>
        /// 根据权限对象获取数据,并返回数据列表
        /// </summary>
        /// <param name="authorityType"></param>
        /// <returns></returns>
        public List<DataType> GetListDataByAuthority(AuthorityType authorityType)
        {
            List<AuthorityOfData<DataType, AuthorityType>> data = GetDataByAuthority(authorityType);
            if (data == null)
            {
                return null;
            }
            else
            {
                // A new list holding only the data objects is built on each call, so changing it
                // does not change the stored group.
                List<DataType> tmp = new List<DataType>(data.Count);
                foreach (AuthorityOfData<DataType, AuthorityType> item in data)
                {
                    tmp.Add(item.DataObject);
                }
                return tmp;
            }
        }
    }
}
