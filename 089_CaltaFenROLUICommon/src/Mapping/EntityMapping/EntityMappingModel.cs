/*
 * Backs the entity mapping page. It is a web model that keeps a paged list of business-key to
 * mapped-value pairs in session state and edits that list in response to page commands and
 * registered messages. OnLoad registers the message handlers. On the first request, when a mapping
 * source already sits in the session, it also asks the grid and pager to refresh. Pairs enter the
 * list from an uploaded file, an entity tree selection or a formula query. Rejected file or
 * formula input produces a log and a value file named by one Guid, shown in a pop-up window.
 * Command dispatches client commands, and most of them save the form data through the shared
 * BaseMappingConst.EntityMappingConst before sending MsgRefreshTable and MsgRefreshPage.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.IO;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Definitions;
using CaltaFen.Framework.Framework;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Conduct;
using CaltaFen.ROL.UI.Common.DataQuery;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.UI.Common.Mapping.Msg;
using CaltaFen.ROL.UI.Common.Mapping.Tool;
using CaltaFen.ROL.UI.Common.Mapping.FieldMapping;
using CaltaFen.ROL.UI.Common.UpLoad;
using CaltaFen.ROL.UI.Common.DownLoad;
using com.miletra.expression.common;
using System.Text;

namespace CaltaFen.ROL.UI.Common.Mapping.EntityMapping
{
    /// <summary>
    /// Every handler reads and writes the mapping data through EntityMappingConst, and the current
    /// data source is kept in the session under its SessionSource key.
    /// </summary>
    [ModelAttribute]
    public class EntityMappingModel : WebForm<IEntityMappingProvider>, IMappingInfo
    {
        /// <summary>
        /// 获取初始任务ID
        /// </summary>
        /// <returns></returns>
        public int GetTaskId()
        {
            // Reads the task id from the init params held by EntityMappingConst, while
            // OnSetFormula gets its query task id from GetTaskId(Domain).
            EntityInitParam param = EntityMappingConst.GetInitParam();
            return param.TaskId;
        }

        /// <summary>
        /// 报警消息
        /// </summary>
        /// <param name="msg"></param>
        public void AlertMessage(string msg)
        {
            Provider.AlertMessage = msg;
        }

        /// <summary>
        /// 获取初始映射数据
        /// </summary>
        /// <returns></returns>
        public List<KeyValue> GetInitEntityMappingData()
        {
            EntityInitParam param = EntityMappingConst.GetInitParam();
            return param.MapKeyValues;
        }

        #region 初始化

        /// <summary>
        /// 常量类
        /// </summary>
        BaseMappingConst EntityMappingConst
        {
            get
            {
                // Returns the one static instance, so every user of
                // BaseMappingConst.EntityMappingConst shares its session key, names and paths.
                return BaseMappingConst.EntityMappingConst;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">模型名称</param>
        /// <param name="scope">模型范围</param>
        public EntityMappingModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 模型初始化
        /// </summary>
        /// <param name="context">运行时环境</param>
        public override void OnLoad(HttpContext context)
        {
            //注册消息
            Register<MsgEntityMappingInit>(OnEntityMappingInit);
            Register<MsgRefreshPage>(OnRefreshPage);
            // MsgUpLoad is handled only when its Id matches this model's Name, which the InputFile
            // command passes to PopUpLoadForm.
            Register<MsgUpLoad>(OnFileUpLoad);
            Register<MsgEntityFormula>(OnSetFormula);
            Register<MSGSelectEntitys>(OnEntityTreeSelect);
            //初始化界面映射
            if (!IsPostBack && HttpContext.Current.Session[EntityMappingConst.SessionSource] != null)
            {
                // Runs on the first, non-postback request when a mapping source is already in the
                // session, so the grid and pager show the stored data; postbacks refresh through
                // the handlers and commands.
                SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                IMappingDataGeneral data = EntityMappingConst.GetMappingData();
                // The pager message carries ModelName as its source, which OnRefreshPage checks
                // before writing PageInfo.
                SendMessage(new MsgRefreshPage(data.CurrentPage, data.TotalPage, EntityMappingConst.ModelName));
            }
        }

        /// <summary>
        /// 设置公式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnSetFormula(object sender, MsgEntityFormula msg)
        {
            // An empty formula ends the handler silently, with no alert and no change to the data.
            if (string.IsNullOrEmpty(msg.Formula))
            {
                return;
            }
            IMappingDataGeneral mData = EntityMappingConst.GetMappingData();
            // initParam is only read for its TaskId when the new params are built; the as-cast
            // yields null if the source holds another param type.
            EntityInitParam initParam = mData.GetInitParams() as EntityInitParam;
            //查询行的数据
            List<KeyValue> oldValue = mData.MappingValues;
            //存起来方便比较
            Dictionary<string, string> oldKeyValue = new Dictionary<string, string>();
            // Earlier pairs go into a dictionary for lookup by business key; a key repeated in
            // MappingValues would make Dictionary.Add throw ArgumentException.
            if (oldValue != null)
            {
                foreach (KeyValue pair in oldValue)
                {
                    oldKeyValue.Add(pair.Key, pair.Value);
                }
            }
            int taskId = EntityMappingConst.GetTaskId(Domain);
            int bizIndex;
            int mapIndex;
            // GetDataQuery returns the column indexes of the business key and of the formula
            // result, which are used below to read each row.
            IDataQuery query = GetDataQuery(msg.Formula, taskId, msg.Period, out bizIndex, out mapIndex);
            List<KeyValue> result = new List<KeyValue>();
            // The using block disposes the table on every exit, including the early returns for no
            // rows and for invalid values.
            using (IReadonlyTable table = query.ExecuteReader(Context))
            {
                //行数
                int count = table.Count;
                // With no rows, the user is alerted and the stored mapping stays as it was.
                if (table.Count == 0)
                {
                    Provider.AlertMessage = "没有查到任何单位";
                    return;
                }
                char[] trimChar = { '\r', '\n', ' ', '\t' };
                for (int i = 0; i < count; i++)
                {
                    IDataRow row = table[i];
                    string bizValue = row.GetAsString(bizIndex);
                    string mapValue = row.GetAsString(mapIndex);
                    //只有业务值有效
                    if (string.IsNullOrEmpty(bizValue))
                    {
                        // Rows without a business value are dropped. A row with an empty mapped
                        // value is kept with an empty string and is later rejected by
                        // GetInvalidKeyValue.
                        continue;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(mapValue))
                        {
                            mapValue = string.Empty;
                        }
                        //实体映射去掉两边的空白字符
                        bizValue = bizValue.Trim(trimChar);
                        mapValue = mapValue.Trim(trimChar);
                        // Overwrite takes the formula value for every key. Otherwise a key already
                        // mapped keeps its old value, even an empty one, and only new keys take
                        // the formula value. For example, old {A:x} with rows A→y and B→z gives
                        // A→x, B→z, while overwrite gives A→y, B→z.
                        if (msg.IsOverWrite)
                        {
                            result.Add(new KeyValue(bizValue, mapValue));
                        }
                        else
                        {
                            string oldMapValue = string.Empty;
                            //旧的映射值如果存在用旧值
                            if (oldKeyValue.TryGetValue(bizValue, out oldMapValue))
                            {
                                result.Add(new KeyValue(bizValue, oldMapValue));
                            }
                            else
                            {
                                //旧的映射值如果不存在用新值
                                result.Add(new KeyValue(bizValue, mapValue));
                            }
                        }
                    }
                }
                //把不合法的值进行显示
                Dictionary<string, string> validKeyValue;
                // Any invalid pair blocks the whole result: nothing is stored, and the valid pairs
                // go only to the file written by DealWhenInvalid.
                Dictionary<string, string> invalidKeyValue = GetInvalidKeyValue(result, out validKeyValue);
                //如果不合法数量不为0个，导出到相应的文件中，并弹出一个窗口
                if (invalidKeyValue.Count != 0)
                {
                    DealWhenInvalid(invalidKeyValue, validKeyValue);
                    return;
                }

                // Builds new init params from the query result with the task id of the current
                // params and applies them to the same source object before it is put back in the
                // session.
                EntityInitParam data = new EntityInitParam(initParam.TaskId, result);
                mData.SetInitParams(data, Context);
                //保存到会话
                HttpContext.Session[BaseMappingConst.EntityMappingConst.SessionSource] = mData;
                //刷新到映射表
                SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                //RefreshPage
                SendMessage(new MsgRefreshPage(mData.CurrentPage, mData.TotalPage, EntityMappingConst.ModelName));
            }
        }

        /// <summary>
        /// 获取实体映射公式查询对象
        /// </summary>
        /// <param name="formula">实体映射公式</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="period">时期</param>
        /// <param name="bizIndex">业务键 索引</param>
        /// <param name="mapIndex">映射索引</param>
        /// <returns>数据操作接口</returns>
        IDataQuery GetDataQuery(string formula, int taskId, string period,
            out int bizIndex, out int mapIndex)
        {
            //获取实体视图定义
            EntityViewDefine mainDefine = QueryCommon.GetEntityViewDefine(taskId, Context);
            // Each lookup fails with an exception naming what was not found: first the task's
            // entity view, then its storage table, then the table's business key fields.
            if (mainDefine == null)
                throw new NullReferenceException(string.Format("无法查询到任务{0}对应的实体视图", taskId));
            IDataDefinitionsRuntimeController controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            //获取映射表定义
            TableDefine mappingTableDefine = controller.QueryTableDefine(mainDefine.TableID);
            if (mappingTableDefine == null)
                throw new NullReferenceException(string.Format("无法查询到实体视图{0}对应的存储表", mainDefine.ID));
            //获取映射表的主键
            int[] mainKeys = mappingTableDefine.BizKeyFieldsID;
            if (mainKeys == null || mainKeys.Length == 0)
                throw new ApplicationException(string.Format("无法查询到存储表{0}对应的主键字段", mappingTableDefine.ID));
            // Only the first business key field becomes the key column; any further key fields are
            // not queried.
            FieldDefine mainKeyFileDefine = controller.QueryFieldDefine(mainKeys[0]);

            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(Context);
            query.DefaultTaskId = taskId;
            query.MasterKeys = new NameValueSet();
            // The period is the only master key, set under the name 时期, so the query reads that
            // period's rows.
            query.MasterKeys["时期"] = period;
            // AddColumn and AddExpressionColumn return the indexes the caller passes to
            // row.GetAsString, with the formula evaluated as an expression column beside the key.
            bizIndex = query.AddColumn(mainKeyFileDefine);
            mapIndex = query.AddExpressionColumn(formula);
            return query;
        }


        /// <summary>
        /// 当出现无效的值需要处理
        /// </summary>
        /// <param name="invalidKeyValue"></param>
        /// <param name="validKeyValue"></param>
        void DealWhenInvalid(Dictionary<string, string> invalidKeyValue, Dictionary<string, string> validKeyValue)
        {
            StringBuilder log = new StringBuilder();
            // Writes one line per rejected pair, giving its key and value, whether the value was
            // empty or repeated.
            foreach (KeyValuePair<string, string> item in invalidKeyValue)
            {
                log.Append("实体 ")
                    .Append("[")
                    .Append(item.Key)
                    .Append("] 映射的值 ")
                    .Append(item.Value)
                    .Append(" 已经存在或者为空，请另外赋不同的映射值！")
                    .AppendLine();
            }
            //存储日志
            Guid guid = Guid.NewGuid();
            // One new Guid names both the value file and the log file and is also passed to
            // MappingImportLogModel.GetUrl for the pop-up.
            string valuePath = MappingConst.GetImportValuePath(guid);
            string logPath = MappingConst.GetImportLogPath(guid);
            File.WriteAllText(logPath, log.ToString());
            //映射关系信息
            Dictionary<string, Dictionary<string, string>> dataToFileDic = new Dictionary<string, Dictionary<string, string>>(1);
            // The valid pairs are written as a single INI section named by IniSection.
            dataToFileDic.Add(EntityMappingConst.IniSection, validKeyValue);
            IniWrite.WriteAllValuesToFile(dataToFileDic, valuePath);
            //弹出映射日志窗口
            string url = MappingImportLogModel.GetUrl(Domain.Id, guid, EntityMappingConst.Type);
            MappingImportLogModel.PopWindow(this, url, "实体映射公式导入");
        }

        /// <summary>
        /// 获取无效的key 和 value
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        Dictionary<string, string> GetInvalidKeyValue(List<KeyValue> result, out Dictionary<string, string> validKeyValue)
        {
            // Both sets are filled with pair.Value, so a pair is valid only if its value is
            // non-empty and not already taken by an earlier valid pair.
            HashSet<string> keyHash = new HashSet<string>();
            HashSet<string> valueHash = new HashSet<string>();
            Dictionary<string, string> invalidValues = new Dictionary<string, string>();
            validKeyValue = new Dictionary<string, string>();
            // Example: (A,1), (B,1), (C,empty), (D,2) gives valid {A:1, D:2} and invalid {B:1,
            // C:empty}, so the first pair with a value wins. Keys must be unique, as
            // Dictionary.Add throws ArgumentException on a repeated key.
            foreach (KeyValue pair in result)
            {
                if (string.IsNullOrEmpty(pair.Value))
                {
                    invalidValues.Add(pair.Key, pair.Value);
                }
                else if (keyHash.Contains(pair.Value))
                {
                    invalidValues.Add(pair.Key, pair.Value);
                }
                else if (valueHash.Contains(pair.Value))
                {
                    invalidValues.Add(pair.Key, pair.Value);
                }
                else
                {
                    valueHash.Add(pair.Value);
                    validKeyValue.Add(pair.Key, pair.Value);
                    keyHash.Add(pair.Value);
                }
            }
            return invalidValues;
        }

        /// <summary>
        /// 实体选择树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnEntityTreeSelect(object sender, MSGSelectEntitys msg)
        {
            IMappingDataGeneral mData = EntityMappingConst.GetMappingData();
            // A null selection alerts and returns; an empty array goes on and adds nothing.
            if (msg.SelectedEntityKeyDatas == null)
            {
                EntityMappingConst.AlertMessage("没有选中任何实体", Domain);
                return;
            }
            List<KeyValue> keyValues = new List<KeyValue>(msg.SelectedEntityKeyDatas.Length);
            foreach (string key in msg.SelectedEntityKeyDatas)
            {
                // Selected keys enter the list with empty mapped values.
                keyValues.Add(new KeyValue(key, string.Empty));
            }
            // AddValues hands the keys to the current source, and any text it leaves in LogInfo is
            // shown as an alert before the refresh.
            mData.AddValues(keyValues, Context);
            if (!string.IsNullOrEmpty(mData.LogInfo))
            {
                EntityMappingConst.AlertMessage(mData.LogInfo, Domain);
            }
            //刷新到映射表
            SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
            //RefreshPage
            SendMessage(new MsgRefreshPage(mData.CurrentPage, mData.TotalPage, EntityMappingConst.ModelName));

            // The provider flag is set after every non-null selection, even when AddValues logged
            // problems.
            Provider.DelEntitySelectInfo = "true";
        }

        /// <summary>
        /// 实体文件上传事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnFileUpLoad(object sender, MsgUpLoad msg)
        {
            // Ignores uploads meant for other models; the InputFile command tags the upload form
            // with this model's Name.
            if (msg.Id == Name)
            {
                IMappingDataGeneral mData = EntityMappingConst.GetMappingData();
                EntityInitParam initParam = mData.GetInitParams() as EntityInitParam;
                List<KeyValue> result = null;
                using (Stream stream = msg.FileSection.DataStream)
                using (StreamReader reader = new StreamReader(msg.FileSection.DataStream))
                {
                    //校验实体文件
                    bool isValid = true;
                    string message = string.Empty;
                    // CheckMappingFile reads the file against the initial task id and returns the
                    // pairs along with a validity flag and a message.
                    result = (List<KeyValue>)EntityMappingConst.CheckMappingFile(reader, GetTaskId(), Context, out isValid, out message);
                    // A valid file replaces the init params with its pairs, stores the source back
                    // in the session and refreshes the grid and pager, the same steps as an
                    // accepted formula.
                    if (isValid)
                    {
                        EntityInitParam data = new EntityInitParam(initParam.TaskId, result);
                        mData.SetInitParams(data, Context);
                        //保存到会话
                        HttpContext.Session[EntityMappingConst.SessionSource] = mData;
                        //刷新到映射表
                        SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                        //RefreshPage
                        SendMessage(new MsgRefreshPage(mData.CurrentPage, mData.TotalPage, EntityMappingConst.ModelName));
                    }
                    else
                    {
                        //保存日志
                        Guid guid = Guid.NewGuid();
                        // For an invalid file, the checker's message becomes the log and every
                        // returned pair is written to the value file; a key repeated in result
                        // makes Dictionary.Add throw.
                        string valuePath = MappingConst.GetImportValuePath(guid);
                        string logPath = MappingConst.GetImportLogPath(guid);
                        File.WriteAllText(logPath, message);
                        //映射关系信息
                        Dictionary<string, Dictionary<string, string>> dataToFileDic = new Dictionary<string, Dictionary<string, string>>(1);
                        Dictionary<string, string> validKeyValue = new Dictionary<string, string>(result.Count);
                        foreach (var item in result)
                        {
                            validKeyValue.Add(item.Key, item.Value);
                        }
                        dataToFileDic.Add(EntityMappingConst.IniSection, validKeyValue);
                        IniWrite.WriteAllValuesToFile(dataToFileDic, valuePath);
                        //弹出映射日志窗口
                        string url = MappingImportLogModel.GetUrl(Domain.Id, guid, EntityMappingConst.Type);
                        MappingImportLogModel.PopWindow(this, url, "实体映射导入提示");
                    }
                }
            }
        }

        /// <summary>
        /// 刷新页面分页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnRefreshPage(object sender, MsgRefreshPage msg)
        {
            // Pager messages from other sources are ignored. Example: page 2 of 5 gives
            // {pageIndex:2,pageCount:5}, a script-style object literal with unquoted names.
            if (msg.MsgSourceId == EntityMappingConst.ModelName)
            {
                Provider.PageInfo = "{pageIndex:" + msg.CurrentPage + ",pageCount:" + msg.TotalPage + "}";
            }
        }

        /// <summary>
        /// 调用首界面初始化                    
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void OnEntityMappingInit(object sender, MsgEntityMappingInit msg)
        {
            // A fresh EntitySource is built with the configured page count each time, so any
            // source already in the session is replaced by the one stored below.
            EntitySource source = new EntitySource(EntityMappingConst.GetPageCount(), 0);
            source.SetInitParams(new EntityInitParam(msg.TaskId, msg.EntityKeyValues), Context);
            int totalPage = source.TotalPage;
            int currentPage = source.CurrentPage;
            // PageInfo is set directly here rather than through MsgRefreshPage, and no
            // MsgRefreshTable is sent.
            Provider.PageInfo = "{pageIndex:" + currentPage + ",pageCount:" + totalPage + "}";
            HttpContext.Current.Session[BaseMappingConst.EntityMappingConst.SessionSource] = source;
        }

        #endregion

        /// <summary>
        /// 模型命令执行
        /// </summary>
        public override void Command()
        {
            #region CheckValidate

            // An unknown command name reaches the default case and throws NotImplementedException.
            string commandName = Provider.CommandName;
            switch (commandName)
            {
                case "GoPage":
                    // CommandArgs carries the target page number, parsed by Convert.ToInt32, which
                    // throws on non-numeric text.
                    EntityMappingConst.SaveFormData(Domain);
                    //跳转页面
                    SendMessage(new MsgPageChange(Convert.ToInt32(Provider.CommandArgs), BaseMappingConst.EntityMappingConst.GetTableGridName()));
                    break;
                // OutputFile, RefreshGrid, SaveMapping and Formula stop without further action
                // when SaveFormData returns false.
                case "OutputFile":
                    //先保存界面数据
                    if (!EntityMappingConst.SaveFormData(Domain))
                    {
                        return;
                    }
                    //导出文件
                    string filePath = BaseMappingConst.EntityMappingConst.GetTempFilePath();
                    EntityMappingConst.SaveMappingDataToFile(filePath);
                    // The temp file is registered with DeleteType.DeleteFile, and AfterScript
                    // points the browser at the download URL once the response arrives.
                    DownloadUrlInfo info = new DownloadUrlInfo(filePath, string.Empty, DeleteType.DeleteFile);
                    Domain.AfterScript = string.Format("window.location='{0}'", ResolveUrl(DownLoadConst.GetDownLoadUrl(info, HttpContext.Current)));
                    break;
                case "ClearAllMapping":
                    // ClearAllMapping deletes without saving the form first, then reads the source
                    // again to send the pager its page counts.
                    EntityMappingConst.DelAllData(Domain);
                    IMappingDataGeneral mData = EntityMappingConst.GetMappingData();
                    SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                    SendMessage(new MsgRefreshPage(mData.CurrentPage, mData.TotalPage, EntityMappingConst.ModelName));
                    break;
                case "InputFile":
                    UpLoadConst.PopUpLoadForm(Domain.Id, this, Name);
                    break;
                case "RefreshGrid":
                    if (!EntityMappingConst.SaveFormData(Domain))
                    {
                        return;
                    }
                    //刷新当前页面的数据
                    IMappingDataGeneral mData1 = EntityMappingConst.GetMappingData();
                    SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                    SendMessage(new MsgRefreshPage(mData1.CurrentPage, mData1.TotalPage, EntityMappingConst.ModelName));
                    break;
                case "AddGrid":
                    PopEntitySelect();
                    break;
                case "DelRows":
                    // Example: CommandArgs "3;7;" gives rows 3 and 7. Empty parts are dropped, and
                    // any non-numeric part makes Convert.ToInt32 throw.
                    string[] ids = Provider.CommandArgs.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    List<int> rowIds = new List<int>(ids.Length);
                    foreach (string id in ids)
                    {
                        rowIds.Add(Convert.ToInt32(id));
                    }
                    EntityMappingConst.DelRow(Domain, rowIds);
                    IMappingDataGeneral mData2 = EntityMappingConst.GetMappingData();
                    SendMessage(new MsgRefreshTable(EntityMappingConst.GetTableGridName()));
                    SendMessage(new MsgRefreshPage(mData2.CurrentPage, mData2.TotalPage, EntityMappingConst.ModelName));
                    break;
                case "SaveMapping":
                    //先保存界面数据
                    if (!EntityMappingConst.SaveFormData(Domain))
                    {
                        return;
                    }
                    string msg = string.Empty;
                    // The save goes through the model registered as "TaltalixConfigModel" in the same
                    // domain. If no such model exists, or it is not an ISaveMapping, saveMapping
                    // is null.
                    ISaveMapping saveMapping = Domain["TaltalixConfigModel"] as ISaveMapping;
                    // The mapping is first written to a temp file because SaveEntityToDb takes a
                    // file path; msg holds the error text shown when it returns false.
                    string mappingFilePath = BaseMappingConst.EntityMappingConst.GetTempFilePath();
                    EntityMappingConst.SaveMappingDataToFile(mappingFilePath);
                    if (saveMapping.SaveEntityToDb(mappingFilePath, out msg))
                    {
                        Provider.AlertMessage = "保存成功";
                    }
                    else
                    {
                        Provider.AlertMessage = "保存出错：" + msg;
                    }    
                    break;
                case "Formula":
                    if (!EntityMappingConst.SaveFormData(Domain))
                    {
                        return;
                    }
                    // The formula window gets the domain id and the initial task id in its query
                    // string.
                    string formualUrl = string.Format("~/Modules/Common/Mapping/EntityMapping/EntityFormula.ascx?Domain={0}&TaskId={1}", Domain.Id, GetTaskId());
                    WebWindowDefine modalDefin = new WebWindowDefine("", ResolveControlUrl(formualUrl), true);
                    modalDefin.Title = "公式设置";
                    modalDefin.Width = 285;
                    modalDefin.Height = 130;
                    SendMessage(new MSGWindowOpen(modalDefin));
                    break;
                default:
                    throw new NotImplementedException();
            }

            #endregion
        }

        /// <summary>
        /// 弹出增加实体数据树
        /// </summary>
        void PopEntitySelect()
        {
            int taskId = GetTaskId();
            EntityViewDefine entityViewDefine = QueryCommon.GetEntityViewDefine(
                taskId,
                Context);
            // The task's entity view must exist, since its ID is read here without a null check.
            string viewKey = entityViewDefine.ID.ToString();
            //假定选择实体树时按最新版本选择
            DateTime versionDate = TableDefine.AllVersionsDate;
            // The all-versions date reaches the selector in its DateTime.ToBinary form through
            // QueryVersionDate.
            long under = versionDate.ToBinary();
            //使用select entity选取实体
            SelectEntitysUrl urlOper = SelectEntitysUrl.CreateInstanceForTask(taskId, Context);
            // Domains is a script-style array literal holding the single domain id in quotes.
            urlOper.Domains = "['" + Domain.Id + "']";
            urlOper.QueryVersionDate = under;
            urlOper.DisplayMode = (int)EntityTree.EntityTreeMode.HistoryVersionModel;
            string selectUrl = urlOper.GetSelectEntitysUrl();
            WebWindowDefine modalDefin = new WebWindowDefine("", ResolveControlUrl(selectUrl), true);
            (Domain.UserState as Dictionary<string, Object>)["CreateType"] = 0;
            // Domain.UserState must be a Dictionary<string, Object>, since otherwise the as-cast
            // above yields null and setting CreateType throws.
            modalDefin.Title = "实体选择";
            modalDefin.Width = 700;
            modalDefin.Height = 500;
            modalDefin.Buttons = "close";
            modalDefin.Modal = true;
            SendMessage(new MSGWindowOpen(modalDefin));
        }
    }
}
