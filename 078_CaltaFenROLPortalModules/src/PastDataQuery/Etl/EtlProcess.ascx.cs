/*
 * Hosts a page control that runs an external ETL task to pull financial data for one report
 * context and reports the outcome back to the browser. Page_Load copies the data area, task id,
 * entity keys, unit, period and upload flag from the query string into properties the markup
 * renders, and the client script hands those values back through the provider's script getters. On
 * the server, EtlMain reads the parameter mappings from DaoBase and evaluates each mapping's
 * expression for the given entity keys. It joins the non-empty results into a name=value; string
 * and passes it to ExcuteTask, which starts the configured ETL task, polls its state once a second
 * and writes a status message to the provider. CancelTask, reached through the canceltask command,
 * cancels the running instance by the guid the client returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.BasicBizServices;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS;
using System.Threading;
using com.miletra.expression.common;
using CaltaFen.ROL.Portal.Modules.PastDataQuery;
using CaltaFen.ROL.SystemOption;
using NEPApplicationContext = CaltaFen.Nep.Context;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl
{
    [UsingModels(typeof(EtlProcessModel))]
    public class EtlProcess : ModelUserControl
    {
        protected WebFormControl _EtlProcess;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.DataAreaCodeShow = HttpUtility.UrlDecode(this.Request.QueryString["DataAreaCode"]);
            this.DefaultTaskIdShow =  this.Request.QueryString["DefaultTaskId"];
            // Double quotes in the entity keys become single quotes here, and GetEtlParamStr turns
            // them back into double quotes before NameValueSet parses the string, so the two
            // replacements must stay paired.
            this.EntityKeysShow = HttpUtility.UrlDecode(this.Request.QueryString["EntityKeys"]).Replace("\"", "'");
            this.UnitShow = HttpUtility.UrlDecode(this.Request.QueryString["CurUnit"]);
            this.PeriodShow = HttpUtility.UrlDecode(this.Request.QueryString["Period"]);
            this.IsUploadShow = this.Request.QueryString["IsUpload"];
            // Builds the theme folder URL: with ApplicationPath "/Portal" and theme "blue" it
            // yields "/Portal/App_Themes/blue". At the site root the "/" prefix is dropped to
            // avoid "//App_Themes", and an empty theme name falls back to "default".
            baseCssUrl = (Request.ApplicationPath != "/" ? Request.ApplicationPath : "") + "/App_Themes/" + (!string.IsNullOrEmpty(ThemeSetting.CurrentTheme.Name) ? ThemeSetting.CurrentTheme.Name : "default");
            baseJsUrl = this.ResolveUrl("~/Modules/DataInput/PastDataQuery/Etl/");
        }


        #region 属性

        /// <summary>数据域代码
        /// </summary>
        public string DataAreaCodeShow
        {
            get;
            set;
        }

        /// <summary>任务
        /// </summary>
        public string DefaultTaskIdShow
        {
            get;
            set;
        }

        /// <summary>实体
        /// </summary>
        public string EntityKeysShow
        {
            get;
            set;
        }

        /// <summary>报表选择单位
        /// </summary>
        public string UnitShow
        {
            get;
            set;
        }

        /// <summary>报表所在期间
        /// </summary>
        public string PeriodShow
        {
            get;
            set;
        }

        /// <summary>是否上报
        /// </summary>
        public string IsUploadShow
        {
            get;
            set;
        }

        /// <summary>执行实例的Guid
        /// </summary>
        public string InstanceGuidShow
        {
            get;
            set;
        }

        #endregion

        protected string baseCssUrl = "";

        protected string baseJsUrl = "";


        #region IEtlProcessProvider
        /// <summary>
        /// As the attribute scripts show, each getter runs its quoted script on the client to read
        /// a value back, and each setter passes the assigned value to its quoted script.
        /// InstanceGuid is the write side and GetInstanceGuid the read side of the same client-held
        /// guid.
        /// </summary>
        [ModelProvider(typeof(EtlProcessProvider))]
        public interface IEtlProcessProvider : IWebFormProvider
        {
            /// <summary>取数后的消息提示
            /// </summary>
            [ModelScriptSetter("this.onExcuteMsg(value);")]
            string ExcuteMsg { set; }
            /// <summary>数据域代码
            /// </summary>
            [ModelScriptGetter("return this.onReturnDataAreaCode();")]
            string DataAreaCode { get; }
            /// <summary>任务
            /// </summary>
            [ModelScriptGetter("return this.onReturnDefaultTaskId();")]
            string DefaultTaskId { get; }
            /// <summary>实体
            /// </summary>
            [ModelScriptGetter("return this.onReturnEntityKeys();")]
            string EntityKeys { get; }
            /// <summary>选择单位
            /// </summary>
            [ModelScriptGetter("return this.onReturnCurUnit();")]
            string CurUnit { get; }
            /// <summary>报表所在期间
            /// </summary>
            [ModelScriptGetter("return this.onReturnPeriod();")]
            string Period { get; }
            /// <summary>是否上报
            /// </summary>
            [ModelScriptGetter("return this.onReturnIsUpload();")]
            string IsUpload { get; }
            /// <summary>执行实例的Guid
            /// </summary>
            [ModelScriptSetter("if(value) this.onInstanceGuid(value);")]
            string InstanceGuid { set; }
            /// <summary>执行实例的Guid
            /// </summary>
            [ModelScriptGetter("return this.onReturnInstanceGuid();")]
            string GetInstanceGuid { get; }
        }
        #endregion

        /// <summary>
        /// Backs IEtlProcessProvider with plain auto-properties; the model reads and writes them
        /// only through its Provider property.
        /// </summary>
        public class EtlProcessProvider : WebFromProvider, EtlProcess.IEtlProcessProvider
        {
            public string ExcuteMsg { get; set; }
            public string DataAreaCode { get; set; }
            public string DefaultTaskId { get; set; }
            public string EntityKeys { get; set; }
            public string CurUnit { get; set; }
            public string Period { get; set; }
            public string IsUpload { get; set; }
            public string InstanceGuid { get; set; }
            public string GetInstanceGuid { get; set; }
        }

        #region EtlProcessModel

        [Model]
        public class EtlProcessModel : WebForm<EtlProcess.IEtlProcessProvider>
        {
            #region 参数

            private DaoBase _daoBase;
            /// <summary>
            /// Reset to true at the start of each EtlMain call and cleared by a failed parameter
            /// query or an exception, either of which stops ExcuteTask from running.
            /// </summary>
            bool _isOk = true;
            /// <summary>
            /// Guid of the ETL instance started by ExcuteTask; it is also pushed to the client so
            /// CancelTask can read it back through GetInstanceGuid.
            /// </summary>
            string _instanceGuid = "";

            #endregion

            public EtlProcessModel(string name, ScopeCode scope)
                : base(name, scope)
            {
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!base.IsPostBack)
                {

                }
            }

            #region 回传结果
            /// <summary>
            /// Message handler that forwards a StateMsg's State text to the client message setter.
            /// </summary>
            public void GetResult(object obj, StateMsg msg)
            {
                Provider.ExcuteMsg = msg.State;
            }
            #endregion

            #region Etl取数主程序
            public void EtlMain()
            {
                // Reset so a failure left by an earlier call on this model instance does not block
                // this run.
                _isOk = true;
                _daoBase = new DaoBase();
                List<ParamModel> paramsList = _daoBase.GetUseModels();
                string noData = "";
                try
                {
                    // With no mappings the parameter string stays empty and the task still runs
                    // with no parameters.
                    if (paramsList.Count > 0)
                    {
                        noData = this.GetEtlParamStr(paramsList);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building parameters, such as a non-numeric task id or a
                    // query error, is shown to the user and skips the ETL run.
                    Provider.ExcuteMsg = ex.Message;
                    _isOk = false;
                }

                // 执行Etl任务
                if (_isOk)
                {
                    // The local named noData holds the joined parameter string returned by
                    // GetEtlParamStr, not the empty-value marker.
                    this.ExcuteTask(noData);
                }
            }

            /// <summary>
            /// 取得拼接字符串
            /// </summary>
            /// <param name="list"></param>
            /// <returns></returns>
            private string GetEtlParamStr(List<ParamModel> list)
            {
                int userId = NEPApplicationContext.GetRolContext(Context).UserID;
                // The user's configured display text for empty numbers; query values equal to it
                // are treated as missing and left out of the parameter string.
                string noData = DataOptions.GetNullNumberShowString(userId);
                int length = list.Count;
                string returnStr = "";

                //实体KEY
                NameValueSet entity = new NameValueSet();
                string entityStr = Provider.EntityKeys.Replace("'", "\"");
                if (!string.IsNullOrEmpty(entityStr))
                {
                    // An empty key string skips parsing and leaves the entity set empty.
                    entity.ParseString(entityStr);
                }

                // One query returns a single row whose columns are the mappings' RoParam
                // expressions in list order, scoped to the data area, task and entity keys.
                IDataQuery query = DefaultDataAccessProvider.NewDataQuery(Context);
                query.DataAreaCode = Provider.DataAreaCode;
                // int.Parse throws on a missing or non-numeric task id; EtlMain catches it and
                // shows the message.
                query.DefaultTaskId = int.Parse(Provider.DefaultTaskId);
                query.MasterKeys = entity;
                foreach (ParamModel mode in list)
                {
                    query.AddExpressionColumn(mode.RoParam);
                }

                using (IDataTable idt = query.ExecuteQuery(Context))
                {
                    // No row means the expressions could not be evaluated; _isOk is cleared so
                    // EtlMain skips the task.
                    if (idt.Count < 1)
                    {
                        _isOk = false;
                        Provider.ExcuteMsg = "参数中存在无效指标，请先进行检查。";
                    }
                    else
                    {
                        IDataRow rowData = idt[0];
                        for (int i = 0; i < length; i++)
                        {
                            // Column i matches list[i] because the columns were added in list
                            // order. Example: mappings with EtlParam X and Y whose values are
                            // "100" and the no-data text give "X=100;".
                            string data = rowData.GetAsString(i);
                            if (!string.IsNullOrEmpty(data) && !data.Equals(noData))
                            {
                                returnStr += list[i].EtlParam + "=" + rowData.GetAsString(i) + ";";
                            }
                        }
                    }

                    // The table is disposed once the return value is taken; an empty string comes
                    // back both when every value is empty and when the row is missing.
                    return returnStr;
                }
            }

            #region 执行常规Etl任务
            /// <summary>
            /// 执行Etl任务
            /// </summary>
            /// <param name="etlParamStr"></param>
            private void ExcuteTask(string etlParamStr)
            {
                int taskId = Convert.ToInt32(Provider.DefaultTaskId);
                EfdcSysOption option = new EfdcSysOption(taskId);

                string etlTaskName = option.EtlTaskName;
                // Both the per-task ETL task name and the global ETL service URL must be
                // configured; otherwise the user is asked to set system options and nothing runs.
                if (string.IsNullOrEmpty(etlTaskName) || string.IsNullOrEmpty(EfdcSysOption.EtlServiceUrl))
                {
                    Provider.ExcuteMsg = "请先在系统选项中配置相关信息！";
                    return;
                }

                try
                {
                    //获得任务guid
                    ExecuteService ets = new ExecuteService();
                    // Looks the task up by name among all tasks the service reports, and the first
                    // match wins.
                    Task[] tasks = ets.getAllTask();
                    // task keeps this new instance when no name matches, and the check below then
                    // treats a null or empty taskGuid as not found.
                    Task task = new Task();
                    foreach (Task ktask in tasks)
                    {
                        if (ktask.taskName == etlTaskName)
                        {
                            task = ktask;
                            break;
                        }
                    }

                    if (string.IsNullOrEmpty(task.taskGuid))
                    {
                        Provider.ExcuteMsg = "系统选项设置的ETL计划任务不存在";
                    }
                    else
                    {
                        // Starts the task with the parameter string, logs the start, and sends the
                        // instance guid to the client so a later cancel request can name this
                        // instance.
                        _instanceGuid = ets.executeEx(task.taskGuid, etlParamStr);
                        Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EtlRun, "执行Etl取数", "用户(" + NEPApplicationContext.GetRolContext(Context).UserName + ")通过" + etlTaskName + "执行Etl取数，取数参数为'" + etlParamStr + "'", NEPApplicationContext.GetRolContext(Context).UserID, "Etl取数"));
                        Provider.InstanceGuid = _instanceGuid;
                        // Polls once a second while the state is 0. Afterwards 1 is reported as
                        // success, 2 as failure and any other value as unknown, each with its own
                        // user message and log entry.
                        int status = 0;
                        do
                        {
                            Thread.Sleep(1000);
                            status = ets.getTaskState(_instanceGuid);
                        }
                        while (status == 0);

                        if (1 == status)
                        {
                            Provider.ExcuteMsg = "财务数据提取成功！";
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EtlRun, "执行Etl取数", "用户(" + NEPApplicationContext.GetRolContext(Context).UserName + ")通过" + etlTaskName + "执行Etl取数成功。取数参数为'" + etlParamStr + "'", NEPApplicationContext.GetRolContext(Context).UserID, "Etl取数"));
                        }
                        else if (2 == status)
                        {
                            Provider.ExcuteMsg = "财务数据提取失败！";
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EtlRun, "执行Etl取数", "用户(" + NEPApplicationContext.GetRolContext(Context).UserName + ")通过" + etlTaskName + "执行Etl取数失败，详细信息请查看Etl日志。取数参数为'" + etlParamStr + "'", NEPApplicationContext.GetRolContext(Context).UserID, "Etl取数"));
                        }
                        else
                        {
                            Provider.ExcuteMsg = "财务数据提取状态未知。";
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.EtlRun, "执行Etl取数", "用户(" + NEPApplicationContext.GetRolContext(Context).UserName + ")通过" + etlTaskName + "执行Etl取数结果未知，详细信息请查看Etl日志。取数参数为'" + etlParamStr + "'", NEPApplicationContext.GetRolContext(Context).UserID, "Etl取数"));
                        }


                    }


                }
                catch (Exception ex)
                {
                    // Any service or logging exception is shown to the user and logged as an
                    // exception entry together with the parameter string.
                    Provider.ExcuteMsg = ex.Message;
                    Context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Exception, "执行Etl取数", "用户(" + NEPApplicationContext.GetRolContext(Context).UserName + ")通过" + etlTaskName + "执行Etl取数，取数参数为" + etlParamStr + "，取数过程中发生异常，异常信息为：" + ex.Message, NEPApplicationContext.GetRolContext(Context).UserID, "Etl取数"));
                }
            }
            #endregion
            #endregion

            #region 取消Etl任务
            public override void Command()
            {
                // Only the canceltask command is handled; other command names are ignored.
                if (Provider.CommandName.Equals("canceltask"))
                {
                    CancelTask();
                }
            }
            #endregion

            #region 取消任务
            /// <summary>
            /// 取消任务
            /// </summary>
            public void CancelTask()
            {
                ExecuteService ets = new ExecuteService();
                //关闭页面后的消息
                Provider.ExcuteMsg = "close";
                // Read back from the client, where the InstanceGuid setter placed it; with no guid
                // the cancel call is skipped.
                string guid = Provider.GetInstanceGuid; // 当前执行实例的Guid
                try
                {
                    if (!string.IsNullOrEmpty(guid))
                    {
                        ets.cancel(guid);
                    }
                }
                catch (Exception ex)
                {
                    Provider.ExcuteMsg = ex.Message;
                }

            }
            #endregion
        }
        #endregion
    }

    public class ThreadData
    {
        public string Message { get; set; }

        public ThreadData(string msg)
        {
            this.Message = msg;
        }
    }
}
