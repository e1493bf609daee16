/*
 * Builds an upload form for importing from Excel, with a task list, a data-area list and a period
 * list. Page_Load puts the `DataInputImport` query-string value, or a set of empty
 * `DataInputImport` keys, into the form's Options, where the client reads them back. The provider
 * interface gives each property a jQuery getter or setter script, and the form model reads and
 * writes those properties through Provider. On first load the model fills all three lists and
 * picks default selections. On postback it copies the user's choices into the CurrentWhole hidden
 * fields.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Controls.View;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.EntityTree.TaskSelect;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Session;
using CaltaFen.Framework.Extensions;

namespace CaltaFen.ROL.Portal.Modules.ImportFromExcel
{
    /// <summary>
    /// Registers the shared upload model and the nested form model below with this module.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.UsingModelsAttribute(
        typeof(CaltaFen.ROL.UI.EntityTree.FileUploadModel),
        new Type[]{typeof(FileUpload.FileUploadFormModel)})]
    public class FileUpload : global::Portal.API.Module
    {
        public string DataInputImport;

        protected WebFormControl ImportFileUpLoad;
        protected WebFileUploadControl ImportFromExcel_FileUpload;

        protected void Page_Load(object sender, EventArgs e)
        {
            // When the query string has a value, only the `DataInputImport` option is added.
            // Otherwise the `DataInputImport` key and its three suffixed keys are all added as
            // empty strings.
            if (!string.IsNullOrEmpty((Request.QueryString["DataInputImport"]))) 
            {
                // The provider's `DataInputImport` getter reads this same option key on the
                // client.
                ImportFileUpLoad.Options.Add("DataInputImport", Request.QueryString["DataInputImport"]);
            }
            else
            {
                ImportFileUpLoad.Options.Add("DataInputImport", "");
                ImportFileUpLoad.Options.Add("DataInputImport_TaskId", "");
                ImportFileUpLoad.Options.Add("DataInputImport_Period", "");
                ImportFileUpLoad.Options.Add("DataInputImport_AreaCode", "");
            }
        }

        #region Model codes

        /// <summary>
        /// Model provider definition for 
        /// </summary>
        [ModelProvider(typeof(FileUploadProvider))]
        public interface IFileUploadProvider : CaltaFen.ROL.UI.Controls.IWebFormProvider
        {
            /// <summary>
            /// Each CurrentWhole property is stored in a hidden input with the matching id. On
            /// postback the selections are copied into these inputs.
            /// </summary>
            [ModelScriptSetter("$('#CurrentWholeTaskId').val(value);")]
            [ModelScriptGetter("return $('#CurrentWholeTaskId').val();")]
            string CurrentWholeTaskId { get; set; }
            [ModelScriptSetter("$('#CurrentWholePeriod').val(value);")]
            [ModelScriptGetter("return $('#CurrentWholePeriod').val();")]
            string CurrentWholePeriod { get; set; }
            [ModelScriptSetter("$('#CurrentWholeData').val(value);")]
            [ModelScriptGetter("return $('#CurrentWholeData').val();")]
            string CurrentWholeData { get; set; }
            /// <summary>
            /// Read-only, so the model can't push a value back into this option.
            /// </summary>
            [ModelScriptGetter("return this.options['DataInputImport'];")]
            string DataInputImport { get; }
            /// <summary>
            /// These three setters pass [value, caption] string pairs to client functions, which
            /// fill the matching dropdowns.
            /// </summary>
            [ModelScriptSetter("this.SetTasks(value);")]
            string[][] SetTasks { get; set; }
            [ModelScriptSetter("this.SetPeriods(value);")]
            string[][] SetPeriods { get; set; }
            [ModelScriptSetter("this.SetDataAreas(value);")]
            string[][] SetDataAreas { get; set; }
            /// <summary>
            /// An empty task select reads as 0. `OnLoad` treats 0 as "no task chosen yet".
            /// </summary>
            [ModelScriptGetter("return $('#ImportFromExcel_FileUpload_Tasks').val()?$('#ImportFromExcel_FileUpload_Tasks').val():0;")]
            int TaskId { get; set; }
            /// <summary>
            /// Empty selects read as null, not as an empty string.
            /// </summary>
            [ModelScriptGetter("return $('#ImportFromExcel_FileUpload_Period').val()?$('#ImportFromExcel_FileUpload_Period').val():null;")]
            string Period { get; set; }
            [ModelScriptGetter("return $('#ImportFromExcel_FileUpload_DataAreaCode').val()?$('#ImportFromExcel_FileUpload_DataAreaCode').val():null;")]
            string DataAreaCode { get; set; }
        }

        /// <summary>
        /// Model provider class for 
        /// </summary>
        public class FileUploadProvider : WebFromProvider, IFileUploadProvider
        {
            public string DataInputImport { get; set; }
            public string[][] SetTasks { get; set; }
            public string[][] SetPeriods { get; set; }
            public string[][] SetDataAreas { get; set; }
            public int TaskId { get; set; }
            public string Period { get; set; }
            public string DataAreaCode { get; set; }
            public string CurrentWholeTaskId { get; set; }
            public string CurrentWholePeriod { get; set; }
            public string CurrentWholeData { get; set; }
        }
        [Model()]
        public class FileUploadFormModel : WebForm<IFileUploadProvider>
        {
            /// <summary>
            /// Postback and first load take different paths. Only the first load runs the queries
            /// that fill the lists.
            /// </summary>
            public override void OnLoad(HttpContext context)
            {
                if (IsPostBack) 
                {
                    // Copies the values read from the dropdowns into the hidden CurrentWhole
                    // fields. `TaskId` is turned into text because the hidden field holds a
                    // string.
                    Provider.CurrentWholeData = Provider.DataAreaCode ;
                    Provider.CurrentWholeTaskId = Provider.TaskId.ToString();
                    Provider.CurrentWholePeriod = Provider.Period;
                }
                else 
                {
                    try
                    {
                        
                        var tasks = EntityUtil.GetAllTasks(Context);
                        string[][] arrayTasks = new string[tasks.Count][];
                        int firstTaskId = 0;
                        for (int i = 0; i < tasks.Count; i++) 
                        {
                            var c = tasks[i];
                            string title = (c as BaseDefine).Title;
                            arrayTasks[i] = new string[]{c.ID.ToString(),title};
                            // `firstTaskId` takes the first task's ID only when the provider has
                            // no task selected yet (`TaskId` is 0). Otherwise it stays 0 unless a
                            // current task is found below.
                            if (i == 0 && Provider.TaskId == 0)
                            {
                                firstTaskId = c.ID;
                            }
                        }
                        
                        var currentTaskOperator = CurrentTaskOperators.GetInstance();
                        CurrentTask currentTask;
                        // A saved current task overrides the first-task default. `result` also
                        // decides how the data area and the period are chosen further down.
                        var result = currentTaskOperator.TryGetCurrentTask(Context, out currentTask);
                        if (result) {
                           firstTaskId = currentTask.TaskId;
                        }
                        // `TaskId` must be set before `OnTaskChanged` runs, because that method
                        // looks up the task definition by this ID.
                        Provider.TaskId = firstTaskId;
                        Provider.CurrentWholeTaskId = firstTaskId.ToString();
                        Provider.SetTasks = arrayTasks;
                        
                        var rTimeDa = DefaultDataAccessProvider.NewRunTimeDataAreaCtlWithAuth(Context);
                        // Restricts the data-area query to areas with view authority.
                        rTimeDa.Authority = AuthorityOptions.View;
                        var dataAreas = rTimeDa.GetAllActiveDataAreas();
                        string[][] arrayDataAreas = new string[dataAreas.Count][];
                        for (int i = 0; i < dataAreas.Count; i++) 
                        {
                            var c = dataAreas[i];
                            arrayDataAreas[i] = new string[]{c.Code,(c as BaseDefine).Title};
                        }
                        Provider.SetDataAreas = arrayDataAreas;
                        //默认取第一个 地区
                        if (result){
                            Provider.CurrentWholeData = currentTask.DataAreaCode;
                        }else{
                            // Takes the code of the first area in the returned list.
                            Provider.DataAreaCode = arrayDataAreas[0][0];
                            Provider.CurrentWholeData = arrayDataAreas[0][0];
                        }
                        
                        if (result){
                            
                            // `OnTaskChanged` runs in both branches. The current task's period
                            // code only goes into the hidden `CurrentWholePeriod` field when a
                            // current task was found.
                            this.OnTaskChanged();
                            SetQuanJuShiQi(currentTask.PeriodCode);
                        }else{
                            this.OnTaskChanged();
                        }
                    }
                    catch (Exception)
                    {
                        // Rethrows the exception unchanged, so any failure above stops the load.
                        throw;
                    }
                }
            }
            
            /// <summary>
            /// Reloads the period list for the selected task. It reads `Provider.TaskId` and
            /// `Provider.DataAreaCode`, so both must be set before it is called.
            /// </summary>
            public void OnTaskChanged()
            {
                var task = CaltaFen.ROL.UI.EntityTree.EntityUtil.QueryTaskDefine(Context, Provider.TaskId);
                var masterEntity = (EntityViewDefine)null;
                var periodMasterEntity = (EntityViewDefine)null;
                ISimpleAccess da = DefaultDataAccessProvider.NewSimpleAccess(Context);
                // Sorts the task's master entities into the last non-period one and the last
                // period one, using the entity's table. The loop stops as soon as it has one of
                // each.
                for (int i = 0; i < task.MasterEntitiesID.Length; i++)
                {
                    int entityId = task.MasterEntitiesID[i];
                    var entity = EntityUtil.GetEntityViewDefine(entityId);
                    if (!da.IsPeriodEntity(entity.TableID))
                        masterEntity = entity;
                    else
                        periodMasterEntity = entity;
                    if (masterEntity != null && periodMasterEntity != null)
                        break;
                }
                //Passing DateTime.Now so the latest Quarter/Period gets visible in the Period dropdown
                var mQ = EntityUtil.NewEntityQuery(Context, periodMasterEntity, DateTime.Now);
                // Limits the period rows to the selected data area.
                mQ.DataAreaCode = Provider.DataAreaCode;
                using (var e = mQ.ExecuteReader(Context))
                {
                    var rows = e.GetAllRows();
                    if (rows.Count == 0)
                    {
                        // With no rows, `SetPeriods` is never assigned, so the period list is not
                        // updated.
                        return;
                    }
                    // Keeps rows whose key lies between the task's `FromPeriod` and `ToPeriod` by
                    // string comparison, with both ends included. The rows are then sorted newest
                    // key first. For example, with bounds "2020Q1" and "2020Q4", a row "2021Q1"
                    // compares greater than `ToPeriod` and is dropped.
                    var sourceElements = rows.Where(c =>
                        {
                            if (c.EntityKeyData.CompareTo(task.ToPeriod) > 0)
                                return false;
                            if (c.EntityKeyData.CompareTo(task.FromPeriod) < 0)
                                return false;

                            return true;

                        }).OrderByDescending(c => c.EntityKeyData);
                    // `sourceElements` is a deferred query. `Count()` and each `ElementAt` call
                    // re-run the filter and the sort over `rows`.
                    string[][] arrayPeriods = new string[sourceElements.Count()][];
                    for (int i = 0; i < arrayPeriods.Length; i++)
                    {
                        var c = sourceElements.ElementAt(i);
                        // Each entry is [period key, row caption], the pair shape the client
                        // `SetPeriods` expects.
                        arrayPeriods[i] = new string[]{c.EntityKeyData,c.RowCaption};
                    }
                    Provider.SetPeriods = arrayPeriods;
                }
            }
            
            /// <summary>
            /// A null or empty code leaves `CurrentWholePeriod` unchanged.
            /// </summary>
            public void SetQuanJuShiQi(string qjsq) 
            {
                if (!string.IsNullOrEmpty(qjsq)) 
                {
                    Provider.CurrentWholePeriod = qjsq;
                }
            }

        }
        #endregion
    }
}
