/*
 * Checks whether a form or a whole entity may be uploaded, confirmed or rejected, and then starts
 * that operation. Action reads the task, period, area, entity and operation type from Provider
 * into fields. It then checks the data state, and for form rejects the user's permission. Results
 * come back as text in Provider["AlertMessage"]. Form checks pass through OperateForm, and entity
 * checks go through SubmitUnit and then OperateForm. OperateForm either sends an MSGComment
 * message or asks for a comment, so the fields must be filled by Action before either helper runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

using CaltaFen.ROL.UI.Core;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.StaticNames;


namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin.CS
{
    public class ModelTFormUpload : Model
    {
        /// <summary>
        /// These fields are overwritten at the start of each Action branch, and SubmitUnit and
        /// OperateForm read them, so they always hold the values of the most recent Action call.
        /// </summary>
        private int _taskId;
        private int _currentForm;
        private string _period;
        private string _dataAreaCode;
        private string _entityKey;
        private string _operateType;
        /// <summary>
        /// Unknown action names fall through the switch without doing anything.
        /// </summary>
        public override void Action(string name)
        {
            switch (name)
            {
                case "CurrentForm":
                    // Convert.ToInt32 turns a missing TaskId or CurrentForm into 0, but a missing
                    // Period, EntityKey or OperateType throws NullReferenceException on ToString.
                    _taskId = Convert.ToInt32(Provider["TaskId"]);
                    _currentForm = Convert.ToInt32(Provider["CurrentForm"]);
                    _period = Provider["Period"].ToString();
                    // DataAreaCode is the only optional key here, and it becomes an empty string
                    // when absent.
                    _dataAreaCode = Provider["DataAreaCode"] == null ? string.Empty : Provider["DataAreaCode"].ToString();
                    _entityKey = Provider["EntityKey"].ToString();
                    _operateType = Provider["OperateType"].ToString();
                    //根据操作方式判断表单的合法性
                    if (_operateType.Equals("Upload"))
                    {
                        string msg;
                        RolDataState newState = DataUploadManager.Instance.GetCurrentState(_taskId, _currentForm, _period, _dataAreaCode, _entityKey, out msg);
                        // Upload is allowed only while the form is WaitUpload or Opened; any other
                        // state stops with the already-uploaded alert.
                        if (newState != RolDataState.WaitUpload && RolDataState.Opened != newState)
                        {
                            Provider["AlertMessage"] = "对不起该表单已经" + StaticName.Upload + "！";
                            return;
                        }
                    }
                    else if (_operateType.Equals("Confirm"))
                    {
                        string msg;
                        RolDataState newState = DataUploadManager.Instance.GetCurrentState(_taskId, _currentForm, _period, _dataAreaCode, _entityKey, out msg);
                        // Confirm needs the form to be Uploaded. States other than WaitUpload,
                        // Opened and Confirmed return without setting any alert, so AlertMessage
                        // keeps whatever it held before.
                        if (RolDataState.Uploaded != newState)
                        {
                            if (newState == RolDataState.WaitUpload || RolDataState.Opened == newState)
                            {
                                Provider["AlertMessage"] = "对不起该表单没有" + StaticName.Upload + "，不能确认！";
                            }
                            else if (RolDataState.Confirmed == newState)
                            {
                                Provider["AlertMessage"] = "对不起该表单已经确认，不需要再确认";
                            }

                            return;
                        }
                    }
                    else if (_operateType.Equals("Reject"))
                    {
                        //更新状态数据（需要先更新状态，不然会出现无法"退回"的情况）
                        DataUploadManager.Instance.GetEntityState(_taskId, _period, _dataAreaCode, _entityKey);
                        string msg;
                        RolDataState newState = DataUploadManager.Instance.GetCurrentState(_taskId, _currentForm, _period, _dataAreaCode, _entityKey, out msg);
                        // Reject is accepted from either Uploaded or Confirmed, so a confirmed
                        // form can still be sent back.
                        if (RolDataState.Uploaded != newState && RolDataState.Confirmed != newState)
                        {
                            Provider["AlertMessage"] = "对不起该表单没有" + StaticName.Upload + "，不能" + StaticName.Return + "！";
                            return;
                        }

                        //判断用户是否有 退回表单 的权限
                        bool canReject = DataAuthority.CanOperateForm(Context, _currentForm, OperationForm.Reject);
                        if (!canReject)
                        {
                            Provider["AlertMessage"] = "对不起您没有" + StaticName.Return + "表单权限，所以不能" + StaticName.Return + "表单！";
                            return;
                        }
                    }

                    // A trailing comma is appended because OperateForm trims trailing commas; for
                    // form 12 the string "12," becomes "12".
                    this.OperateForm(_currentForm + ",");//按对表单进行操作处理
                    break;
                case "MultiForm":
                    _taskId = Convert.ToInt32(Provider["TaskId"]);
                    _period = Provider["Period"].ToString();
                    _dataAreaCode = Provider["DataAreaCode"] == null ? string.Empty : Provider["DataAreaCode"].ToString();
                    _entityKey = Provider["EntityKey"].ToString();
                    _operateType = Provider["OperateType"].ToString();
                    // MultiForm checks only the entity-level state, with no form id, and never
                    // calls OperateForm.
                    RolDataState entityState = DataUploadManager.Instance.GetEntityState(_taskId, _period, _dataAreaCode, _entityKey);
                    if (_operateType.Equals("Upload") && (entityState == RolDataState.Uploaded))
                    {
                        Provider["AlertMessage"] = "无法" + StaticName.Upload + "，单位已" + StaticName.Upload + "！";
                        return;
                    }

                    if (_operateType.Equals("Confirm") && (entityState == RolDataState.Confirmed))
                    {
                        Provider["AlertMessage"] = "无法确认，单位已确认！";
                        return;
                    }
                    // An empty alert signals that the check passed. Only the exact matching state
                    // blocks an operation, so Upload on a Confirmed entity or Confirm on an
                    // Uploaded entity clears the alert.
                    Provider["AlertMessage"] = string.Empty;
                    break;
                case "CurrentEntity":
                    _operateType = Provider["OperateType"].ToString();
                    _taskId = Convert.ToInt32(Provider["TaskId"]);
                    _period = Provider["Period"].ToString();
                    _dataAreaCode = Provider["DataAreaCode"] == null ? string.Empty : Provider["DataAreaCode"].ToString();
                    _entityKey = Provider["EntityKey"].ToString();
                    // The flag is set before SubmitUnit runs, whether or not the permission and
                    // state checks inside it later succeed.
                    Provider["IsUploadEntity"] = true;
                    //按单位进行操作处理
                    this.SubmitUnit();
                    break;
                case "Comment":
                    // This sends the comment message directly, with no state or permission check.
                    this.SendMessage(typeof(MSGComment).FullName, new MSGComment());
                    break;
            }
        }

        /// <summary>
        /// Walks the task's master entity ids in order and returns the first entity view whose
        /// table is not period-based. It returns null when the list is empty or every table is
        /// period-based.
        /// </summary>
        private EntityViewDefine GetEntityView(int taskid, IContext context)
        {
            IRunTimeViewController service = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            TaskDefine taskDefine = service.QueryTaskDefine(taskid);

            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0, l = taskDefine.MasterEntitiesID.Length; i < l; i++)
            {
                EntityViewDefine entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(taskDefine.MasterEntitiesID[i]);
                if (!access.IsPeriodEntity(entityView.TableID))
                {
                    return entityView;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty string, or one made only of commas such as ",", trims to empty and produces the
        /// select-a-form alert instead of an operation.
        /// </summary>
        private void OperateForm(string formIds)
        {
            string curformids = formIds.TrimEnd(',');
            if (string.IsNullOrEmpty(curformids))
            {
                Provider["AlertMessage"] = "请选择表单！";
                return;
            }

            // Upload sends the comment message at once; Confirm, Reject and any other type only
            // set the marker value "NeedComment" in AlertMessage.
            if (_operateType.Equals("Upload"))
            {
                this.SendMessage(typeof(MSGComment).FullName, new MSGComment());
            }
            else
            {
                Provider["AlertMessage"] = "NeedComment";
            }
        }

        private IList<FormDefine> GetAllBatchFormDefines(int taskId, IContext rolContext)
        {
            AuthorityOptions option = AuthorityOptions.Upload;
            IRunTimeViewCtlWithAuthority service = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            service.Authority = option;
            return service.GetAllFormByTask(taskId);
        }

        private bool GetAllUpLoadFormState()
        {
            IList<FormDefine> forms = GetAllBatchFormDefines(Convert.ToInt32(_taskId), Context);
            int[] formids = new int[forms.Count];
            int i = 0;
            foreach (FormDefine define in forms)
            {
                formids[i] = define.ID;
                i++;
            }
            List<RolDataState> states = DataUploadManager.Instance.GetFormsState(Convert.ToInt32(_taskId), _period, _dataAreaCode, _entityKey, formids);
            bool re = true;
            foreach (RolDataState state in states)
            {
                if (RolDataState.Uploaded != state)
                {
                    re = false;
                    break;
                }
            }

            return re;
        }

        private void SubmitUnit()
        {
            // The task period's start and end dates give the date range that every entity
            // permission check below is evaluated against.
            TaskPeriodDurDefine periodDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(_taskId, _period);
            DateTime periodEndDate = periodDefine.EndDate;
            DateTime periodStartDate = periodDefine.StartDate;

            bool canOperate;
            if (_operateType.Equals("Upload"))
            {
                canOperate = DataAuthority.CanOperateEntity(Context, GetEntityView(_taskId, Context), _dataAreaCode, _entityKey, OperationEntity.Upload, periodStartDate, periodEndDate);
                string parentCanUploadChild = System.Configuration.ConfigurationManager.AppSettings["ParentCanUploadChild"];
                // A missing or empty ParentCanUploadChild setting counts as false; text that is
                // not a boolean makes Convert.ToBoolean throw FormatException.
                bool ParentCanUploadChild = Convert.ToBoolean(string.IsNullOrEmpty(parentCanUploadChild) ? "false" : parentCanUploadChild);
                if (canOperate)
                {
                    if (ParentCanUploadChild)
                    {
                        this.OperateForm("0,");
                    }
                    else
                    {
                        this.OperateForm("0,");
                    }
                }
                else
                {
                    Provider["AlertMessage"] = "对不起您没有权限" + StaticName.Upload + "！";
                }
            }
            else if (_operateType.Equals("Confirm"))
            {
                canOperate = DataAuthority.CanOperateEntity(Context, GetEntityView(_taskId, Context), _dataAreaCode, _entityKey, OperationEntity.Confirm, periodStartDate, periodEndDate);
                if (canOperate)
                {
                    string msg;
                    // The entity state is read with form id 0, the same id later passed to
                    // OperateForm, and Confirm proceeds only when that state is Uploaded.
                    RolDataState newState = DataUploadManager.Instance.GetCurrentState(_taskId, 0, _period, _dataAreaCode, _entityKey, out msg);
                    if (RolDataState.Uploaded != newState)
                    {
                        Provider["AlertMessage"] = "当前单位还没有" + StaticName.Upload + "不能" + StaticName.Confirm + "！";
                        return;
                    }

                    this.OperateForm("0,");
                }
                else
                {
                    Provider["AlertMessage"] = "对不起您没有权限" + StaticName.Confirm + "！";
                }
            }
            else if (_operateType.Equals("Reject"))
            {
                canOperate = DataAuthority.CanOperateEntity(Context, GetEntityView(_taskId, Context), _dataAreaCode, _entityKey, OperationEntity.Confirm, periodStartDate, periodEndDate);
                if (canOperate)
                {
                    string msg;
                    RolDataState newState = DataUploadManager.Instance.GetCurrentState(_taskId, 0, _period, _dataAreaCode, _entityKey, out msg);
                    // As with single forms, an entity can be rejected from either Uploaded or
                    // Confirmed.
                    if (RolDataState.Uploaded != newState && RolDataState.Confirmed != newState)
                    {
                        Provider["AlertMessage"] = "当前单位还没有" + StaticName.Upload + "不能" + StaticName.Return + "！";
                        return;
                    }

                    this.OperateForm("0,");
                }
                else
                {
                    Provider["AlertMessage"] = "对不起您没有权限" + StaticName.Return + "！";
                }
            }
        }
    }
}
