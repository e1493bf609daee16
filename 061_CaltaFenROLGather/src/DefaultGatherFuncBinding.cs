/*
 * Before a gather runs, checks that every child of a node has uploaded its data under a
 * parent-level task. On the first call, CheckTaskValid turns the task codes returned by the
 * DeleLtTaskInit delegate into task ids. It keeps those ids in static fields that every instance
 * shares. CheckEntityChildUpload then reads the entity tree under the target key and looks up each
 * child's upload state under the parent task. It returns false, with the captions and keys of the
 * children that have not uploaded. BeforeGathered and AfterGathered are empty hooks.
 */
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Text;

namespace CaltaFen.ROL.Gather {
    public class DefaultGatherFuncBinding : IGatherFuncBinding {
        #region 检查上级单位是否允许上传（汇总）逻辑

        /// <summary>
        /// Becomes true once the lookups below have run, even when DeleLtTaskInit is null, so later
        /// calls skip them and reuse the cached ids.
        /// </summary>
        private static bool _inited;
        private static object obj = new object();
        private static int _parentTask;
        private static int _gjTask;
        /// <summary>
        /// Used only as a set of task ids; the key and the value are the same id.
        /// </summary>
        private static Dictionary<int, int> _exceptchildTasks;
        /// <summary>
        /// 获取省级和集团任务id
        /// </summary>
        public static InitLtTask DeleLtTaskInit { get; set; }

        /// <summary>
        /// 是否满足汇总之前的检查条件
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private static bool CheckTaskValid(int taskId) {
            // The flag is read outside the lock and set at the end inside it; the first caller
            // fills the static task ids.
            if(!_inited) {
                lock(obj) {
                    _exceptchildTasks = new Dictionary<int, int>();

                    if(DeleLtTaskInit != null) {
                        List<string> exceptTaskCodes;
                        string gjTaskCode;
                        string provinceTaskCode;

                        // The delegate returns the excluded task codes, a code stored as _gjTask
                        // and the province code stored as _parentTask; a code that is null, empty
                        // or unknown leaves its id at 0.
                        DeleLtTaskInit(out exceptTaskCodes, out gjTaskCode, out provinceTaskCode);
                        if(!string.IsNullOrEmpty(provinceTaskCode)) {
                            TaskDefine def = GatherParamsGetter.FormCtrl.QueryTaskDefineByCode(provinceTaskCode);
                            if(def != null)
                                _parentTask = def.ID;
                        }
                        if(!string.IsNullOrEmpty(gjTaskCode)) {
                            TaskDefine def = GatherParamsGetter.FormCtrl.QueryTaskDefineByCode(gjTaskCode);
                            if(def != null)
                                _gjTask = def.ID;
                        }
                        if(exceptTaskCodes != null && exceptTaskCodes.Count > 0) {
                            foreach(var taskCode in exceptTaskCodes) {
                                // Dictionary.Add throws if two codes resolve to the same id.
                                TaskDefine def = GatherParamsGetter.FormCtrl.QueryTaskDefineByCode(taskCode);
                                if(def != null)
                                    _exceptchildTasks.Add(def.ID, def.ID);
                            }
                        }
                    }
                    _inited = true;
                }

            }
            // False means the upload check does not apply: either no parent task id was resolved
            // (still 0) or taskId is excluded.
            if(_parentTask == 0 || _exceptchildTasks.ContainsKey(taskId))
                return false;
            return true;
        }

        /// <summary>
        /// 检查某节点的下级是否都已上传
        /// </summary>
        /// <param name="context"></param>
        /// <param name="areaCode"></param>
        /// <param name="period"></param>
        /// <param name="tarEntityKey"></param>
        /// <param name="isRecursive"></param>
        /// <param name="taskId"></param>
        /// <param name="errStr"></param>
        /// <returns></returns>
        public static bool CheckEntityChildUpload(Nep.IContext context, string areaCode, string period, string tarEntityKey, bool isRecursive, int taskId, out string errStr) {
            errStr = null;
            // A task outside the check always passes.
            if(!CheckTaskValid(taskId))
                return true;

            // The parent task's definition is queried, not taskId's; a read-only parent is never
            // checked.
            CaltaFen.ROL.Definitions.TaskDefine currtask = GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(_parentTask);
            if(currtask.RunOptions == TaskRunOptions.READ_ONLY) //只读的父节点不检查
                return true;

            if(areaCode == null) areaCode = GatherParamsGetter.DefAreaCode;

            // Only the first entity view found for the parent task is used.
            var evs = GatherParamsGetter.FindEntityView(currtask, OperFormRight.現實, context);
            if(evs == null || evs.Count == 0)
                throw new GatherCheckException("没有找到实体视图");
            var ev = evs[0];

            var query = DataAccess.DefaultDataAccessProvider.NewEntityQuery(context);
            query.LoadMode = DataAccess.EntityLoadMode.Single;
            // Authority filtering is off, so every child row is loaded and not only those the user
            // may see.
            query.FilterRowByAuthority = false;
            query.DefaultTaskId = taskId;
            if(!string.IsNullOrEmpty(period)) {
                // The period is the only master key; with no period, no master keys are set.
                query.MasterKeys = new com.miletra.expression.common.NameValueSet();
                query.MasterKeys["时期"] = period;
            }
            query.EntityView = ev;
            query.DataAreaCode = areaCode;
            List<string> entityKeys = new List<string>();

            bool existValueInhChilds = true;

            StringBuilder lastUpErrStr = new StringBuilder();

            using(DataAccess.IEntityTable table = query.ExecuteReader(context)) {
                if(isRecursive)
                    table.BuildFullTree();
                // Recursive mode builds the whole tree and takes every descendant; otherwise only
                // direct children are taken.
                var trs = isRecursive ? table.GetAllChildRows(tarEntityKey) : table.GetChildRows(tarEntityKey);

                foreach(var tr in trs) {
                    entityKeys.Add(tr.EntityKeyData);
                }
                // The states are read by position and matched to entityKeys through i, so the list
                // is expected to follow entityKeys' order.
                List<DataState.RolDataState> upStates = DataState.DataUploadManager.Instance.GetEntitiesState(_parentTask, period, areaCode, entityKeys);
                int i = 0;
                foreach(var state in upStates) {
                    // Only Uploaded and AllUploaded pass; e.g. states [Uploaded, X] with keys [A,
                    // B] report B's caption and key "[B]；".
                    if(state != DataState.RolDataState.AllUploaded && state != DataState.RolDataState.Uploaded) {
                        var entityKey = entityKeys[i];
                        lastUpErrStr.AppendFormat("{0}[{1}]；", table.FindByEntityKey(entityKey).RowCaption, entityKey);
                        existValueInhChilds = false;
                    }
                    i++;
                }
            }
            // All failing children are collected before returning, so errStr lists every one of
            // them.
            if(!existValueInhChilds) {
                errStr = lastUpErrStr.ToString();
                return false;
            }
            return true;
        }
        #endregion

        public void BeforeGathered(object sender, GatherArg arg) {
        }

        public void AfterGathered(object sender, GatherArg arg) {
        }
    }

}
