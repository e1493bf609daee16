/*
 * Builds one page of a grid with subsystems as rows and months as columns, for the table named
 * "SubSysApplyTable". OnLoadTableData stores the selected tree node tag and a parameter in
 * Provider.Tag and resets to page 0, and OnPaginate changes PageIndex. GetScriptObjects later
 * reads both to emit a page-info script, one row per subsystem with twelve checkbox cells, and a
 * closing script. Every handler checks ModelName first, and that check is what keeps this data set
 * from acting on messages meant for other tables.
 */
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.UI.Controls.Data;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model.Model;
    using System;
    using System.Collections.Generic;
    using System.Web;

    [Model]
    public class SubSysApplyTableDataSet: WebPageDataSet, IResultScriptModel
    {
        /// <summary>
        /// Rows per page, used both for the page count sent to the client and for slicing the list.
        /// </summary>
        private const int PageSize = 20;

        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public SubSysApplyTableDataSet(string name, Model.ScopeCode scope)
            : base(name, scope)
        { }

        /// <summary>
        /// Only these listeners set Provider.Tag and PageIndex in this class, so GetScriptObjects
        /// depends on them being registered here.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            base.Register<LoadTableDataMsg>(new MessageListener<LoadTableDataMsg>(OnLoadTableData));
            base.Register<TableItemClickMsg>(new MessageListener<TableItemClickMsg>(OnTableItemClick));
            base.Register<PageMsg>(new MessageListener<PageMsg>(OnPaginate));
        }

        #region 业务

        public void OnPaginate(object sender, PageMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysApplyTable"))
            {
                return;
            }

            // Only the page changes; Provider.Tag keeps the node chosen earlier, and the loading
            // bar shown here is hidden by the last script GetScriptObjects emits.
            PageIndex = msg.PageIndex;

            Domain.AfterScript += string.Format("$('#divTableArea').showloadingbar();");
        }

        public void OnTableItemClick(object sender, TableItemClickMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysApplyTable"))
            {
                return;
            }
        }

        public void OnLoadTableData(object sender, LoadTableDataMsg msg)
        {
            if (!msg.ModelName.Equals("SubSysApplyTable"))
            {
                return;
            }

            // Index 0 is the tree node tag and index 1 is the parameter later parsed as an
            // integer; choosing a node always restarts at page 0.
            Provider.Tag = new object[] { msg.NodeTag, msg.Param };
            PageIndex = 0;
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // When HasInit is missing or false, only PageCount(0) and ON_SUCCESS are produced;
            // when no Tag has been stored yet, nothing at all is yielded.
            if (Domain.UserState.ContainsKey("HasInit") && (bool)Domain.UserState["HasInit"])
            {
                if (Provider.Tag == null)
                {
                    yield break;
                }

                IList<SubSystemDefine> subSysDefineList = new List<SubSystemDefine>();

                bool bIsGroup = false;

                // Both codes are the first '|'-separated segment of the strings stored in
                // UserState.
                string provinceCode = Domain.UserState["ProvinceInfo"].ToString().Split(new char[] { '|' })[0];

                string taskCode = Domain.UserState["TaskInfo"].ToString().Split(new char[] { '|' })[0];

                TaskDefine taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                try
                {
                    ISubSystemManager subsystemManager = new SubSystemManager(Context);

                    string nodeTag = (Provider.Tag as object[])[0].ToString();

                    // The root node and any tag whose part before '_' is "G" leave the list empty,
                    // so page count and item count are 0; otherwise the number after '_' is a form
                    // id, e.g. a tag ending "_12" loads the subsystems of form 12.
                    if (!nodeTag.Equals("RootNode"))
                    {
                        bIsGroup = nodeTag.Split(new char[] { '_' })[0].Equals("G") ? true : false;

                        int formId = int.Parse(nodeTag.Split(new char[] { '_' })[1]);

                        if (!bIsGroup)
                        {
                            FormDefine formDefine = _runTimeViewController.QueryFormById(formId);

                            subSysDefineList = subsystemManager.GetAllSubSystems(provinceCode, formDefine.Code, null);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A parse or lookup failure becomes an alert and ends the sequence before page
                    // info is sent, so ON_SUCCESS is not returned either.
                    Domain.AfterScript += string.Format("jAlert('{0}', '系统提示', null);", e.Message);

                    yield break;
                }

                int pageIndex = PageIndex;

                // Ceiling division: 45 items give 45 / 20 = 2, plus 1 for the remainder of 5, so 3
                // pages.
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
                // Clamps the slice to the list end: with 45 items, page 2 starts at 40 and only 5
                // remain, so endIdx is 45, while page 1 covers 20 to 40.
                int endIdx = PageSize > (subSysDefineList.Count - beginIdx) ? subSysDefineList.Count : beginIdx + PageSize;

                object objTag = (Provider.Tag as object[])[1] ?? string.Empty;

                // Page info has already been sent, but without the parameter no rows, closing
                // script or ON_SUCCESS follow.
                if (string.IsNullOrEmpty(objTag.ToString()))
                {
                    yield break;
                }

                string defaultPeriod = CommonMethod.GetDefaultPeriod(4);

                // Period states depend only on the parameter and the default period, so they are
                // fetched once; apply states differ per subsystem and are fetched inside the loop.
                Dictionary<int, string> dicPeriodState = CommonMethod.GetPeriodStateInYear(int.Parse(objTag.ToString()), defaultPeriod);

                for (int idx = beginIdx; idx < endIdx; idx++)
                {
                    Dictionary<int, string> dicApplyState = CommonMethod.GetApplyStateInYear(int.Parse(objTag.ToString()), subSysDefineList[idx].Code, ApplyKind.SubSystem);

                    SubSysApplyTableItem item = new SubSysApplyTableItem();

                    item.Gid = subSysDefineList[idx].Code;

                    item.SubSystemName = subSysDefineList[idx].Title;

                    // Each cell appends text from both dictionaries inside the input tag; keys 1
                    // through 12 must exist in each, or the indexer throws KeyNotFoundException
                    // outside the try block.
                    item.Jan = "<input type='checkbox'" + "value='1'" + dicApplyState[1] + dicPeriodState[1] + " />";

                    item.Feb = "<input type='checkbox'" + "value='2'" + dicApplyState[2] + dicPeriodState[2] + " />";

                    item.Mar = "<input type='checkbox'" + "value='3'" + dicApplyState[3] + dicPeriodState[3] + " />";

                    item.Apr = "<input type='checkbox'" + "value='4'" + dicApplyState[4] + dicPeriodState[4] + " />";

                    item.May = "<input type='checkbox'" + "value='5'" + dicApplyState[5] + dicPeriodState[5] + " />";

                    item.Jun = "<input type='checkbox'" + "value='6'" + dicApplyState[6] + dicPeriodState[6] + " />";

                    item.Jul = "<input type='checkbox'" + "value='7'" + dicApplyState[7] + dicPeriodState[7] + " />";

                    item.Aug = "<input type='checkbox'" + "value='8'" + dicApplyState[8] + dicPeriodState[8] + " />";

                    item.Sep = "<input type='checkbox'" + "value='9'" + dicApplyState[9] + dicPeriodState[9] + " />";

                    item.Oct = "<input type='checkbox'" + "value='10'" + dicApplyState[10] + dicPeriodState[10] + " />";

                    item.Nov = "<input type='checkbox'" + "value='11'" + dicApplyState[11] + dicPeriodState[11] + " />";

                    item.Dec = "<input type='checkbox'" + "value='12'" + dicApplyState[12] + dicPeriodState[12] + " />";

                    yield return item;
                }

                // After the rows, the client marks boxes for "SubSystemApply" and hides the
                // loading bar shown by OnPaginate.
                yield return new EvalScript("$.m('SubSysAndSubjectManager').onMarkChecked('SubSystemApply');" +
                                            "$('#divTableArea').hideloadingbar();");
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
