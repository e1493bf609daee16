/*
 * Runs a field chooser dialog that lets the user pick fields, data links, formulas and survey
 * topics. On first load it reads the caller's parameters from
 * Domain.UserState["FieldResultParam"], converts them to a FieldAccessArray and stores task ids
 * and defaults back in UserState. It then pushes settings to the Provider and sends any
 * preselected items to the grid as JSON strings. On "onOk" the selected JSON strings are
 * deserialized by ChooseType, formulas are syntax-checked per task and repeated field ids are
 * collected. The result is then either returned by MsgFieldResultReturn or reported back to the
 * Provider without closing. "SetFormular" opens a formula builder, and its answer returns through
 * MsgFormulaResultReturn, matched by an identify flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Public;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// Keeps two per-instance caches. Most other state is shared through Domain.UserState keys
    /// written in OnLoad and read by later commands.
    /// </summary>
    [Model]
    public class FieldChooseForm : WebForm<IFieldChooseFormProvider>
    {
        /// <summary>
        /// Created on first use by GetSimpleAccess, which only GetDataLinkTagInfo calls;
        /// TryGetFieldAccesses creates its own instance instead.
        /// </summary>
        private ISimpleAccess _simpleAccess;

        /// <summary>
        /// Filled once by GetTaskIds from UserState["FieldTaskIds"]; later changes to that key are
        /// not seen by this instance.
        /// </summary>
        private IList _taskList;

        public FieldChooseForm(string name, ScopeCode scope) :
            base(name, scope)
        {
        }

        private void OnSetFormTab(object sender, MsgFormTabChange msg)
        {
            // Only tab changes whose message has _isClick false are echoed to the Provider;
            // clicked changes leave SetFormTabIndex untouched.
            if (!msg._isClick)
            {
                Provider.SetFormTabIndex = msg.formTabIndex.ToString();
            }
        }

        public override void OnLoad(HttpContext context)
        {
            // The handlers are registered on every load, outside the IsPostBack check, so messages
            // arriving on postbacks are still handled.
            Register<MsgFormTabChange>(OnSetFormTab);
            Register<MsgTaskChange>(OnTaskChanged);
            Register<MsgFormulaResultReturn>(onGetFormulars);

            if (!IsPostBack)
            {
                // The enum values are passed as numeric strings so the client can compare them
                // with its own choose-type values.
                Provider.EnumFieldChooseType = ((int) FieldChooseType.ChooseField).ToString();
                Provider.EnumDatalinkChooseType = ((int) FieldChooseType.ChooseDataLink).ToString();
                Provider.EnumSurveyTopicChooseType = ((int) FieldChooseType.ChooseSurveyTopic).ToString();

                object fieldResultParam;
                // If the key is absent nothing below runs, and the dialog opens with no initial
                // settings from the caller.
                if (Domain.UserState.TryGetValue("FieldResultParam", out fieldResultParam))
                {
                    // The stored value must be a Dictionary<string, object> or the cast throws;
                    // the explicit conversion to FieldAccessArray follows, and a null result
                    // raises the exception below.
                    var fieldAccessArray = (FieldAccessArray) (Dictionary<string, object>) fieldResultParam;
                    if (fieldAccessArray == null)
                    {
                        throw new NullReferenceException("调用指标选择器时，没有构造FieldAccessArray对象");
                    }

                    // A DefaultShowFormId of -1 means no default form; in that case any earlier
                    // "Field_DefaultFormId" already in UserState is left in place.
                    if (fieldAccessArray.DefaultShowFormId != -1)
                    {
                        Domain.UserState["Field_DefaultFormId"] = fieldAccessArray.DefaultShowFormId;
                    }
                    Domain.UserState["CanntClickTree"] = fieldAccessArray.CanntClickTree.ToString();

                    // The data operation is picked by whether the domain is at run time or design
                    // time; the later helpers repeat the same lookup.
                    IDataOperation operation = DataOperationManager.GetDataOperation(
                        DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

                    int taskId = fieldAccessArray.TaskId;
                    // A non-positive TaskId falls back to the ID of the custom task built from
                    // TaskIdList. The resolved id is stored as "FieldTaskId", which SetFormular
                    // later reads.
                    if (taskId <= 0)
                    {
                        taskId = operation.GetCustomTask(fieldAccessArray.TaskIdList).ID;
                    }
                    Domain.UserState["FieldTaskId"] = taskId;
                    //用于指标选择器打开时获取任务的任务id列表
                    if (fieldAccessArray.TaskIdList != null)
                    {
                        // The copied id array is read later by GetTaskIds, CheckFormula and
                        // SetFormular. When TaskIdList is null the key is not written, so a value
                        // from an earlier opening may remain, because ReleaseResource does not
                        // remove it.
                        Domain.UserState["FieldTaskIds"] = fieldAccessArray.TaskIdList.ToArray();
                    }

                    //初始化设计界面指标数据
                    Provider.FieldChooseType = ((byte) fieldAccessArray.ChooseFieldType).ToString();
                    Provider.DesignatedFieldType = fieldAccessArray.DesignatedFieldType;
                    Provider.NotDesignatedFieldType = fieldAccessArray.NotDesignatedFieldType;

                    // The enum choice types are sent as the numeric string of their byte value.
                    Provider.AutoCalCellChooseType = ((byte)fieldAccessArray.AutoCalCellChooseType).ToString();
                    Provider.ResultIsDataLinkField = fieldAccessArray.ResultIsDataLinkField;

                    Provider.CanChooseAllItem = fieldAccessArray.CanChooseAllItems;
                    Provider.FieldIsCanCommon = fieldAccessArray.FieldIsCanCommon;
                    Provider.IsTryFormulaToField = fieldAccessArray.IsTryFormulaToFiled;
                    Provider.IsEnableAddRowBtn = fieldAccessArray.GetIsEnableAddRowBtn;
                    Provider.IsEnableFormulaEditBtn = fieldAccessArray.GetIsEnableFormulaEidtBtn;
                    var sb = new StringBuilder();
                    sb.Append(fieldAccessArray.Identify).Append(" 调用指标选择器");
                    WriteLog(LogKind.FormOperation, sb.ToString(), "", GetUserId(Context), "指标选择器");

                    // The identify flag round-trips through the Provider: onOk uses it to build
                    // the returned FieldAccessArray, and ReleaseResource writes it to the exit
                    // log.
                    Provider.IdentifyFlag = fieldAccessArray.Identify;

                    // 绑定初始化值
                    if (fieldAccessArray.AllChooseItems != null
                        && fieldAccessArray.AllChooseItems.Count > 0)
                    {
                        // Preselected items are converted one by one to JSON strings of the
                        // matching info type, keeping their order. An unrecognised FieldSelectType
                        // throws and aborts the load.
                        var result = new List<string>(fieldAccessArray.AllChooseItems.Count);
                        foreach (var list in fieldAccessArray.AllChooseItems)
                        {
                            if (list.FieldSelectType == FieldSelectType.Field)
                            {
                                result.Add(GetFieldTagInfo(list));
                            }
                            else if (list.FieldSelectType == FieldSelectType.DataLink)
                            {
                                // The first flag is true only when AutoCalCellChooseType is
                                // ChooseCalCell, and the second only when ChooseFieldType is
                                // ChooseCalField.
                                var datalinkInfo = GetDataLinkTagInfo(list,
                                    fieldAccessArray.AutoCalCellChooseType ==
                                    FieldAutoCalChooseType.ChooseCalCell,
                                    fieldAccessArray.ChooseFieldType == FieldChooseType.ChooseCalField);
                                result.Add(datalinkInfo);
                            }
                            else if (list.FieldSelectType == FieldSelectType.SurveyTopic)
                            {
                                var surveyTopicInfo = GetSurveyTopInfo(list);
                                result.Add(surveyTopicInfo);
                            }
                            else if (list.FieldSelectType == FieldSelectType.Formular)
                            {
                                // Formula items have no lookup; a ChooseItem is built directly
                                // from the stored code, title and ID and is marked as calculated.
                                var chooseItem = new ChooseItem
                                                 {
                                                     ChooseType = (int) FieldSelectType.Formular,
                                                     Code = list.GetCode(),
                                                     IsCal = true,
                                                     Title = list.GetTitle(),
                                                     Id = list.ID.ToString()
                                                 };

                                string info = chooseItem.GetJsonStr();
                                result.Add(info);
                            }
                            else
                            {
                                throw new NotImplementedException("FieldSelectType");
                            }
                        }
                        // The same array goes to the Provider and to the grid. "FieldResultParam"
                        // is removed only inside this branch, so with no preselected items the key
                        // stays in UserState.
                        Provider.InitSelect = result.ToArray();
                        SendMessage(new MsgInitSelectToGrid(result.ToArray()));
                        Domain.UserState.Remove("FieldResultParam");
                    }
                    SendMessage(new MsgInitField(fieldAccessArray));
                    // This receives the original TaskId, not the resolved taskId, so when TaskId
                    // is non-positive the tree visibility is not set here.
                    SetShowOrHideFieldTree(fieldAccessArray.TaskId);
                }
            }
        }

        /// <summary>
        /// 自定义指标右侧选择框，获取已选指标
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private string GetFieldTagInfo(FieldAccess list)
        {
            IDataOperation operation = DataOperationManager.GetDataOperation(
                DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            // The field is found by ID and then its owning table, whose code goes into the tag
            // info; the title is replaced by the item's Context text.
            FieldDefine fieldDefine = operation.QueryFieldByID(list.ID);
            TableDefine tableDefine = operation.GetTable(fieldDefine.OwnerTableID);

            FieldTagInfo info = new FieldTagInfo(fieldDefine, tableDefine.Code);
            info.Title = list.Context;
            return info.ToString();
        }

        private ISimpleAccess GetSimpleAccess()
        {
            // The assignment inside ?? stores the new instance and returns it, so only the first
            // call creates one.
            return _simpleAccess ?? (_simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context));
        }

        /// <summary>
        /// 自定义指标右侧选择框，获取已选数据链接
        /// </summary>
        private string GetDataLinkTagInfo(FieldAccess list, bool isGetAutoCalCell, bool isCal)
        {
            IDataOperation operation = DataOperationManager.GetDataOperation(
                DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            // Lookups follow the chain from data link to data region to form; the form code goes
            // into the result.
            DataLinkDefine dataLinkDefine = operation.QueryDataLinkById(list.ID);
            DataRegionDefine dregionDefine = operation.QueryDataRegionDefine(dataLinkDefine.DataRegionID);
            FormDefine formDefine = operation.QueryFormById(dregionDefine.FormID);

            int fieldId;
            FieldDefine fieldDefine = null;
            TableDefine tableDefine = null;
            // A LinkExpression that parses as an integer is taken as a field id, for example
            // "1024" gives field 1024 and its table's code. Any other expression leaves
            // fieldDefine null, and the tableCode falls back to the data link's own ID as text.
            if (int.TryParse(dataLinkDefine.LinkExpression, out fieldId))
            {
                fieldDefine = operation.QueryFieldByID(fieldId);
                tableDefine = operation.GetTable(fieldDefine.OwnerTableID);
            }
            string tableCode = (tableDefine != null ? tableDefine.Code : list.ID.ToString());
            //提取出被公式点调用时，数据链接的等效公式
            string dataLinkEquivalentExpr = GetSimpleAccess().GetDataLinkEquivalentExpression(list.ID);
            DataLinkInfo info = new DataLinkInfo(dataLinkDefine, fieldDefine, dregionDefine, tableCode, formDefine.Code,
                dataLinkEquivalentExpr,
                isGetAutoCalCell, isCal);
            info.Title = list.Context;
            return info.ToString();
        }

        private string GetSurveyTopInfo(FieldAccess list)
        {
            // Survey topics need no lookup; the item stored in the FieldAccess is returned in its
            // string form.
            var surveyTopicChooseItem = list.GetChooseItem<SurveyTopicChooseItem>(FieldSelectType.SurveyTopic);
            return surveyTopicChooseItem.ToString();
        }

        /// <summary>
        /// 指标树是否需要显示
        /// </summary>
        private void SetShowOrHideFieldTree(int taskId)
        {
            // For a non-positive taskId nothing is set, so HideOrShowFieldTree keeps whatever
            // value it already had.
            if (taskId > 0)
            {
                //查指标树的根节点,如果为空,那么不显示树控件
                IDataOperation operation = DataOperationManager.GetDataOperation(
                    DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
                List<FieldGroup> fieldGroups = operation.GetRootFieldGroup(taskId);
                //配置是否显示指标树
                DataOptions options = new DataOptions(taskId);
                // The tree is hidden when the task has no root field groups or when the task's
                // data options turn the form tree off in field selection; otherwise it is shown.
                if (fieldGroups == null || fieldGroups.Count == 0 ||
                    options.ShowFormTreeInSelectFields == false)
                {
                    Provider.HideOrShowFieldTree = ((int) FieldTreeJSCommandOperate.HideFieldTree);
                }
                else
                {
                    Provider.HideOrShowFieldTree = ((int) FieldTreeJSCommandOperate.ShowFieldTree);
                }
            }
        }

        private void OnTaskChanged(object sender, MsgTaskChange msg)
        {
            SetShowOrHideFieldTree(msg.TaskId);
        }

        /// <summary>
        /// Dispatches on Provider.CommandName through separate checks; each known name triggers one
        /// branch, and unknown names do nothing.
        /// </summary>
        public override void Command()
        {
            //操作确认
            if (Provider.CommandName == "onOk")
            {
                // A null SelectResult sends a null result and closes the window. An empty array
                // only sets IsHaveValue to "False" and returns, so the dialog stays open.
                if (Provider.SelectResult != null)
                {
                    if (Provider.SelectResult.Length == 0)
                    {
                        Provider.IsHaveValue = false.ToString();
                        return;
                    }

                    // The checker list starts empty for each onOk; CheckFormula fills it at the
                    // first formula and the rest reuse it.
                    var formulaSyntaxChecker = new List<IFormulaSyntaxChecker>();
                    var errorFormula = new List<ErrorFormula>();
                    string[] result = Provider.SelectResult;
                    var fieldAccesses = new List<FieldAccess>();
                    IList<IChooseItem> repeatFieldItems = new List<IChooseItem>();

                    // On success the collected accesses are returned under the same identify flag
                    // and the window closes below.
                    if (TryGetFieldAccesses(result, fieldAccesses, formulaSyntaxChecker,
                        errorFormula, repeatFieldItems))
                    {
                        //正常
                        var fieldAccessArray = new FieldAccessArray(fieldAccesses, Provider.IdentifyFlag);
                        SendMessage(new MsgFieldResultReturn(fieldAccessArray));
                    }
                    else
                    {
                        // Formula errors are reported before repeated fields. Both cases return
                        // before the close, so the user can correct the choice in the open dialog.
                        if (errorFormula.Count > 0)
                        {
                            Provider.ErrorFormulas = errorFormula.ToArray();
                            return;
                        }
                        else if (repeatFieldItems.Count > 0)
                        {
                            Provider.CommonField = repeatFieldItems.ToArray();
                            return;
                        }
                    }
                }
                else
                {
                    SendMessage(new MsgFieldResultReturn(null));
                }
                //关闭并释放资源
                Provider.CloseFieldWindow = @"close";
                ReleaseResource();
            }  

            //操作取消
            if (Provider.CommandName == "onCancel")
            {
                //关闭并释放资源
                Provider.CloseFieldWindow = @"close";
                ReleaseResource();
            }

            //提交选定的FormTree的布局
            if (Provider.CommandName == "onFormTreeSelect")
            {
                // The command arguments are forwarded unchanged as the selected form tree layout.
                SendMessage(new MsgFormTreeSelect(Provider.CommandArgs));
            }

            //设定公式表达式
            if (Provider.CommandName == "SetFormular")
            {
                SetFormular(Provider.CommandArgs);
            }
        }

        //指标ID重复放到处理一下
        private bool TryAddFieldId(Dictionary<int, IChooseItem> fieldIdDic, int fieldId, IChooseItem item)
        {
            // A repeated id returns false without overwriting, so the dictionary keeps the first
            // item seen for each id and callers can look it up to report both items.
            if (fieldIdDic.ContainsKey(fieldId))
            {
                return false;
            }
            fieldIdDic.Add(fieldId, item);
            return true;
        }

        /// <summary>
        /// 从Result把选择的指标，数据链接，公式，错误公式，返回
        /// repeatFieldItems 保存指标ID重复的列表
        /// </summary>
        private bool TryGetFieldAccesses(string[] result, IList<FieldAccess> fieldAccesses,
            IList<IFormulaSyntaxChecker> formulaSyntaxChecker, List<ErrorFormula> errorFormulas,
            IList<IChooseItem> repeatFieldItems)
        {
            // No selection counts as success with nothing added.
            if (result == null || result.Length == 0)
            {
                return true;
            }
            var serializer = new JavaScriptSerializer();
            var resultList = new List<object>();

            //重复的ID
            var FieldIdDic = new Dictionary<int, IChooseItem>();

            // A fresh access object is made here; the _simpleAccess cache is not used.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);

            foreach (string item in result)
            {
                // Each string is first read as a plain ChooseItem only to learn its ChooseType,
                // then read again as the concrete info type.
                IChooseItem item1 = serializer.Deserialize<ChooseItem>(item);

                //是数据链接
                if (item1.ChooseType == (int) FieldSelectType.DataLink)
                {
                    var info = serializer.Deserialize<DataLinkInfo>(item);
                    resultList.Add(info);

                    // A nonzero FieldId not yet seen is recorded directly. Otherwise
                    // InitFieldInfos runs, and the id check is repeated with FieldId as it stands
                    // afterwards. If that nonzero id is already present, both this item and the
                    // first holder of the id are reported as repeats.
                    if (info.FieldId != 0 && !FieldIdDic.ContainsKey(info.FieldId))
                    {
                        FieldIdDic.Add(info.FieldId, item1);
                    }
                    else
                    {
                        //初始化Id集合
                        info.InitFieldInfos();
                        //把有数据链接的字段ID保存起来,以免和其它字段ID重复

                        if (info.FieldId != 0 && !TryAddFieldId(FieldIdDic, info.FieldId, item1))
                        {
                            repeatFieldItems.Add(item1);
                            IChooseItem dataLink;
                            if (FieldIdDic.TryGetValue(info.FieldId, out dataLink))
                            {
                                repeatFieldItems.Add(dataLink);
                            }
                        }
                    }
                    // Every data link is added to the result, repeated or not; repeats only make
                    // the method return false at the end.
                    fieldAccesses.Add(
                        new FieldAccess(Convert.ToInt32(info.Id), info.Title, info, FieldSelectType.DataLink));
                }

                //是指标
                else if (item1.ChooseType == (int) FieldSelectType.Field)
                {
                    var info = serializer.Deserialize<FieldTagInfo>(item);
                    resultList.Add(info);
                    //把有数据链接的字段ID保存起来,以免和其它字段ID重复
                    if (!TryAddFieldId(FieldIdDic,info.FieldId,item1))
                    {
                        repeatFieldItems.Add(item1);
                        IChooseItem fieldItem;
                        if (FieldIdDic.TryGetValue(info.FieldId,out fieldItem))
                        {
                            repeatFieldItems.Add(fieldItem);
                        }
                    }
                    fieldAccesses.Add(
                        new FieldAccess(Convert.ToInt32(info.Id), info.Title, info, FieldSelectType.Field));
                }

                //公式      
                else if (item1.ChooseType == (int) FieldSelectType.Formular)
                {
                    bool isPass;
                    // Returns the formula's id, generating one when the item has none, and whether
                    // any task's checker accepted the code.
                    string retFormulaId = CheckFormula(formulaSyntaxChecker, item1, out isPass);

                    if (isPass == false)
                    {
                        // A failing formula is recorded as an error and is not added to
                        // fieldAccesses.
                        errorFormulas.Add(new ErrorFormula(Convert.ToInt32(retFormulaId), item1.Code));
                    }
                    else
                    {
                        //相应需求开发，支持公式动态生成指标
                        //当公式可以动态生成指标时，不显示公式
                        FieldDefine fieldDefine = null;
                        // When IsTryFormulaToField is set, the formula may be turned into a real
                        // field. A found field is then handled like a picked field, including the
                        // repeat check. Otherwise the formula is kept as a formula under
                        // retFormulaId.
                        if (Provider.IsTryFormulaToField)
                        {
                            fieldDefine = GetFieldDefineByFormula(item1.Code, simpleAccess);
                        }

                        if (fieldDefine != null)
                        {
                            var info = new FieldTagInfo(fieldDefine, fieldDefine.TableName);
                            resultList.Add(info);
                            if (!TryAddFieldId(FieldIdDic, fieldDefine.ID, item1))
                            {
                                repeatFieldItems.Add(item1);
                                IChooseItem fieldItem;
                                if (FieldIdDic.TryGetValue(fieldDefine.ID, out fieldItem))
                                {
                                    repeatFieldItems.Add(fieldItem);
                                }
                            }

                            fieldAccesses.Add(new FieldAccess(Convert.ToInt32(info.Id),
                                info.Title,
                                info,
                                FieldSelectType.Field));
                        }
                        else
                        {
                            resultList.Add(item1);

                            fieldAccesses.Add(new FieldAccess(Convert.ToInt32(retFormulaId),
                                item1.Title,
                                item1,
                                FieldSelectType.Formular));
                        }
                    }
                }

                //调查主题
                else if (item1.ChooseType == (int) FieldSelectType.SurveyTopic)
                {
                    // Survey topics are added without any repeat check.
                    var surveyTopicChooseItem = serializer.Deserialize<SurveyTopicChooseItem>(item);
                    resultList.Add(surveyTopicChooseItem);
                    fieldAccesses.Add(new FieldAccess(Convert.ToInt32(surveyTopicChooseItem.Id),
                        surveyTopicChooseItem.Title,
                        surveyTopicChooseItem,
                        FieldSelectType.SurveyTopic));
                }
                else
                {
                    // Any other ChooseType stops processing with an exception carrying the numeric
                    // type.
                    throw new NotSupportedException(item1.ChooseType.ToString());
                }
            }
            //是否可以通过，
            if (errorFormulas.Count > 0)
            {
                return false;
            }

            // When repeats are allowed, only the local parameter is replaced by an empty list. The
            // caller's list keeps any entries, but the method then returns true, so they are
            // ignored.
            if (Provider.FieldIsCanCommon)
            {
                repeatFieldItems = new List<IChooseItem>(0);
            }

            //还存在重复的字段，通过弹窗的方式，返回此集合
            if (repeatFieldItems.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 用于指标选择器打开时获取任务的任务id列表
        /// </summary>
        /// <returns></returns>
        private IList GetTaskIds()
        {
            // Returns the cached list if present. It throws ArgumentException when "FieldTaskIds"
            // was never stored, and ArgumentNullException when the stored value is not an IList.
            if (_taskList != null)
                return _taskList;
            object taskList;
            if (Domain.UserState.TryGetValue("FieldTaskIds", out taskList))
            {
                var value = taskList as IList;
                if (value == null)
                {
                    throw new ArgumentNullException("taskIdArray");
                }
                _taskList = value;
                return _taskList;
            }
            throw new ArgumentException("没有传入任何任务。");
        }

        private FieldDefine GetFieldDefineByFormula(string code, ISimpleAccess simpleAccess)
        {
            IList taskList = GetTaskIds();
            // Tasks are tried in list order and the first call that does not throw decides the
            // result, even if it returns null. Exceptions are swallowed, and null is returned when
            // every task throws or the list is empty.
            foreach (int taskId in taskList)
            {
                try
                {
                    FieldDefine fieldDefine = simpleAccess.ExtractFieldDefine(code, taskId, String.Empty);
                    return fieldDefine;
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        //检查公式是否合法
        private string CheckFormula(IList<IFormulaSyntaxChecker> formulaSyntaxChecker, IChooseItem item, out bool isPass)
        {
            //公式做调查主题时需要生成guid，必须自己生成识别ID
            string retFormulaId = item.Id;
            // A missing or empty Id gets a newly generated one, so a formula always has an id to
            // report or store.
            if (string.IsNullOrEmpty(retFormulaId))
            {
                retFormulaId = QueryResConst.NewId().ToString();
            }
            object taskIds;
            // Checkers are built once per list, one per task, and only when "FieldTaskIds" exists.
            // Without that key the list stays empty, isPass stays false and every formula is
            // reported as an error.
            if (formulaSyntaxChecker.Count == 0 && Domain.UserState.TryGetValue("FieldTaskIds", out taskIds))
            {
                var taskList = taskIds as IList;
                if (taskList == null)
                {
                    throw new ArgumentNullException("taskIdArray");
                }
                foreach (int taskId in taskList)
                {
                    formulaSyntaxChecker.Add(DefaultDataAccessProvider.NewFormulaSyntaxChecker(Context, taskId, 0));
                }
            }
            isPass = false;
            string errInfo;

            // The formula passes if any task's checker accepts it; all checkers run, and the error
            // text is discarded.
            foreach (IFormulaSyntaxChecker checker in formulaSyntaxChecker)
            {
                if (checker.CheckEvaluateSyntax(item.Code, out errInfo))
                {
                    isPass = true;
                }
            }
            return retFormulaId;
        }

        private void SetFormular(string args)
        {
            string url =
                ResolveControlUrl("~/Modules/Common/FormulaBuild/FormulaBuildCtrl.ascx?ShareDomain=" + Domain.Id);

            //FormulaAccessList承载输入输出参数

            //尝试获得指标选择器回数据
            var formulaInputParams = new List<FormulaAccess>();
            bool isOpenBlank = true;
            // Non-empty args are split on '|' into a code and an expression; for example "F1|A+B"
            // gives a single-value FormulaAccess with code "F1" and expression "A+B". Empty args
            // open the builder blank with no input formula.
            if (string.IsNullOrEmpty(args) == false)
            {
                string[] value = args.Split('|'); //格式为{公司Code字}|{公式}C1连接标记
                var formulaParam = new FormulaAccess(value[0], value[1],
                    (ExprType)Convert.ToInt32(ExprType.SingleValue));
                formulaInputParams.Add(formulaParam);
                isOpenBlank = false;
            }

            // The task id comes from "FieldTaskId", which OnLoad stored after resolving the
            // fallback task.
            var formulaInputArg = new FormulaAccessList(formulaInputParams,
                Convert.ToInt32(Domain.UserState["FieldTaskId"]), true, isOpenBlank);

            // This flag lets onGetFormulars recognise the builder's answer as belonging to this
            // form.
            formulaInputArg.SetIdentify("FieldChooseForm_setformular");

            object o;

            // The stored ids are copied into a List<int>, and the cast in the foreach requires
            // each element to be an int.
            if (Domain.UserState.TryGetValue("FieldTaskIds", out o))
            {
                var list = o as IList;
                var taskIds = new List<int>(list.Count);
                foreach (int id in list)
                {
                    taskIds.Add(id);
                }
                formulaInputArg.TaskIds = taskIds;
            }

            // The builder reads its input from UserState, so the parameters must be stored before
            // the window is opened below.
            Domain.UserState["FormulaInputParam"] = (Dictionary<string, object>) formulaInputArg;

            //弹出公式生成器
            var webWindowDefine = new WebWindowDefine("自定义公式管理-公式生成器",
                url, true)
                                  {
                                      Height = 500,
                                      Width = 900,
                                      Url = url,
                                      FullScreen = true
                                  };
            var win = new MSGWindowOpen(webWindowDefine);
            SendMessage(win);
        }

        /// <summary>
        /// 在公式弹窗选择确认后，调用方法取选择结果，更新回显
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void onGetFormulars(object sender, MsgFormulaResultReturn msg)
        {
            // Results tagged with any other identify flag are ignored. Only the first formula is
            // used; the loop returns after it, and an empty list leaves SetCurFormular unchanged.
            FormulaAccessList FormulaAccessList = msg.FormulaAccessList;

            if (FormulaAccessList.IdentifyFlag != null &&
                FormulaAccessList.IdentifyFlag == "FieldChooseForm_setformular")
            {
                //只取第一个，正常情况也只有一个值，方法覆盖
                for (int i = 0; i < FormulaAccessList.FormulaList.Count; i++)
                {
                    var chooseItem = new ChooseItem
                    {
                        ChooseType = (int) FieldSelectType.Formular,
                        Code = FormulaAccessList.FormulaList[i].FormulaExpr,
                        IsCal = true,
                        Title = FormulaAccessList.FormulaList[i].ErrorMsg,
                        //公式objectId必须由前台生成，以保证提交前的exportId和格式合法校验的准确性
                    };
                    //主题公式才出现"NeedCreateNewFormula"属性的情况
                    if (msg.FormulaAccessList.NeedCreateNewFormula)
                    {
                        chooseItem.Id = QueryResConst.NewId().ToString();
                    }
                    string chooseItemStr = chooseItem.GetJsonStr();

                    Provider.SetCurFormular = chooseItemStr;
                    return;
                }
            }
        }

        /// <summary>
        ///     写日志
        /// </summary>
        /// <param name="logKind">logKind</param>
        /// <param name="desc">描述</param>
        /// <param name="detail">详述</param>
        /// <param name="userId">用户Id</param>
        /// <param name="moduleName">模块名称</param>
        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            // The log entry is written inside the current transaction of the context.
            Context.LogInsideTransaction(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }


        /// <summary>
        /// 获取用户Id
        /// </summary>
        /// <param name="context">当前上下文</param>
        /// <returns>用户Id</returns>
        private static int GetUserId(IContext context)
        {
            // The user id comes from the ROL context derived from the given context.
            var rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        /// <summary>
        /// Clears the chooser's UserState keys on close or cancel. "FieldTaskId", "FieldTaskIds",
        /// "Field_DefaultFormId" and "CanntClickTree" are not removed and persist into the next
        /// opening.
        /// </summary>
        private void ReleaseResource()
        {
            Domain.UserState.Remove("FieldTableGroupIndex");
            Domain.UserState.Remove("FieldTableFormName");
            Domain.UserState.Remove("FormTreeTaskId");
            Domain.UserState.Remove("FormTreeFormDefineList");
            Domain.UserState.Remove("Formula_ShowFormIds");
           
            var sb = new StringBuilder();
            sb.Append("退出指标选择器,返回").Append(Provider.IdentifyFlag);
            WriteLog(LogKind.FormOperation,sb.ToString(), "", GetUserId(Context), "指标选择器");
        }
    }
}
