/*
 * Decides and carries out uploads and returns for units across a task flow, with a configured top
 * task (ParentTask) and a collecting task (SubParentTask) above the business tasks. Settings are
 * read once in the constructor, unit trees are cached per task, period and area, and upload states
 * come from DataUploadManager. The return entry points check that no ancestor has uploaded, then
 * cascade through SendBackTaskWithForm to RejectTask, which clears gather logs, and to
 * SendMobileMsg. GetTaskStatus, UpdateTaskStatus and GetButtonState decide which actions a page
 * offers, and CheckBeforeUpload checks gathering, the deadline, flow conditions and an automatic
 * check before an upload.
 */
using com.miletra.authority;
using com.miletra.expression.common;

using CaltaFen.ROL.CWExtractionInterface;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather.Log;
using CaltaFen.ROL.MsgSendingManager;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Plugin.WorkingField;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Workflow.Report;
using CaltaFen.ROL.Authority;
using ActorManage = CaltaFen.ROL.Authority.ActorManage;
using UploadFlowJudger = CaltaFen.ROL.DataState.UploadFlowJudger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using static com.miletra.authority.Integration;
using com.miletra.period;
using CaltaFen.Library.Utilities;
using CaltaFen.Nep;
using CaltaFen.ROL.Portal.Modules.DataInput;
using com.miletra.authority.resources;
using CaltaFen.ROL.Nep3;
using CaltaFen.ROL.Nep3.Cwhz;
using CaltaFen.ROL.Nep3.Gather;
using CaltaFen.ROL.Nep3.Workflow.UI;

namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.DataUploadPlugin
{
    /// <summary>
    /// 数据上传插件实现
    /// </summary>
    public class UploadPlugin : IUploadPlugin
    {
        /// <summary>
        /// appSettings key holding the code of the top task. The constructor resolves it to
        /// ParentTask.
        /// </summary>
        private const string _strParentTask = "LTParentTask";

        /// <summary>
        /// appSettings key holding the code of the collecting task, resolved to SubParentTask.
        /// </summary>
        private const string _strLtGjTask = "LtGjTask";

        /// <summary>
        /// 非主流程节点
        /// </summary>
        private const string _strLtNonInFlowTask = "LtNonInFlowTask";
        /// <summary>
        /// 上传类型
        /// </summary>
        private const string _strTaskUploadType = "TaskUploadType";
        /// <summary>
        /// 直接上级是否可以录入数据
        /// </summary>
        private const string _strParentCanUploadChild = "ParentCanUploadChild";

        /// <summary>
        /// 打开视图不用填时间
        /// </summary>
        private const string _strOpenViewWithOperation = "OpenViewWithOperation";

        /// <summary>
        /// 需要汇总的表单
        /// </summary>
        private const string _strGatherForm = "GatherForm";


        /// <summary>
        /// 退会或审批是否与父级任务相关
        /// </summary>
        private const string _strRejectWithParent = "RejectWithParent";

        /// <summary>
        /// Used for every data call, for logging, and to find the current user.
        /// </summary>
        private IContext _context;
        /// <summary>
        /// 顶级任务
        /// </summary>
        private int _parentTask { get; set; }
        /// <summary>
        /// 归集任务
        /// </summary>
        private int _subParentTask { get; set; }
        /// <summary>
        /// 任务上传类型
        /// 0（默认配置）任务传整个任务；1（特殊,可用于工程结测算），任务完成判断为所有表单都完成，退回时只能选择退-整个任务或-表单；2 可以选择表单上传-退-汇 
        /// </summary>
        private int _taskUploadType { get; set; }
        /// <summary>
        /// 直接上级能否录入数据
        /// </summary>
        private bool _parentCanUploadChild { get; set; }
        /// <summary>
        /// 打开视图不用填时间
        /// </summary>
        private bool _openViewWithOperation { get; set; }
        /// <summary>
        /// 需要汇总的表单
        /// </summary>
        private string _gatherFormStr { get; set; }

        /// <summary>
        /// 退会或审批是否与父级任务相关
        /// </summary>
        private bool _rejectWithParent { get; set; }
        /// <summary>
        /// 退会或审批是否与父级任务相关
        /// </summary>
        public bool RejectWithParent
        {
            get { return _rejectWithParent; }
        }
        /// <summary>
        /// 0 when the setting is missing or names no task. Many checks compare task ids with it,
        /// and with 0 no real task matches.
        /// </summary>
        public int ParentTask { get { return _parentTask; } }
        public int SubParentTask { get { return _subParentTask; } }

        /// <summary>
        /// True only when a top task is configured. GetParentTaskStatus returns an empty string
        /// otherwise.
        /// </summary>
        public bool CanUploadControl
        {
            get
            {
                return ParentTask != 0;
            }
        }
        public int TaskUploadType
        {
            get { return _taskUploadType; }
        }

        public bool ParentCanUploadChild
        {
            get { return _parentCanUploadChild; }
        }

        public bool OpenViewWithOperation
        {
            get { return _openViewWithOperation; }
        }

        /// <summary>
        /// Filled by SendMobileMsg with one summary line for each call that gets as far as sending,
        /// and read by MobileSendInfo. It stays null until the first such call.
        /// </summary>
        public IList<string> MobileMsg { get; set; }

        /// <summary>
        /// Cache of loaded unit trees, keyed by task id, then period, then area ("default" when the
        /// area is empty). It lives as long as this plugin instance, so a tree changed elsewhere
        /// during that time is not reloaded.
        /// </summary>
        private Dictionary<int, Dictionary<string, Dictionary<string, IEntityTable>>> _entityTableCache = new Dictionary<int, Dictionary<string, Dictionary<string, IEntityTable>>>();

        /// <summary>
        /// Each construction resolves the two task codes through the view definitions and reads
        /// every setting again.
        /// </summary>
        public UploadPlugin(IContext rolContext)
        {
            _context = rolContext;
            // The task codes come from appSettings. A missing code, or one without a task
            // definition, gives 0, and CanUploadControl is false when ParentTask is 0.
            _parentTask = GetTaskId(ConfigurationManager.AppSettings[_strParentTask]);
            _subParentTask = GetTaskId(ConfigurationManager.AppSettings[_strLtGjTask]);
            string value = ConfigurationManager.AppSettings[_strTaskUploadType];
            // Missing settings default to 0 or false. Values that are present but not numeric or
            // boolean make Convert throw, and the constructor fails.
            _taskUploadType = Convert.ToInt32(string.IsNullOrEmpty(value) ? "0" : value);
            value = ConfigurationManager.AppSettings[_strParentCanUploadChild];
            _parentCanUploadChild = Convert.ToBoolean(string.IsNullOrEmpty(value) ? "false" : value);
            // Kept as the raw ';'-separated list of form codes and parsed each time GetGatherForms
            // runs.
            _gatherFormStr = ConfigurationManager.AppSettings[_strGatherForm];
            value = ConfigurationManager.AppSettings[_strOpenViewWithOperation];
            _openViewWithOperation = Convert.ToBoolean(string.IsNullOrEmpty(value) ? "false" : value);
            value = ConfigurationManager.AppSettings[_strRejectWithParent];
            _rejectWithParent = Convert.ToBoolean(string.IsNullOrEmpty(value) ? "false" : value);
        }

        /// <summary>
        /// Worked example: with the setting "A;B" and forms coded A_1, A_2 and C_1, only "A" is
        /// kept. The result is the id of the form coded exactly "A" in the task, if one exists.
        /// </summary>
        private int[] GetGatherForms(int taskId, List<FormDefine> formDefines)
        {
            if (string.IsNullOrEmpty(_gatherFormStr))
            {
                return null;
            }
            var gatherForms = _gatherFormStr.Split(';');
            List<int> forms = new List<int>();
            Dictionary<string, string> FormCache = new Dictionary<string, string>();
            foreach (var item in formDefines)
            {
                // Forms are grouped by the code part before the first '_', so "A_1" and "A_2" both
                // match a configured "A".
                var formCode = item.Code.Split('_')[0];
                if (!FormCache.ContainsKey(formCode))
                {
                    FormCache.Add(formCode, formCode);
                }
            }
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            {
                IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
                foreach (var formCode in gatherForms)
                {
                    // Empty entries from ';;' or a trailing ';' are skipped. A configured code is
                    // used only if one of the given forms shares that code prefix.
                    if (formCode != "" && FormCache.ContainsKey(formCode))
                    {
                        FormDefine define = viewCtl.QueryFormByCodeInTask(taskId, formCode);
                        if (define != null)
                        {
                            forms.Add(define.ID);
                        }
                    }
                }
                // Null rather than an empty array means there are no collecting forms. Callers
                // test for null.
                return forms.Count == 0 ? null : forms.ToArray();
            }
        }


        /// <summary>
        /// Loads the forms by id, skips ids without a definition, and applies the code matching
        /// above. Null in gives null out.
        /// </summary>
        private int[] GetGatherForms(int taskId, IList<int> forms)
        {
            if (forms == null)
            {
                return null;
            }
            List<FormDefine> formDefines = new List<FormDefine>();
            IRunTimeViewController viewCtl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            for (int i = 0; i < forms.Count; i++)
            {
                FormDefine form = viewCtl.QueryFormById(forms[i]);
                if (form != null)
                {
                    formDefines.Add(form);
                }
            }
            return GetGatherForms(taskId, formDefines);
        }

        /// <summary>
        /// Resolves a task code to its id. An empty code, or one without a definition, gives 0.
        /// </summary>
        private int GetTaskId(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return 0;
            }
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            TaskDefine define = viewCtl.QueryTaskDefineByCode(code);
            if (define != null)
            {
                return define.ID;
            }
            return 0;
        }
        /// <summary>
        /// 某个任务下的单位子级是否已上报
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityCode"></param>
        /// <returns></returns>
        public bool ChildEntityIsUpload(int taskId, string period, string areaCode, string parentEntityCode)
        {
            bool uploadFlag = true;
            // For ParentTask, every other flow task of the unit is checked. For any other task,
            // all descendants' ParentTask entries are checked.
            if (taskId == ParentTask)
            {
                uploadFlag = IsChildTaskUploaded(period, areaCode, parentEntityCode);
            }
            else
            {
                uploadFlag = IsAllChildEntityUploaded(ParentTask, period, areaCode, parentEntityCode);
            }
            return uploadFlag;
        }


        /// <summary>
        /// 上传整任务用户的顶级任务
        /// </summary>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityCode"></param>
        /// <returns></returns>
        public bool UploadEntityParentTask(string period, string areaCode, string parentEntityCode)
        {
            try
            {
                VirtualAuthJudge judge = new VirtualAuthJudge(UploadParam);
                // Uploads ParentTask for the whole unit with form 0, through the always-pass
                // judge. Any failure becomes false.
                DataUploadManager.Instance.Upload(_context, ParentTask, period, areaCode, parentEntityCode, 0, "", CheckState.Ok, judge);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }




        /// <summary>
        /// 子任务是否已全部上传
        /// </summary>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        private bool IsChildTaskUploaded(string period, string areaCode, string entityCode)
        {
            // States are read with null forms, which gives the whole-task state. With no other
            // flow task, this returns true.
            IList<TaskDefine> tasks = GetAllTaskDefines();
            foreach (var t in tasks)
            {
                if (t.ID != ParentTask)
                {
                    var state = DataUploadManager.Instance.GetEntityState(t.ID, period, areaCode, entityCode, null);
                    // Both Uploaded and Confirmed count as submitted everywhere in this class.
                    if (state != RolDataState.Uploaded && state != RolDataState.Confirmed)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 下级单位都上传
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        private bool IsAllChildEntityUploaded(int taskId, string period, string areaCode, string entityCode)
        {
            // An entity with no descendants passes trivially.
            List<string> childEntityKeys = GetAllChileEntityKeys(taskId, period, areaCode, entityCode);
            foreach (var en in childEntityKeys)
            {
                var state = DataUploadManager.Instance.GetEntityState(taskId, period, areaCode, en, null);
                if (state != RolDataState.Uploaded && state != RolDataState.Confirmed)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 指定某个单位，获取系统所有的已上传的任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        public IList<TaskDefine> GetAllUploadedTasks(int taskId, string period, string areaCode, string entityCode, out bool isChildUploaded)
        {
            // entityKeys is built here but never read, and cnt is overwritten below.
            string entityKeys = EntityKeyFiledName(taskId, false) + ":\"" + entityCode + "\"," + EntityKeyFiledName(taskId, true) + ":\"" + period + "\",";
            int cnt = 0;
            List<TaskDefine> uploadedTask = new List<TaskDefine>();
            // Unlike the overload below, this counts every flow task, including ParentTask and
            // taskId itself.
            IList<TaskDefine> taskDefines = GetAllTaskDefines();
            foreach (var define in taskDefines)
            {
                RolDataState state = DataUploadManager.Instance.GetEntityState(define.ID, period, areaCode, entityCode, null);
                if (state == RolDataState.Uploaded ||
                    state == RolDataState.Confirmed)
                {
                    uploadedTask.Add(define);
                }
            }
            // Worked example: with 5 flow tasks and 4 uploaded, cnt is 1 and isChildUploaded is
            // true. It is true only when exactly one flow task is not uploaded.
            cnt = taskDefines.Count - uploadedTask.Count;
            isChildUploaded = cnt == 1;
            return uploadedTask;
        }

        /// <summary>
        /// 指定某个单位，获取系统所有的已上传的任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns></returns>
        public IList<TaskDefine> GetAllUploadedTasks(int taskId, string period, string areaCode, string entityCode)
        {
            // Returns the tasks already uploaded or confirmed for the unit. Ordinary tasks select
            // them through the scheme map, and the collecting task scans the flow.
            List<TaskDefine> uploadedTask = new List<TaskDefine>();
            RolDataState state;
            // Outside the collecting task, only tasks that have a matching formula scheme are
            // checked. The collecting task checks every flow task except ParentTask and itself.
            if (taskId != this.SubParentTask)
            {
                var ret = GetRunFormulaSchemes(taskId, period, areaCode, entityCode);
                if (ret.Count == 0)
                {
                    return uploadedTask;
                }
                foreach (var key in ret.Keys)
                {
                    state = DataUploadManager.Instance.GetEntityState(key, period, areaCode, entityCode, null);
                    if (state == RolDataState.Uploaded ||
                        state == RolDataState.Confirmed)
                    {
                        // Keys of the scheme map are task ids, so each uploaded key is loaded as a
                        // task definition.
                        uploadedTask.Add(GetTaskDefine(key));
                    }
                }
                return uploadedTask;
            }
            IList<TaskDefine> taskDefines = GetAllTaskDefines();
            foreach (var define in taskDefines)
            {
                if (define.ID != ParentTask && define.ID != taskId)
                {
                    state = DataUploadManager.Instance.GetEntityState(define.ID, period, areaCode, entityCode, null);
                    if (state == RolDataState.Uploaded ||
                        state == RolDataState.Confirmed)
                    {
                        uploadedTask.Add(define);
                    }
                }
            }
            return uploadedTask;
        }

        /// <summary>
        /// 任务完成是否可上传
        /// </summary>
        /// <returns></returns>
        private bool CanUploadSubParentTask(string period, string areaCode, string entityCode)
        {
            IList<TaskDefine> taskDefines = GetAllTaskDefines();
            int cnt = 0;
            foreach (var define in taskDefines)
            {
                if (define.ID != ParentTask && define.ID != SubParentTask)
                {
                    RolDataState state = DataUploadManager.Instance.GetEntityState(define.ID, period, areaCode, entityCode, null);
                    if (state == RolDataState.Uploaded ||
                        state == RolDataState.Confirmed)
                    {
                        cnt++;
                    }
                }
            }
            // The count excludes ParentTask and SubParentTask, so both are assumed to be in the
            // flow list. Worked example: 6 flow tasks need 4 uploaded. If either is unset (0) or
            // not in the list, the target is off by one.
            return cnt == taskDefines.Count - 2;
        }


        /// <summary>
        /// Reads the non-flow setting again on each call.
        /// </summary>
        public IList<TaskDefine> GetAllTaskDefines()
        {
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            IDictionary<string, string> nonInFlowTasks = GetNonInFlowTasks();
            IList<TaskDefine> taskDefines = viewCtl.GetAllTaskDefines();
            List<TaskDefine> taskDefine = new List<TaskDefine>();
            foreach (var define in taskDefines)
            {
                // Tasks whose TaskSign is in the non-flow setting are left out of all flow checks.
                if (!nonInFlowTasks.ContainsKey(define.TaskSign))
                {
                    taskDefine.Add(define);
                }
            }
            return taskDefine;
        }

        public TaskDefine GetTaskDefine(int taskId)
        {
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            return viewCtl.QueryTaskDefine(taskId);
        }

        /// <summary>
        /// Parses the '|'-separated task signs, and a missing setting gives an empty dictionary.
        /// Signs are compared exactly, with the default case-sensitive comparer.
        /// </summary>
        public IDictionary<string, string> GetNonInFlowTasks()
        {
            string nonFlow = ConfigurationManager.AppSettings[_strLtNonInFlowTask];
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(nonFlow))
            {
                var tmp = nonFlow.Split('|');
                for (int i = 0; i < tmp.Length; i++)
                {
                    // Dictionary.Add throws on a duplicate task sign, so the '|' list must not
                    // repeat entries.
                    dic.Add(tmp[i], tmp[i]);
                }
            }
            return dic;
        }

        /// <summary>
        /// GetTaskStatus uses this to choose form rows. Only the listed selective and forced
        /// submission run options give true.
        /// </summary>
        public bool CheckTaskUploadType(int taskId)
        {
            TaskDefine define = GetTaskDefine(taskId);
            // RunOptions is stored as text and converted. A non-numeric value throws.
            RunOptions options = (RunOptions)Convert.ToInt32(define.RunOptions);
            switch (options)
            {
                case RunOptions.SelectiveSubmitFromTask:
                case RunOptions.SelectiveSubmitFromForm:
                case CaltaFen.ROL.DataAccess.RunOptions.SelectivSubmitFromTaskCanGathered:
                case CaltaFen.ROL.DataAccess.RunOptions.SelectivSubmitFromFormCanGathered:
                case RunOptions.ForceSubmitFromTask:
                case CaltaFen.ROL.DataAccess.RunOptions.SelectiveSubmitByEntity:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 判断上级单位能否上传子级单位
        /// </summary>
        /// <param name="taskId">所在任务</param>
        /// <param name="entityCode">单位Key</param>
        /// <returns>0 无归属单位；1 可回退子级单位；2 可回退自己单位</returns>
        public int IsChildEntity(int taskId, string period, string areaCode, string entityCode, int[] forms)
        {
            //0 无归属单位；1可回退子级单位；2 可回退自己单位
            int canBackFlag = 0;
            //获得当前用户级联的所有单位
            List<string> entityKeys = new List<string>();
            // Fills entityKeys with the units linked to the current user.
            Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, entityKeys);
            if (entityKeys.Contains(entityCode))
            {
                canBackFlag = 1;
            }
            // Worked example: a user linked only to P asks about P's child C. The flag starts at 0
            // and becomes 2 when C is found under P. A user linked to both P and C starts at 1,
            // which stays 1 if C's top task is not uploaded and becomes 2 if it is.
            for (int i = 0; i < entityKeys.Count; i++)
            {
                // The table is read from cache after the first call, so fetching it inside the
                // loop costs one load per task, period and area.
                IList<IDataRow> childEntity = null;
                IEntityTable table = GetEntityTable(taskId, period, areaCode);
                // GetChildRows gives only the direct children, so grandchildren of linked units
                // are not matched here.
                childEntity = table.GetChildRows(entityKeys[i]);
                for (int k = 0; k < childEntity.Count; k++)
                {
                    if (childEntity[k].EntityKey.ToString() == entityCode)
                    {
                        if (canBackFlag != 1)
                        {
                            canBackFlag = 2;
                            break;
                        }
                        else
                        {
                            if (!CheckEntityUploaded(ParentTask, period, areaCode, entityCode, forms))
                            {
                                canBackFlag = 1;
                                break;
                            }
                            else
                            {
                                canBackFlag = 2;
                                break;
                            }
                        }
                    }
                }
                // Only 2 ends the outer scan. For 0 or 1 the scan goes on to the next linked unit,
                // where a later match can still change the flag.
                if (canBackFlag == 2)
                {
                    break;
                }
            }
            return canBackFlag;
        }



        /// <summary>
        /// 获取指定单位所有上级单位Keys
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        private string[] GetAllParentsEntityKeys(int taskId, string period, string areaCode, string parentEntityKey)
        {
            // Finds the row by a linear scan of the cached tree. A key that is not in the tree
            // gives null.
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            IDataRow parentRow = null;
            for (int i = 0; i < table.Count; i++)
            {
                if (parentEntityKey == table[i].EntityKey.ToString())
                {
                    parentRow = table[i];
                    break;
                }
            }
            if (parentRow == null)
            {
                return null;
            }
            return table.GetParentsEntityKeyDataPath(parentRow);
        }

        /// <summary>
        /// 获取指定单位下所有的子级单位
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="parentEntityKey"></param>
        /// <returns></returns>
        private List<string> GetAllChileEntityKeys(int taskId, string period, string areaCode, string parentEntityKey)
        {
            // GetAllChildRows gives every level below the unit, not only its direct children.
            IList<IDataRow> childs = null;
            List<string> entityKeys = new List<string>();
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            childs = table.GetAllChildRows(parentEntityKey);
            for (int i = 0; i < childs.Count; i++)
            {
                entityKeys.Add(childs[i].EntityKey.ToString());
            }
            return entityKeys;
        }

        public IDataRow GetEntityRow(int taskId, string period, string areaCode, string entityKey, bool isParent)
        {
            List<string> entityKeys = new List<string>();
            // The linked units are used only by the isParent test below.
            Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, entityKeys);
            IList<IDataRow> childs = null;
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            childs = table.GetAllRows();
            IDataRow row = GetEntityRow(childs, entityKey);
            // With isParent, the row of the parent is returned only when the user is linked to it.
            // Otherwise the unit's own row is returned. An unknown key gives a null row, which
            // fails here.
            if (isParent && entityKeys.Contains(row.ParentEntityKey.ToString()))
            {
                row = GetEntityRow(childs, row.ParentEntityKey.ToString());
            }
            return row;
        }

        /// <summary>
        /// Linear scan with ordinal string comparison. It returns the first match, or null.
        /// </summary>
        private IDataRow GetEntityRow(IList<IDataRow> entityChild, string entityKey)
        {
            for (int i = 0; i < entityChild.Count; i++)
            {
                if (entityKey.Equals(entityChild[i].EntityKey.ToString()))
                {
                    return entityChild[i];
                }
            }
            return null;
        }

        private IEntityTable GetEntityTable(int taskId, string period, string areaCode)
        {
            // An empty area code is stored under "default" because a dictionary key cannot be
            // null. The query itself still receives the original areaCode.
            string areaKey = string.IsNullOrEmpty(areaCode) ? "default" : areaCode;
            if (EntityTableInCache(taskId, period, areaKey))
            {
                return _entityTableCache[taskId][period][areaKey];
            }
            List<string> periods = new List<string>();
            periods.Add(period);
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            TaskDefine task = viewCtl.QueryTaskDefine(taskId);
            // false selects the unit view, not the period view, among the task's master entities.
            int hbntViewId = GetEntityId(task, false);
            PeriodWrapper periodWrapper = new PeriodWrapper(period);
            EntityViewDefine define = GetEntityViewDefine(hbntViewId);
            // The tree is queried as of the date that ToDate derives from the period.
            IEntityQuery query = NewEntityQuery(_context, define, ToDate(periodWrapper));
            query.MasterKeys = new NameValueSet();
            EntityLoadMode loadMode = new EntityLoadMode();
            loadMode = EntityLoadMode.AllIncludeCss;
            query.LoadMode = loadMode;
            // This turns off the row filter that NewEntityQuery sets, so the cached table holds
            // every unit whatever the user's rights. The hierarchy walks (parents, children, root
            // rows) need the full tree, and rights are checked separately through DataAuthority.
            query.FilterRowByAuthority = false;
            query.DataAreaCode = areaCode;
            // EntityTableInCache has already created the task and period dictionaries as a side
            // effect, so this indexed assignment cannot throw KeyNotFoundException. Keep that call
            // before the assignment. The key is areaKey, not areaCode, so a null and an empty area
            // code share one cache slot.
            _entityTableCache[taskId][period][areaKey] = query.ExecuteReader(_context);
            return _entityTableCache[taskId][period][areaKey];
        }

        /// <summary>
        /// This does more than look up. It creates any missing task-level and period-level
        /// dictionaries before it reports whether the area entry exists, and GetEntityTable depends
        /// on that. It returns true only when a table is already cached for the exact task, period
        /// and area.
        /// </summary>
        private bool EntityTableInCache(int taskId, string period, string areaCode)
        {
            if (_entityTableCache == null)
            {
                _entityTableCache = new Dictionary<int, Dictionary<string, Dictionary<string, IEntityTable>>>();
            }
            if (!_entityTableCache.ContainsKey(taskId))
            {
                _entityTableCache[taskId] = new Dictionary<string, Dictionary<string, IEntityTable>>();
            }
            if (!_entityTableCache[taskId].ContainsKey(period))
            {
                _entityTableCache[taskId][period] = new Dictionary<string, IEntityTable>();
            }
            if (!_entityTableCache[taskId][period].ContainsKey(areaCode))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取任务中实体Id
        /// </summary>
        /// <param name="task"></param>
        /// <param name="isPeriod"></param>
        /// <returns></returns>
        private int GetEntityId(TaskDefine task, bool isPeriod)
        {
            int enTityId = 0;
            int periodId = 0;
            for (int i = 0; i < task.MasterEntitiesID.Length; i++)
            {
                // When several master entities match a kind, the last one wins. 0 means none was
                // found.
                if (IsPeriodView(_context, task.MasterEntitiesID[i]))
                {
                    periodId = task.MasterEntitiesID[i];
                }
                else
                {
                    enTityId = task.MasterEntitiesID[i];
                }
            }
            if (isPeriod)
            {
                return periodId;
            }
            return enTityId;
        }

        /// <summary>
        /// Looks up the view's table on each call and asks the data layer whether that table is a
        /// period entity.
        /// </summary>
        private bool IsPeriodView(IContext context, int viewId)
        {
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(context);
            return access.IsPeriodEntity(this.GetEntityViewDefine(viewId).TableID);
        }

        private DateTime ToDate(PeriodWrapper _PeriodWrapper)
        {
            DateTime LastestDate = _PeriodWrapper.GetLastestDate();
            // The start date is the one used to version the unit tree. A year period uses the
            // first day of the year of its latest date, and a quarter uses the first day of the
            // month of its latest date.
            if (_PeriodWrapper.Type == 1) // year
            {
                return new DateTime(LastestDate.Year, 1, 1);
            }
            else if (_PeriodWrapper.Type == 3) // month
            {
                return LastestDate.AddMonths(-2);
            }
            else if (_PeriodWrapper.Type == 4) // quarter
            {
                return new DateTime(LastestDate.Year, LastestDate.Month, 1);
            }
            else if (_PeriodWrapper.Type == 7) // half
            {
                return LastestDate.Subtract(new TimeSpan(6, 0, 0));
            }
            return LastestDate;
        }
        private EntityViewDefine GetEntityViewDefine(int viewId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewCtl = manager.GetEntityViewRuntimeController();
            EntityViewDefine define = entityViewCtl.QueryEntityView(viewId);
            return define;
        }
        /// <summary>
        /// Passes no row filter and -1, so the table's own task becomes the default task.
        /// </summary>
        private IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, DateTime QueryVersionDate)
        {
            return NewEntityQuery(context, entityViewDefine, QueryVersionDate, null, -1);
        }
        private IEntityQuery NewEntityQuery(IContext context, EntityViewDefine entityViewDefine, DateTime QueryVersionDate, string rowFilter, int taskId)
        {
            TableDefine _Table = GetTableDefine(entityViewDefine.TableID);
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            // Entity CSS is loaded only for tree tables.
            query.LoadEntityCss = _Table.Kind == TableKind.TreeEntityTable;
            query.MasterKeys = new NameValueSet();
            query.LoadMode = EntityLoadMode.AllIncludeCss;
            query.FilterRowByAuthority = true;
            query.EntityView = entityViewDefine;
            query.QueryVersionDate = QueryVersionDate;
            query.RowFilter = rowFilter;
            // taskId -1, used by the short overload, falls back to the table's own task.
            query.DefaultTaskId = taskId > 0 ? taskId : _Table.TaskId;
            return query;
        }
        private TableDefine GetTableDefine(int tableId)
        {
            IDataDefinitionsManager manager = DataDefinitionsManagerFactory.NewInstance();
            IDataDefinitionsRuntimeController ctl = manager.GetRuntimeController();
            return ctl.QueryTableDefine(tableId);
        }
        /// <summary>
        /// Checks the given unit's entry in ParentTask, whatever task the caller is working on.
        /// </summary>
        private bool IsChildEntityUploaded(string period, string areaCode, string childEntityCode, int[] forms)
        {
            return CheckEntityUploaded(ParentTask, period, areaCode, childEntityCode, forms);
        }
        /// <summary>
        /// Worked example: forms 10 and 11 have codes A and B. If the target task has only form 20,
        /// coded A and titled T, the result is [20] and formsTitle is "T;".
        /// </summary>
        private int[] GetFormsInTask(int taskId, int[] forms, out string formsTitle)
        {
            formsTitle = "";
            // Null stays null, so the cascaded return is a whole-task return.
            if (forms == null)
            {
                return null;
            }
            List<int> newForms = new List<int>();
            IRunTimeViewController viewCtl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            foreach (var form in forms)
            {
                FormDefine oldForm = viewCtl.QueryFormById(form);
                // Forms are mapped by code into the target task. Forms with no code match are
                // dropped, and each kept title is added with a trailing ';'.
                var newform = viewCtl.QueryFormByCodeInTask(taskId, oldForm.Code);
                if (newform != null)
                {
                    newForms.Add(newform.ID);
                    formsTitle += newform.Title + ";";
                }
            }
            return newForms.ToArray();
        }
        /// <summary>
        /// 格式化退会意见
        /// 0为退会意见；1为审核意见
        /// </summary>
        /// <param name="comment"></param>
        /// <returns></returns>
        private string[] FormatComment(string comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                // Empty or null input gives two empty parts.
                return new string[] { "", "" };
            }
            string hdyj = "";
            // LastIndexOf is used so that only the final marker splits the text. Anything before
            // it is the return opinion, and anything after it is the suggested-forms text.
            int postion = comment.LastIndexOf("建议" + StaticName.Return + "表单：");
            if (postion == 0)
            {
                // The marker starts the comment, so there is no return opinion and everything
                // after it is the suggestion. The fixed offset of seven must equal the marker's
                // length, so change the marker and this offset together.
                hdyj = comment.Substring(7, comment.Length - 7);
                return new string[] { "", hdyj };
            }
            if (postion > 0)
            {
                // Worked example: with the marker at position 10 in a 30-character comment,
                // characters 17 to 29 become the suggestion and characters 0 to 9 become the
                // opinion.
                hdyj = comment.Substring(postion + 7, comment.Length - postion - 7);
                comment = comment.Substring(0, postion);
                return new string[] { comment, hdyj };
            }
            // Without the marker, the whole text is the return opinion.
            return new string[] { comment, "" };
        }

        /// <summary>
        /// 指定子级单位，批量将其上级单位全部退会
        /// </summary>
        /// <param name="period"></param>
        /// <param name="childEntityKey"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool SendBackChildEntity(int taskId, string period, string areaCode, string childEntityKey, string comment, int[] forms)
        {
            try
            {
                IList<IDataRow> childs = null;
                // For form returns, the unit's whole-task state is checked first. A unit whose
                // task is uploaded or confirmed cannot have single forms returned.
                RolDataState canBackState = DataUploadManager.Instance.GetCurrentState(taskId, 0, period, areaCode, childEntityKey);
                if (forms != null && forms.Length > 0)
                {
                    if (canBackState == RolDataState.Uploaded ||
                        canBackState == RolDataState.Confirmed)
                    {
                        throw new Exception("单位已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                    }
                }
                // An unknown unit key leaves pRow null, and reading its parent key below then
                // throws.
                IEntityTable table = GetEntityTable(taskId, period, areaCode);
                childs = table.GetAllRows();
                var pRow = GetEntityRow(childs, childEntityKey);
                // Used only for its title in the messages below.
                TaskDefine define = GetTaskDefine(SubParentTask);
                // A root unit has no parent key, and then every parent-upload check below is
                // skipped.
                string pEntityKey = pRow.ParentEntityKey == null ? null : pRow.ParentEntityKey.ToString();

                if (!string.IsNullOrEmpty(pEntityKey))
                {
                    //父级上级上传了，子级不能退
                    if (CheckEntityUploaded(taskId, period, areaCode, pEntityKey, forms))
                    {
                        throw new Exception("上级单位此任务或对应表单已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                    }
                    // With RejectWithParent, a business-task return is also blocked when the
                    // parent has uploaded the collecting task or its forms.
                    if (taskId != ParentTask && taskId != SubParentTask && !string.IsNullOrEmpty(pEntityKey) && RejectWithParent)
                    {
                        if (CheckEntityUploaded(SubParentTask, period, areaCode, pEntityKey, forms))
                        {
                            throw new Exception("上级单位" + define.Title + "或对应表单已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                        }
                    }
                }
                // On ParentTask, a user cannot return a unit they are linked to unless that unit
                // is a root of the tree.
                if (taskId == ParentTask)
                {
                    var haveEntityKeys = new List<string>();
                    Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, haveEntityKeys);
                    bool isRootRow = IsRootRow(taskId, period, areaCode, childEntityKey);
                    if (haveEntityKeys.Contains(childEntityKey) && !isRootRow)
                    {
                        throw new Exception("禁止" + StaticName.Return + "当前任务！请与管理员联系。");
                    }
                }
                if (forms != null && forms.Length > 0 && !string.IsNullOrEmpty(pEntityKey))
                {
                    // Collecting forms of the parent are checked separately. If they are all
                    // uploaded, the child's forms cannot be returned.
                    int[] gatherForms = GetGatherForms(taskId, forms.ToList());
                    if (CheckFormsUploaded(taskId, period, areaCode, pEntityKey, gatherForms))
                    {
                        throw new Exception("上级单位此任务中相关汇总类表单已" + StaticName.Upload + "，无法" + StaticName.Return +
                            "！请检查。");
                    }
                    if (taskId != ParentTask && taskId != SubParentTask && taskId != ParentTask && RejectWithParent)
                    {
                        if (CheckFormsUploaded(SubParentTask, period, areaCode, pEntityKey, gatherForms))
                        {
                            throw new Exception("上级单位" + define.Title + "中相关汇总类表单已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                        }
                    }
                }
                //获取退回原因
                string[] newComment = FormatComment(comment);
                // A child task's return cascades first to ParentTask, when it is uploaded there,
                // and then to the collecting task under RejectWithParent. Both cascades run
                // without the caller's rights.
                if (taskId != ParentTask)
                {
                    string fTitle = "";
                    if (IsChildEntityUploaded(period, areaCode, childEntityKey, forms))
                    {
                        SendBackTaskWithForm(ParentTask, period, areaCode, childEntityKey, pEntityKey, newComment[0],
                            GetFormsInTask(ParentTask, forms, out fTitle), false, false);
                        _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                            Definitions.LogKind.CaltaFen_ROL_UI_DataEntry, "级联" + StaticName.Return,
                            "单位(" + ((IResItem)pRow).Title + "【" + childEntityKey + "】)被级联退回，时期：" + period +
                            (string.IsNullOrEmpty(fTitle) ? "" : "；表单：" + fTitle),
                            Context.GetRolContext(_context).UserID, "数据录入", ParentTask, areaCode));
                    }
                    if (RejectWithParent && taskId != SubParentTask)
                    {
                        SendBackTaskWithForm(SubParentTask, period, areaCode, childEntityKey, pEntityKey, newComment[0],
                            GetFormsInTask(SubParentTask, forms, out fTitle), false, false);
                        _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                            Definitions.LogKind.CaltaFen_ROL_UI_DataEntry, "级联退回",
                            "单位(" + ((IResItem)pRow).Title + "【" + childEntityKey + "】)被级联退回，时期：" + period +
                            (string.IsNullOrEmpty(fTitle) ? "" : "；表单：" + fTitle),
                            Context.GetRolContext(_context).UserID, "数据录入", SubParentTask, areaCode));
                    }
                }
                string newFromTitle = "";
                // The unit's own task is returned last, with the caller's rights and with
                // suggestion tracking.
                SendBackTaskWithForm(taskId, period, areaCode, childEntityKey, pEntityKey, newComment[0], forms, true, true);
                if (forms != null && forms.Length > 0)
                {
                    // The titles of the given forms, each ending in ';', go into the log entry.
                    IRunTimeViewController viewCtl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    foreach (var form in forms)
                    {
                        FormDefine f = viewCtl.QueryFormById(form);
                        newFromTitle += f.Title + ";";
                    }


                }
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                            Definitions.LogKind.CaltaFen_ROL_UI_DataEntry, "退回",
                            "单位(" + ((IResItem)pRow).Title + "【" + childEntityKey + "】)被退回，时期：" + period +
                            (string.IsNullOrEmpty(newFromTitle) ? "" : "；表单：" + newFromTitle),
                            Context.GetRolContext(_context).UserID, "数据录入", taskId, areaCode));
                // The suggestion is saved only for a whole-unit return, meaning forms is null.
                // Because of that condition, the forms argument passed here is always null.
                if (forms == null && !string.IsNullOrEmpty(newComment[1]))
                {
                    WriteSuggestRejectForms(taskId, period, areaCode, childEntityKey, newComment[1], forms);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 记录审计回退表单名称
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="childEntityKey"></param>
        /// <param name="comment"></param>
        /// <param name="forms"></param>
        private void WriteSuggestRejectForms(int taskId, string period, string areaCode, string childEntityKey, string comment, int[] forms)
        {
            try
            {
                // Any failure while storing the suggestion is swallowed, so a failed write never
                // undoes a return that has already been made.
                DataUploadManager.ExtendInstance.ForceInsertDataStateInformation(taskId, period, areaCode, childEntityKey,
                                            0, 1, comment);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 查找已经上报的归集类表单
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="uploadedForms"></param>
        private void UploadedGatherForms(int taskId, string period, string areaCode, string entityKey, int[] forms, ref List<int> uploadedForms)
        {
            // The list is created when null, and results are appended to it.
            if (uploadedForms == null)
            {
                uploadedForms = new List<int>();
            }
            // forms is non-null here, because the only caller runs this inside its forms != null
            // branch.
            int[] gatherForms = GetGatherForms(taskId, GetForms(forms));
            var states = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, entityKey, gatherForms);
            for (int i = 0; i < states.Count; i++)
            {
                if (states[i] == RolDataState.Uploaded || states[i] == RolDataState.Confirmed)
                {
                    // The states line up with gatherForms by index. This assumes GetGatherForms
                    // returned non-null, meaning at least one collecting form matched.
                    uploadedForms.Add(gatherForms[i]);
                }
            }
        }


        /// <summary>
        /// hasRight selects the caller's rights or the always-pass judge, and isCheckSuggest turns
        /// on the suggestion-token update. parentEntityKey is passed only to SendMobileMsg.
        /// </summary>
        private void SendBackTaskWithForm(int taskId, string period, string areaCode, string entityKey, string parentEntityKey, string comment, int[] forms, bool hasRight, bool isCheckSuggest)
        {
            // A whole-task upload is rejected first, without forms. The form-level block below
            // then still runs for by-form submission, so both levels can be cleared in one call.
            if (CheckEntityUploaded(taskId, period, areaCode, entityKey, null))
            {
                RejectTask(taskId, period, areaCode, entityKey, comment, null, hasRight);
                // Null forms make SendMobileMsg notify the users who can upload the whole unit.
                SendMobileMsg(taskId, entityKey, parentEntityKey, areaCode, period, taskId, null);
            }
            // The per-form path runs only when the task is submitted by form and forms were given.
            // For whole-unit submission, the task-level reject above is all that happens.
            if (IsSubmitByForm(taskId, period, entityKey) && forms != null)
            {
                var taskStates = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, entityKey, forms);
                List<int> uploadedForms = new List<int>();
                // GetFormsState returns states in the same order as the forms array. Only the
                // forms already uploaded or confirmed are rejected, which avoids a reject on a
                // form that is not submitted.
                for (int i = 0; i < taskStates.Count; i++)
                {
                    if (taskStates[i] == RolDataState.Uploaded || taskStates[i] == RolDataState.Confirmed)
                    {
                        uploadedForms.Add(forms[i]);
                    }
                }
                if (uploadedForms.Count > 0)
                {
                    var _rejectForms = uploadedForms.ToArray();
                    RejectTask(taskId, period, areaCode, entityKey, comment, _rejectForms, hasRight);
                    if (isCheckSuggest)
                    {
                        //更新退回错误
                        UpdateSuggestRejectForm(taskId, period, areaCode, entityKey, _rejectForms);

                    }
                    //发送手机短信
                    SendMobileMsg(taskId, entityKey, parentEntityKey, areaCode, period, taskId, _rejectForms);
                }
                //找到已经上报的归集类表单
                uploadedForms = new List<int>();
                // The collecting forms related to the given forms are rejected in a second pass,
                // always without the caller's rights (hasRight false), so the virtual judge is
                // used.
                UploadedGatherForms(taskId, period, areaCode, entityKey, forms, ref uploadedForms);
                if (uploadedForms.Count > 0)
                {
                    var _rejectForms = uploadedForms.ToArray();
                    RejectTask(taskId, period, areaCode, entityKey, comment, _rejectForms, false);
                    if (isCheckSuggest)
                    {
                        UpdateSuggestRejectForm(taskId, period, areaCode, entityKey, _rejectForms);
                    }
                    //发送手机短信
                    SendMobileMsg(taskId, entityKey, parentEntityKey, areaCode, period, taskId, _rejectForms);

                }
            }
        }

        /// <summary>
        /// 更新建议退回的表单
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        private void UpdateSuggestRejectForm(int taskId, string period, string areaCode, string entityKey,
           int[] forms)
        {
            if (forms == null)
            {
                return;
            }
            // The arguments 0 and 1 select the same state-information slot that
            // WriteSuggestRejectForms writes and GetTaskStatus reads, so all three must stay in
            // step.
            var form = DataUploadManager.ExtendInstance.GetDataStateInformation(taskId,
                period, areaCode, entityKey, 0, 1);
            if (string.IsNullOrEmpty(form))
            {
                return;
            }
            bool isChanged = false;
            foreach (var f in forms)
            {
                // Suggested forms are stored as ";id;" tokens. The surrounding semicolons stop id
                // 12 from matching inside 112.
                string temp = string.Format(";{0};", f);
                if (form.IndexOf(temp) >= 0)
                {
                    isChanged = true;
                    // Marking a token as ";idD;" keeps it in the list but stops it matching ";id;"
                    // again. This is the same check GetTaskStatus uses to decide IsNeedBack.
                    form = form.Replace(temp, string.Format(";{0}D;", f));
                }
            }
            // The record is rewritten only when at least one token changed, which avoids a
            // needless state write.
            if (isChanged)
            {
                DataUploadManager.ExtendInstance.ForceInsertDataStateInformation(taskId,
                                                                                  period, areaCode, entityKey, 0, 1, form);
            }
            return;
        }

        /// <summary>
        /// 获取表单列表
        /// </summary>
        /// <param name="forms"></param>
        /// <returns></returns>
        private List<FormDefine> GetForms(int[] forms)
        {
            // Forms without a definition are skipped. A null array throws.
            List<FormDefine> formDefines = new List<FormDefine>();
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            for (int i = 0; i < forms.Length; i++)
            {
                FormDefine form = viewCtl.QueryFormById(forms[i]);
                if (form != null)
                {
                    formDefines.Add(form);
                }
            }
            return formDefines;
        }

        private void RejectTask(int taskId, string period, string areaCode, string childEntityKey, string comment, int[] forms, bool hasRights)
        {
            bool formUpLoad = IsSubmitByForm(taskId, period, childEntityKey);
            // Read on each call for the task's GatherBeforeUpload option.
            var dataOptions = new CaltaFen.ROL.DataAccess.DataOptions(taskId);
            // This is a whole-unit reject when no forms are given, when the list is empty, or when
            // the task is not submitted by form. Form ids are ignored in the last case.
            if (forms == null || forms.Count() == 0 || !formUpLoad)
            {
                // With hasRights the caller's own permissions apply. Otherwise a VirtualAuthJudge
                // whose callback UploadParam always returns Pass is used.
                if (hasRights)
                {
                    // Form 0 stands for the whole unit.
                    DataUploadManager.Instance.Reject(_context, taskId, 0, period, areaCode, childEntityKey, comment);
                }
                else
                {
                    VirtualAuthJudge judge = new VirtualAuthJudge(UploadParam);
                    // The two Reject overloads order their arguments differently. The rights
                    // version takes the form id before the period, and the judge version takes it
                    // after the unit key.
                    DataUploadManager.Instance.Reject(_context, taskId, period, areaCode, childEntityKey, 0, comment, judge);
                }
                // Gather logs are cleared only for whole-unit submission when the task needs
                // gathering before upload, so the unit must be gathered again before its next
                // upload.
                if (!formUpLoad && dataOptions.GatherBeforeUpload)
                {
                    GatherLog.SetUnGathered(_context, taskId, period, areaCode, childEntityKey);
                }
            }
            else
            {
                for (int i = 0; i < forms.Length; i++)
                {
                    if (hasRights)
                    {
                        DataUploadManager.Instance.Reject(_context, taskId, forms[i], period, areaCode, childEntityKey, comment);
                    }
                    else
                    {

                        VirtualAuthJudge judge = new VirtualAuthJudge(UploadParam);
                        DataUploadManager.Instance.Reject(_context, taskId, period, areaCode, childEntityKey, forms[i], comment, judge);
                    }
                }
                // In the per-form branch, the gather log is cleared for exactly the rejected
                // forms.
                if (dataOptions.GatherBeforeUpload)
                {
                    GatherLog.SetUnGathered(_context, taskId, period, areaCode, childEntityKey, forms);
                }
            }

        }
        /// <summary>
        /// 退回时清空子级汇总记录
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        public void RemoveEntityGatherLog(int taskId, string period, string areaCode, string entityKey, int[] forms)
        {
            // Clears the gather record of the unit's parent, for the whole task or for the given
            // forms. Units not in the tree, and root units, change nothing.
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            IList<IDataRow> childs = table.GetAllRows();
            var pRow = GetEntityRow(childs, entityKey);
            if (pRow == null)
            {
                return;
            }
            // Root units have no parent gather log to clear.
            if (pRow.ParentEntityKey == null || string.IsNullOrEmpty(pRow.ParentEntityKey.ToString()))
            {
                return;
            }
            if (forms == null)
            {
                GatherLog.SetUnGathered(_context, taskId, period, areaCode, pRow.ParentEntityKey.ToString());
            }
            else
            {
                GatherLog.SetUnGathered(_context, taskId, period, areaCode, pRow.ParentEntityKey.ToString(), forms);
            }
        }

        /// <summary>
        /// True when the return may proceed. That is the case when there is no parent, when the
        /// task is ParentTask, or when the parent's ParentTask (or its forms) is not uploaded.
        /// </summary>
        private bool CanReturnUnderParent(int taskId, string period, string areaCode, string parentEntityKey, int[] forms)
        {
            if (String.IsNullOrEmpty(parentEntityKey))
            {
                return true;
            }
            if (taskId == ParentTask)
            {
                return true;
            }
            if (!IsChildEntityUploaded(period, areaCode, parentEntityKey, forms))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 指定子级任务，将其上级单位对应任务批量退会
        /// </summary>
        /// <param name="period"></param>
        /// <param name="childEntityKey"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool SendBackChildTask(int taskId, string period, string areaCode, string childEntityKey, string parentEntityKey, int topTask, string comment, int[] forms)
        {
            try
            {
                // The last element of the parent path is taken to be the immediate parent, and the
                // last element of its own path the grandparent. GetAllParentsEntityKeys returns
                // null for an unknown key, which is not guarded here.
                string[] parents = GetAllParentsEntityKeys(taskId, period, areaCode, childEntityKey);
                bool canBack = true;
                string parent = "";
                // An unknown child makes parents null, so this line throws and the exception is
                // rewrapped below.
                if (parents.Length > 0)
                {
                    string lastParent = parents[parents.Length - 1];
                    // CanReturnUnderParent returns false only when the parent's ParentTask entry
                    // (or its given forms) is uploaded. It returns true for a missing parent or for
                    // ParentTask itself.
                    if (!CanReturnUnderParent(taskId, period, areaCode, lastParent, forms))
                    {
                        throw new Exception("上级总任务或上级归集任务已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                    }
                    // The same lookup one level up. An unknown parent makes pp null, and the
                    // Length test below then throws.
                    string[] pp = GetAllParentsEntityKeys(taskId, period, areaCode, lastParent);
                    string llastParent = "";
                    if (pp.Length > 0)
                    {
                        llastParent = pp[pp.Length - 1];
                        // An uploaded grandparent blocks the whole return, which then ends with
                        // the multi-level error below. The parent is still rejected first only
                        // when the grandparent is clear.
                        if (CheckEntityUploaded(taskId, period, areaCode, llastParent, forms))
                        {
                            canBack = false;
                        }
                        parent = llastParent;
                    }
                    if (canBack)
                    {
                        // The parent is returned with the grandparent as parentEntityKey and
                        // without suggestion tracking.
                        SendBackTaskWithForm(taskId, period, areaCode, lastParent, parent, comment, forms, true, false);
                    }
                }
                if (canBack)
                {
                    string fTitle = "";
                    //表单操作
                    SendBackTaskWithForm(taskId, period, areaCode, childEntityKey, parentEntityKey, comment, forms, true, true);
                    // With RejectWithParent on, a child task's return also cascades to the
                    // collecting task, using the forms there that share codes with the given
                    // forms.
                    if (RejectWithParent && taskId != SubParentTask && taskId != ParentTask)
                    {
                        SendBackTaskWithForm(SubParentTask, period, areaCode, childEntityKey, parentEntityKey, comment, GetFormsInTask(SubParentTask, forms, out fTitle), false, false);
                    }
                    if (taskId != ParentTask)
                    {
                        // The top task is cascaded last, after the collecting task, using the top
                        // task's forms matched by code.
                        SendBackTaskWithForm(ParentTask, period, areaCode, childEntityKey, parentEntityKey, comment, GetFormsInTask(ParentTask, forms, out fTitle), false, false);
                    }
                    return true;
                }
                // Reached only when the grandparent has uploaded, since canBack is set to false
                // nowhere else.
                throw new Exception("上级单位多级已" + StaticName.Upload + "，无法" + StaticName.Return + "");
            }
            catch (Exception ex)
            {
                // The exception is rewrapped with its message only, so the caller sees the text
                // but not the original exception type.
                throw new Exception(ex.Message);
            }
        }


        /// <summary>
        /// Form-level submission is SubmitEntityByForm or Select. Everything else is whole-unit
        /// submission.
        /// </summary>
        private static bool IsSubmitByForm(int taskId, string period, string entityKey)
        {
            UploadFlowJudger.UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(taskId, period, entityKey);
            switch (type)
            {
                case UploadFlowJudger.UploadFlowType.SubmitEntityByForm:
                case UploadFlowJudger.UploadFlowType.Select:
                    return true;
                case UploadFlowJudger.UploadFlowType.SubmitEntity:
                case UploadFlowJudger.UploadFlowType.SelectAndUploadEntity:
                default:
                    return false;
            }
        }

        /// <summary>
        /// Select counts both as by-form and as by-user upload.
        /// </summary>
        private bool IsUploadByUser(int taskId, string period, string entityKey)
        {
            UploadFlowJudger.UploadFlowType type = DataUploadManager.Instance.JudgeUploadType(taskId, period, entityKey);
            switch (type)
            {
                case UploadFlowJudger.UploadFlowType.SubmitEntity:
                case UploadFlowJudger.UploadFlowType.Select:
                case UploadFlowJudger.UploadFlowType.SelectAndUploadEntity:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Every exception in here is caught and dropped, so a failed notice never stops the return
        /// that called it.
        /// </summary>
        private void SendMobileMsg(int taskId, string entityKey, string parentEntityKey, string areaCode, string period, int parentTask, int[] forms)
        {
            try
            {
                IRunTimeViewController viewCtl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                TaskDefine define = viewCtl.QueryTaskDefine(taskId);
                TaskDefine pTask = viewCtl.QueryTaskDefine(parentTask);
                List<string> errUsers = new List<string>();
                List<string> noUsers = new List<string>();
                List<string> okUsers = new List<string>();
                System.Collections.IList users = null;
                // With no forms, users who can upload the whole unit are notified. Otherwise,
                // users who can upload any of the given forms are notified.
                if (forms == null)
                {
                    users = ActorManage.ActorManagerAuth.FindUsersCanUploadEntity(taskId, period, entityKey, areaCode);
                }
                else
                {
                    users = ActorManage.ActorManagerAuth.FindUsersCanUploadForms(taskId, period, entityKey,
                                                                                 forms.ToList(), areaCode);
                }
                if (users == null)
                {
                    return;
                }
                // With isParent false, an unknown key just gives null, which the title lines below
                // handle.
                var row = GetEntityRow(taskId, period, areaCode, entityKey, false);
                string entityTitle = row == null ? "上报" : ((IResItem)row).Title;
                string cTitle = row == null ? "录入" : ((IResItem)row).Title;
                // This lookup changes row, but its title is not used.
                if (parentEntityKey != null)
                {
                    row = GetEntityRow(taskId, period, areaCode, parentEntityKey, false);
                    string pTitle = row == null ? "录入" : ((IResItem)row).Title;
                }
                string mesError = "";
                var sender = MsgSendingManager.MsgSendingManager.GetMsgSenderInstance(MsgSendingManager.MsgSendingType.SMS);
                // A missing sender is only recorded in mesError. The DoSend call below then fails
                // inside its try, and the log entry in finally records both.
                if (sender == null)
                {
                    mesError += "程序未找到可用短信服务组件（DLL），请联系管理员！";
                }
                var users2 = new List<KeyValuePair<int, string>>();

                // The message names the current user as sender, uses the task title as module and
                // title, and carries the configured operator setting in ExtParam.
                var msged = new MsgSendingManager.MsgBaseParam()
                {
                    CurrentUserId = Context.GetRolContext(_context).UserID,
                    DataArea = areaCode,
                    ModuleName = define.Title,
                    MsgTitle = define.Title,
                    Peroid = period,
                    TaskId = taskId,
                    ExtParam = new Dictionary<string, string>()
                    {
                        {"SendMessageOperator", DataOptions.SendMessageOperator}//退回操作
                    }
                };
                // The acting user is skipped. Users with no mobile number are only reported back
                // and are not sent anything.
                foreach (IUser u in users)
                {
                    if (u.Key == Context.GetRolContext(_context).UserID)
                    {
                        continue;
                    }
                    if (!String.IsNullOrEmpty(u.MobilePhone))
                    {
                        // Each recipient is paired with the task title.
                        users2.Add(new KeyValuePair<int, string>(u.Key, define.Title));
                    }
                    else
                    {
                        noUsers.Add(u.Title);
                    }
                }
                try
                {
                    sender.DoSend(_context, users2, msged);
                }
                catch (Exception ex)
                {
                    mesError += ex.Message;
                }
                finally
                {
                    if (!String.IsNullOrEmpty(mesError))
                    {
                        LogInfo log = LogUtils.NewLogInfo(
                            Definitions.LogKind.CaltaFen_ROL_UI_DataEntry, define.Title,
                            mesError, Context.GetRolContext(_context).UserID, "UploadPlugin");
                        _context.LogOutsideTransaction(log);
                    }
                    if (MobileMsg == null)
                    {
                        MobileMsg = new List<string>();
                    }
                    // One line is added per call. errUsers and okUsers are never filled, so only
                    // the users without a number can appear.
                    MobileMsg.Add((noUsers.Count > 0 ? "未填手机用户：" + string.Join(";", noUsers.ToArray()) + ";<br/> " : "") +
                                  (errUsers.Count > 0
                                       ? "未发送成功用户：" + string.Join(";", errUsers.ToArray()) + ";<br/>"
                                       : "") + (okUsers.Count > 0 ? " 发送成功用户：" + string.Join(";", okUsers.ToArray()) : ""));

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Always returns Pass. Any operation judged through it therefore skips the normal
        /// authority check.
        /// </summary>
        private VirtualAuthJudgeResult UploadParam(object param)
        {
            return VirtualAuthJudgeResult.Pass;
        }

        /// <summary>
        /// 指定子级任务，将其上级单位对应任务批量退会
        /// </summary>
        /// <param name="period"></param>
        /// <param name="childEntityKey"></param>
        /// <param name="comment"></param>
        /// <returns></returns>
        public bool SendBackChildEntityTask(int taskId, string period, string areaCode, string childEntityKey, string comment, int[] forms)
        {
            // Unlike SendBackChildTask, this delegates each step to SendBackChildTask, so the
            // ancestor checks run again for every step.
            try
            {
                string[] parents = GetAllParentsEntityKeys(taskId, period, areaCode, childEntityKey);
                bool canBack = true;
                string parent = "";
                // An unknown unit makes parents null, so this test throws and the catch rewraps
                // the exception.
                if (parents.Length > 0)
                {
                    string lastParent = parents[parents.Length - 1];
                    if (!CanReturnUnderParent(taskId, period, areaCode, lastParent, forms))
                    {
                        throw new Exception("上级总任务或上级归集任务已" + StaticName.Upload + "，无法" + StaticName.Return + "！请检查。");
                    }
                    string[] pp = GetAllParentsEntityKeys(taskId, period, areaCode, lastParent);
                    string llastParent = "";
                    if (pp.Length > 0)
                    {
                        llastParent = pp[pp.Length - 1];
                        if (CheckEntityUploaded(taskId, period, areaCode, llastParent, forms))
                        {
                            canBack = false;
                        }
                        parent = llastParent;
                    }
                    // The parent is returned first, through its own SendBackChildTask, only if it
                    // is uploaded and the grandparent is not. Otherwise the parent becomes the
                    // parentEntityKey used for the SMS lookups.
                    if (CheckEntityUploaded(taskId, period, areaCode, lastParent, forms) && canBack != false)
                    {
                        // The parent is returned on its own first, with the grandparent as its
                        // parent key.
                        SendBackChildTask(taskId, period, areaCode, lastParent, parent, ParentTask, comment, forms);
                    }
                    else
                    {
                        parent = lastParent;
                    }
                }
                if (canBack)
                {
                    // When the child's ParentTask is uploaded, it is returned before the task
                    // itself, so the parent task never stays uploaded over a returned child task.
                    if (taskId != ParentTask && IsChildEntityUploaded(period, areaCode, childEntityKey, forms))
                    {
                        // Worked example for a chain G, P, C: if P is uploaded and G is not, P is
                        // returned first and parent stays G, so C's calls below get G as their
                        // parent key. If P is not uploaded, parent is P.
                        SendBackChildTask(ParentTask, period, areaCode, childEntityKey, parent, ParentTask, comment, forms);
                    }
                    // The task itself is returned last.
                    SendBackChildTask(taskId, period, areaCode, childEntityKey, parent, ParentTask, comment, forms);
                    return true;
                }
                throw new Exception("上级单位多级已" + StaticName.Upload + "，无法" + StaticName.Return + "");
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        private bool CheckEntityUploaded(int taskId, string period, string areaCode, string childEntityKey, int[] forms)
        {
            //任务上报
            bool isSubmited = false;
            // An uploaded or confirmed task counts as uploaded whatever forms are given. The form
            // states are consulted only when the task itself is not uploaded.
            var taskState = DataUploadManager.Instance.GetEntityState(taskId, period, areaCode, childEntityKey, null);
            if (taskState == RolDataState.Uploaded || taskState == RolDataState.Confirmed)
            {
                isSubmited = true;
            }
            if (isSubmited)
            {
                return true;
            }
            //表单上报
            if (forms != null && forms.Length > 0)
            {
                isSubmited = CheckFormsUploaded(taskId, period, areaCode, childEntityKey, forms);
            }
            return isSubmited;
        }

        private bool CheckFormsUploaded(int taskId, string period, string areaCode, string childEntityKey, int[] forms)
        {
            if (forms == null)
            {
                return false;
            }
            var states = DataUploadManager.Instance.GetFormsState(taskId, period, areaCode, childEntityKey, forms);
            // True only when every requested form is uploaded or confirmed. A non-null empty array
            // gives 0 == 0, which is true.
            int onlyUploadNum = states.Where(statu => statu == RolDataState.Uploaded).Count() + states.Where(statu => statu == RolDataState.Confirmed).Count();
            return onlyUploadNum == states.Count;
        }
        #region 检查父级是否已上报

        /// <summary>
        /// 检查父级是否已上报
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <returns>true 父级已上报；false 父级未上报</returns>
        public bool CheckParentUploaded(int taskId, string period, string areaCode, string entityKey, int[] forms = null)
        {
            // Only the immediate parent and the grandparent are checked, not the full ancestor
            // chain.
            string[] parents = GetAllParentsEntityKeys(taskId, period, areaCode, entityKey);
            // parents is null for an unknown unit, and this test then throws.
            if (parents.Length > 0)
            {
                string lastParent = parents[parents.Length - 1];
                if (CheckEntityUploaded(taskId, period, areaCode, lastParent, forms))
                {
                    return true;
                }
                string[] pp = GetAllParentsEntityKeys(taskId, period, areaCode, lastParent);
                if (pp.Length > 0)
                {
                    string llastParent = pp[pp.Length - 1];
                    if (CheckEntityUploaded(taskId, period, areaCode, llastParent, forms))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion
        #region 获取父任务状态
        /// <summary>
        /// 获取父任务状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        public string GetParentTaskStatus(int taskId, string period, string areaCode, string entityKey)
        {
            string pTitle = string.Empty;
            // Returns an empty string when no ParentTask is configured, for ParentTask itself, and
            // for non-flow tasks.
            if (CanUploadControl && taskId != ParentTask)
            {
                IDictionary<string, string> nonInFlowTasks = GetNonInFlowTasks();

                IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
                IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
                TaskDefine define1 = viewCtl.QueryTaskDefine(taskId);
                if (nonInFlowTasks.ContainsKey(define1.TaskSign))
                {
                    return string.Empty;
                }
                TaskDefine pDefine = viewCtl.QueryTaskDefine(ParentTask);
                pTitle = pDefine.Title;
                var state = DataUploadManager.Instance.GetEntityState(ParentTask, period, areaCode, entityKey, null);
                pTitle = pTitle + "(" + GetStatusString(state) + ")";
            }
            return pTitle;
        }

        private string GetStatusString(RolDataState state)
        {
            string stateStr = "";
            // States not listed give an empty label.
            switch (state)
            {
                case RolDataState.None:
                    stateStr = "未" + StaticName.Upload;
                    break;
                case RolDataState.Uploaded:
                    stateStr = "已" + StaticName.Upload;
                    break;
                case RolDataState.Confirmed:
                    stateStr = "已" + StaticName.Confirm;
                    break;
                case RolDataState.Rejected:
                    stateStr = "已" + StaticName.Return;
                    break;
            }
            return stateStr;
        }
        #endregion
        #region 判断是否有某些操作权限
        public bool CanUpload(int taskId, string period, string areaCode, INameValueProvider entityKey, int form)
        {
            // A non-zero form is checked with form code 3. Otherwise the unit is checked with code
            // 5 in the task.
            if (form != 0)
            {
                return DataAuthority.CanOperateForm(_context, form, 3);
            }
            //上传
            return DataAuthority.CanOperateEntitys(_context, areaCode, entityKey, 5, taskId);
        }

        #endregion
        #region 任务上报状态
        public void UpdateTaskStatus(int currentTask, IDictionary<string[], IList<TaskUploadStatus>> taskUploadStates, string period, string areaCode,
               string entityKey, string currentEntityKey, int id, bool isTask, RolDataState state, string comment, out int[] records)
        {
            // The caller gets the same array through records. Slot 0 is never written here. Slots
            // 1 and 2 both count cascaded parent-task and collecting-task rejections.
            int[] record = new int[3];
            records = record;
            string[] st = null;
            // The dictionary is keyed by string arrays, which compare by reference, so the entry
            // has to be found by scanning for element 0. When no entry matches, nothing is changed
            // and all records stay 0.
            foreach (string[] ss in taskUploadStates.Keys)
            {
                // Element 0 of each key is the unit key, as GetTaskStatus builds it.
                if (ss[0] == entityKey)
                {
                    st = ss;
                    break;
                }
            }
            if (st == null)
            {
                return;
            }
            bool flag = false;
            bool breakAll = false;
            // The matched unit's status list is changed in place, so the caller's dictionary shows
            // the new states.
            for (int i = 0; i < taskUploadStates[st].Count; i++)
            {
                if (isTask)
                {
                    // When a child task is rejected, an uploaded or confirmed collecting-task row
                    // is also shown as rejected, mirroring the server-side cascade in
                    // SendBackChildTask.
                    if (id != SubParentTask && id != ParentTask && taskUploadStates[st][i].Task.ID == SubParentTask)
                    {
                        if ((taskUploadStates[st][i].Status == RolDataState.Confirmed || taskUploadStates[st][i].Status == RolDataState.Uploaded) &&
                            state == RolDataState.Rejected)
                        {
                            SetStatus(taskUploadStates[st][i], state, currentTask, period, areaCode, entityKey, currentEntityKey, true, comment);
                            record[1] += 1;
                            record[2] += 1;
                        }
                    }
                    // Any task other than ParentTask also cascades a rejection onto an uploaded or
                    // confirmed ParentTask row.
                    if (id != ParentTask && taskUploadStates[st][i].Task.ID == ParentTask)
                    {
                        if ((taskUploadStates[st][i].Status == RolDataState.Confirmed || taskUploadStates[st][i].Status == RolDataState.Uploaded) &&
                            state == RolDataState.Rejected)
                        {
                            SetStatus(taskUploadStates[st][i], state, currentTask, period, areaCode, entityKey, currentEntityKey, true, comment);
                            record[1] += 1;
                            record[2] += 1;
                        }
                    }
                    // The row of the acted-on task always takes the new state, whatever its
                    // previous state was.
                    if (taskUploadStates[st][i].Task.ID == id)
                    {
                        SetStatus(taskUploadStates[st][i], state, currentTask, period, areaCode, entityKey, currentEntityKey, true, comment);
                        continue;
                    }
                    continue;
                }
                // breakAll is set once the target form row has been updated. Together with flag,
                // the loop stops as soon as both the form and one collecting form have been
                // handled.
                if (breakAll)
                {
                    if (flag)
                    {
                        break;
                    }
                }
                // In form mode, the collecting forms that relate to the changed form are found
                // first. At most one of them is marked rejected, and flag records that this has
                // happened.
                int[] gatherIds = GetGatherForms(currentTask, GetForms(new int[] { id }));
                if (gatherIds != null && !flag)
                {
                    for (int k = 0; k < gatherIds.Length; k++)
                    {
                        // Matches the row's form against each collecting form of the changed form.
                        if (taskUploadStates[st][i].Forms.ID == gatherIds[k])
                        {
                            if ((taskUploadStates[st][i].Status == RolDataState.Confirmed || taskUploadStates[st][i].Status == RolDataState.Uploaded)
                                 &&
                                state == RolDataState.Rejected)
                            {
                                SetStatus(taskUploadStates[st][i], state, currentTask, period, areaCode, entityKey, currentEntityKey, false,
                                    comment);
                                flag = true;
                                break;
                            }
                        }
                    }
                }
                // The target form is updated even if it was already handled by the collecting-form
                // branch above. It ends the loop once a collecting form was also changed.
                if (taskUploadStates[st][i].Forms.ID == id)
                {
                    SetStatus(taskUploadStates[st][i], state, currentTask, period, areaCode, entityKey, currentEntityKey, false, comment);
                    breakAll = true;
                    if (flag)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Rejected status keeps the given comment, and every other status clears it. Fill rights
        /// use code 4 for tasks and 2 for forms, and upload rights use 5 and 3, the same pairs used
        /// in GetTaskStatus.
        /// </summary>
        private void SetStatus(TaskUploadStatus item, RolDataState status, int currentTask, string period, string areaCode, string entityKey, string currentEntityKey, bool isTask, string comment)
        {
            if (status == RolDataState.Rejected)
            {
                item.Comment = comment;
            }
            else
            {
                item.Comment = "";
            }
            item.Status = status;
            item.IsShowOperator = false;
            //核对数据录入界面显示添加的修改和上传图标的权限
            NameValueSet masterKeys = GetEntityKeys(entityKey);
            bool fillRight = false;
            bool uploadRight = false;
            if (isTask)
            {
                fillRight = DataAuthority.CanOperateEntitys(_context, areaCode, masterKeys, 4, currentTask);
            }
            else
            {
                fillRight = DataAuthority.CanOperateForm(_context, item.Forms.ID, 2);
            }
            if (isTask)
            {
                uploadRight = DataAuthority.CanOperateEntitys(_context, areaCode, masterKeys, 5, currentTask);
            }
            else
            {
                uploadRight = DataAuthority.CanOperateForm(_context, item.Forms.ID, 3);
            }
            if (isTask)
            {
                var userEntity = new List<string>();
                // The linked units decide isCurrentEntityContains, which is used both for rejected
                // rows and by the final override.
                Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, userEntity);
                bool isCurrentEntityContains = userEntity.Contains(entityKey);
                if (status == RolDataState.Rejected || status == RolDataState.None)
                {
                    // Rejected or empty task rows get operations only with fill right, or with
                    // upload right when ParentCanUploadChild is on, and only for a unit linked to
                    // the user.
                    if (fillRight || (ParentCanUploadChild && uploadRight != false))
                    {
                        if (isCurrentEntityContains)
                        {
                            item.IsShowOperator = true;
                        }
                    }
                }
                // The root-row and ParentTask-upload checks run for every status, although their
                // results are used only for uploaded or confirmed rows.
                bool isRootRow = IsRootRow(currentTask, period, areaCode, entityKey);
                bool isChildUploaded = IsChildEntityUploaded(period, areaCode, entityKey, null);
                if (status == RolDataState.Confirmed || status == RolDataState.Uploaded)
                {
                    if (uploadRight)
                    {
                        bool isParentTask = (item.Task.ID == ParentTask);

                        // For the user's own unit, non-parent tasks can be withdrawn only while
                        // ParentTask is not uploaded. The ParentTask row can be withdrawn only at
                        // a root unit of the tree.
                        if (entityKey == currentEntityKey)
                        {
                            if (!isParentTask && !isChildUploaded)
                            {
                                item.IsShowOperator = true;
                            }
                            if (isParentTask)
                            {
                                if (isRootRow)
                                {
                                    item.IsShowOperator = true;
                                }
                            }
                        }
                        // For another unit, only the ParentTask row is offered, and only while
                        // that unit's ParentTask is not uploaded.
                        if (entityKey != currentEntityKey)
                        {
                            if (isParentTask && !isChildUploaded)
                            {
                                item.IsShowOperator = true;
                            }
                        }
                    }
                }
                // Units the user is not linked to never get operations on non-parent tasks,
                // whatever the rights computed above.
                if (!isCurrentEntityContains && item.Task.ID != ParentTask)
                {
                    item.IsShowOperator = false;
                }
                return;
            }
            // Form rows need no linked unit, and IsNeedBack is cleared when the row becomes
            // editable.
            if (status == RolDataState.Rejected || status == RolDataState.None)
            {
                if (fillRight || (ParentCanUploadChild && uploadRight != false))
                {
                    item.IsShowOperator = true;
                    item.IsNeedBack = false;
                }
            }
            if (status == RolDataState.Confirmed || status == RolDataState.Uploaded)
            {
                if (uploadRight)
                {
                    item.IsShowOperator = true;
                }
            }
            // Form rows lose operations once the unit's whole task is uploaded, or when
            // OpenViewWithOperation is off. This runs last so that it overrides the settings
            // above.
            bool isChildEntityUploaded = CheckEntityUploaded(currentTask, period, areaCode, entityKey, null);
            if (isChildEntityUploaded || !OpenViewWithOperation)
            {
                item.IsShowOperator = false;
            }
        }
        #endregion
        #region 查询任务上报状态
        /// <summary>
        /// 查询任务上报状态
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="isUseFormUpload"></param>
        /// <returns></returns>
        public IDictionary<string[], IList<TaskUploadStatus>> GetTaskStatus(
            int taskId, string period, string areaCode, string entityKey, ref bool isUseFormUpload)
        {
            // Form-level listing applies only outside ParentTask and only for run options that
            // CheckTaskUploadType accepts. The ref flag tells the caller which layout was chosen.
            bool isFormUpload = taskId != ParentTask && CheckTaskUploadType(taskId);
            isUseFormUpload = isFormUpload;
            Dictionary<string[], IList<TaskUploadStatus>> taskStatus = new Dictionary<string[], IList<TaskUploadStatus>>();
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            IList<TaskDefine> tasks = GetAllTaskDefines();
            //流程执行级次管理
            List<string> haveEntityKeys = new List<string>();
            // The user's linked units decide which units are listed and which rows are owned.
            Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, haveEntityKeys);
            List<IDataRow> entitys = new List<IDataRow>();
            // By default only the requested unit is listed. When the user is linked to it, its
            // direct children are listed too, with the unit itself inserted first. A lookup
            // failure there returns null instead of a partial map.
            entitys.Add(table.FindByEntityKey(entityKey));
            if (haveEntityKeys.Contains(entityKey))
            {
                try
                {
                    entitys = new List<IDataRow>();
                    entitys.AddRange(table.GetChildRows(entityKey));
                    var currentRow = table.FindByEntityKey(entityKey);
                    entitys.Insert(0, currentRow);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            IList<FormDefine> forms = null;
            if (isFormUpload)
            {
                if (taskId == ParentTask)
                {
                    IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
                    IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
                    forms = viewCtl.QueryAllFormDefinesByTask(taskId);
                }
                else
                {
                    // Ordinary tasks list only the forms the user has rights to.
                    IRunTimeViewCtlWithAuthority viewCtl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context);
                    forms = viewCtl.GetAllFormByTask(taskId);
                }
            }
            foreach (IDataRow entity in entitys)
            {
                // own marks a listed unit as linked to the user. Only rows of linked units get
                // operations on business tasks.
                bool own = haveEntityKeys.Contains(entity.EntityKeyData);
                // Key layout: [0] is the unit key, [1] is the unit title, and [2] is
                // "true"/"false" for whether the user may act on the row. In task mode it is
                // always "true". UpdateTaskStatus finds the entry by [0].
                string[] values = new string[3];
                List<TaskUploadStatus> statuses = new List<TaskUploadStatus>();
                values[0] = entity.EntityKeyData;
                values[1] = ((IResItem)entity).Title;
                if (isFormUpload)
                {
                    if (own)
                    {
                        values[2] = "true";
                    }
                    else
                    {
                        values[2] = "false";
                    }
                    string comment = string.Empty;
                    // The comment for the whole task (form 0) is read for the requested unit. When
                    // that state is Rejected, it is replaced with the suggestion text stored for
                    // the row being listed.
                    var currentSate = DataUploadManager.Instance.GetCurrentState(taskId, 0, period, areaCode, entityKey, out comment);
                    if (currentSate == RolDataState.Rejected)
                    {
                        comment = DataUploadManager.ExtendInstance.GetDataStateInformation(taskId,
                                                                                      period, areaCode,
                                                                                      entity.EntityKeyData,
                                                                                      0, 1);
                    }
                    // The upload check uses the requested entityKey for every row. Once that
                    // unit's task is uploaded, operations are hidden on every listed row.
                    bool childEntityUploaded = CheckEntityUploaded(taskId, period, areaCode, entityKey, null);
                    foreach (FormDefine form in forms)
                    {
                        TaskUploadStatus status = new TaskUploadStatus();
                        status.Forms = form;
                        string comment2 = string.Empty;
                        // Each form's state and comment are read for the listed row, not for the
                        // requested unit.
                        var state = DataUploadManager.Instance.GetCurrentState(taskId, form.ID, period, areaCode, entity.EntityKeyData, out comment2);
                        status.Status = state;
                        if (state == RolDataState.Rejected || state == RolDataState.Confirmed || state == RolDataState.Uploaded)
                        {
                            status.Comment = comment2;
                        }
                        // With OpenViewWithOperation off, IsShowOperator keeps its default and
                        // IsNeedBack is not computed.
                        if (OpenViewWithOperation)
                        {
                            IRunTimeViewController viewController =
                                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                            //周期不能修改
                            if (!viewController.IsCurrentPeriodCanWrite(taskId, period))
                            {
                                status.IsShowOperator = false;
                            }
                            else
                            {
                                // Form rights use code 2 for filling and 3 for uploading, as in
                                // SetStatus.
                                bool fillRight = DataAuthority.CanOperateForm(_context, form.ID, 2);
                                bool uploadRight = DataAuthority.CanOperateForm(_context, form.ID, 3);
                                if (state == RolDataState.Rejected || state == RolDataState.None)
                                {
                                    if (fillRight || (ParentCanUploadChild && uploadRight != false))
                                    {
                                        status.IsShowOperator = true;
                                    }
                                }
                                if (state == RolDataState.Confirmed || state == RolDataState.Uploaded)
                                {
                                    if (uploadRight)
                                    {
                                        status.IsShowOperator = true;
                                    }
                                }
                                if (childEntityUploaded || !OpenViewWithOperation)
                                {
                                    status.IsShowOperator = false;
                                }
                            }
                            // Form ids in the stored suggestion are matched as ";id;". A form that
                            // was suggested for return but is still uploaded or confirmed is
                            // flagged IsNeedBack.
                            if (!string.IsNullOrEmpty(comment) && comment.IndexOf(string.Format(";{0};", form.ID)) >= 0)
                            {
                                if (state == RolDataState.Confirmed || state == RolDataState.Uploaded)
                                {
                                    status.IsNeedBack = true;
                                }
                            }
                        }
                        statuses.Add(status);
                    }
                }
                else
                {
                    values[2] = "true";
                    // This checks the ParentTask state of the requested unit, not of each row.
                    // Every non-parent task row is hidden once it is uploaded.
                    bool childEntityUploaded = IsChildEntityUploaded(period, areaCode, entityKey, null);
                    // tasks is the flow list, so non-flow tasks never get rows.
                    foreach (TaskDefine define in tasks)
                    {
                        TaskUploadStatus status = new TaskUploadStatus();
                        status.Task = define;
                        string comment = string.Empty;
                        // Task rows read the whole-task state (form 0) of each listed unit.
                        var state = DataUploadManager.Instance.GetCurrentState(define.ID, 0, period, areaCode, entity.EntityKeyData, out comment);
                        status.Status = state;
                        if (state == RolDataState.Rejected || state == RolDataState.Confirmed || state == RolDataState.Uploaded)
                        {
                            status.Comment = comment;
                        }
                        if (OpenViewWithOperation)
                        {
                            IRunTimeViewController viewController =
                                ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                            //周期不能修改
                            if (!viewController.IsCurrentPeriodCanWrite(define.ID, period))
                            {
                                status.IsShowOperator = false;
                            }
                            else
                            {
                                // Task rights use codes 4 and 5 with the requested task id, the
                                // same pair that SetStatus uses.
                                bool fillRight = DataAuthority.CanOperateEntitys(_context, areaCode, entity.MasterKeys, 4, taskId);
                                bool uploadRight = DataAuthority.CanOperateEntitys(_context, areaCode, entity.MasterKeys, 5,
                                                                                   taskId);
                                if (state == RolDataState.Rejected || state == RolDataState.None)
                                {
                                    if (fillRight || (ParentCanUploadChild && uploadRight != false))
                                    {
                                        if (own)
                                        {
                                            status.IsShowOperator = true;
                                        }
                                    }
                                }
                                // Tested in each row task's own tree. It only matters on the
                                // requested unit's own row.
                                bool isRootRow = IsRootRow(define.ID, period, areaCode, entityKey);
                                if (state == RolDataState.Confirmed || state == RolDataState.Uploaded)
                                {
                                    if (uploadRight)
                                    {
                                        bool isParentTask = (define.ID == ParentTask);

                                        if (entity.EntityKeyData == entityKey)
                                        {
                                            if (!isParentTask && !childEntityUploaded)
                                            {
                                                status.IsShowOperator = true;
                                            }
                                            if (isParentTask)
                                            {
                                                if (isRootRow)
                                                {
                                                    status.IsShowOperator = true;
                                                }
                                            }
                                        }
                                        if (entity.EntityKeyData != entityKey)
                                        {
                                            if (isParentTask && !childEntityUploaded)
                                            {
                                                status.IsShowOperator = true;
                                            }
                                        }

                                    }
                                }
                                // On task rows, units outside the user's linked units never get
                                // operations except on the ParentTask row. The check after this
                                // one also hides non-parent rows once the requested unit's
                                // ParentTask is uploaded.
                                if (!own && define.ID != ParentTask)
                                {
                                    status.IsShowOperator = false;
                                }
                                if (childEntityUploaded && define.ID != ParentTask)
                                {
                                    status.IsShowOperator = false;
                                }
                            }
                        }
                        statuses.Add(status);
                    }
                }
                // Each entry gets a new key array, so two rows for the same unit would give two
                // entries.
                taskStatus.Add(values, statuses);
            }
            return taskStatus;
        }
        #endregion

        public string EntityKeyFiledName(int taskId, bool isPeriod)
        {
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(_context);
            TaskDefine define = viewCtl.QueryTaskDefine(taskId);
            IDataDefinitionsManager dataManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityCtl = dataManager.GetEntityViewRuntimeController();
            int n = 0;
            for (int nCount = define.MasterEntitiesID.Length; n < nCount; n++)
            {
                EntityViewDefine define2 = entityCtl.QueryEntityView(define.MasterEntitiesID[n]);
                // This returns the dimension name of the first master entity of the wanted kind,
                // or an empty string when there is none.
                if (isPeriod && simpleAccess.IsPeriodEntity(define2.TableID))
                {
                    return simpleAccess.GetMasterDimensionName(define.MasterEntitiesID[n]);
                }
                if (!isPeriod && !simpleAccess.IsPeriodEntity(define2.TableID))
                {
                    return simpleAccess.GetMasterDimensionName(define.MasterEntitiesID[n]);
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Parses name:"value" text into keys. An empty string gives null.
        /// </summary>
        private NameValueSet GetEntityKeys(string entityKeys)
        {
            if (!string.IsNullOrEmpty(entityKeys))
            {
                NameValueSet masterKeys = new NameValueSet();
                masterKeys.ParseString(entityKeys);
                return masterKeys;
            }
            return null;
        }

        /// <summary>
        /// Builds keys for the unit and period dimensions, such as {unit dimension: entityKey,
        /// period dimension: period}.
        /// </summary>
        private NameValueSet ToNameValueSet(int taskId, string entityKey, string period)
        {
            NameValueSet set = new NameValueSet();
            set[EntityKeyFiledName(taskId, false)] = entityKey;
            set[EntityKeyFiledName(taskId, true)] = period;
            return set;
        }
        /// <summary>
        /// 是否可以回退
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="rightType"></param>
        /// <returns></returns>
        public bool CanShowReject(int taskId, string period, string areaCode, string entityKey, int[] forms,
            out int rightType)
        {
            // Tasks other than ParentTask leave rightType at 0.
            rightType = 0;
            if (taskId == ParentTask)
            {
                // This applies only to ParentTask; every other task returns false. The parent or
                // grandparent must not be uploaded. Then either a child unit (1) that is not
                // uploaded, without RejectWithParent, or an uploaded own unit (2) can be returned.
                int isChildEntity = IsChildEntity(taskId, period, areaCode, entityKey, forms);
                rightType = isChildEntity;
                //IsChildEntity:判断上级单位能否上传子级单位：0 无归属子级单位；1 回退子级单位；2 回退自己填写所有单位
                if (isChildEntity > 0)
                {
                    if (CheckParentUploaded(taskId, period, areaCode, entityKey, forms))
                    {
                        return false;
                    }
                    bool childEntityIsUploaded = CheckEntityUploaded(taskId, period, areaCode, entityKey, forms);
                    if ((isChildEntity == 1 && !childEntityIsUploaded && !RejectWithParent) || (isChildEntity == 2 && childEntityIsUploaded == true))
                    {
                        return true;
                    }
                    //防止这种情况：有表单单位和没有表单单位录入，如果选中表单单位，退会时没有退回；这样执行到后面就又会判断该单位上级单位已上报，导致不能退会，上报的表单又找不到了
                    string entityKeys = EntityKeyFiledName(taskId, false) + ":\"" + entityKey + "\"," + EntityKeyFiledName(taskId, true) + ":\"" + period + "\",";
                    // The text has the form name:"key",name:"period", using the task's unit and
                    // period dimension names.
                    NameValueSet masterKeys = GetEntityKeys(entityKeys);
                    // Only forms[0] is checked, with form upload right code 3 through CanUpload.
                    if (forms != null && CanUpload(taskId, period, areaCode, masterKeys, forms[0]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Element 0 is the return button and element 1 the other action button.
        /// </summary>
        private List<bool> GetStateList(bool reject, bool upload)
        {
            return new List<bool>() { reject, upload };
        }

        /// <summary>
        /// 是否为根行
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <returns>true根行；false不是根行</returns>
        private bool IsRootRow(int taskId, string period, string areaCode, string entityKey)
        {
            // Root rows are compared on EntityKeyData.
            IEntityTable table = GetEntityTable(taskId, period, areaCode);
            IList<IDataRow> rows = table.GetRootRows();
            if (rows.Where(statu => statu.EntityKeyData == entityKey).Count() > 0)
            {
                return true;
            }
            return false;
        }
        public List<bool> GetButtonState(int taskId, string period, string areaCode, string entityKey, int[] forms,
            bool isSubmitByForm, out int rightType)
        {
            // Element 0 enables the return button and element 1 the other action button. Both
            // start disabled, and the return value always has two elements.
            List<bool> states = new List<bool>();
            states.Add(false);
            states.Add(false);
            //task是否已填，包含任务和表单是否已填
            bool isChildEntityUploaded = false;
            //默认表单是否上报
            bool isDefaultFormUpload = false;
            //流程执行级次管理
            List<string> haveEntityKeys = new List<string>();
            Default.UserEntityLinkManager.getUserLinkedEntitysKey(Context.GetRolContext(_context).UserID, haveEntityKeys);
            //是否为根行
            bool isRootRow = IsRootRow(taskId, period, areaCode, entityKey);
            //判断表单是否上报
            if (isSubmitByForm)
            {
                // CheckEntityUploaded counts the unit as uploaded when its task is uploaded, or
                // else when every given form is.
                isChildEntityUploaded = CheckEntityUploaded(taskId, period, areaCode, entityKey, forms);
            }
            //判断任务是否上报 
            if (IsUploadByUser(taskId, period, entityKey))
            {
                isDefaultFormUpload = CheckEntityUploaded(taskId, period, areaCode, entityKey, null);
            }
            // Keys for the unit and period dimensions, used for the unit-level rights below.
            NameValueSet masterKeys = ToNameValueSet(taskId, entityKey, period);
            int isChildEntity = IsChildEntity(taskId, period, areaCode, entityKey, forms);
            rightType = isChildEntity;
            bool fillRight = DataAuthority.CanOperateEntitys(_context, areaCode, masterKeys, 4, taskId);
            bool uploadRight = DataAuthority.CanOperateEntitys(_context, areaCode, masterKeys, 5, taskId);

            // Only forms[0] is checked. When isSubmitByForm is true, forms must be non-null and
            // non-empty.
            bool fillFormRight = isSubmitByForm ? DataAuthority.CanOperateForm(_context, forms[0], 2) : true;
            bool uploadFormRight = isSubmitByForm ? DataAuthority.CanOperateForm(_context, forms[0], 3) : true;

            //权限
            bool tUnFillPermision = isSubmitByForm ? fillFormRight ? true : fillRight : fillRight;
            bool tUnUploadPermision = isSubmitByForm ? uploadFormRight ? true : uploadRight : uploadRight;
            // This decides whether the unit counts as uploaded. For form submission with user
            // upload, it needs the forms uploaded and then follows the task state. For form
            // submission without user upload, uploaded forms are enough. Otherwise only the task
            // state counts.
            bool isUploadByUser = isSubmitByForm ? IsUploadByUser(taskId, period, entityKey) ? !isChildEntityUploaded ? false : isDefaultFormUpload : isChildEntityUploaded ? true : isDefaultFormUpload : isDefaultFormUpload;
            // TaskUploadType comes from configuration (0, 1 or 2). Any other value leaves both
            // buttons disabled.
            switch (TaskUploadType)
            {
                case 0:
                    #region 任务或表单上传，任务完成，退-任务
                    if (ParentTask == taskId)
                    {
                        if (haveEntityKeys.Contains(entityKey))
                        {
                            // On ParentTask, a user's own uploaded unit that is not a root gets no
                            // actions, which matches the return ban in SendBackChildEntity.
                            if (isUploadByUser && !isRootRow)
                            {
                                return GetStateList(false, false);
                            }
                        }
                        //可以退-任务或表单
                        if (!RejectWithParent)
                        {
                            // Without RejectWithParent, only the return button can come on, and
                            // only for an uploaded unit with upload right.
                            if (tUnUploadPermision)
                            {
                                if (isUploadByUser)
                                {
                                    states = GetStateList(true, false);
                                }
                            }
                        }
                        else//回退任务或表单，然后可以逐级退-汇
                        {
                            // With RejectWithParent, an uploaded unit can get the return button
                            // and a unit that is not uploaded can get the second button. The two
                            // conditions exclude each other, so at most one comes on.
                            if (tUnUploadPermision)
                            {
                                if (isUploadByUser)
                                {
                                    states = GetStateList(true, false);
                                }
                            }
                            if (tUnFillPermision && !isUploadByUser)
                            {
                                states = GetStateList(false, true);
                            }
                        }
                    }
                    else//可以汇
                    {
                        // On other tasks, the same two tests decide the buttons.
                        if (tUnUploadPermision)
                        {
                            if (isUploadByUser)
                            {
                                states = GetStateList(true, false);
                            }
                        }
                        if (tUnFillPermision && !isUploadByUser)
                        {
                            // This keeps the return flag already computed and only enables the
                            // second button.
                            states = GetStateList(states[0], true);
                        }
                    }
                    break;
                #endregion
                case 1:
                    #region 表单可以汇总，按表单进行退会，退任务
                    if (ParentTask == taskId)
                    {
                        if (haveEntityKeys.Contains(entityKey))
                        {
                            if (isUploadByUser && !isRootRow)
                            {
                                return GetStateList(false, false);
                            }
                        }
                        //可以退-任务或表单
                        if (!RejectWithParent)
                        {
                            if (tUnUploadPermision)
                            {
                                if (isUploadByUser)
                                {
                                    states = GetStateList(true, false);
                                }
                            }
                        }
                        else//回退任务或表单，然后可以逐级退-汇
                        {
                            if (tUnUploadPermision)
                            {
                                if (isUploadByUser)
                                {
                                    // With RejectWithParent, a child unit (1) gets the return
                                    // button only when it is a root. A unit marked 2 gets it
                                    // without that test.
                                    if (isChildEntity == 1)
                                    {
                                        if (isRootRow)
                                        {
                                            states = GetStateList(true, states[1]);
                                        }
                                    }
                                    if (isChildEntity > 1)
                                    {
                                        states = GetStateList(true, states[1]);
                                    }
                                }
                            }
                            // Only a child unit (1) gets the second button here.
                            if (tUnFillPermision && !isUploadByUser && isChildEntity == 1)
                            {
                                states = GetStateList(states[0], true);
                            }
                        }
                    }
                    else
                    {
                        // In mode 1, only isChildEntity 1 can give buttons on business tasks. 0
                        // and 2 disable both.
                        if (isChildEntity == 1)
                        {
                            if (tUnUploadPermision)
                            {
                                // Return is offered when the forms or the task are uploaded.
                                if (isChildEntityUploaded || isDefaultFormUpload)
                                {
                                    states = GetStateList(true, false);
                                }
                            }
                            if (tUnFillPermision && !isUploadByUser)
                            {
                                states = GetStateList(states[0], true);
                            }
                            // Checks run in order, and each later one overrides the earlier ones.
                            // An uploaded task at 2242 finally disables both buttons.
                            if (!uploadFormRight && !isDefaultFormUpload)
                            {
                                states = GetStateList(false, states[1]);
                            }
                            if (!uploadRight && !isChildEntityUploaded)
                            {
                                states = GetStateList(false, states[1]);
                            }
                            if (isDefaultFormUpload)
                            {
                                states = GetStateList(false, false);
                            }
                        }
                        else
                        {
                            states = GetStateList(false, false);
                        }
                    }
                    break;
                #endregion
                case 2:
                    #region 表单完成，可以退任务或表单，退任务或表单
                    if (ParentTask == taskId)
                    {
                        // Mode 2 gives no buttons on ParentTask.
                        states = GetStateList(false, false);
                    }
                    else
                    {
                        // Mode 2 business tasks use the same two tests as mode 0 business tasks.
                        if (tUnUploadPermision)
                        {
                            if (isUploadByUser)
                            {
                                states = GetStateList(true, false);
                            }
                        }
                        if (tUnFillPermision && !isUploadByUser)
                        {
                            states = GetStateList(false, true);
                        }
                    }
                    break;
                    #endregion
            }
            return states;
        }
        /// <summary>
        /// Runs the automatic calculation, then the automatic check, then waits for the check to
        /// finish. The first failing step logs and returns false.
        /// </summary>
        private bool AutoCalculateCheckTask(int taskId, string period, string areaCode, INameValueProvider entityKey, string entityTitle, int defaultScheme, List<int> runForms)
        {
            TaskDefine define = GetTaskDefine(taskId);
            try
            {
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                            Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动运算审核",
                            "单位：" + entityTitle,
                            Context.GetRolContext(_context).UserID, "任务自动" + StaticName.Upload, taskId, areaCode));
                string errorMsg = "";
                // The event starts unsignalled and is handed to AutoCheckParent through
                // AutoExcuteCheck. Only that object can release the WaitOne below.
                AutoResetEvent set = new AutoResetEvent(false);
                if (!AutoExcuteCalculate(taskId, areaCode, entityKey, defaultScheme, runForms, out errorMsg))
                {
                    _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动运算错误",
                                "单位：【" + entityTitle + "】；错误：" + errorMsg,
                                Context.GetRolContext(_context).UserID, "任务自动" + StaticName.Upload, taskId, areaCode));
                    return false;
                }
                if (!AutoExcuteCheck(taskId, period, areaCode, entityKey, entityTitle, defaultScheme, set, runForms))
                {
                    _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动审核错误",
                                "单位：【" + entityTitle + "】；自动审核未通过",
                                Context.GetRolContext(_context).UserID, "任务自动" + StaticName.Upload, taskId, areaCode));
                    return false;
                }
                // The check runner is expected to signal this event when checking finishes. A wait
                // of 1,800,000 ms is 30 minutes. On timeout the upload is treated as failed and
                // logged as a timeout.
                if (!set.WaitOne(1800000))
                {
                    _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动运算审核",
                                "单位：" + entityTitle + "自动运算审核超时！",
                                Context.GetRolContext(_context).UserID, "任务自动" + StaticName.Upload, taskId, areaCode));
                    return false;
                }
            }
            catch (Exception)
            {
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                           Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动运算审核",
                                "单位：" + entityTitle + "自动运算审核超时！",
                           Context.GetRolContext(_context).UserID, "任务自动" + StaticName.Upload, taskId, areaCode));
                return false;
            }
            _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                          Definitions.LogKind.CaltaFen_ROL_Gather, "任务" + define.Title + "自动" + StaticName.Upload,
                          "单位(" + entityTitle + ")的" + define.Title + "完成自动运算、审核",
                          Context.GetRolContext(_context).UserID, "数据录入", taskId, areaCode));
            return true;
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTitle"></param>
        /// <param name="defaultScheme"></param>
        /// <param name="runForms"></param>
        /// <returns></returns>
        private bool AutoCheck(int taskId, string period, string areaCode, INameValueProvider entityKey, string entityTitle, int defaultScheme, List<int> runForms)
        {
            // The same flow as AutoCalculateCheckTask, without the calculation step.
            try
            {
                AutoResetEvent Set = new AutoResetEvent(false);
                if (!AutoExcuteCheck(taskId, period, areaCode, entityKey, entityTitle, defaultScheme, Set, runForms))
                {
                    _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "审核",
                                "单位：" + entityTitle + "审核失败！",
                                Context.GetRolContext(_context).UserID, "审核", taskId, areaCode));
                    return false;
                }
                // AutoCheck waits at most 900,000 ms, which is 15 minutes, half the limit used by
                // AutoCalculateCheckTask.
                if (!Set.WaitOne(900000))
                {
                    _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "审核",
                                "单位：" + entityTitle + "审核超时！",
                                Context.GetRolContext(_context).UserID, "审核", taskId, areaCode));
                    return false;
                }
            }
            catch (Exception)
            {
                _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "审核",
                                "单位：" + entityTitle + "审核出错！",
                                Context.GetRolContext(_context).UserID, "审核", taskId, areaCode));
                return false;
            }
            _context.LogOutsideTransaction(LogUtils.NewLogInfo(
                                Definitions.LogKind.CaltaFen_ROL_Gather, "审核",
                                "单位：" + entityTitle + "审核成功！",
                                Context.GetRolContext(_context).UserID, "审核", taskId, areaCode));

            return true;
        }

        /// <summary>
        /// 检查
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTitle"></param>
        /// <param name="defaultScheme"></param>
        /// <returns></returns>
        public bool AutoCalculateCheckParent(int taskId, string period, string areaCode, INameValueProvider entityKey, string entityTitle, int defaultScheme)
        {
            // Null runForms makes both steps use every form the user can operate in the task.
            return AutoCalculateCheckTask(taskId, period, areaCode, entityKey, entityTitle, defaultScheme, null);
        }

        private bool AutoExcuteCalculate(int taskId, string areaCode, INameValueProvider entityKey, int defaultScheme, List<int> runForms, out string errorMsg)
        {
            IFormulaRunner run = DefaultDataAccessProvider.NewFormulaRunner(_context);
            var fmlCalcParams = new FmlCalcParams(taskId, defaultScheme);
            // Same rule as in AutoExcuteCheck: no explicit forms means every form operable with
            // code 1 in the task.
            if (runForms == null || runForms.Count == 0)
            {
                fmlCalcParams.RunFormIds = DataAuthority.GetCanOperateFormsInTask(_context, taskId, 1);
            }
            else
            {
                fmlCalcParams.RunFormIds = runForms;
            }
            run.Prepare(areaCode, fmlCalcParams);
            try
            {
                // Only Execute is guarded. An exception from Prepare is not caught here and
                // reaches AutoCalculateCheckTask's catch, which logs it as a timeout.
                run.Execute(entityKey);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            errorMsg = "";
            return true;
        }

        private bool AutoExcuteCheck(int taskId, string period, string areaCode, INameValueProvider entityKey, string entityTitle, int defaultScheme, AutoResetEvent resetEvent, List<int> runForms)
        {
            // The AutoCheckParent constructor writes the check's base record, so that record
            // exists even if the run fails later.
            AutoCheckParent parent = new AutoCheckParent(resetEvent, _context, GetTaskDefine(taskId), period, areaCode, defaultScheme, entityKey, entityTitle);
            IFormulaRunner run = DefaultDataAccessProvider.NewFormulaRunner(_context);
            var prentfmlDefineParams = new FmlCheckParams(taskId, defaultScheme);
            // A null or empty runForms means every form in the task that DataAuthority reports as
            // operable with code 1.
            if (runForms == null || runForms.Count == 0)
            {
                prentfmlDefineParams.RunFormIds = DataAuthority.GetCanOperateFormsInTask(_context, taskId, 1);
            }
            else
            {
                prentfmlDefineParams.RunFormIds = runForms;
            }
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            TaskDefine define = viewCtl.QueryTaskDefine(taskId);
            // This maps the task's SubmitCheckLevel to the three check kinds. Error runs only
            // error checks, Warn adds warnings, Info runs all three, and None runs none. Any other
            // value leaves the defaults of FmlCheckParams unchanged.
            switch (define.SubmitCheckLevel)
            {
                case TaskSubmitCheckLevel.None:
                    prentfmlDefineParams.RunErrorCheck = false;
                    prentfmlDefineParams.RunInfoCheck = false;
                    prentfmlDefineParams.RunWarnningCheck = false;
                    break;
                case TaskSubmitCheckLevel.Info:
                    prentfmlDefineParams.RunErrorCheck = true;
                    prentfmlDefineParams.RunInfoCheck = true;
                    prentfmlDefineParams.RunWarnningCheck = true;
                    break;
                case TaskSubmitCheckLevel.Error:
                    prentfmlDefineParams.RunErrorCheck = true;
                    prentfmlDefineParams.RunInfoCheck = false;
                    prentfmlDefineParams.RunWarnningCheck = false;
                    break;
                case TaskSubmitCheckLevel.Warn:
                    prentfmlDefineParams.RunErrorCheck = true;
                    prentfmlDefineParams.RunInfoCheck = false;
                    prentfmlDefineParams.RunWarnningCheck = true;
                    break;
            }
            prentfmlDefineParams.RunJobKind = CheckJobKind.Check;
            // The AutoCheckParent is passed as the error processor, so every failing check reaches
            // its LogCheckError.
            run.Prepare(areaCode, prentfmlDefineParams, parent);
            try
            {
                run.Execute(entityKey);
                //还要等待审核完成后执行逐级审核
                parent.CheckFinished(_context);
                // Errors taken back because of explanations no longer count here.
                if (parent._errorCount > 0)
                {
                    return false;
                }
            }
            catch (TooManyError)
            {
                return false;
            }
            return true;
        }
        public IDictionary<int, List<int>> GetRunFormulaSchemes(int taskId, string period, string areaCode, string entityCode)
        {
            Dictionary<int, List<int>> taskSchemes = new Dictionary<int, List<int>>();
            IDictionary<string, string> inFlowTasks = GetNonInFlowTasks();
            // ParentTask and tasks outside the main flow have no schemes and get an empty map.
            // GetAllUploadedTasks then returns no tasks for them.
            if (taskId == ParentTask || inFlowTasks.ContainsKey(GetTaskDefine(taskId).TaskSign))
            {
                return taskSchemes;
            }
            bool isChildUploaded = true;
            IList<TaskDefine> taskDefines = GetAllUploadedTasks(taskId, period, areaCode, entityCode, out isChildUploaded);
            List<int> schemes = new List<int>();
            // For the collecting task, one scheme list is built from the schemes in that task
            // whose titles match the titles of the uploaded tasks, with duplicates removed.
            if (taskId == SubParentTask)
            {
                foreach (var define in taskDefines)
                {
                    // Schemes are looked up in the collecting task by the title of each uploaded
                    // task.
                    FormulaSchemeDefine fmlDefine = GetFormulaSchemeInTask(SubParentTask, define.Title);
                    if (fmlDefine != null)
                    {
                        if (!schemes.Contains(fmlDefine.ID))
                        {
                            schemes.Add(fmlDefine.ID);
                        }
                    }
                }
                if (!taskSchemes.ContainsKey(SubParentTask))
                {
                    taskSchemes.Add(SubParentTask, schemes);
                }
            }
            else
            {
                // For other tasks, each uploaded task maps to its scheme whose title equals this
                // task's title. Tasks without such a scheme are left out.
                var taskDefine = GetTaskDefine(taskId);
                foreach (var u in taskDefines)
                {
                    // Each uploaded task gets its own list, which holds at most one scheme id.
                    schemes = new List<int>();
                    // The scheme is looked up inside the uploaded task, by this task's title.
                    var define = GetFormulaSchemeInTask(u.ID, taskDefine.Title);
                    if (define != null)
                    {
                        if (!schemes.Contains(define.ID))
                        {
                            schemes.Add(define.ID);
                        }
                        if (!taskSchemes.ContainsKey(u.ID))
                        {
                            taskSchemes.Add(u.ID, schemes);
                        }
                    }
                }
            }
            return taskSchemes;
        }

        private FormulaSchemeDefine GetDefaultFormulaSchemeByTask(int taskId)
        {
            IRunTimFormulaWithAuthority provider = DefaultDataAccessProvider.NewRunTimFormulaWithAuthority(_context);
            ICollection<FormulaSchemeDefine> defines = provider.GetAllSchemeInTask(taskId);
            foreach (var s in defines)
            {
                // The first scheme marked AutoExecute is the default. Null makes CheckBeforeUpload
                // fail.
                if (s.AutoExecute)
                {
                    return s;
                }
            }
            return null;
        }

        private FormulaSchemeDefine GetFormulaSchemeInTask(int taskId, string taskTitle)
        {
            IFormulaDefinitionsController controller = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
            var defines = controller.GetAllFormulaSchemeDefines(taskId);
            foreach (var s in defines)
            {
                // The scheme is matched by exact, case-sensitive title, and the first match wins.
                if (s.Title.Equals(taskTitle))
                {
                    return s;
                }
            }
            return null;
        }
        /// <summary>
        /// 退回时检测是否子任务已上报
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityCode"></param>
        /// <returns>false为没有上报；true为已经上传了</returns>
        public bool IsSubTaskHaveUploaded(int taskId, string period, string areaCode, string entityCode, int[] forms)
        {
            // ParentTask and RejectWithParent mode never report uploaded subtasks. The collecting
            // task counts other business tasks, and other tasks count uploaded tasks that have
            // matching schemes.
            if (taskId == ParentTask)
            {
                return false;
            }
            if (RejectWithParent)
            {
                return false;
            }
            if (taskId != SubParentTask)
            {
                return GetAllUploadedTasks(taskId, period, areaCode, entityCode).Count > 0;
            }
            IList<TaskDefine> taskDefines = GetAllTaskDefines();
            int cnt = 0;
            foreach (var define in taskDefines)
            {
                if (define.ID != ParentTask && define.ID != SubParentTask)
                {
                    RolDataState state = DataUploadManager.Instance.GetEntityState(define.ID, period, areaCode, entityCode, null);
                    if (state == RolDataState.Uploaded ||
                        state == RolDataState.Confirmed)
                    {
                        cnt++;
                    }
                }
            }
            return cnt > 0;
        }

        public bool CheckOtherCondition(int taskId, string period, string areaCode, string entityKey, List<int> forms, out string errorMsg)
        {
            //需要上级单位已退回，校验
            if (RejectWithParent)
            {
                // Under RejectWithParent, the collecting task needs every other business task
                // uploaded first, and every task needs all descendant units uploaded.
                if (SubParentTask == taskId && !CanUploadSubParentTask(period, areaCode, entityKey))
                {
                    errorMsg = StaticName.Upload + "失败；其它业务侧任务未" + StaticName.Upload + "，不能" + StaticName.Upload +
                               "当前任务及表单！";
                    return false;
                }
                var define = GetTaskDefine(taskId);
                if (!IsAllChildEntityUploaded(taskId, period, areaCode, entityKey))
                {
                    errorMsg = StaticName.Upload + "失败，下级单位" + define.Title + "未全部" + StaticName.Upload + "！";
                    return false;
                }

                if (taskId == ParentTask)
                {
                    // The top task also needs every other flow task of this unit uploaded.
                    if (!IsChildTaskUploaded(period, areaCode, entityKey))
                    {
                        errorMsg = StaticName.Upload + "失败，有未" + StaticName.Upload + "子任务！";
                        return false;
                    }
                }
                else
                {
                    define = GetTaskDefine(ParentTask);
                    // Other tasks also need every descendant's entry in the top task uploaded.
                    if (!IsAllChildEntityUploaded(ParentTask, period, areaCode, entityKey))
                    {
                        errorMsg = StaticName.Upload + "失败，下级单位" + define.Title + "未全部" + StaticName.Upload + "！";
                        return false;
                    }
                    bool isSubmitByForm = IsSubmitByForm(taskId, period, entityKey);
                    // For by-form submission with forms, no more checks run. Without forms, every
                    // form's state must be uploaded, or this throws instead of returning false.
                    if (isSubmitByForm && (forms != null))
                    {
                        errorMsg = "";
                        return true;
                    }
                    if (isSubmitByForm && (forms == null))
                    {
                        // Keys of the returned map are form ids, used as the form list below.
                        var formStates = DataUploadManager.Instance.GetEachFormState(taskId, period, areaCode, entityKey);
                        //检查当前该任务的是否都上传了
                        if (!CheckEntityUploaded(taskId, period, areaCode, entityKey, formStates.Keys.ToArray()))
                        {
                            throw new Exception(StaticName.Upload + "失败，任务中的表单未全部" + StaticName.Upload + "！");
                        }
                    }
                }
            }
            errorMsg = "";
            return true;
        }
        /// <summary>
        /// 检查上传前是否可以上传
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="areaCode"></param>
        /// <param name="entityKey"></param>
        /// <param name="forms"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool CheckBeforeUpload(int taskId, string period, string areaCode, string entityKey, List<int> forms, out string errorMsg, bool isCheckForm)
        {
            //需要上级单位已退回，校验
            //先进行可用性检查
            bool formGathered = true;
            //表单提交权限判断
            DataOptions dataOptions = new DataOptions(taskId);
            //需要归集后上传，检查该单位是否归集了
            if (dataOptions.GatherBeforeUpload)
            {
                //父级任务
                if (forms == null)
                {
                    // Whole-task uploads check gathering at publish level.
                    formGathered = GatherLog.HasGatheredOfPublishByTask(_context, taskId, period, areaCode, entityKey);
                }
                else
                {
                    // Gathering counts as complete only when HasGathered returns one entry for
                    // each requested form. For whole-task upload, publish-level gathering is
                    // checked instead.
                    formGathered = (GatherLog.HasGathered(_context, taskId, period, areaCode, entityKey, forms.ToArray())
                                    .Count() ==
                                    forms.Count);
                }
            }
            if (!formGathered)
            {
                // Null or empty forms give the message asking for gathering first. A non-empty
                // list gives the message about forms that are not gathered.
                errorMsg = forms == null || (forms != null && forms.Count == 0) ? "请先汇总后再" + StaticName.Upload + "！" : "有未汇总表单，请检查！";
                return false;
            }
            // After the deadline, only a unit whose state is still None is refused. A unit that
            // already has a state continues.
            if (!UpLoadDeadlineJudger.Instance.CanUpload(taskId, period))
            {
                //当前单位已无法上传
                if (
                    DataUploadManager.Instance.GetCurrentState(taskId, forms == null || forms.Count == 0 ? 0 : forms[0], period, areaCode,
                                                               entityKey) == RolDataState.None)
                {
                    errorMsg = StaticName.Upload + "失败，" + StaticName.Upload + "已经截止！";
                    return false;
                }
            }

            // Without isCheckForm, a list holding 0 is passed, so CheckOtherCondition always sees
            // non-null forms.
            List<int> checkForms = isCheckForm ? forms : new List<int> { 0 };
            if (!CheckOtherCondition(taskId, period, areaCode, entityKey, checkForms, out errorMsg))
            {
                return false;
            }

            // The unit's row supplies the title used in the check logs.
            IDataRow row = GetEntityRow(taskId, period, areaCode, entityKey, false);
            NameValueSet masterKeys = new NameValueSet();
            // The automatic check runs with keys for the unit and period dimensions.
            masterKeys[EntityKeyFiledName(taskId, false)] = entityKey;
            masterKeys[EntityKeyFiledName(taskId, true)] = period;
            FormulaSchemeDefine schemeDefine = GetDefaultFormulaSchemeByTask(taskId);

            if (schemeDefine == null)
            {
                errorMsg = StaticName.Upload + "失败，无法获得该任务下默认公式方案！";
                return false;
            }
            //审核
            if (!AutoCheck(taskId, period, areaCode, masterKeys, ((IResItem)row).Title, schemeDefine.ID, forms))
            {
                errorMsg = "上报失败，审核未通过，请修改有问题的数据，才能上报！";
                return false;
            }
            errorMsg = string.Empty;
            return true;
        }

        private IList<FormDefine> GetFormsInTask(int taskId)
        {
            IViewDefinitionsManager manager = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController viewCtl = manager.GetRuntimeViewController();
            return viewCtl.QueryAllFormDefinesByTask(taskId);
        }




        /// <summary>
        /// 消息发送查看
        /// </summary>
        /// <returns></returns>
        public string MobileSendInfo()
        {
            string mobileSendMsg = string.Empty;
            var msgs = MobileMsg;
            if (msgs != null && msgs.Count > 0)
            {
                // Messages are joined with "<br/>", so the result is HTML-formatted.
                for (int i = 0; i < msgs.Count; i++)
                {
                    mobileSendMsg += msgs[i] + "<br/>";
                }
            }
            return mobileSendMsg;
        }
    }
}
