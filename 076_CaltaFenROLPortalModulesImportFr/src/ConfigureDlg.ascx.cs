/*
 * Sets up and runs a configuration dialog for importing a folder of Excel files: each file is
 * paired with an entity, forms are chosen, and the result is handed to the import model. On first
 * load, ConfigureModel fills the task and data-area lists from the query-string values, then calls
 * OnTaskChanged. OnTaskChanged rebuilds the period list, the file-to-entity grid and the form tree
 * for the current task. Mappings come from three sources, applied in order: a default entity or a
 * file-name search, then an uploaded config dictionary, then whatever the user typed into the
 * grid. The models reach one another through the shared Domain by string key
 * ("ImportFromExcel_Configure", "ImportFromExcel_Configure_Grid", "FormTreeControl", "FormDS",
 * "ImportFromExcel"), so those keys must stay in step.
 */
using com.miletra.grid;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Export;
using CaltaFen.ROL.FormDataIO.ImportFromExcel;
using CaltaFen.ROL.Portal.Modules.ImportFromExcel.CS;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Design;
using Portal.API;
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.SystemOption;
using System.IO;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel
{
    /// <summary>
    /// Declares the four model types this module works with, including the grid, form-tree data set
    /// and tree models defined below.
    /// </summary>
    [UsingModels(typeof(ConfigureModel), typeof(ConfigureGrid), typeof(FormDSModel), typeof(FormTreeControlModel))]
    public class ConfigureDlg : Module
    {
        /// <summary>
        /// Page control for the form tree's data set; OnTaskChanged reaches its model through
        /// Domain["FormDS"] to reload it for a new task.
        /// </summary>
        protected WebDataSetControl FormDS;
        /// <summary>
        /// Page control for the form tree; OnSubmit and OnTaskChanged read and set its selection
        /// through Domain["FormTreeControl"].
        /// </summary>
        protected TreeControl FormTreeControl;

        /// <summary>
        /// Raw query-string value, read again on every access; null when the parameter is absent.
        /// </summary>
        public string FolderName
        {
            get
            {
                return Request.QueryString["FolderName"];
            }
        }
        /// <summary>
        /// Kept as a string here; ConfigureModel.OnLoad converts it with Convert.ToInt32, which
        /// throws on a non-numeric value.
        /// </summary>
        public string DataInputImport_TaskId
        {
            get
            {
                return Request.QueryString["TaskId"];
            }
        }
        /// <summary>
        /// Used as the initial period only while the selected task still equals the one passed in
        /// TaskId (see OnTaskChanged).
        /// </summary>
        public string DataInputImport_Period
        {
            get
            {
                return Request.QueryString["Period"];
            }
        }
        /// <summary>
        /// Used as the initial data area when TaskId is present; otherwise the first writable data
        /// area is chosen.
        /// </summary>
        public string DataInputImport_AreaCode
        {
            get
            {
                return Request.QueryString["AreaCode"];
            }
        }
        public string DataInputImport_EntityViewId
        {
            get
            {
                return Request.QueryString["EntityViewId"];
            }
        }
        /// <summary>
        /// 从任务，会计主体，分录过来的默认参数
        /// </summary>
        public string DataInputImport_DefaultEntity
        {
            get
            {
                return Request.QueryString["DefaultEntity"];
            }
        }


        /// <summary>
        /// Passed unchanged to the import call at the end of OnSubmit.
        /// </summary>
        public string extendName
        {
            get
            {
                return Request.QueryString["extendName"];
            }
        }


        /// <summary>
        /// Intentionally empty: all setup happens in ConfigureModel.OnLoad.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Plain backing store for IConfigureProvider; the interface narrows some members to
        /// setter-only or getter-only, and its attributes tie a few of them to client script.
        /// </summary>
        public class ConfigureProvider : IConfigureProvider
        {
            public string AlertMessage {get;set;}

            public string FolderName { get; set; }
            public string DataInputImport_TaskId { get; set; }
            public string DataInputImport_Period { get; set; }
            public string DataInputImport_AreaCode { get; set; }
            public string DataInputImport_EntityViewId { get; set; }
            public string DataInputImport_DefaultEntity { get; set; }
            public string DataInputImport_extendName { get; set; }

            /// <summary>
            /// Each inner array is a two-element pair: [task id, display title] for tasks, [period
            /// key, caption] for periods, [area code, title] for data areas.
            /// </summary>
            public string[][] SetTasks { get; set; }
            public string[][] SetPeriods { get; set; }
            public string[][] SetDataAreas { get; set; }


            /// <summary>
            /// Zero means no task is chosen yet; OnLoad then replaces it with the first listed
            /// task's id.
            /// </summary>
            public int TaskId { get; set; }
            public string Period { get; set; }
            public string DataAreaCode { get; set; }
            /// <summary>
            /// Append flag forwarded to Import; on the interface its getter is bound to a page
            /// checkbox.
            /// </summary>
            public bool IsAppendMode { get; set; }


            /// <summary>
            /// Keyed by Excel file name; GetConfigInfoByImportFile reads index 0 of the value as
            /// the entity title and index 1 as the entity key.
            /// </summary>
            public Dictionary<string, string[]> ConfigInfoDic { get; set; }
            
        }
        [Model]
        public class ConfigureModel : Model<IConfigureProvider>,
            IConfigureModel
        {

            /// <summary>
            /// Holds the log entries of the most recent GetConfigInfoByImportFile call; that call
            /// replaces the whole list rather than appending, and UpConfigFileComplete counts the
            /// entries by type.
            /// </summary>
            public List<OpLog> _oplogs = new List<OpLog>();
            public override void OnLoad(System.Web.HttpContext context)
            {
                base.OnLoad(context);

                // Only the first request initialises the lists and defaults; postbacks keep the
                // values the client sends back.
                if (IsPostBack)
                {
                    return;
                }
                

                // When the dialog is opened with a task id, the task, period and data area from
                // the query string become the initial selection.
                if (!string.IsNullOrEmpty(Provider.DataInputImport_TaskId))
                {
                    Provider.TaskId = Convert.ToInt32(Provider.DataInputImport_TaskId);
                    Provider.Period = Provider.DataInputImport_Period;
                    Provider.DataAreaCode = Provider.DataInputImport_AreaCode;
                }

                IList<TaskDefine> tasks = EntityUtil.GetAllTasks(Context);
                string[][] result = new string[tasks.Count][];
                for (int i = 0; i < tasks.Count; i++)
                {
                    TaskDefine task = tasks[i];
                    string taskTitle = task.Title;
                    // Grouped tasks are shown as "Group.Title"; for example, group "Sales" with
                    // title "Monthly" is listed as "Sales.Monthly".
                    if (!string.IsNullOrEmpty(task.GroupName))
                    {
                        taskTitle = task.GroupName + "." + taskTitle;
                    }
                    result[i] = new string[2] { task.ID.ToString(), taskTitle };
                    // Falls back to the first task only when no task id came in, so a task passed
                    // through the query string is not overwritten.
                    if (i == 0 && Provider.TaskId == 0)
                    {
                        Provider.TaskId = task.ID;
                    }
                }
                Provider.SetTasks = result;

                IRunTimDataAreaCtrlWithAuth dataAreaController = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(this.Context);
                // Restricts the listed data areas to those the current user may write to.
                dataAreaController.Authority = AuthorityOptions.Write;
                List<DataAreaDefine> dataAreaDefines = dataAreaController.GetAllActiveDataAreas();
                string[][] dataAreaData = new string[dataAreaDefines.Count][];
                for (int i = 0; i < dataAreaDefines.Count; i++)
                {
                    DataAreaDefine dataAreaDefine = dataAreaDefines[i];
                    dataAreaData[i] = new string[2] { dataAreaDefine.Code, dataAreaDefine.Title };
                }
                Provider.SetDataAreas = dataAreaData;
                // Defaults to the first area's code only when none was supplied; with no active
                // areas, DataAreaCode stays empty.
                if (string.IsNullOrEmpty(Provider.DataAreaCode) && dataAreaData.Length > 0)
                {
                    Provider.DataAreaCode = dataAreaData[0][0];
                }

                // Must run after TaskId and DataAreaCode are settled, because it builds the
                // periods, grid and tree from them.
                OnTaskChanged();                
            }
            /// <summary>
            /// 查询会计主体数据
            /// </summary>
            /// <returns></returns>
            private IEntityTable GetEntityTable()
            {
                // Walks the task's master entity views and keeps the last period view and the last
                // non-period view, stopping as soon as both are found. The non-period view is then
                // queried as of the chosen period's end date, limited to the current data area.
                // The caller owns the returned table and is expected to dispose it.
                TaskDefine task = EntityUtil.QueryTaskDefine(Context, Provider.TaskId);
                EntityViewDefine periodEntityViewDefine = null;
                EntityViewDefine entityViewDefine = null;
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(this.Context);
                for (int i = 0; i < task.MasterEntitiesID.Length; i++)
                {
                    int entityViewId = task.MasterEntitiesID[i];
                    EntityViewDefine entityViewDefineTmp = EntityUtil.GetEntityViewDefine(entityViewId);
                    if (simpleAccess.IsPeriodEntity(entityViewDefineTmp.TableID))
                    {
                        periodEntityViewDefine = entityViewDefineTmp;
                    }
                    else
                    {
                        entityViewDefine = entityViewDefineTmp;
                    }
                    if (periodEntityViewDefine != null && entityViewDefine != null)
                    {
                        break;
                    }
                }

                // Looks up the date range of the selected task and period so the entity query uses
                // that period's end date.
                TaskPeriodDurDefine taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().
                    GetTaskPeriodDurDefine(Provider.TaskId, Provider.Period);
                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, entityViewDefine, taskPeriodDurDefine.EndDate);
                entityQuery.DataAreaCode = Provider.DataAreaCode;
                IEntityTable entityTable = entityQuery.ExecuteReader(Context);
                return entityTable;
            }
            /// <summary>
            /// 根据excel文件名,获取简单的Configure信息
            /// </summary>
            /// <returns></returns>
            public ConfigureInfo[] GetAutoConfigureInfos()
            {
                // Returns one ConfigureInfo per file in the folder, in the order GetFiles returns
                // them, each starting with no entity key.
                FileManage fileManage = new FileManage(Provider.FolderName);
                string[] files = fileManage.GetFiles();
                ConfigureInfo[] configureInfos = new ConfigureInfo[files.Length];
                IEntityTable entityTable = GetEntityTable();
                // The entity table can be large, so it is disposed as soon as every file has been
                // matched.
                using (entityTable) //会计主体非常的大,所以需要
                {
                    for (int i = 0; i < files.Length; i++)
                    {
                        string file = files[i];
                        ConfigureInfo configureInfo = new ConfigureInfo(file, null);
                        // When a default entity was passed in, every file is mapped to that one
                        // entity; if it is not in the table, all files stay unmapped.
                        if (!string.IsNullOrEmpty(Provider.DataInputImport_DefaultEntity))
                        {
                            IDataRow entityRow = entityTable.FindByEntityKey(Provider.DataInputImport_DefaultEntity);
                            if (entityRow != null)
                            {
                                configureInfo.EntityKeyData = entityRow.EntityKeyData;
                                configureInfo.EntityTitle = entityRow.RowCaption;
                            }
                        }
                        else
                        {
                            // Otherwise the bare file name is used as the search text and the
                            // first hit wins; for example, ".../Branch01.xls" searches for
                            // "Branch01", and no hit leaves the file unmapped.
                            var entityRows = entityTable.SearchRows(Path.GetFileNameWithoutExtension(file));
                            if (entityRows.Count > 0)
                            {
                                configureInfo.EntityKeyData = entityRows[0].EntityKeyData;
                                configureInfo.EntityTitle = entityRows[0].RowCaption;
                            }
                        }

                        configureInfos[i] = configureInfo;
                    }
                }

                return configureInfos;
            }
            /// <summary>
            /// 根据文件名查找配置信息
            /// </summary>
            /// <param name="configureInfos"></param>
            /// <returns></returns>
            private ConfigureInfo FindConfigureByFileName(string fileName, ConfigureInfo[] configureInfos)
            {
                // Matches by exact string equality on FileName; with duplicate names the first one
                // is returned, and null is returned when nothing matches.
                var configs = from info in configureInfos where info.FileName == fileName select info;
                if (configs.Count() > 0)
                    return configs.ElementAt(0);
                return null;
            }

            /// <summary>
            /// 执行导入
            /// </summary>
            public void OnSubmit()
            {
                // Builds the final file-to-entity list from the grid; only files that have both a
                // name and an entity key are kept.
                List<ConfigureInfo> configureList = GetAllConfigInfoByGridModel( false);
                FormTreeControlModel formTreeControlModel = (FormTreeControlModel)Domain["FormTreeControl"];
                // Group keys carry a one-character prefix (FormDSModel emits "_" + group id), so
                // Substring(1) recovers the id; for example, "_42" becomes group 42, and every
                // form in that group is added.
                IList<string> ids = formTreeControlModel.Provider.RichSelectedKeys;
                List<FormDefine> formIds = new List<FormDefine>();
                var cntrollerTm = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                foreach (string id in ids)
                {
                    var formdef = cntrollerTm.GetAllFormsInGroup(int.Parse(id.Substring(1)));
                    formIds.AddRange(formdef);
                }

                // Plain keys are form ids; an id with no matching form is skipped instead of
                // failing.
                ids = formTreeControlModel.Provider.NormalSelectedKeys;
                foreach (string id in ids)
                {
                    var formdef = cntrollerTm.QueryFormById(int.Parse(id));
                    if (formdef != null)
                    {
                        formIds.Add(formdef);
                    }
                }

                // An empty mapping stops the import here; the message reaches the browser through
                // the AlertMessage script setter as an alert.
                if (configureList.Count == 0)
                {
                    Provider.AlertMessage = "导入的单位不能为空，请选择！";
                    return;
                }
                ((index.DefaultModel)Domain["ImportFromExcel"]).Import(Provider.TaskId, Provider.Period, Provider.DataAreaCode, Provider.IsAppendMode, configureList, formIds, Provider.DataInputImport_extendName);
            }

            /// <summary>
            /// Rebuilds everything that depends on the task: the period list and the default
            /// period, the grid and its data source, the default tree selection, and the tree data
            /// set. It finds the period and non-period entity views in the same way GetEntityTable
            /// does.
            /// </summary>
            public void OnTaskChanged()
            {
                TaskDefine task = EntityUtil.QueryTaskDefine(Context, Provider.TaskId);
                EntityViewDefine periodEntityViewDefine = null;
                EntityViewDefine entityViewDefine = null;
                ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(this.Context);
                for (int i = 0; i < task.MasterEntitiesID.Length; i++)
                {
                    int entityViewId = task.MasterEntitiesID[i];
                    EntityViewDefine entityViewDefineTmp = EntityUtil.GetEntityViewDefine(entityViewId);
                    if (simpleAccess.IsPeriodEntity(entityViewDefineTmp.TableID))
                    {
                        periodEntityViewDefine = entityViewDefineTmp;
                    }
                    else
                    {
                        entityViewDefine = entityViewDefineTmp;
                    }
                    if (periodEntityViewDefine != null && entityViewDefine != null)
                    {
                        break;
                    }
                }

                // The period entity is queried as of the current time rather than a selected
                // period, limited to the current data area.
                IEntityQuery entityQuery = EntityUtil.NewEntityQuery(Context, periodEntityViewDefine, DateTime.Now);
                entityQuery.DataAreaCode = Provider.DataAreaCode;
                IEntityTable entityTable = entityQuery.ExecuteReader(Context);
                using (entityTable)
                {
                    var rows = entityTable.GetAllRows();
                    if (rows.Count == 0)
                    {
                        // With no period rows the method returns early, so the grid, tree
                        // selection and FormDS are left as they were.
                        return;//比如昨天没有MasterEntity是空的(跨月了，期间实体是1月，系统是02-28)
                    }
                    // Keeps period keys within the task's range, both ends included, by string
                    // comparison; for example, with FromPeriod "P01" and ToPeriod "P12", keys
                    // "P00", "P05" and "P13" leave only "P05". The result is then sorted by key in
                    // descending order.
                    var prds = from c in rows where c.EntityKeyData.CompareTo(task.ToPeriod) <= 0 && c.EntityKeyData.CompareTo(task.FromPeriod) >= 0 select c;
                    prds = prds.OrderByDescending(c => c.EntityKeyData);
                    // Each period becomes a [key, caption] pair in the descending order built
                    // above.
                    string[][] prdData = new string[prds.Count()][];
                    for (int i = 0; i < prdData.Length; i++)
                    {
                        IDataRow prd = prds.ElementAt(i);
                        prdData[i] = new string[2] { prd.EntityKeyData, prd.RowCaption };
                    }
                    Provider.SetPeriods = prdData;

                    // The incoming period is kept only while the task is still the one from the
                    // query string; after a task change, PeriodModel picks a default, and if it
                    // finds none, Period keeps its previous value.
                    if (!string.IsNullOrEmpty(Provider.DataInputImport_TaskId) && task.ID == int.Parse(Provider.DataInputImport_TaskId) && !string.IsNullOrEmpty(Provider.DataInputImport_Period))
                    {
                        Provider.Period = Provider.DataInputImport_Period;
                    }
                    else
                    {
                        IDataRow defaultPeriod = PeriodModel.GetDefaultPeriod(task, prds, Context);
                        if (defaultPeriod != null)
                        {
                            Provider.Period = defaultPeriod.EntityKeyData;
                        }
                    }

                    // The grid gets a new data source bound to the non-period entity view and the
                    // current config dictionary, and is then reloaded.
                    ConfigureGrid configureGrid = (ConfigureGrid)Domain["ImportFromExcel_Configure_Grid"];
                    configureGrid.GridDataSource = new ConfigureGridGridDataSource(entityViewDefine.ID);
                    configureGrid.ConfigInfoDic = Provider.ConfigInfoDic;
                    // ToBinary gives a long; the cast keeps only its low 32 bits, so each call
                    // passes a value that changes with the current time.
                    configureGrid.LoadForm((int)DateTime.Now.ToBinary());
                    configureGrid.LoadData();
                }
                // When the system option is on, every root form group of the task is pre-selected,
                // using the same "_" + id keys that the tree data set emits.
                if (FormTreeControlModel.IsDefaultSelectAll) {
                    FormTreeControlModel formTreeControlModel = (FormTreeControlModel)Domain["FormTreeControl"];
                    var control = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
                    var rootGroups = control.GetRootFormGroupsByTask(task.ID);
                    Dictionary<string, string[]> ids = new Dictionary<string, string[]>();
                    for (int i = 0; i < rootGroups.Count; i++)
                    {
                        var rootGroup = rootGroups[i];
                        ids.Add("_" + rootGroup.ID, new string[0]);
                    }
                    formTreeControlModel.Provider.SelectedKeys = ids;
                }
                // Storing the task id in Tag and setting a reload script makes the tree fetch the
                // form groups of the new task.
                FormDSModel groupModel = (FormDSModel)Domain["FormDS"];
                groupModel.Provider.Tag = task.ID;
                groupModel.Provider.EvalScript = new WebDataSet.Reload();
            }

            /// <summary>
            /// 上传配置文件
            /// </summary>
            public void UpConfigFile()
            {
                // Opens a 400 by 200 window hosting the config-upload control, with a close button
                // only.
                WebWindowDefine webWindowDefine = new WebWindowDefine("Excel导入配置信息"
                    , ResolveControlUrl("~/Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/UpConfigFile.ascx")
                    , true);
                webWindowDefine.Buttons = "close";//不保存，因为保存后下面的内容无法更改
                webWindowDefine.Width = 400;
                webWindowDefine.Height = 200;
                webWindowDefine.Name = "WinName_ImportFromExcel_UpConfigureFileForm";
                this.SendMessage(new MSGWindowOpen(webWindowDefine));
            }

            /// <summary>
            /// 导出配置文件
            /// </summary>
            public void DownConfigFile()
            {
                // isExport is true so that grid cells without a title get their title from the
                // entity table before export.
                List<ConfigureInfo> configInfoList = GetAllConfigInfoByGridModel(true);

                try
                {
                    // The exported text is kept in session under a fresh GUID key, and the browser
                    // is sent to the download handler with that key as id.
                    byte[] txtConfigInfo = ExportConfigInfo.DoExport(configInfoList).ToArray();
                    string txtId = Guid.NewGuid().ToString("N");
                    this.HttpContext.Session[txtId] = txtConfigInfo;
                    string popUrl = "Modules/DataBatchIO/CaltaFen.ROL.Portal.Modules.ImportFromExcel/DownloadFileConfig.ashx?id=" + txtId;
                    this.Domain.AfterScript += "window.location.href='" + popUrl + "'";
                }
                catch (Exception ex)
                {
                    // Any failure during export or session storage is shown to the user as an
                    // alert built from the exception message.
                    this.Domain.AfterScript += "jAlert('" + ex.Message + "');";
                }
            }
            /// <summary>
            /// 读取配置文件信息
            /// </summary>
            /// <param name="configDic"></param>
            public void UpConfigFileComplete(Dictionary<string, string[]> configDic)
            {
                // Stores the uploaded dictionary before OnTaskChanged, so the grid rebuild can
                // apply it to the files.
                Provider.ConfigInfoDic = configDic;
                OnTaskChanged();

                #region 读取日志统一放在LoginfoCache对象中
                // Builds a log entry under a new GUID, registers it with the cache manager and
                // opens the log window for it.
                LoginfoCacheManager cacheManager = LoginfoCacheManager.CreateInstance();
                ILoginfoCache loginfoCache = new LoginfoCache();
                loginfoCache.LogInfoGuid = Guid.NewGuid();
                loginfoCache.OutPutDownLoadFileOutPutName = "配置文件导入日志.txt";
                loginfoCache.ShowLogWindowTilte = "配置文件导入日志";
                //将日志信息输出到loginfoCas中
                string logDescription = "配置完成\r\n<br/>共正确配置" + OpLog.GetCountByLogType(_oplogs, LogType.CONFIG_SUCCESS) + "个文件\r\n<br/>"
                    + OpLog.GetCountByLogType(_oplogs, LogType.DEFINFO_NONE) + " 个文件找不到配置信息\r\n<br/>"
                    + OpLog.GetCountByLogType(_oplogs, LogType.CONFIG_ERROR) + " 个文件配置信息错误";
                // The counts come from _oplogs, which GetConfigInfoByImportFile refills each time
                // it runs, grouped by success, missing entry and error.
                loginfoCache.ShowLogDescription = logDescription;
                loginfoCache.LogContent = string.Join("\r\n<br />", OpLog.GetAllDescription(_oplogs));

                cacheManager.AddCache(loginfoCache);                
                this.SendMessage(new MSGWindowOpen(loginfoCache.GetWindowDefine(this.HttpContext, Domain.Id)));
                #endregion
            }
            /// <summary>
            /// 通过excel与实体数据进行比较，导入配置文件信息
            /// </summary>
            /// <param name="configures"></param>
            /// <returns></returns>
            public ConfigureInfo[] GetConfigInfoByImportFile(ConfigureInfo[] configures)
            {
                // Modifies the given ConfigureInfo objects in place and returns the same array. A
                // file listed in the dictionary takes the title and key from it only if that key
                // exists in the entity table. A null or empty dictionary changes nothing and
                // records a single error entry.
                Dictionary<string, string[]> configInfoDic = Provider.ConfigInfoDic;
                List<OpLog> OpLoglist = new List<OpLog>();
                if (configInfoDic != null && configInfoDic.Count > 0)
                {
                    using (IEntityTable entityTable = GetEntityTable())
                    foreach (ConfigureInfo info in configures)
                    {
                        if (configInfoDic.ContainsKey(info.FileName))  //包含该文件
                        {
                            try
                            {
                                // An entry whose value array has fewer than two items throws on
                                // index access; the catch below records it as an error and moves
                                // on to the next file.
                                if (entityTable.FindByEntityKey(configInfoDic[info.FileName][1]) != null)
                                {
                                    info.EntityTitle = configInfoDic[info.FileName][0];
                                    info.EntityKeyData = configInfoDic[info.FileName][1];
                                    //添加操作日志
                                    OpLoglist.Add(new OpLog(LogType.CONFIG_SUCCESS, "【配置成功】", "", "文件 " + info.FileName + " 对应的单位 " + info.EntityTitle + " 配置成功", ""));
                                }
                                else
                                {
                                    OpLoglist.Add(new OpLog(LogType.CONFIG_ERROR, "【配置信息错误】", "", "文件 " + info.FileName + " 对应的单位 " + info.EntityTitle + " 不存在或无权限,请检查配置文件", ""));
                                }
                            }
                            catch
                            {
                                OpLoglist.Add(new OpLog(LogType.CONFIG_ERROR, "【配置信息错误】", "", "文件 " + info.FileName + " 的配置单位信息不完整或有异常,请检查系统单位", ""));
                            }
                        }
                        else//如果没有配置文件，则日志提示没有配置信息
                        {
                            // A file missing from the dictionary keeps whatever mapping the
                            // automatic step gave it and is logged as having no config entry.
                            OpLoglist.Add(new OpLog(LogType.DEFINFO_NONE, "【无配置信息】", "", "文件 " + info.FileName + " 没有找到配置信息", ""));
                        }
                    }
                }
                else
                {
                    OpLoglist.Add(new OpLog(LogType.CONFIG_ERROR, "【配置信息错误】", "", "配置文件内容不正确或为空,请检查配置文件", ""));
                }
                // Replaces the previous log list, so UpConfigFileComplete only counts the results
                // of this call.
                _oplogs = OpLoglist;


                return configures;
            }
            /// <summary>
            /// 获取配置页面的ConfigInfo
            /// </summary>
            /// <returns></returns>
            private List<ConfigureInfo> GetAllConfigInfoByGridModel(bool isExport)
            {
                // Recomputes the automatic and dictionary mappings, then overlays the grid's
                // current "unit" values row by row. Grid rows are keyed by file name in floating
                // region "00", matching the layout built by LoadFormData.
                ConfigureGrid configureGrid = (ConfigureGrid)Domain["ImportFromExcel_Configure_Grid"];
                ConfigureInfo[] configInfos = GetAutoConfigureInfos();
                configInfos = GetConfigInfoByImportFile(configInfos);
                //导出则加载entityTable
                IEntityTable entityTable = null;
                // Only export loads the entity table, which is needed to look up titles for keys
                // the user typed without a caption.
                if (isExport)
                {
                    entityTable = GetEntityTable();
                }
                ConfigureGrid configureGrid1 = (ConfigureGrid)Domain["ImportFromExcel_Configure_Grid"];
                var formData = (FormData)configureGrid1.Provider.FormData;
                var fload = (FormDataFload)formData.Fload;
                var region = (FormDataFloadRegion)fload["00"];
                for (int i = 0; i < region.Count; i++)
                {
                    var data = (FormDataFloadRegionData)region[i];
                    string fileName = data.Key;
                    var cell = data["unit"];
                    ConfigureInfo configureInfo = FindConfigureByFileName(fileName, configInfos);
                    if (configureInfo != null)
                    {
                        if (isExport && cell.Title == null)
                        {
                            var info = entityTable.FindByEntityKey(cell.Value);
                            configureInfo.EntityTitle = (info == null ? null : info.RowCaption);
                        }
                        // The grid value always replaces the computed key, even when it is empty;
                        // such files are then dropped by the filter below.
                        configureInfo.EntityKeyData = cell.Value;
                    }
                }
                // Clears the grid's posted data once it has been read.
                configureGrid.Provider.FormData = null;
                List<ConfigureInfo> result = new List<ConfigureInfo>();
                foreach (var config in configInfos)
                {
                    // Entries without a file name or an entity key are left out, so the result may
                    // be shorter than the number of files.
                    if (!string.IsNullOrEmpty(config.FileName) && !string.IsNullOrEmpty(config.EntityKeyData))
                    {
                        result.Add(config);
                    }
                }
                return result;
            }
     
        }
        
        #region  主界面部分
        /// <summary>
        /// 配置信息
        /// </summary>
        [Serializable]
        public class ConfigureInfo
        {
            public string FileName
            {
                get;
                set;
            }
            public string EntityKeyData
            {
                get;
                set;
            }

            public string EntityTitle
            {
                get;
                set;
            }

            public ConfigureInfo()
            {

            }

            /// <summary>
            /// The title is not set here; callers fill EntityTitle separately once the entity is
            /// found.
            /// </summary>
            public ConfigureInfo(string fileName, string entityKeyData)
            {
                this.FileName = fileName;
                this.EntityKeyData = entityKeyData;
            }
        }

        /// <summary>
        /// Paging grid that shows one row per Excel file with its mapped unit, filled through
        /// LoadFormData.
        /// </summary>
        [Model]
        public class ConfigureGrid : GridForm
        {
            /// <summary>
            /// Set by OnTaskChanged from the provider's uploaded dictionary.
            /// </summary>
            public Dictionary<string, string[]> ConfigInfoDic;

            public ConfigureGrid()
                : base(GridHtmlConvertor.ModeCode.paging)
            {

            }

            /// <summary>
            /// Looks up the configure model in Domain on each access, so the grid always uses the
            /// live model's settings.
            /// </summary>
            public ConfigureModel ConfigureModel
            {
                get
                {
                    return (ConfigureModel)Domain["ImportFromExcel_Configure"];
                }
            }


            /// <summary>
            /// Runs the same automatic and dictionary mapping as GetAllConfigInfoByGridModel and
            /// adds one row per file to region "00", keyed by file name. The unit cell is filled
            /// only when a key exists, so unmapped files show an empty unit.
            /// </summary>
            protected override FormData LoadFormData()
            {
                ConfigureInfo[] configInfos = ConfigureModel.GetAutoConfigureInfos();
                configInfos = ConfigureModel.GetConfigInfoByImportFile(configInfos);
                FormData formData = new FormData();
                FormDataFload fload = (FormDataFload)formData.Fload;
                FormDataFloadRegion region = (FormDataFloadRegion)fload["00"];
                for (int i = 0; i < configInfos.Length; i++)
                {
                    ConfigureInfo configInfo = configInfos[i];
                    FormDataFloadRegionData data = new FormDataFloadRegionData();
                    data.Key = configInfo.FileName;
                    FormDataCell cell = data["fileName"];
                    cell.Value = configInfo.FileName;
                    cell.Title = configInfo.FileName;
                    cell = data["unit"];
                    if (!string.IsNullOrEmpty(configInfo.EntityKeyData))
                    {
                        cell.Value = configInfo.EntityKeyData;
                        cell.Title = configInfo.EntityTitle;
                    }
                    region.Add(data);
                }
                return formData;
            }
        }


        /// <summary>
        /// Describes a fixed three-by-three grid: row 1 holds the headers, row 2 is the template
        /// data row that the floating region repeats, column 1 holds file names and column 2 holds
        /// units.
        /// </summary>
        public class ConfigureGridGridDataSource : IGridDataSource, ITDAttributeAdapter
        {
            public ConfigureGridGridDataSource(int viewId)
            {
                ViewId = viewId;
            }

            public int ViewId { get; set; }

            private bool _isPermillage = false;
            public bool IsPermillage
            {
                get
                {
                    return _isPermillage;
                }
                set
                {
                    _isPermillage = value;
                }
            }

            /// <summary>
            /// Maps grid positions to the cell keys used in the form data; for example, (row 2, col
            /// 1) gives "fileName", (row 2, col 2) gives "unit", and any header or column-0 cell
            /// gives null.
            /// </summary>
            public string GetDataLinkId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum < 2 || colNum < 1)
                {
                    return null;
                }
                if (colNum == 1)
                {
                    return "fileName";
                }
                if (colNum == 2)
                {
                    return "unit";
                }
                return null;
            }

            /// <summary>
            /// Anchors the floating region "00" at row 2, column 0, matching the fload["00"] that
            /// LoadFormData fills.
            /// </summary>
            public string GetFloadRegionId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum == 2 && colNum == 0)
                {
                    return "00";
                }
                return null;
            }

            /// <summary>
            /// Every data cell at row 2 or below, in column 1 or beyond, belongs to region "00".
            /// </summary>
            public string GetRegionId(GridData gridData, int rowNum, int colNum)
            {
                if (rowNum < 2 || colNum < 1)
                {
                    return null;
                }
                return "00";
            }

            /// <summary>
            /// Attribute names this adapter exposes; values for them are supplied only for unit
            /// cells in GetAttrValue.
            /// </summary>
            private string[] __AttributeNames = new string[5] { "dF", "iM", "vM", "nC", "oP" };
            public string[] AttributeNames
            {
                get
                {
                    return __AttributeNames;
                }
            }
            public GridData LoadGridData()
            {
                GridData gridData = new GridData();
                gridData.RowCount = 3;
                gridData.ColCount = 3;
                // Locks the top two rows so the header stays fixed while data rows scroll or page.
                gridData.LockTopRow = 2;


                gridData.setRowHeights(0, 20);

                int colNum = 1;
                int rowNum = 1;
                int width = 290;
                GridCell cell = gridData.getCellEx(colNum, rowNum);
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.BackColor = HtmlColor.Parse("#ECE9D8");
                cell.HorzAlign = HorzContentAlignment.center;
                cell.CanInput = false;
                cell.CanRead = true;
                cell.CanModify = false;
                cell.CanWrite = false;
                cell.ShowText = "文件名";
                gridData.setCell(colNum, rowNum, cell);
                gridData.setColWidths(colNum, width);

                colNum = 2;
                width = 290;
                cell = gridData.getCellEx(colNum, rowNum);
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.BackColor = HtmlColor.Parse("#ECE9D8");
                cell.HorzAlign = HorzContentAlignment.center;
                cell.CanInput = false;
                cell.CanRead = true;
                cell.CanModify = false;
                cell.CanWrite = false;
                cell.ShowText = "单位";
                gridData.setCell(colNum, rowNum, cell);
                gridData.setColWidths(colNum, width);

                // recordCount is always zero here, so the file-name column is read-only; CanModify
                // is then set to true so that the unit column can be edited.
                int recordCount = 0;
                bool CanModify = (recordCount > 0);

                colNum = 1;
                rowNum = 2;
                cell = gridData.getCellEx(colNum, rowNum);
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.HorzAlign = HorzContentAlignment.left;
                cell.CanInput = true; ;
                cell.CanRead = true;
                cell.CanModify = CanModify;
                cell.CanWrite = CanModify;
                gridData.setCell(colNum, rowNum, cell);
                CanModify = true;

                colNum = 2;
                cell = gridData.getCellEx(colNum, rowNum);
                cell.FontColor = HtmlColor.Parse("#000000");
                cell.HorzAlign = HorzContentAlignment.left;
                cell.CanInput = true; ;
                cell.CanRead = true;
                cell.CanModify = CanModify;
                cell.CanWrite = CanModify;
                gridData.setCell(colNum, rowNum, cell);

                return gridData;
            }


            /// <summary>
            /// Returns values only for unit cells in data rows; "dF" carries the entity view id
            /// chosen in OnTaskChanged, and the other attributes return fixed strings.
            /// </summary>
            public string GetAttrValue(GridData gridData, int rowNum, int colNum, string attrName)
            {
                if (rowNum < 2)
                {
                    return null;
                }

                if (colNum == 2)
                {
                    if (attrName == "dF")
                    {
                        return ViewId.ToString();
                    }
                    if (attrName == "iM")
                    {
                        return "18";
                    }
                    if (attrName == "vM")
                    {
                        return "3";
                    }
                    if (attrName == "nC")
                    {
                        return "1";
                    }
                    if (attrName == "oP")
                    {
                        return "1";
                    }
                }

                return null;
            }

            /// <summary>
            /// Attribute writes from the grid are ignored.
            /// </summary>
            public void SetAttrValue(GridData gridData, int rowNum, int colNum, string attrName, string attrValue)
            {

            }

            public string GetRegionKind(GridData gridData, int rowNum, int colNum)
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// 任务，会计主体的表单ModelDS
        /// </summary>
        [Model]
        public class FormDSModel : TreeDataSet, IWebDataSet, IResultScriptModel
        {
            /// <summary>
            /// Lazily yields tree items for the task stored in Tag; with no task, only the success
            /// marker is returned. Group ids carry a "_" prefix and forms use their plain id, which
            /// is how OnSubmit tells rich (group) keys from normal (form) keys. The final
            /// ON_SUCCESS is always yielded.
            /// </summary>
            public override IEnumerable<ResultData> GetScriptObjects()
            {
                if (Provider.Tag != null)
                {
                    int taskId = (int)Provider.Tag;
                    IRunTimeViewCtlWithAuthority control = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(this.Context);
                    if (string.IsNullOrEmpty(ParentId))
                    {
                        IList<FormGroup> groups = control.GetRootFormGroupsByTask(taskId);
                        foreach (var group in groups)
                        {
                            yield return new TreeItem("_" + group.ID, group.Title, "entitymanage_treeitem_folder", true);
                        }
                    }
                    else
                    {
                        // The parent is always a group key, so its leading character is stripped;
                        // the group's child groups are listed before its forms.
                        IList<FormGroup> groups = control.GetChildFormGroups(int.Parse(ParentId.Substring(1)));
                        foreach (var group in groups)
                        {
                            yield return new TreeItem("_" + group.ID, group.Title, "entitymanage_treeitem_folder", true);
                        }
                        IList<FormDefine> forms = control.GetAllFormsInGroup(int.Parse(ParentId.Substring(1)));
                        foreach (var form in forms)
                        {
                            yield return new TreeItem(form.ID.ToString(), "[" + form.Code + "]" + form.Title, "entitymanage_treeitem_file", false);
                        }
                    }
                }
                yield return DataItem.ON_SUCCESS;
            }
        }
        /// <summary>
        /// 任务，会计主体的表单
        /// </summary>
        [Model]
        public class FormTreeControlModel : TreeModel
        {
            /// <summary>
            /// Read from system options on every access; OnTaskChanged uses it to decide whether
            /// all root groups start out selected.
            /// </summary>
            [SystemOption("ExcelImport_IsDefaultSelectAll", "excel导入默认选中所有表单", "数据录入", true, 1000)]
            public static bool IsDefaultSelectAll
            {
                get
                {
                    return SystemOptionManager.GetSystemOptionValue<bool>("ExcelImport_IsDefaultSelectAll", "数据录入");
                }
            }

        }
        
        /// <summary>
        /// Exposes the submit and task-change actions of ConfigureModel.
        /// </summary>
        [Model]
        public interface IConfigureModel
        {
            void OnSubmit();
            void OnTaskChanged();
        }
        /// <summary>
        /// Binds the provider interface to ConfigureProvider; the script attributes on its members
        /// link them to client-side code.
        /// </summary>
        [ModelProvider(typeof(ConfigureProvider))]
        public interface IConfigureProvider
        {
            /// <summary>
            /// The setter script shows an alert only when the value is non-empty, so an empty
            /// message shows nothing.
            /// </summary>
            [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
            string AlertMessage { set; }
            string FolderName { get; }
            string DataInputImport_TaskId { get; set; }
            string DataInputImport_Period { get; set; }
            string DataInputImport_AreaCode { get; set; }
            string DataInputImport_EntityViewId { get; set; }
            string DataInputImport_DefaultEntity { get; set; }
            /// <summary>
            /// The value is read from the client's options object under the key
            /// 'DataInputImport_extendName'.
            /// </summary>
            [ModelScriptGetter("return this.options['DataInputImport_extendName'];")]
            string DataInputImport_extendName { get; set; }

            /// <summary>
            /// Setter-only members push the pair lists to the client; the model never reads them
            /// back.
            /// </summary>
            string[][] SetTasks { set; }
            string[][] SetPeriods { set; }
            string[][] SetDataAreas { set; }


            int TaskId { get; set; }
            string Period { get; set; }
            string DataAreaCode { get; set; }
            /// <summary>
            /// Getter-only: the value is the checked state of the page element
            /// 'tbFieldConflictStrategy', read on the client.
            /// </summary>
            bool IsAppendMode
            {
                [ModelScriptGetter("return document.getElementById('tbFieldConflictStrategy').checked;")]
                get;
            }

            Dictionary<string, string[]> ConfigInfoDic { get; set; }
            
        }


    }
}
