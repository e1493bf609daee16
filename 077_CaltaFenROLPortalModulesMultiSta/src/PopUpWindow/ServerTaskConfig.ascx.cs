/*
 * Builds a popup where a user sets four sync flags (sync in, sync out, sync-in upload, sync-out
 * upload) for each period of one task on one server, then saves them. On first load the dataset
 * model stores a seven-slot object array in its provider's Tag and emits a script that fills the
 * task dropdown. It then yields one checkbox row per period. The form model reads and writes that
 * same array through the Domain and handles the TaskChanged, Cancle and Save commands. It reports
 * results as appended client script, and the table model only displays the dataset's rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.UI.Controls;                    // .ascx文件对象命名空间;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;                       // 类定义继承的命名空间;
using System.Web;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.MultiStageDeploy.Module;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    [UsingModels(typeof(ServerTaskConfigTableDsModel), new Type[] { typeof(ServerTaskConfigFormModel), typeof(ServerTaskConfigTableModel) })]
    public partial class ServerTaskConfig : ModelUserControl
    {
        #region 前台控件路径(MODEL绘制)
        // These field names match the names used in Domain lookups such as
        // "ServerTaskConfigTableDs" and in client calls such as $.m('ServerTaskConfigForm'), so
        // renaming one means renaming the others.
        protected WebDataSetControl ServerTaskConfigTableDs;
        protected WebFormControl ServerTaskConfigForm;
        protected WebTableControl ServerTaskConfigTable;
        #endregion

        // Set only on the first request; on postbacks this per-request instance keeps its empty
        // initial value.
        protected string BaseJsUrl = "";     //脚本路径
        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.BaseJsUrl = this.ResolveUrl("~/Modules/MultiStageDeploy/Script/");
            }
        }

        #region DataSetModel
        /// <summary>
        /// 填报任务存储Model类
        /// </summary>
        [Model]
        public class ServerTaskConfigTableDsModel : WebPageDataSet
        {
            /// <summary>
            /// 脚本执行后台事件属性;
            /// </summary>
            private string AfterScript { set { Domain.AfterScript += value; } }

            /// <summary>
            /// Tag
            /// </summary>
            private IList Tag
            {
                // The Tag is the object[] seeded in OnLoad: [0] task id, [1]-[4] the
                // all-allow/all-forbid flags, [5] server code, [6] a List<Item>. Casting to IList
                // still allows indexed assignment on the array, which the TaskId setter relies on,
                // but not Add.
                get
                {
                    return (IList)((IResultScriptModelProvider)this.Provider).Tag;
                }
            }

            private int TaskId
            {
                // Slot 0 holds the first usable task id, or 0 when the user may use no task, until
                // OnTaskChanged overwrites it.
                get { return Convert.ToInt32(Tag[0]); }
                set { Tag[0] = value; }
            }

            private string ServerCode
            {
                // Slot 5 is the code read from UserState["ServerCode"], or the literal "NULL" when
                // that key is absent.
                get { return Tag[5].ToString(); }
            }

            private bool AllAllowSynchOut
            {
                // Slots 1 to 4 are all seeded false in OnLoad.
                get { return Convert.ToBoolean(Tag[1]); }
            }

            private bool AllForbidSynchOut
            {
                get { return Convert.ToBoolean(Tag[2]); }
            }

            private bool AllAllowSynchIn
            {
                get { return Convert.ToBoolean(Tag[3]); }
            }

            private bool AllForbidSynchIn
            {
                get { return Convert.ToBoolean(Tag[4]); }
            }

            private List<Item> Records
            {
                // Slot 6 is seeded with an empty List<Item>.
                get { return (List<Item>)Tag[6]; }
            }

            public ServerTaskConfigTableDsModel(string name, ScopeCode scope) : base(name, scope) { }

            /// <summary>
            /// An iterator, so the period query and config lookup run only when the caller
            /// enumerates it. Rows come first, then the reset script, then the success marker.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                // 返回数据;
                IList<IDataRow> periods = GetAllPeriodInfoByTask();
                // Fetched once per enumeration and queried for every period, so all rows reflect
                // the same config snapshot for the current ServerCode.
                CaltaFen.ROL.MultiStageDeploy.DataDefine.ServerTaskConfig config = MSDManagerFactory.GetDataManageInstance().ServerTaskConfigManager.GetServerTaskConfig(this.ServerCode);

                foreach (IDataRow row in periods)
                {
                    // Argument order matches TableItem: out, in, in-upload, then out-upload. The
                    // row key becomes the period code and the caption becomes the display name.
                    yield return new TableItem(row.EntityKeyData, row.RowCaption, config.CanSynchOut(this.TaskId, row.EntityKeyData), config.CanSynchIn(this.TaskId, row.EntityKeyData), config.CanSynchInUploadData(this.TaskId, row.EntityKeyData), config.CanSynchOutUnUploadData(this.TaskId, row.EntityKeyData));
                }
                // Sent after every row so the client clears its checkbox state against the freshly
                // rendered table, even when there are no periods.
                yield return new EvalScript("$.m('ServerTaskConfigForm').ResetCheckbox();");
                yield return DataItem.ON_SUCCESS;
            }

            public override void OnLoad(System.Web.HttpContext context)
            {
                if (!this.IsPostBack)
                {
                    // Runs only on the first request, so the dropdown markup and the init script
                    // are produced once per popup.
                    IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    IList<TaskDefine> taskDefines = runtimeController.GetAllTaskDefines();

                    string contents = string.Empty;
                    object firstTaskId = null;
                    for (int i = 0; i < taskDefines.Count; i++)
                    {
                        if (DataAuthority.CanUseTask(this.Context, taskDefines[i].ID))
                        {
                            // Remembers the first task that passes the permission check; this
                            // becomes the default TaskId.
                            if (firstTaskId == null) firstTaskId = taskDefines[i].ID;
                            // The select attribute depends on the loop index, not on firstTaskId,
                            // so it is added only when taskDefines[0] itself passes the check.
                            // Example: tasks 7 and 9 with only 9 allowed gives one option for 9
                            // without select, while TaskId becomes 9.
                            contents += string.Format("<option taskid='{0}'{2}>{1}</option>", taskDefines[i].ID, taskDefines[i].Title, i < 1 ? " select='select'" : string.Empty);
                        }
                    }

                    string serverCode = ((IDictionary<string, object>)this.Domain.UserState).ContainsKey("ServerCode") ? ((IDictionary<string, object>)this.Domain.UserState)["ServerCode"].ToString() : "NULL";
                    // Both values are JavaScript-string-encoded because they are placed inside
                    // double-quoted literals of the onInit call.
                    this.AfterScript = "$.m('ServerTaskConfigForm').onInit(\"" + HttpUtility.JavaScriptStringEncode(contents) + "\", \"" + HttpUtility.JavaScriptStringEncode(serverCode) + "\")";

                    // Seeded only when no Tag exists yet, so an array already present is kept
                    // rather than reset.
                    if (((IResultScriptModelProvider)this.Provider).Tag == null)
                    {
                        ((IResultScriptModelProvider)this.Provider).Tag = new object[] { firstTaskId ?? 0, false, false, false, false, serverCode, new List<Item>()};
                    }
                }
            }

           
            /// <summary>
            /// Picks the first master entity of the current task whose table is a period entity and
            /// returns all rows of that entity view. It returns an empty list when none qualifies,
            /// and then GetScriptObjects yields only the script and success marker.
            /// </summary>
            private IList<IDataRow> GetAllPeriodInfoByTask()
            {
                IViewDefinitionsManager viewDefManager = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController runtimeController = viewDefManager.GetRuntimeViewController();
                TaskDefine task = runtimeController.QueryTaskDefine(this.TaskId);
                ISimpleAccess sa = DefaultDataAccessProvider.NewSimpleAccess(this.Context);

                int[] masterEntitiesID = task.MasterEntitiesID;
                EntityViewDefine entityDefine = null;
                for (int i = 0; i < masterEntitiesID.Length; i++)
                {
                    EntityViewDefine entView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(masterEntitiesID[i]);
                    // Master entities are checked in declared order and the loop stops at the
                    // first period entity, so later period entities are ignored.
                    if (sa.IsPeriodEntity(entView.TableID))
                    {
                        entityDefine = entView;
                        break;
                    }
                }
                if (entityDefine != null)
                {
                    IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
                    // Re-queries the chosen view by its ID through a fresh controller before
                    // running an unfiltered entity query over it.
                    EntityViewDefine periodView = entityViewController.QueryEntityView(entityDefine.ID);
                    IEntityQuery eq = DefaultDataAccessProvider.NewEntityQuery(this.Context);
                    eq.EntityView = periodView;
                    IEntityTable et = eq.ExecuteReader(this.Context);

                    return et.GetAllRows();
                }
                else
                    return new List<IDataRow>();
            }
        }//end Model

        #endregion

        #region ExchangeDataModel

        public class Item : WebTableItem
        {
            public string PeriodCode { get; set; }
            public bool Synchin { get; set; }
            public bool Synchout { get; set; }
            public bool SynchinUpload { get; set; }
            public bool SynchoutUpload { get; set; }
            public Item(string periodCode, bool synchout, bool synchin, bool synchinUpload, bool synchoutUpload)
            {
                // Gid and PeriodCode get the same value, so each table row is identified by its
                // period code.
                this.Gid = PeriodCode = periodCode;
                Synchin = synchin;
                Synchout = synchout;
                SynchoutUpload = synchoutUpload;
                SynchinUpload = synchinUpload;
            }
        }

        public class TableItem : Item
        {
            /// <summary>
            /// Gives an item with an empty code, all flags false, and the checkbox and name
            /// properties left null.
            /// </summary>
            public TableItem() : base(string.Empty, false, false, false, false) { }
            
            public TableItem(string periodCode, string periodName, bool synchout, bool synchin, bool synchinUpload, bool synchoutUpload)
                : base(periodCode, synchout, synchin, synchinUpload, synchoutUpload)
            {
                // The tags "in", "out", "inUpload" and "outUpload" are what the client's onSelect
                // receives to tell the four columns apart.
                SynchinCheckbox = GenerateCheckbox(periodCode, synchin, "in");
                SynchoutCheckbox = GenerateCheckbox(periodCode, synchout, "out");
                SynchinUploadCheckbox = GenerateCheckbox(periodCode, synchinUpload, "inUpload");
                SynchoutUploadCheckbox = GenerateCheckbox(periodCode, synchoutUpload, "outUpload");
                PeriodName = string.Format("<center>{0}</center>", periodName);
            }
            public string PeriodName { get; set; }
            
            public string SynchinCheckbox { get; set; }
            
            public string SynchoutCheckbox { get; set; }
            
            public string SynchinUploadCheckbox { get; set; }
            
            public string SynchoutUploadCheckbox { get; set; }

            private string GenerateCheckbox(string period, bool check, string outTag)
            {
                // Example: ("P1", true, "in") gives <center><input type='checkbox' period='P1'
                // out='in' checked='checked'
                // onclick="$.m('ServerTaskConfigForm').onSelect('P1','in');"/></center>; with
                // false the checked attribute is omitted.
                return string.Format("<center><input type='checkbox' period='{0}' out='{2}'{1} onclick=\"$.m('ServerTaskConfigForm').onSelect('{0}','{2}');\"/></center>", period, check ? " checked='checked'" : string.Empty, outTag);
            }
        }

        #endregion

        #region FormModel
        /// <summary>
        /// Form格式化的Provider类
        /// </summary>
        public class ServerTaskConfigFormProvider : WebFromProvider, IServerTaskConfigFormProvider { }

        [Model]
        public class ServerTaskConfigFormModel : WebForm<IServerTaskConfigFormProvider>
        {
            /// <summary>
            /// 脚本执行后台事件属性;
            /// </summary>
            private string AfterScript { set { Domain.AfterScript += value; } }

            /// <summary>
            /// Each assignment appends an onAlert call. JavaScriptStringEncode escapes quotes so
            /// the message stays inside the single-quoted literal.
            /// </summary>
            private string Alert { set { this.AfterScript = string.Format("$.m('ServerTaskConfigForm').onAlert('{0}');", HttpUtility.JavaScriptStringEncode(value)); } }

            /// <summary>
            /// DS的输出参数
            /// </summary>
            private IList DsProviderTag
            {
                // Reads the array owned by the dataset model, so the form and the dataset share
                // one state. This only works after the dataset's OnLoad has seeded the Tag.
                get { return (IList)((IResultScriptModelProvider)((WebDataSet)Domain["ServerTaskConfigTableDs"]).Provider).Tag; }
            }

            /// <summary>
            /// 任务ID
            /// </summary>
            private int TaskId
            {
                get { return Convert.ToInt32(DsProviderTag[0]); }
                set { DsProviderTag[0] = value; }
            }

            private bool AllAllowSynchOut
            {
                get { return Convert.ToBoolean(DsProviderTag[1]); }
            }

            private bool AllForbidSynchOut
            {
                get { return Convert.ToBoolean(DsProviderTag[2]); }
            }

            private bool AllAllowSynchIn
            {
                get { return Convert.ToBoolean(DsProviderTag[3]); }
            }

            private bool AllForbidSynchIn
            {
                get { return Convert.ToBoolean(DsProviderTag[4]); }
            }

            private string ServerCode
            {
                get { return DsProviderTag[5].ToString(); }
            }

            public ServerTaskConfigFormModel(string name, ScopeCode scope) : base(name, scope) { }

            public override void OnLoad(HttpContext context)
            {
            }

            /// <summary>
            /// 用户自定义事件，主要用来相应用户添加的控件（如button）的Command事件，ModelEvent类似于注册过的Command Map;
            /// </summary>
            public override void Command()
            {
                // Names are compared case-sensitively, and any other command name does nothing.
                if (this.Provider.CommandName.Equals("TaskChanged"))
                {
                    OnTaskChanged();
                }
                else if (this.Provider.CommandName.Equals("Cancle"))
                {
                    OnCancle();
                }
                else if (this.Provider.CommandName.Equals("Save"))
                {
                    OnSave();
                }
            }

            private void OnTaskChanged()
            {
                // A non-numeric argument makes Convert.ToInt32 throw here, before the permission
                // check.
                int taskId = Convert.ToInt32(this.Provider.CommandArgs);
                // The permission check runs before TaskId is written, so a denied switch keeps the
                // previous task in the shared array.
                if (!DataAuthority.CanUseTask(this.Context, taskId))
                {
                    Alert = "您没有进行该操作的权限。";
                    return;
                }
                this.TaskId = taskId;
                ReloadDs();
            }

            private void OnCancle()
            {
                this.ReloadDs();                
            }

            private void OnSave()
            {
                try
                {
                    // Expects comma-separated entries of the form
                    // period&in&out&inUpload&outUpload. RemoveEmptyEntries drops blanks from a
                    // trailing comma, and an empty argument still reaches the save call below.
                    string[] tabs = this.Provider.CommandArgs.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    CaltaFen.ROL.MultiStageDeploy.DataDefine.ServerTaskConfig config = MSDManagerFactory.GetDataManageInstance().ServerTaskConfigManager.GetServerTaskConfig(this.ServerCode);
                    foreach (string tab in tabs)
                    {
                        string[] ctabs = tab.Split(new char[] { '&' });
                        // Any value other than "1" means false. Example: "P1&1&0&1&0" sets
                        // in=true, out=false, in-upload=true and out-upload=false. An entry with
                        // fewer than five parts throws, and the general catch alerts that message.
                        config.ForceSynchInConfig(TaskId, ctabs[0], ctabs[1].Equals("1"));
                        config.ForceSynchOutConfig(TaskId, ctabs[0], ctabs[2].Equals("1"));
                        config.ForceSynchInUploadConfig(TaskId, ctabs[0], ctabs[3].Equals("1"));
                        config.ForceSynchOutUploadConfig(TaskId, ctabs[0], ctabs[4].Equals("1"));
                    }

                    // Stores the changed config under the current user's ID. The success alert and
                    // ClearRecords both append to AfterScript, so both run on the client in that
                    // order.
                    MSDManagerFactory.GetDataManageInstance().ServerTaskConfigManager.ForceUpdateServerTaskConfig(config, CaltaFen.Nep.Context.GetRolContext(this.Context).UserID);
                    Alert = "保存成功。";
                    this.AfterScript = "$.m('ServerTaskConfigForm').ClearRecords();";
                }
                catch (MultiStageAuthException)
                {
                    Alert = "您没有进行该操作的权限。";
                }
                catch (Exception ex) {
                    Alert = ex.Message;
                }
            }
            /// <summary>
            /// 重新加载Grid绑定的DS
            /// </summary>
            private void ReloadDs()
            {
                // Setting PageIndex back to 0 is the whole of the reload step that TaskChanged and
                // Cancle perform on the dataset.
                WebPageDataSet ds = (WebPageDataSet)this.Domain["ServerTaskConfigTableDs"];
                ds.PageIndex = 0;
            }
        }
        #endregion

        #region TableModel
        [Model]
        public class ServerTaskConfigTableModel : WebTable
        {
            /// <summary>
            /// The table has no load logic of its own; its rows come from the bound dataset model.
            /// </summary>
            public ServerTaskConfigTableModel(string name, ScopeCode scope) : base(name, scope) { }
            public override void OnLoad(HttpContext context)
            {
            }
        }
        #endregion
    }
}
