/*
 * A grid form that shows a form's layout in the field chooser. It listens for MsgFormTabChange; on
 * each tab change it builds a FieldGridDataSource for the chosen form and the task ID held in user
 * state, assigns it to the grid, then reloads the form and its data. Survey forms are skipped. The
 * data operation object, the region list and the form definition are each created on first access
 * and then kept.
 */
using System.Web;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.DataAccess;
using System.Collections.Generic;
using System;
using CaltaFen.Nep;
using System.Web.Script.Serialization;
using System.Web.UI;
using CaltaFen.ROL.Survey;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI.Controls;
using com.miletra.grid;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    [Model]
    public class FieldDataGrid : GridForm<IGridProvider>
    {
        private IList<DataRegionDefine> _dataRegions;

        private FormDefine _formDefine;
        /// <summary>
        /// 数据操作接口，兼容设计态及运行态
        /// </summary>
        protected IDataOperation _dataOperation;

        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                // Loaded on first access for the inherited FormId and kept afterwards.
                return _dataRegions ?? (_dataRegions = DataOperation.GetAllRegionsInForm(FormId));
            }
        }

        protected FormDefine FormDefine
        {
            get
            {
                return _formDefine ?? (_formDefine = DataOperation.QueryFormById(FormId));
            }
        }

        protected IDataOperation DataOperation
        {
            get
            {
                if (_dataOperation == null)
                {
                    // Picks the design-time or run-time data operation according to the domain
                    // once, then reuses it.
                    _dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
                }
                return _dataOperation;
            }
        }

        public override void OnLoad(HttpContext context)
        {
            Register<MsgFormTabChange>(OnRefreshGrid);
        }

        private void OnRefreshGrid(object sender, MsgFormTabChange msg)
        {
            try
            {
                // A survey form leaves the grid showing whatever it held before.
                if (msg.FormTabName.FormType == (int)CaltaFen.ROL.Definitions.FormType.SurveyForm)
                {
                    return;
                }
                int formId = msg.FormTabName.Id;
                string formCode = msg.FormTabName.Code;
                int taskId = Convert.ToInt32(Domain.UserState["FieldTaskId"]);
                // A new data source is built on each tab change, so its cached links, regions and
                // grid never carry over from another form.
                IGridDataSource formulaGridDataSource = new FieldGridDataSource(formId, Context, formCode, taskId, Domain);
                this.GridDataSource = formulaGridDataSource;
                // 重新加载表单
                LoadForm(formId);
                LoadData();
            }
            catch
            {
                
            }
        }
    }
}
