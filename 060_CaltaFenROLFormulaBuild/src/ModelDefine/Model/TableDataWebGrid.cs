/*
 * A grid that lists the fields of one form so the user can pick them for a formula. On
 * MsgFormTabChange it builds a FieldGridDataSource for the chosen form, using the task id that
 * ShowStyleWebForm.Updata stored under FormulaTaskId, then loads the form layout and the rows.
 * Forms of type FORMTYPE_FM_OTHER are skipped. The "selFieldChange" command works out which enum
 * view belongs to a data link and broadcasts that id as MsgEnumViewIdChange.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls.Grid;
using com.miletra.grid;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using System.Web;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Services;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.FormulaBuild.ModelDefine;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid.Actions;

namespace  CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 选择字段 Grid
    /// </summary>
    [Model]
    public class TableDataWebGrid : GridForm<IGridProvider>
    {
        private readonly IRunTimeViewController _runTimeViewControl =
         ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        IList< DataRegionDefine> _dataRegions = null;
        protected IList<DataRegionDefine> DataRegions
        {
            get
            {
                // The regions are looked up once for the current FormId and then cached on this
                // instance. A null result is not cached, so the next read queries again.
                return _dataRegions ?? (_dataRegions = _runTimeViewControl.GetAllRegionsInForm(FormId));
            }
        }

        FormDefine _formDefine = null;

        protected FormDefine FormDefine
        {
            get
            {
                // This is the same lazy cache as DataRegions. Once a form is cached, later FormId
                // changes on this instance do not refresh it.
                return _formDefine ?? (_formDefine = _runTimeViewControl.QueryFormById(FormId));
            }
        }

        public override void Command()
        {
            if (Provider.CommandName == "selFieldChange")
            {
                IDataOperation dataOperation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

                //枚举字段的值改变了
                int link = Convert.ToInt32(Provider.CommandArgs);
                DataLinkDefine dataLink = _runTimeViewControl.QueryDataLinkDefine(link);
                if (dataLink == null)
                {
                    // An unknown link id ends the command with an alert, and no enum message is
                    // sent.
                    Provider.AlertMessage = string.Format("数据连接{0}不存在", link);
                    return;
                }
                // A nonzero SelectorViewID is used directly. When it is zero, LinkExpression is
                // parsed as an enum entity id and mapped to its view. Non-numeric text or an empty
                // lookup result gives -1; for example, LinkExpression "abc" sends -1.
                int enumViewId = dataLink.SelectorViewID;

                int entId = -1;

                if (enumViewId == 0)
                {
                    string enumEntityId = dataLink.LinkExpression;
                    int entId2;

                    if (int.TryParse(enumEntityId, out entId2))//enumEntityId can be -1
                    {
                        string result = dataOperation.GetEnumEntityViewId(entId2);

                        if (string.IsNullOrEmpty(result))
                        {
                            entId = -1;
                        }
                        else
                        {
                            // A lookup result that is not an integer string makes Convert.ToInt32
                            // throw here.
                            entId = Convert.ToInt32(result);
                        }
                    }
                    else
                    {
                        entId = -1;
                    }
                }
                else
                {
                    entId = enumViewId;
                }
                SendMessage(new MsgEnumViewIdChange(entId));
            }
        }

        public override void OnLoad(HttpContext context)
        {
            Register<MsgFormTabChange>(OnRefreshGrid);
        }

        private void OnRefreshGrid(object sender, MsgFormTabChange msg)
        {
            if (msg.FormTabName.FormType == (int)FormType.FORMTYPE_FM_OTHER)
            {
                return;
            }
            int formId = msg.FormTabName.Id;
            string formCode = msg.FormTabName.Code;
            int taskId = Convert.ToInt32(Domain.UserState["FormulaTaskId"]);
            // The new data source is assigned before LoadForm and LoadData so both read the newly
            // chosen form.
            IGridDataSource dataSource = new FieldGridDataSource(formId, Context, formCode, taskId, Domain);
            GridDataSource = dataSource;

            this.LoadForm(formId);
            this.LoadData();
        }
    }
}
