/*
 * Lists the subsystems of the selected form for the table named "SubSysInfoTable", page by page,
 * and carries out the row commands shown in that list. OnLoadTableData and OnPaginate record the
 * node, parameter and page, and GetScriptObjects reads them to emit page info and rows whose
 * buttons carry commandArgs with neighbouring codes. OnTableItemClick gets those commands back:
 * Edit opens a window, Delete asks the client to confirm, and MoveUp or MoveDown swap the stored
 * order with a neighbour and reload the selected tab's data set. Results and errors reach the user
 * only through scripts appended to Domain.AfterScript.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Controls;
    using CaltaFen.ROL.UI.Controls.Data;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Model;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Collections;
    using com.miletra.period;

    [Model]
    public class SubSysInfoTableDataSet: WebPageDataSet, IResultScriptModel
    {
        /// <summary>
        /// Rows per page; it also decides which row is first on a page, and that row gets no MoveUp
        /// button.
        /// </summary>
        private const int PageSize = 20;

        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public SubSysInfoTableDataSet(string name, Model.ScopeCode scope)
            : base(name, scope)
        { }

        public override void OnLoad(HttpContext context)
        {
            base.Register<LoadTableDataMsg>(new MessageListener<LoadTableDataMsg>(OnLoadTableData));
            base.Register<TableItemClickMsg>(new MessageListener<TableItemClickMsg>(OnTableItemClick));
            base.Register<PageMsg>(new MessageListener<PageMsg>(OnPaginate));
        }

        #region 业务

        public void OnPaginate(object sender, PageMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysInfoTable"))
            {
                return;
            }

            // Provider.Tag is kept; the loading bar shown here is hidden by the last script
            // GetScriptObjects emits.
            PageIndex = msg.PageIndex;

            Domain.AfterScript += string.Format("$('#divTableArea').showloadingbar();");
        }

        public void OnTableItemClick(object sender, TableItemClickMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysInfoTable"))
            {
                return;
            }

            // CommandName comes from the commandName attribute of the buttons built in
            // GetScriptObjects; CommandArgs is the subsystem code for Edit and Delete and a
            // "current|previous|next" string for moves, and unknown names do nothing.
            switch (msg.CommandName)
            {
                case "Edit":
                    try
                    {
                        // The operation type and code are recorded in Domain.UserState before the
                        // window message is sent.
                        Domain.UserState["OperateType"] = "EditSubSystem";

                        Domain.UserState["SubSystemCode"] = msg.CommandArgs;

                        // A window titled for editing a subsystem that loads the SubSystem
                        // control, 300 by 250, with only a close button.
                        WebWindowDefine windowDefine = new WebWindowDefine("编辑子系统", ResolveControlUrl("~/Modules/SubSysAndSubjectManager/SubSystem.ascx"), true);

                        windowDefine.Name = "SubSystem";

                        windowDefine.Width = 300;

                        windowDefine.Height = 250;

                        windowDefine.Buttons = "close";
                        
                        SendMessage(new MSGWindowOpen(windowDefine));
                    }
                    catch (Exception e)
                    {
                        Domain.AfterScript += "jAlert('" + e.Message + "', '系统提示', null);";
                    }

                    break;
                case "Delete":

                    // Nothing is deleted here; the client is asked to confirm and is handed
                    // DeleteSubSystem with the code, JavaScript-string-encoded because it is
                    // placed inside a quoted literal.
                    Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'确定删除该子系统吗？', CommandName:'DeleteSubSystem', CommandArgs:'" + HttpUtility.JavaScriptStringEncode(msg.CommandArgs) + "'});";

                    break;
                case "MoveUp":
                    try
                    {
                        // Segment 1 of "current|previous|next" is the previous code; if there are
                        // fewer segments, the IndexOutOfRangeException is turned into an alert by
                        // the catch below.
                        string curCode = msg.CommandArgs.Split(new char[] { '|' })[0];

                        string preCode = msg.CommandArgs.Split(new char[] { '|' })[1];

                        // The first row of the whole list carries an empty previous segment, e.g.
                        // "A||B".
                        if (string.IsNullOrEmpty(preCode))
                        {
                            Domain.AfterScript += "jAlert('当前为第一行，无法上移！', '系统提示', null);";

                            break;
                        }

                        IApplyStateManager applyStateManager = new ApplyStateManager();

                        // A subsystem with any apply state may not move; the second call, with
                        // true, only chooses between the alerts for one in use now and one used
                        // before.
                        if (applyStateManager.IsApplyStateExist(curCode, ApplyKind.SubSystem))
                        {
                            bool isApply = applyStateManager.IsApplyStateExist(curCode, ApplyKind.SubSystem, true);

                            if(isApply)
                            {
                                Domain.AfterScript += "jAlert('当前子系统正在被应用，无法上移！', '系统提示', null);";
                            }
                            else
                            {
                                Domain.AfterScript += "jAlert('当前子系统曾经被应用，无法上移！', '系统提示', null);";
                            }

                            break;
                        }

                        // The neighbour is checked the same way, because a swap changes its
                        // position too.
                        if (applyStateManager.IsApplyStateExist(preCode, ApplyKind.SubSystem))
                        {
                            bool isApply = applyStateManager.IsApplyStateExist(preCode, ApplyKind.SubSystem, true);

                            if (isApply)
                            {
                                Domain.AfterScript += "jAlert('上一行的子系统正在被应用，无法上移！', '系统提示', null);";
                            }
                            else
                            {
                                Domain.AfterScript += "jAlert('上一行的子系统曾经被应用，无法上移！', '系统提示', null);";
                            }

                            break;
                        }

                        ISubSystemManager subsystemManager = new SubSystemManager(Context);

                        // On a false result an alert is shown and nothing is reloaded.
                        bool bRes = subsystemManager.SwapSusSystemOrder(curCode, preCode);

                        if (!bRes)
                        {
                            Domain.AfterScript += "jAlert('上移失败！', '系统提示', null);";

                            break;
                        }

                        // The reload goes to the data set of whichever tab is selected, found by
                        // the tab item model name plus "DataSet", so the new order appears on its
                        // next data pass.
                        int selectIdx = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;

                        string tabItemModelName = new CommonMethod().GetTabItemModel(selectIdx); 

                        Domain.GetModel<WebDataSet>(tabItemModelName + "DataSet").Provider.EvalScript = new WebDataSet.Reload();
                    }
                    catch (Exception e)
                    {
                        Domain.AfterScript += "jAlert('" + e.Message + "', '系统提示', null);";
                    }

                    break;
                case "MoveDown":
                    try
                    {
                        string curCode = msg.CommandArgs.Split(new char[] { '|' })[0];

                        // Segment 2 is the next code; it is empty on the last row of the whole
                        // list, e.g. "C|B|".
                        string nextCode = msg.CommandArgs.Split(new char[] { '|' })[2];

                        if (string.IsNullOrEmpty(nextCode))
                        {
                            Domain.AfterScript += "jAlert('当前最后一行，无法下移！', '系统提示', null);";

                            break;
                        }

                        IApplyStateManager applyStateManager = new ApplyStateManager();

                        // The same apply-state rules as MoveUp, applied to the current and the
                        // next subsystem.
                        if (applyStateManager.IsApplyStateExist(curCode, ApplyKind.SubSystem))
                        {
                            bool isApply = applyStateManager.IsApplyStateExist(curCode, ApplyKind.SubSystem, true);

                            if (isApply)
                            {
                                Domain.AfterScript += "jAlert('当前子系统正在被应用，无法下移！', '系统提示', null);";
                            }
                            else
                            {
                                Domain.AfterScript += "jAlert('当前子系统曾经被应用，无法下移！', '系统提示', null);";
                            }

                            break;
                        }

                        if (applyStateManager.IsApplyStateExist(nextCode, ApplyKind.SubSystem))
                        {
                            bool isApply = applyStateManager.IsApplyStateExist(nextCode, ApplyKind.SubSystem, true);

                            if (isApply)
                            {
                                Domain.AfterScript += "jAlert('下一行的子系统正在被应用，无法下移！', '系统提示', null);";
                            }
                            else
                            {
                                Domain.AfterScript += "jAlert('下一行的子系统曾经被应用，无法下移！', '系统提示', null);";
                            }

                            break;
                        }

                        ISubSystemManager subsystemManager = new SubSystemManager(Context);

                        bool bRes = subsystemManager.SwapSusSystemOrder(curCode, nextCode);

                        if (!bRes)
                        {
                            Domain.AfterScript += "jAlert('下移失败！', '系统提示', null);";

                            break;
                        }

                        int selectIdx = Domain.FindModel<ManagerTabModel>().Provider.SelectedIndex;

                        string tabItemModelName = new CommonMethod().GetTabItemModel(selectIdx);

                        Domain.GetModel<WebDataSet>(tabItemModelName + "DataSet").Provider.EvalScript = new WebDataSet.Reload();
                    }
                    catch (Exception e)
                    {
                        Domain.AfterScript += "jAlert('" + e.Message + "', '系统提示', null);";
                    }

                    break;
                default:
                    break;
            }
        }

        public void OnLoadTableData(object sender, LoadTableDataMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysInfoTable"))
            {
                return;
            }

            // Index 0 is the node tag and index 1 the parameter passed as a string to
            // GetAllSubSystems; choosing a node always restarts at page 0.
            Provider.Tag = new object[] { msg.NodeTag, msg.Param };
            PageIndex = 0;
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // When HasInit is missing or false, only PageCount(0) and ON_SUCCESS are produced;
            // when no Tag has been stored yet, nothing is yielded.
            if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
            {
                if (Provider.Tag == null)
                {
                    yield break;
                }

                IList<SubSystemDefine> subSysDefineList = new List<SubSystemDefine>();

                bool bIsGroup = false;

                string provinceCode = Domain.UserState["ProvinceInfo"].ToString().Split(new char[] { '|' })[0];

                string taskCode = Domain.UserState["TaskInfo"].ToString().Split(new char[] { '|' })[0];

                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);
                
                try
                {
                    ISubSystemManager subsystemManager = new SubSystemManager(Context);

                    string nodeTag = (Provider.Tag as object[])[0].ToString();

                    // A null parameter becomes the empty string, so the ToString call below never
                    // runs on null.
                    object objTag = (Provider.Tag as object[])[1] ?? string.Empty;

                    // The root node and tags starting "G_" leave the list empty; for any other tag
                    // the number after '_' is a form id, e.g. "_7" lists the subsystems of form 7,
                    // passing the parameter along.
                    if (!nodeTag.Equals("RootNode"))
                    {
                        bIsGroup = nodeTag.Split(new char[] { '_' })[0].Equals("G") ? true : false;

                        int formId = int.Parse(nodeTag.Split(new char[] { '_' })[1]);

                        if (!bIsGroup)
                        {
                            FormDefine formDefine = _runTimeViewController.QueryFormById(formId);

                            subSysDefineList = subsystemManager.GetAllSubSystems(provinceCode, formDefine.Code, objTag.ToString());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any parse or lookup failure becomes an alert and ends the sequence before
                    // page info, so no ON_SUCCESS is returned.
                    Domain.AfterScript += string.Format("jAlert('{0}', '系统提示', null);", e.Message);

                    yield break;
                }

                int pageIndex = PageIndex;

                // Ceiling division: 41 items give 2 + 1 = 3 pages.
                int pageCount = subSysDefineList.Count / PageSize;

                if (subSysDefineList.Count % PageSize != 0)
                {
                    pageCount++;
                }

                int itemCount = subSysDefineList.Count;

                string script = "$.m('SubSysAndSubjectManager').onSetPageInfo({pageIndex:" + pageIndex
                              + ", pageCount:" + pageCount
                              + ", itemCount:" + itemCount
                              + "});";

                yield return new EvalScript(script);

                int beginIdx = PageSize * pageIndex;
                // Clamps to the list end: 41 items on page 2 give beginIdx 40 and endIdx 41.
                int endIdx = PageSize > (subSysDefineList.Count - beginIdx) ? subSysDefineList.Count : beginIdx + PageSize;

                // The period type of the task's FromPeriod selects the default period that
                // CanOperate checks against.
                string strPeriodType = CommonMethod.GetDefaultPeriod(new PeriodWrapper(taskDefine.FromPeriod).Type);
                
                ApplyManager applyManager = new ApplyManager();

                for (int idx = beginIdx; idx < endIdx; idx++)
                {
                    // Builds "current|previous|next" for the move buttons, leaving a missing
                    // neighbour's segment empty: with codes A, B, C the rows get "A||B", "B|A|C"
                    // and "C|B|", and a one-item list gives "A||".
                    string modifyOrDelete = string.Empty;

                    if (idx == 0 && pageIndex == 0)
                    {
                        if (idx == subSysDefineList.Count - 1)
                        {
                            modifyOrDelete = subSysDefineList[idx].Code + "||";
                        }
                        else
                        {
                            modifyOrDelete = subSysDefineList[idx].Code + "||" + subSysDefineList[idx + 1].Code;
                        }
                    }
                    else
                    {
                        if (idx == subSysDefineList.Count - 1)
                        {
                            if (idx == 0 && pageIndex == 0)
                            {
                                modifyOrDelete = subSysDefineList[idx].Code + "||";
                            }
                            else
                            {
                                modifyOrDelete = subSysDefineList[idx].Code + "|" + subSysDefineList[idx - 1].Code + "|";
                            }
                        }
                        else
                        {
                            modifyOrDelete = subSysDefineList[idx].Code + "|" + subSysDefineList[idx - 1].Code + "|" + subSysDefineList[idx + 1].Code;
                        }
                    }

                    // The checkbox is disabled when CanOperate refuses this subsystem for the
                    // period, and always when CommonMethod.CanMsd is false.
                    string operateFlag = new CommonMethod().CanOperate(applyManager, Context, subSysDefineList[idx].Code, ApplyKind.SubSystem, strPeriodType) ? string.Empty : " disabled='disabled'";

                    if (!CommonMethod.CanMsd)
                    {
                        operateFlag = " disabled='disabled'";
                    }

                    SubSysInfoTableItem item = new SubSysInfoTableItem();

                    item.Gid = subSysDefineList[idx].Code;

                    item.CheckBox = "<input type='checkbox' name='SubSysInfoTable'" + operateFlag + " value='" + subSysDefineList[idx].Code + "' />";

                    // Order counts from the start of the whole list, so the first row of page 1
                    // shows 21.
                    item.Order = (idx + 1).ToString();

                    item.Code = subSysDefineList[idx].Code;

                    item.Title = subSysDefineList[idx].Title;

                    // BusinessMode is converted to int and mapped to display text only when
                    // present; otherwise the column stays null.
                    if (subSysDefineList[idx].BusinessMode != null)
                    {
                        item.BusinessMode = new CommonMethod().GetFormBusinessMode(Convert.ToInt32(subSysDefineList[idx].BusinessMode));
                    }

                    // Without CanMsd every action column shows a dash instead of a button.
                    if (!CommonMethod.CanMsd)
                    {
                        item.Edit = "——";

                        item.Delete = "——";
                    }
                    else
                    {
                        item.Edit = "<input type='button' commandName='Edit' commandArgs='" + subSysDefineList[idx].Code + "' class='EditSubSystem' />";

                        item.Delete = "<input type='button' commandName='Delete' commandArgs='" + subSysDefineList[idx].Code + "' class='DeleteObject' />";
                    }

                    if (bIsGroup || !CommonMethod.CanMsd)
                    {
                        item.MoveUp = "——";

                        item.MoveDown = "——";
                    }
                    else
                    {
                        // MoveUp is hidden on the first row of every page, so a row can only move
                        // up past a neighbour on the same page.
                        if (idx == beginIdx)
                        {
                            item.MoveUp = "——";
                        }
                        else
                        {
                            item.MoveUp = "<input type='button' commandName='MoveUp' commandArgs='" + modifyOrDelete + "' class='MoveUpItem' />";
                        }

                        // MoveDown is hidden only on the last row of the whole list; the last row
                        // of an earlier page can still swap with the first row of the next page.
                        if (idx == subSysDefineList.Count - 1)
                        {
                            item.MoveDown = "——";
                        }
                        else
                        {
                            item.MoveDown = "<input type='button' commandName='MoveDown' commandArgs='" + modifyOrDelete + "' class='MoveDownItem' />";
                        }
                    }

                    yield return item;
                }

                // Only hides the loading bar; this table sends no mark-checked script.
                yield return new EvalScript("$('#divTableArea').hideloadingbar();");
            }
            else
            {
                yield return new WebPageDataSet.PageCount(0);
            }

            yield return DataItem.ON_SUCCESS;
        }
        #endregion
    }

}
