/*
 * Runs a paged table of subject indicators on a web page by reacting to messages: a tree node
 * being loaded, a page change, a row command and the result of an indicator-picker window. The
 * handlers only change the provider's tag, PageIndex and the shared Domain.UserState dictionary,
 * and add client script. GetScriptObjects later reads that state and builds the current page of
 * rows as HTML fragments. Linking fields takes a round trip: the LinkFields row command stores the
 * data link id and its current links in UserState and opens the picker. The picker's "LinkFields"
 * result reads them back, saves the new list and removes them. A table model forwards row commands
 * as messages, and a provider class carries form values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using com.miletra.period;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.Nep.Extensions;
namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    /// <summary>
    /// Keeps no row data of its own; the handlers and GetScriptObjects share PageIndex,
    /// Provider.Tag and the UserState keys HasInit, ProvinceInfo, TaskInfo, PageCode, ModuleCode,
    /// DataLinkId, LinkFieldStr and FieldResultParam.
    /// </summary>
    [ModelAttribute]
    public class SubjectInfoTableDataSet : WebPageDataSet
    {
        /// <summary>
        /// 每页显示条数
        /// </summary>
        private const int PageSize = 20;
        /// <summary>
        /// 运行时视图管理
        /// </summary>
        private readonly IRunTimeViewController _runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        /// <summary>
        /// 数据定义运行时控制器
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _dataDefinitionsRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();

        public SubjectInfoTableDataSet(string name, ScopeCode scope) : base(name, scope)
        {
        }
        /// <summary>
        /// Three handlers act only when the message's ModelName is "SubjectInfoTable"; the
        /// field-result handler instead branches on the picker's Identify string.
        /// </summary>
        public override void OnLoad(HttpContext context)
        {
            Register<LoadTableDataMsg>(OnLoadTableData);
            Register<TableItemClickMsg>(OnTableItemClick);//添加、删除、编辑等事件响应
            Register<PageMsg>(OnPaginate);
            //指标选择后的事件响应
            Register<MsgFieldResultReturn>(OnFieldSelected);
        }

        /// <summary>
        /// 指标选择后的事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void OnFieldSelected(object sender, MsgFieldResultReturn msg)
        {
            // Result of the add-indicators picker: creates a subject info record for each chosen
            // data link that has none yet.
            if (msg.result.Identify.Equals("SelectFields"))
            {
                // An empty selection returns without an alert and leaves the page index unchanged.
                if (msg.result.FieldAccesses == null)
                {
                    return;
                }
                try
                {
                    ISubjectInfoManager subjectInfoManager = new SubjectInfoManager();
                    foreach (var entity in msg.result.FieldAccesses)
                    {
                        // Data links that already have a record are skipped, so picking the same
                        // link twice does not create a second record.
                        if (!subjectInfoManager.IsSubjectInfoExist(entity.ID))
                        {
                            //添加科目指标
                            var subjectInfoDefine = new SubjectInfoDefine();
                            subjectInfoDefine.DataLinkId = entity.ID;
                            // An empty LinkFields string is read later as "no linked indicators".
                            subjectInfoDefine.LinkFields = string.Empty;
                            subjectInfoManager.AddSubjectInfo(subjectInfoDefine);

                            //添加操作日志记录
                            Context.LogOutsideTransaction(LogUtils.NewLogInfo(
                        LogKind.Configure,
                        "添加科目指标",
                        "数据链接：" + entity.ID,
                      Context.GetRolContext().UserID,
                        "子系统及科目管理"
                    ));

                        }
                    }
                    // Resets to the first page so that the rebuilt table starts at row 0.
                    PageIndex = 0;
                    Domain.AfterScript += "jAlert('添加科目成功！', '系统提示', null);";
                }
                catch (Exception ex)
                {
                    // An exception stops the loop, but records added before it stay; the message
                    // is encoded so it can sit inside the JavaScript string literal.
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                }
            }
            //科目关联指标选择
            else if (msg.result.Identify.Equals("LinkFields"))
            {
                try
                {
                    // Set by the LinkFields row command as a string; a missing key throws here and
                    // goes to the catch below.
                    var dataLinkId = int.Parse(((Dictionary<string, object>)Domain.UserState)["DataLinkId"].ToString());
                    var array = new List<string>();
                    // LinkFieldStr holds "dataLinkId-fieldId" pairs joined by ';', for example
                    // "15-302;16-305", or is empty when the subject had no links.
                    if (!string.IsNullOrEmpty(((Dictionary<string, object>)Domain.UserState)["LinkFieldStr"].ToString()))
                    {
                        array = ((Dictionary<string, object>)Domain.UserState)["LinkFieldStr"].ToString().Split(';').ToList();
                    }
                    // Going by the parsing below, the key is the previously linked data link id
                    // and the value is its field definition id, for example 15 → 302.
                    Dictionary<int, int> existFields = new Dictionary<int, int>();//<选择的指标ID,对应的科目关联指标ID>
                    foreach (var one in array)
                    {
                        var selectFieldID = int.Parse(one.Split('-')[0]);
                        var selectFieldLinkDefineID = int.Parse(one.Split('-')[1]);
                        // If a data link id appears twice, the first pair is kept.
                        if (!existFields.ContainsKey(selectFieldID))
                        {
                            existFields.Add(selectFieldID, selectFieldLinkDefineID);
                        }
                    }

                    var subjectInfoManager = new SubjectInfoManager();
                    // When the subject record is missing, the method alerts and returns; the
                    // finally block still removes both UserState keys.
                    if (!subjectInfoManager.IsSubjectInfoExist(dataLinkId))
                    {
                        Domain.AfterScript += "jAlert('获取科目信息时出错！', '系统提示', null);";
                        return;
                    }
                    // Built as "id;id;" and trimmed of its trailing ';' before it is saved.
                    var modifyFieldsValue = string.Empty;
                    if (msg.result.FieldAccesses != null)
                    {
                        foreach (var field in msg.result.FieldAccesses)
                        {
                            //选中的是指标节点
                            if (field.FieldSelectType == FieldSelectType.Field)
                            {
                                // A field node is kept only when its ID equals the field id of an
                                // existing link, and then that link's data link id is written. For
                                // example, picking field 302 with "15-302" stored adds "15;".
                                // Fields with no existing link add nothing.
                                foreach (var item in existFields)
                                {
                                    if (field.ID == item.Value)
                                    {
                                        modifyFieldsValue += item.Key + ";";
                                        break;
                                    }
                                }
                            }
                            //选中的是数据链接节点
                            else if (field.FieldSelectType == FieldSelectType.DataLink)
                            {
                                //只有绑定了数据字段的数据链接节点才能添加到科目关联指标
                                var selectLinkDefine = _runTimeViewController.QueryDataLinkDefine(field.ID);
                                // A data link node is accepted only when its LinkExpression parses
                                // to a nonzero integer; text that does not parse leaves 0, and the
                                // node is skipped.
                                var selectLinkeFieldID = 0;
                                int.TryParse(selectLinkDefine.LinkExpression, out selectLinkeFieldID);
                                if (selectLinkeFieldID != 0)
                                {
                                    // Splitting the text built so far (for example "15;" gives
                                    // "15" and "") stops the same data link id from being added
                                    // twice.
                                    var existLinkFields = modifyFieldsValue.Split(';').ToList();
                                    if (!existLinkFields.Contains(field.ID.ToString()))
                                    {
                                        modifyFieldsValue += field.ID + ";";
                                    }
                                }
                            }

                        }
                    }

                    // If FieldAccesses is null or nothing matched, an empty string is saved, which
                    // removes all of the subject's links.
                    subjectInfoManager.UpdateSubjectInfo(dataLinkId, modifyFieldsValue.TrimEnd(';'));
                    Domain.AfterScript += "jAlert('科目关联指标成功！', '系统提示', null);";

                }
                catch (Exception ex)
                {
                    Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                }
                finally
                {
                    ((Dictionary<string, object>)Domain.UserState).Remove("DataLinkId");
                    ((Dictionary<string, object>)Domain.UserState).Remove("LinkFieldStr");
                }
            }



        }



        /// <summary>
        /// 分页事件响应
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnPaginate(object sender, PageMsg msg)
        {
            // Messages meant for other tables are ignored.
            if (!msg.ModelName.Equals("SubjectInfoTable"))
                return;
            // Only records the page; GetScriptObjects builds the rows and sends the hideloadingbar
            // that ends this loading bar.
            PageIndex = msg.PageIndex;
            Domain.AfterScript += "$('#divTableArea').showloadingbar();";
        }
        /// <summary>
        /// Commands the item click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="msg">The MSG.</param>
        public void OnTableItemClick(object sender, TableItemClickMsg msg)
        {
            if (!msg.ModelName.Equals("SubjectInfoTable"))
                return;
            // Command names other than Delete and LinkFields are ignored.
            switch (msg.CommandName)
            {
                case "Delete":
                    {
                        // Nothing is deleted here: the client shows a confirm dialog that sends
                        // DeleteSubject with the same data link id, encoded for a JS string.
                        Domain.AfterScript += "$.m('SubSysAndSubjectManager').onConfirm({ShowInfo:'确定删除该科目吗？', CommandName:'DeleteSubject', CommandArgs:'" + HttpUtility.JavaScriptStringEncode(msg.CommandArgs) + "'});";
                        break;
                    }
                //科目关联指标
                case "LinkFields":
                    {
                        // Any failure while reading definitions below, such as a missing UserState
                        // key or an unparsable id, ends in an alert and no window opens.
                        try
                        {
                            ((Dictionary<string, object>)Domain.UserState)["DataLinkId"] = msg.CommandArgs;//记录选择的数据链接ID
                            //当前任务
                            var taskCode = ((Dictionary<string, object>)Domain.UserState)["TaskInfo"].ToString().Split('|')[0];
                            // TaskInfo is stored as "code|…"; only the part before the first '|'
                            // is the task code.
                            var taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                            //选择的科目对应的数据链接定义
                            var dataLinkDefine = _runTimeViewController.QueryDataLinkDefine(int.Parse(msg.CommandArgs));
                            //科目所属报表
                            var formDefine = _runTimeViewController.QueryFormById(_runTimeViewController.QueryDataRegionDefine(dataLinkDefine.DataRegionID).FormID);

                            // FieldAccess list of the subject's current links, passed to the
                            // picker as its preselection.
                            var subjectInfoManager = new SubjectInfoManager();
                            var linkFieldDefines = new List<FieldAccess>();
                            //获取科目关联指标信息
                            var linkFields = subjectInfoManager.QuerySubjectInfo(int.Parse(msg.CommandArgs)).LinkFields;
                            var linkFieldStr = string.Empty;//存储当前已选择的数据链接ID与所属的数据链接定义ID ,格式：“已选择的指标分配ID-指标ID；”
                            if (!string.IsNullOrEmpty(linkFields))
                            {
                                foreach (var linkField in linkFields.Split(';'))
                                {
                                    // Each stored link's LinkExpression is parsed as a field
                                    // definition id; text that does not parse throws and is caught
                                    // below.
                                    var linkDefine = _runTimeViewController.QueryDataLinkDefine(int.Parse(linkField));
                                    var fieldDefine = _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(linkDefine.LinkExpression));//查询指标定义
                                    // Links whose field definition is not found are neither
                                    // preselected nor put in LinkFieldStr, so a field node cannot
                                    // map back to them when the picker returns.
                                    if (fieldDefine != null)
                                    {
                                        //科目关联指标的选择“字段”存储的是数据链接对应的指标定义
                                        var fieldAccess = new FieldAccess(fieldDefine.ID, fieldDefine.Title);
                                        linkFieldDefines.Add(fieldAccess);
                                        // For example, link "15" whose field is 302 adds
                                        // "15-302;"; the field-result handler uses this to turn
                                        // returned field ids back into data link ids.
                                        linkFieldStr += linkField + "-" + fieldDefine.ID + ";";
                                    }


                                }
                            }
                            ((Dictionary<string, object>)Domain.UserState)["LinkFieldStr"] = linkFieldStr.TrimEnd(';');

                            // The "LinkFields" identify sends the picker result to the second
                            // branch of OnFieldSelected.
                            var fieldAccessArray = new FieldAccessArray(linkFieldDefines, taskDefine.ID, formDefine.ID, "LinkFields");
                            // Restricts the picker to this task and this form, with directory
                            // nodes not selectable and more than one item allowed.
                            fieldAccessArray.TaskIdList = new List<int>() { taskDefine.ID };//可选的指标任务
                            fieldAccessArray.SetShowFormList(new List<int> { formDefine.ID });//可选的指标报表
                            fieldAccessArray.SetCanClickTree(false);//是否可以选择目录
                            fieldAccessArray.SetResultIsDataLinkField(true);//是否存储数据链接ID
                            fieldAccessArray.SetFieldChooseType(FieldChooseType.Multi);//设置为多选
                            ((Dictionary<string, object>)Domain.UserState)["FieldResultParam"] = (Dictionary<string, object>)fieldAccessArray;


                            // The picker parameters are placed under FieldResultParam before the
                            // window opens, so the picker page can read them through the domain
                            // id.
                            var url = FieldAccessArray.GetFieldChooseUrl(Domain.Id);//获取地址链接

                            // Full-screen window named FieldChoose; its result returns as
                            // MsgFieldResultReturn.
                            var windowsDefine = new WebWindowDefine("科目关联指标选择", ResolveControlUrl(url), true)
                            {
                                Name = "FieldChoose",
                                Resizable = true,
                                FullScreen = true
                            };
                            SendMessage(new MSGWindowOpen(windowsDefine));
                        }
                        catch (Exception ex)
                        {
                            // Encoded so that the exception text cannot end the jAlert string
                            // literal.
                            Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// 加载列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        public void OnLoadTableData(object sender, LoadTableDataMsg msg)
        {
            // Ignored unless the message belongs to this table.
            if (!msg.ModelName.Equals("SubjectInfoTable"))
                return;
            // The tag is "RootNode" or a "prefix_formId" value such as "F_12"; GetScriptObjects
            // parses it on the next render.
            Provider.Tag = msg.NodeTag;
            // A new node always starts on the first page.
            PageIndex = 0;
        }

        /// <summary>
        /// Builds the options for the business mode dropdown: a blank option with value 0, then 1
        /// and 2; the option whose value equals the stored title is marked selected, so a title of
        /// "2" selects the second option.
        /// </summary>
        private string GetBusinessModeOption(string title)
        {
            string html = string.Empty;
            html += "<option value='0'></option>";
            html += "<option value='1'" + OptionSelected("1", title) + ">1|销售同时激活</option>";
            html += "<option value='2'" + OptionSelected("2", title) + ">2|先激活后销售</option>";
            return html;
        }

        /// <summary>
        /// Compares with string Equals, so "1" and " 1" do not match.
        /// </summary>
        private string OptionSelected(string value, string title)
        {
            if (value.Equals(title))
                return " selected='selected'";
            else
                return string.Empty;
        }


        /// <summary>
        /// Gets the script objects.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Before HasInit is true, only a zero page count and success are returned.
            if (((Dictionary<string, object>)Domain.UserState).ContainsKey("HasInit") && (bool)((Dictionary<string, object>)Domain.UserState)["HasInit"])//已初始化
            {
                // With no node tag, the iterator yields nothing at all, not even ON_SUCCESS.
                if (Provider.Tag != null)
                {
                    var subjectManager = new SubjectManager(Context);
                    IList<SubjectDefine> subjects = new List<SubjectDefine>();
                    var manager = new SubjectInfoManager();
                    IList<SubjectInfoDefine> subjectInfos = new List<SubjectInfoDefine>();
                    var isGroup = false;
                    // An empty FormDefine is the fallback, so for the root or a group node later
                    // calls get this object's ID.
                    var formDefine = new FormDefine();

                    var provinceCode = ((Dictionary<string, object>)Domain.UserState)["ProvinceInfo"].ToString().Split('|')[0];
                    var taskCode = ((Dictionary<string, object>)Domain.UserState)["TaskInfo"].ToString().Split('|')[0];
                    var taskDefine = _runTimeViewController.QueryTaskDefineByCode(taskCode);

                    try
                    {
                        var info = Provider.Tag.ToString();
                        // For the root and group nodes, subjects and subjectInfos stay empty, so
                        // count is 0 and only the paging script, hideloadingbar and success are
                        // returned.
                        if (!info.Equals("RootNode"))
                        {
                            // "G_3" is a group node; "F_12" gives form id 12. A tag with no '_'
                            // throws and goes to the catch.
                            isGroup = info.Split('_')[0].Equals("G");
                            var formId = int.Parse(info.Split('_')[1]);
                            if (!isGroup)
                            {
                                formDefine = _runTimeViewController.QueryFormById(formId);
                                subjects = subjectManager.GetAllSubjects(provinceCode, formDefine.Code, null);
                                subjectInfos = manager.GetSubjectInfosInForm(formDefine.ID);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Domain.AfterScript += "jAlert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', '系统提示', null);";
                        // Ends without hideloadingbar or ON_SUCCESS.
                        yield break;
                    }
                    var count = subjectInfos.Count;
                    var pageIndex = PageIndex;
                    // Rounds up: 45 items give 45/20 = 2 with remainder 5, so 3 pages.
                    var pageCount = count / PageSize;
                    if (count % PageSize != 0)
                        pageCount++;
                    var jsStr = "$.m('SubSysAndSubjectManager').onSetPageInfo({pageIndex:" + pageIndex + ", pageCount:" + pageCount + ", itemCount:" + count + "});";
                    yield return new EvalScript(jsStr);//加载分页条

                    // With 45 items, page 2 starts at 40, and because 20 > 5, end is 45; page 0
                    // ends at 20. A page past the end makes count − begin negative, so end = count
                    // and the loop does not run.
                    var begin = PageSize * pageIndex;
                    var end = PageSize > (count - begin) ? count : (begin + PageSize);

                    //管理模式（0自动发布  1上传模板）
                    var manageMode = new ConfigureManager().GetManageMode(((Dictionary<string, object>)Domain.UserState)["PageCode"].ToString(), ((Dictionary<string, object>)Domain.UserState)["ModuleCode"].ToString());
                    //默认查询的期间是系统开始期间的下一期
                    var defaultPeriod = CommonMethod.GetDefaultPeriod(new PeriodWrapper(taskDefine.FromPeriod).Type);
                    // The one field, if any, that is shown as a business mode dropdown instead of
                    // a text box.
                    var businessModeField = new CommonMethod().GetBusinessModeField(taskCode, formDefine.ID);
                    var applyManager = new ApplyManager();
                    for (int i = begin; i < end; i++)
                    {
                        // Nothing below is inside a try, so a missing data link or an unparsable
                        // LinkExpression throws out of the iterator to its caller.
                        var linkExpress = _runTimeViewController.QueryDataLinkDefine(subjectInfos[i].DataLinkId).LinkExpression;
                        //根据科目关联指标的数据链接，查询出数据链接关联的指标定义
                        var linkFieldDefine = _dataDefinitionsRuntimeController.QueryFieldDefine(int.Parse(linkExpress));
                        // Rows without a field definition are skipped, so a page can show fewer
                        // than 20 rows while pageCount still counts them.
                        if (linkFieldDefine != null)
                        {
                            var codeExpression = new CommonMethod().GetCodeExpression(subjectInfos[i].DataLinkId);
                            // Subject code is "province-task-codeExpression", and it is matched
                            // exactly against the codes from subject management.
                            var code = provinceCode + "-" + taskCode + "-" + codeExpression;
                            // If no subject matches, the title stays empty and the row stays
                            // enabled.
                            var isDisabled = string.Empty;
                            //获取科目名称，科目名称来自科目管理
                            var title = string.Empty;
                            foreach (var subject in subjects)
                            {
                                if (subject.Code.Equals(code))
                                {
                                    title = subject.Title;
                                    //管理员和分组管理员都可以操作
                                    isDisabled = new CommonMethod().CanOperate(applyManager, Context, code, ApplyKind.Subject, defaultPeriod) ? string.Empty : " disabled='disabled'";
                                    break;
                                }
                            }


                            var item = new SubjectInfoTableItem();
                            // The data link id is the row key and also the command argument of the
                            // row buttons.
                            item.Gid = subjectInfos[i].DataLinkId.ToString();
                            item.Code = linkFieldDefine.Code;
                            item.Title = linkFieldDefine.Title;
                            //当前科目指标是业务模式指标都展示成下拉列表
                            if (businessModeField != null && businessModeField.Code.Equals(linkFieldDefine.Code))
                                item.SubjectName = "<select name='BusinessMode' style='width: 95%;'>'" + GetBusinessModeOption(title) + "'</select>";
                            else
                                item.SubjectName = "<input type='text' name='SubjectName' maxlength='50' style='width: 95%;' value='" + HttpUtility.HtmlAttributeEncode(title) + "' />";//科目名称，允许修改
                            //此条件下才会显示操作栏按钮
                            if ((manageMode == 0) && CommonMethod.CanMsd)
                            {
                                item.CheckBox = "<input type='checkbox' name='SubjectInfoTable'" + isDisabled + " value='" + subjectInfos[i].DataLinkId + "' />";//允许修改
                                // The commandName and commandArgs attributes come back through
                                // SubjectInfoTable.Command as a TableItemClickMsg.
                                item.Delete = "<input type='button' commandName='Delete' commandArgs='" + subjectInfos[i].DataLinkId + "' class='DeleteObject' />";
                                item.LinkFields = "<input type='button' title='设置科目关联指标' commandName='LinkFields' commandArgs='" + subjectInfos[i].DataLinkId + "' class='LinkFields' />";
                            }
                            else
                            {
                                item.CheckBox = "<input type='checkbox' name='SubjectInfoTable' disabled='disabled' value='" + subjectInfos[i].DataLinkId + "' />";//设置不可选择
                                item.Delete = "——";
                                item.LinkFields = "——";
                            }
                            yield return item;
                        }
                    }
                    // Closes the loading bar that OnPaginate opened.
                    yield return new EvalScript("$('#divTableArea').hideloadingbar();");
                    yield return DataItem.ON_SUCCESS;
                }
            }
            else
            {
                //当数据集初始化的时候，发送获取表体信息总数的请求脚本
                yield return new WebPageDataSet.PageCount(0);
                yield return DataItem.ON_SUCCESS;
            }
        }
    }
    /// <summary>
    /// Each property holds a finished HTML fragment or text for one column of the row.
    /// </summary>
    public class SubjectInfoTableItem : WebTableItem
    {
        /// <summary>
        /// checkbox的设置
        /// </summary>
        public string CheckBox { get; set; }
        /// <summary>
        /// 编号；
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 标题；
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 科目名称；
        /// </summary>
        public string SubjectName { get; set; }
        /// <summary>
        /// 删除
        /// </summary>
        public string Delete { get; set; }
        /// <summary>
        /// 科目关联指标
        /// </summary>
        public string LinkFields { get; set; }
    }
    /// <summary>
    /// Table model with no load logic. Command turns a row button's command into a
    /// TableItemClickMsg carrying the "SubjectInfoTable" name that OnTableItemClick checks for.
    /// </summary>
    [ModelAttribute]
    public class SubjectInfoTable : WebTable
    {
        public SubjectInfoTable(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
        public override void OnLoad(HttpContext context)
        {
        }
        public override void Command()
        {
            SendMessage(new TableItemClickMsg("SubjectInfoTable", Provider.CommandName, Provider.CommandArgs));
        }
    }

    /// <summary>
    /// Only holds settable form values such as selected items, subjects to delete, period year,
    /// filter keyword and page and module codes.
    /// </summary>
    public class SubSysAndSubjectManagerProvider : WebFromProvider, ISubSysAndSubjectManagerProvider
    {
        public string[] GetSelectedItems { get; set; }
        public string[] GetDeleteSubjects { get; set; }
        public string[] GetSubjectInfo { get; set; }
        public string BindPeriodYear { get; set; }
        public int GetPeriodYear { get; set; }
        public string GetFilterKeyWord { get; set; }
        public string PageCode { get; set; }
        public string ModuleCode { get; set; }
    }
}
