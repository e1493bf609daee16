/*
 * Runs one action (upload, confirm, reject or a workflow step) over a batch of forms or workflow
 * work items for a single task, period, data area and unit. ActionBATRunner holds one
 * ActionContext per form or work item, and each context reads its shared values back through the
 * runner. Run chains the before-run hook, the pre-upload checks, the gather checks, the form-state
 * change and, for workflow batches, work-item completion, comments and short messages, ending with
 * the after-run hook. Any failed step stops the chain and returns its message.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.ROL.Workflow.Report.Check;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.Workflow.Report.ShortMessage;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Workflow.Report.ToDo;
using CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.miletra.util;


 using com.miletra.dna.workflow.engine;
using com.miletra.expression.exception;
using com.miletra.expression.common;



namespace CaltaFen.ROL.Workflow.Report.Workflow {
  // The sibling namespace Report.Comment is found before the imported type, so the type is named here.
  using Comment = CaltaFen.ROL.Workflow.Report.Comment.Comment;
  /// <summary>
  /// Each constructor fills the context list before Run is called, and Run refuses an empty list.
  /// The task, period, data area and unit come from the WorkItemsInfo and are the same for every
  /// context in the batch.
  /// </summary>
  public class ActionBATRunner {

    private Action.Action _action;
    private IContext _rolContext;
    private WorkItemsInfo _workItemsInfo;
    private ModelDomain _domain;
    /// <summary>
    /// Used only when no model domain is set, and only if it implements IDomain; it is the
    /// client-side target for the pre-upload check message.
    /// </summary>
    private Object _clientDomain;

    private CheckState _checkState;

    /// <summary>
    /// Created with the runner so the constructors can add contexts to it straight away.
    /// </summary>
    private ActionContextCollection _actionContexts = new ActionContextCollection();
    /// <summary>
    /// Chains to the constructor that takes explicit work items, passing all of the info's own work
    /// items.
    /// </summary>
    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, UI.Model.ModelDomain domain)
      : this(action, workItemsInfo, workItemsInfo.Works, domain) {
    }



    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, IContext context)
      : this(action, workItemsInfo, workItemsInfo.Works, context) {
    }

    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, IContext context, Object clientDomain)
      : this(action, workItemsInfo, workItemsInfo.Works, context, clientDomain) {
    }

    /// <summary>
    /// Takes the context from AppUtils.CurrentContext. The domain is stored only after the chained
    /// constructor has built the contexts, and it enables the server-side check message, the state
    /// refresh and the to-do refresh.
    /// </summary>
    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, WorkItemData[] workItemDatas, ModelDomain domain)
      : this(action, workItemsInfo, workItemDatas, AppUtils.CurrentContext) {
      _domain = domain;
    }

    /// <summary>
    /// Each WorkItemData is looked up again by id through the workflow controller. Each context
    /// built here is therefore a workflow context, and its form id comes from the decoded work
    /// item.
    /// </summary>
    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, WorkItemData[] workItemDatas, IContext context) {
      _action = action;
      _workItemsInfo = workItemsInfo;
      _rolContext = context;
      var wfController = new WorkflowController();
      foreach (var workItemData in workItemDatas) {
        Add(new WorkItemDecoder(wfController.QueryWorkItem(workItemData.WorkItemId)));
      }
    }

    public ActionBATRunner(Action.Action action, WorkItemsInfo workItemsInfo, WorkItemData[] workItemDatas, IContext context, Object clientDomain) {
      _action = action;
      _workItemsInfo = workItemsInfo;
      _rolContext = context;
      this._clientDomain = clientDomain;
      var wfController = new WorkflowController();
      foreach (var workItemData in workItemDatas) {
        Add(new WorkItemDecoder(wfController.QueryWorkItem(workItemData.WorkItemId)));
      }
    }


    public Action.Action Action {
      get { return _action; }
    }

    public IContext Context {
      get { return _rolContext; }
    }

    public int TaskId {
      get { return _workItemsInfo.TaskId; }
    }

    public string Period {
      get { return _workItemsInfo.Period; }
    }

    public string DataAreaCode {
      get { return _workItemsInfo.DataAreaCode; }
    }

    public string Unit {
      get { return _workItemsInfo.Unit; }
    }

    /// <summary>
    /// The form ids of the contexts, used by GetFormIds when the task config treats forms
    /// separately.
    /// </summary>
    public List<int> FormIds {
      get { return _actionContexts.FormIds; }
    }

    public Definitions.FormulaCheckKind CheckOption {
      get { return _actionContexts.CheckOption; }
    }

    public bool IsMustCheckSucceeded {
      get { return _workItemsInfo.IsMustCheckSucceeded; }
    }

    public bool IsMustWarnCheckSucceeded {
      get { return _workItemsInfo.IsMustWarnCheckSucceeded; }
    }

    public string ConditionFormula {
      get { return _workItemsInfo.ConditionFormula; }
    }

    public string Error { get; set; }


    public string CommentGroupId { get; set; }

    public ActionContextCollection ActionContexts {
      get { return _actionContexts; }
    }

    public string MultiComment { get; set; }
    /// <summary>
    /// Per-form comments keyed by form id; SaveComment writes only entries with non-empty text.
    /// </summary>
    public Dictionary<int, string> EachComments { get; set; }

    /// <summary>
    /// Reads the first context only, so it needs at least one context; Run checks the count before
    /// it gets here.
    /// </summary>
    public bool IsWorkflowAction {
      get { return ActionContexts[0].IsWorkflowAction; }
    }

    /// <summary>
    /// Adds a plain form context with no work item, so it is not a workflow context.
    /// </summary>
    public void Add(int formId) {
      _actionContexts.Add(new ActionContext(formId, this));
    }

    public void Add(int[] formIds) {
      foreach (var formId in formIds) {
        Add(formId);
      }
    }



    public void Add(WorkItemDecoder workItemDecoder) {
      _actionContexts.Add(new ActionContext(workItemDecoder, this));
    }



    /// <summary>
    /// The order is fixed: hook, check, gather check, state change, then the workflow steps, then
    /// the after hook. BoolResult converts to and from bool here, so each test short-circuits on
    /// the first failure. The first check fails at once with a no-pending-items message when the
    /// batch is empty.
    /// </summary>
    public BoolResult Run() {
      if (ActionContexts.Count == 0) {
        return new BoolResult(false, "没有待办事项");
      }
      BoolResult beforeRes = InvokeBeforeRun();
      if (beforeRes) {
        beforeRes = Check();
      }
      if (beforeRes) {
        beforeRes = IsGather();
      }

      if (beforeRes) {
        // One group tag is taken per run and passed to the upload/confirm/reject call and to every
        // comment saved below, so they share it.
        CommentGroupId = DataUploadManager.Instance.GetGroupTag();
        BoolResult runRes = _executeRun();
        if (!runRes) {
          return runRes;
        }
        if (IsWorkflowAction) {
          var controller = new WorkflowController();
          var engine = controller.GetWorkflowEngineByName(WorkflowController.DataInputEngineName);
          // The StartWorkflow auto handler is given the unit and an unfiltered unit table before
          // any work item is completed below.
          var startWorkflowAutoWorkItemHandler = (StartWorkflowAutoWorkItemHandler)engine.getAutoWorkHandler("StartWorkflow");
          startWorkflowAutoWorkItemHandler.Unit = ActionContexts.Unit;
          startWorkflowAutoWorkItemHandler.UnitTable = getUnitTable(false);
          var messageProcessor = ServiceFactory.MessageService().NewMessageProcessorToLog(WorkflowController.DataInputEngineName);


          foreach (var actionContext in ActionContexts) {
            // Only items in the ACTIVE state are completed and get a forward mark; other items are
            // skipped silently.
            if (actionContext.WorkItemDecoder.WorkItem.getState() == EnumWorkItemState.ACTIVE) {
              actionContext.WorkItemDecoder.WorkItem.complete(actionContext.Action.Id, messageProcessor);
              SetForwardMark(actionContext);
            }
          }
          // A backward workflow action (not forward) marks this unit's forms as ungathered for the
          // period and data area.
          if (ActionContexts.Action.IsWfAction && !ActionContexts.Action.IsForward) {
            var formIds = GetFormIds();
            Gather.Log.GatherLog.SetUnGathered(Context, ActionContexts.TaskId, ActionContexts.Period, ActionContexts.DataAreaCode,
                                               ActionContexts.Unit, formIds.ToArray());
          }

          SaveComment();
          SendShortMessage();
          // The handler's static work-item list is cleared after messages are sent, so the next
          // run starts with it empty.
          if (ShortMessageAutoWorkItemHandler.WorkItems
              != null) {
            ShortMessageAutoWorkItemHandler.WorkItems.Clear();
          }
          if (_domain != null) {
            var model = _domain[0];
            if (model != null)
              model.RefreshToDo();
          }
        }

        InvokeAfterRun();
      }

      // Success here is the result of the gather check, because a failed state change has already
      // returned.
      return beforeRes;
    }

    /// <summary>
    /// Changes form state only when the action asks for it, and chooses upload, confirm or reject
    /// from the action's next state; any other next state changes nothing. Any exception is turned
    /// into a failed result that carries its message instead of being thrown.
    /// </summary>
    public BoolResult _executeRun() {
      try {
        var formIds = GetFormIds();
        if (this.Action.UpdateFormState) {
          var nextState = this.Action.NextState;
          if (nextState == RolDataState.Uploaded) {
            var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            var task = viewController.QueryTaskDefine(TaskId);
            // Tasks run with a data-area list or a fixed area get a new data version created
            // before the upload, and only when master keys could be built as a NameValueSet.
            bool isFixedAreaTask = task.RunOptions == TaskRunOptions.WithDataAreaList ||
                                   task.RunOptions == TaskRunOptions.FixedArea;
            if (isFixedAreaTask) {
              var masterKeys = DataInputCommon.CreateMasterKeys(Context, TaskId, Unit, Period) as NameValueSet;
              if (masterKeys != null)
                DataMultiVerFactory.GetDataMultiVerServiceInstance().CreateDataVersionDirectly(TaskId, DataAreaCode, masterKeys, Context);
            }

            // Passes CommentGroupId, which Run sets just before calling this method, so the
            // uploaded records and the comments share one group tag.
            DataUploadManager.Instance.UploadBatchUseGivenGroupTag(Context, TaskId, formIds, Period, DataAreaCode, Unit,
                                                                   _checkState, CommentGroupId, true, false);
          }
          else if (nextState == RolDataState.Confirmed) {
            DataUploadManager.Instance.ConfirmBatchUseGivenGroupTag(Context, TaskId, formIds, Period, DataAreaCode, Unit,
                                                                    new List<string>(), CommentGroupId, true, false);
          }
          else if (nextState == RolDataState.Rejected) {
            DataUploadManager.Instance.RejectBatchUseGivenGroupTag(Context, TaskId, formIds, Period, DataAreaCode, Unit,
                                                                   new List<string>(), CommentGroupId, true, false);
          }
          if (_domain != null)
            _domain.SendMessage(this, new MSGRefreashState());
        }
      }
      catch (Exception e) {
        return new BoolResult(false, e.Message);
      }
      return true;
    }

    /// <summary>
    /// Applies only to forward actions that require must-check or must-warn-check success; every
    /// other case passes. With a model domain it asks the domain to check, then evaluates the
    /// condition formula. With only a client IDomain it sends a "CheckBeforeUpload" message. With
    /// neither it passes.
    /// </summary>
    private BoolResult Check() {
      if (!ActionContexts.Action.IsForward) {
        return true;
      }
      if (!IsMustCheckSucceeded && !IsMustWarnCheckSucceeded) {
        return true;
      }
      if (_domain != null) {

        var checkMsg = new CheckMsg();
        checkMsg.ActionContexts = ActionContexts;
        checkMsg.CheckOption = CheckOption;
        // The domain's handlers fill the flags on the message. The tests below run in a fixed
        // order, so an unexplained error is reported before the other cases.
        _domain.SendMessage(this, checkMsg);
        if (checkMsg.HasNotExplainedError) {
          return new BoolResult(false, "存在没有说明的错误 禁止上报");
        }
        if (checkMsg.HasCanNotUploadWithExplainedError) {
          return new BoolResult(false, ActionContexts.Action.Title + "失败，审核未通过，必须审核通过才能上报。");
        }

        if (checkMsg.HasExplainedError && !checkMsg.CanUploadIfExplained) {
          return new BoolResult(false, ActionContexts.Action.Title + "失败，审核未通过，请修改有问题的数据，才能上报。");
        }
        if (checkMsg.HasCheckException) {
          var errorMessage = string.IsNullOrEmpty(checkMsg.CheckInfo) ? "审核失败！" : checkMsg.CheckInfo;
          return new BoolResult(false, errorMessage);
        }
        // The condition formula is evaluated once against this unit's master keys. An empty result
        // lets the action go ahead, and any other text becomes the failure message; for example, a
        // result of "amount missing" blocks the action with that exact text.
        if (!string.IsNullOrEmpty(ConditionFormula)) {
          try {
            var masterKeys = DataInputCommon.CreateMasterKeys(Context, TaskId, Unit, Period) as NameValueSet;
            var key = DefaultDataAccessProvider.NewDataQuery(Context);
            key.MasterKeys = masterKeys;
            key.DefaultTaskId = TaskId;
            int columnIndex = key.AddExpressionColumn(ConditionFormula);
            var table = key.ExecuteReader(Context);
            string conditionStr = null;
            if (table.Count > 0) {
              conditionStr =
                table[0].GetValue(columnIndex).AsString;
            }
            return string.IsNullOrEmpty(conditionStr)
                     ? new BoolResult(true)
                     : new BoolResult(false, conditionStr);
          }
          catch (Exception error) {
            // The inner exception is logged when there is one, because reflection-style failures
            // wrap the real script error. The user message still uses the outer message.
            var e = error.InnerException ?? error;
            var log = LogUtils.NewLogInfo(LogKind.ScriptException, "脚本函数调用异常", "错误信息：" + e.Message + "\r\n" + "错误堆栈：" + e.StackTrace,
                                          Nep.Context.GetRolContext(Context).UserID, "脚本调用", TaskId, DataAreaCode);
            Context.LogOutsideTransaction(log);
            return new BoolResult(false, "条件公式错误：" + error.Message);
          }
        }
      }
      else if (_clientDomain != null && _clientDomain is IDomain) {

        var checkMsg = new CheckMsg();
        checkMsg.ActionContexts = ActionContexts;
        var domain = (IDomain)_clientDomain;
        domain.SendMessage(domain.Name, "CheckBeforeUpload", checkMsg);
        // On the client path the unexplained-error test also needs the collection's own must-check
        // flags, while the two tests below run regardless.
        if (ActionContexts.IsMustCheckSucceeded || ActionContexts.IsMustWarnCheckSucceeded) {
          if (checkMsg.HasNotExplainedError) {
            return new BoolResult(false, "存在没有说明的错误 禁止上报");
          }
        }
        if (checkMsg.HasCanNotUploadWithExplainedError) {
          return new BoolResult(false, "失败，必须审核通过才能上报");
        }

        if (checkMsg.HasExplainedError && !checkMsg.CanUploadIfExplained) {
          return new BoolResult(false, "上报失败，审核未通过，请修改有问题的数据，才能上报。");
        }
      }
      return true;
    }

    /// <summary>
    /// When the task config's UintAsWhole is 0 the result is every form of the task visible to the
    /// caller; otherwise it is just the forms in this batch.
    /// </summary>
    private List<int> GetFormIds() {
      List<int> ids = new List<int>();
      WorkflowController workflowController = new WorkflowController();
      TaskConfig.TaskConfig taskConfig = workflowController.QueryConfigByTaskIdAndUnit(TaskId, Unit, Period);
      if (taskConfig.UintAsWhole == 0) {
        IList<FormDefine> forms = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context).GetAllFormByTask(TaskId);
        ids.AddRange(forms.Select(formdefine => formdefine.ID));
      }
      else {
        ids = FormIds;
      }
      return ids;
    }

    /// <summary>
    /// Only forward actions are checked. The parent check compares gathered forms against the form
    /// list by count, so with forms [1,2,3] and gathered [1,3] it fails and names form 2.
    /// </summary>
    private BoolResult IsGather() {
      if (ActionContexts.Action.IsForward) {
        var formIds = GetFormIds();
        if (ActionContexts.IsParentMustGather) {
          var unitTable = getUnitTable(false);
          var unit = unitTable.FindByEntityKey(ActionContexts.Unit);
          // An unknown unit or one with no parent path returns success right away, which also
          // skips the own-unit check below.
          if (unit == null) {
            return true;
          }
          var parents = unit.ParentsEntityKeyDataPath;
          if (parents == null || parents.Length == 0) {
            return true;
          }
          // Checks the last entry of the unit's parent path.
          int[] forms = Gather.Log.GatherLog.HasGathered(Context, ActionContexts.TaskId, ActionContexts.Period,
                                                         ActionContexts.DataAreaCode, parents.Last(), formIds.ToArray());
          if (forms.Length != formIds.Count) {
            return new BoolResult(false, "上级单位中表单（" + NogatheredFormsTitle(formIds, forms) + "）没有汇总，不能执行当前操作。");
          }
        }
        if (ActionContexts.IsMustGather) {
          int[] hasGethered = Gather.Log.GatherLog.HasGathered(Context, ActionContexts.TaskId, ActionContexts.Period,
                                                               ActionContexts.DataAreaCode, ActionContexts.Unit,
                                                               formIds.ToArray());
          if (hasGethered.Length != formIds.Count) {
            return new BoolResult(false, "本级单位中表单（" + NogatheredFormsTitle(formIds, hasGethered) + "）没有汇总，不能执行当前操作。");
          }
        }
      }
      return true;
    }

    /// <summary>
    /// When nothing is gathered it returns a single "all forms" wording instead of listing titles.
    /// Otherwise it lists, comma-joined, the title of each ungathered form, or the form id when no
    /// definition is found.
    /// </summary>
    private string NogatheredFormsTitle(List<int> formIds, int[] gatheredForms) {
      if (gatheredForms.Length == 0)
        return "所有表单";

      var titles = new List<string>();
      var viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

      foreach (var formId in formIds) {
        if (gatheredForms.Contains(formId)) continue;

        var form = viewController.QueryFormById(formId);
        if (form != null)
          titles.Add(form.Title);
        else
          titles.Add(formId.ToString());
      }
       
      return string.Join(",", titles.ToArray());
    }

    /// <summary>
    /// Linear scan of the contexts by FormId, so workflow contexts match on their work item's form.
    /// </summary>
    public bool ContainForm(int formId) {
      foreach (var actionContext in _actionContexts) {
        if (actionContext.FormId == formId) {
          return true;
        }
      }
      return false;
    }


    public event EventHandler<ActionBATBeforeRunEventArgs> BeforeRun;
    public event EventHandler AfterRun;

    /// <summary>
    /// A BeforeRun subscriber replaces the script hook completely: its Cancel flag is inverted into
    /// the result and its Data is copied onto the context collection. With no subscriber the task
    /// script's BeforeTodoWorkExecuted decides.
    /// </summary>
    private BoolResult InvokeBeforeRun() {
      if (BeforeRun != null) {
        var argus = new ActionBATBeforeRunEventArgs(this);
        BeforeRun(this, argus);
        ActionContexts.Data = argus.Data;
        return new BoolResult(!argus.Cancel, argus.Message);
      }
      return InvokeScriptMethod("BeforeTodoWorkExecuted");
    }

    /// <summary>
    /// Unlike the before hook, the script's AfterTodoWorkExecuted runs even when AfterRun has
    /// subscribers, and its result is ignored.
    /// </summary>
    private void InvokeAfterRun() {
      if (AfterRun != null) {
        var argus = new ActionBATAfterRunEventArgs();

        AfterRun(this, argus);

      }
      InvokeScriptMethod("AfterTodoWorkExecuted");
    }

    /// <summary>
    /// The script instance is found by task and method name, and the method is found by reflection
    /// with the context collection as its only argument. A missing instance, a missing method or a
    /// null return all count as success. Any other return must be a BoolResult or the cast throws.
    /// </summary>
    private BoolResult InvokeScriptMethod(string method) {
      var cache = (IScriptManager)(Nep.Context.GetRolContext(Context).Instance.ScriptCache);
      var scriptInstance = cache.GetScriptInstance(Context, TaskId, method);
      if (scriptInstance == null) {
        return new BoolResult(true);
      }
      var methodInfo = scriptInstance.GetType().GetMethod(method);
      if (methodInfo == null) {
        return new BoolResult(true);
      }
      var result = methodInfo.Invoke(scriptInstance, new object[] { ActionContexts });
      if (result == null) {
        return new BoolResult(true);
      }
      return (BoolResult)result;
    }

    /// <summary>
    /// Only forward workflow actions whose item has not yet run forward append the node name to the
    /// instance's semicolon-separated "forwardMarks" parameter. For example, empty becomes "NodeA",
    /// and "NodeA" becomes "NodeA;NodeB".
    /// </summary>
    private void SetForwardMark(ActionContext actionContext) {
      if (actionContext.Action.IsWfAction && actionContext.Action.IsForward && !actionContext.WorkItemDecoder.IsForwardRunned) {
        var forwardMarks = (string)actionContext.WorkItemDecoder.WorkflowInstance.getParam("forwardMarks", true);
        if (string.IsNullOrEmpty(forwardMarks)) {

          forwardMarks = actionContext.WorkItemDecoder.NodeName;
        }
        else {
          forwardMarks += ";" + actionContext.WorkItemDecoder.NodeName;
        }
        actionContext.WorkItemDecoder.WorkflowInstance.setParam("forwardMarks", forwardMarks, true);
      }
    }

    /// <summary>
    /// Per-form comments are upserted by work item id, so a second run on the same item overwrites
    /// its comment instead of adding one. The multi-form comment is always inserted as a new row.
    /// </summary>
    private void SaveComment() {
      var commentInsertTime = DateTime.Now;
      var commentController = new CommentController(Context);
      foreach (var actionContext in ActionContexts) {
        string comment;
        // This branch reads each context's work item id, and Run calls this method only for
        // workflow batches.
        if (EachComments != null && EachComments.TryGetValue(actionContext.FormId, out comment)
            && !string.IsNullOrEmpty(comment)) {
          var commentObj = commentController.QueryByWorkItemId(actionContext.WorkItemDecoder.Id);
          var isAdd = commentObj == null;
          if (isAdd) {
            commentObj = new Comment();
            commentObj.Comment_Id = Guid.NewGuid().ToString();
          }
          commentObj.Comment_Content = comment;
          commentObj.Comment_Creator = Nep.Context.GetRolContext(Context).UserName;
          commentObj.Comment_CreateTime = DateTime.Now;
          commentObj.Comment_FormIds = new[] { actionContext.FormId };
          commentObj.Comment_Type = CommentType.OneForm;
          commentObj.ActionId = actionContext.Action.Id;
          commentObj.TaskId = actionContext.TaskId;
          commentObj.Period = actionContext.Period;
          commentObj.DataAreaCode = actionContext.DataAreaCode;
          commentObj.Unit = actionContext.Unit;
          commentObj.GroupId = CommentGroupId;
          commentObj.Comment_NodeTitle = ActionContexts.Node.Title;
          commentObj.WorkItemId = new[] { actionContext.WorkItemDecoder.Id };
          // Overrides the earlier DateTime.Now, so every comment saved in one run shares the same
          // creation time.
          commentObj.Comment_CreateTime = commentInsertTime;
          if (isAdd) {
            commentController.Insert(commentObj);
          }
          else {
            commentController.Update(commentObj);
          }
        }
      }
      if (!string.IsNullOrEmpty(MultiComment)) {
        var comment = new Comment();
        comment.Comment_Id = Guid.NewGuid().ToString();
        comment.Comment_Content = MultiComment;
        comment.Comment_Creator = Nep.Context.GetRolContext(Context).UserName;
        comment.Comment_CreateTime = commentInsertTime;
        comment.Comment_FormIds = ActionContexts.FormIds.ToArray();
        comment.Comment_Type = CommentType.MultiForms;
        comment.ActionId = ActionContexts.Action.Id;
        comment.TaskId = ActionContexts.TaskId;
        comment.Period = ActionContexts.Period;
        comment.DataAreaCode = ActionContexts.DataAreaCode;
        comment.Unit = ActionContexts.Unit;
        comment.Comment_NodeTitle = ActionContexts.Node.Title;
        comment.GroupId = CommentGroupId;
        comment.WorkItemId = ActionContexts.WorkItemIds;
        commentController.Insert(comment);
      }
    }

    /// <summary>
    /// A sending failure is stored in Error and does not fail the run.
    /// </summary>
    private void SendShortMessage() {
      try {
        var shortMessageSender = new ShortMessageSender(ActionContexts);
        shortMessageSender.SendMessage();
      }
      catch (Exception e) {
        Error = e.Message;
      }

    }



    /// <summary>
    /// Loads every row of the unit entity view, filtered by the caller's authority only when asked;
    /// both callers pass false. The view used is the last master entity of the task whose table is
    /// not a period entity.
    /// </summary>
    private IEntityTable getUnitTable(bool filterRowByAuthority) {

      var viewController = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
      var task = viewController.QueryTaskDefine(ActionContexts.TaskId);
      var access = DefaultDataAccessProvider.NewSimpleAccess(Context);
      var dd = DataDefinitionsManagerFactory.NewInstance();

      var dataDefineController = dd.GetEntityViewRuntimeController();
      EntityViewDefine unitRelation = null;
      for (int i = 0; i < task.MasterEntitiesID.Length; i++) {
        int entityId = task.MasterEntitiesID[i];
        var info = dataDefineController.QueryEntityView(entityId);
        if (!access.IsPeriodEntity(info.TableID)) {
          unitRelation = info;
        }
      }

      var key = DefaultDataAccessProvider.NewEntityQuery(Context);
      key.LoadMode = EntityLoadMode.All;
      key.FilterRowByAuthority = filterRowByAuthority;
      key.EntityView = unitRelation;
      return key.ExecuteReader(Context);
    }
  }

  /// <summary>
  /// Lets a BeforeRun subscriber cancel the run, supply its failure message and pass Data on to the
  /// context collection.
  /// </summary>
  public class ActionBATBeforeRunEventArgs : EventArgs {
    private ActionBATRunner _runner;

    public bool Cancel { get; set; }

    public string Message { get; set; }

    public bool IsWorkflowAction {
      get { return _runner.ActionContexts[0].IsWorkflowAction; }
    }

    public object Data { get; set; }

    public ActionBATRunner Runner {
      get { return _runner; }
    }

    public ActionBATBeforeRunEventArgs(ActionBATRunner runer) {
      _runner = runer;
    }
  }

  public class ActionBATAfterRunEventArgs : EventArgs {

  }

  /// <summary>
  /// Holds one form or work item of a batch. Everything but the form and work item is read live
  /// from the runner, so values set on the runner later (such as CommentGroupId) are seen here.
  /// </summary>
  public class ActionContext {
    private ActionBATRunner _actionBatRunner;
    private int _formId;
    private WorkItemDecoder _workItemDecoder;

    public ActionBATRunner Runner {
      get { return _actionBatRunner; }
    }

    public Action.Action Action {
      get { return Runner.Action; }
    }

    public IContext Context {
      get { return Runner.Context; }
    }

    public int TaskId {
      get { return Runner.TaskId; }
    }

    public string Period {
      get { return Runner.Period; }
    }

    public string DataAreaCode {
      get { return Runner.DataAreaCode; }
    }

    public string Unit {
      get { return Runner.Unit; }
    }

    public string CommentGroupId {
      get { return Runner.CommentGroupId; }
    }

    /// <summary>
    /// Workflow contexts always report the work item's form, even though the constructor also
    /// stored it.
    /// </summary>
    public int FormId {
      get {
        if (IsWorkflowAction) {
          return this.WorkItemDecoder.FormId;
        }
        return _formId;
      }
    }


    public WorkItemDecoder WorkItemDecoder {
      get { return _workItemDecoder; }
    }

    public bool IsWorkflowAction {
      get { return this.WorkItemDecoder != null; }
    }

    public ActionContext(int formId, ActionBATRunner actionBatRunner) {
      this._formId = formId;
      this._actionBatRunner = actionBatRunner;
    }

    public ActionContext() {

    }

    /// <summary>
    /// The decoder must not be null, since its form id is read here.
    /// </summary>
    public ActionContext(WorkItemDecoder workItemDecoder, ActionBATRunner actionBatRunner) {
      this._workItemDecoder = workItemDecoder;
      this._formId = workItemDecoder.FormId;
      this._actionBatRunner = actionBatRunner;
    }
  }
}
