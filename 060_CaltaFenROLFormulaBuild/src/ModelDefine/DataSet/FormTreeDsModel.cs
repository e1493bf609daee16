/*
 * Builds a three-level tree: a synthetic root "所有表分组", then the form groups of the current task,
 * then the forms under each group. The task ID and an optional ';'-joined list of allowed form IDs
 * live in Domain.UserState. The message handlers registered in OnLoad write both values and set a
 * Reload script, and GetScriptObjects reads them on every request. Node keys are the parent key
 * and the item ID joined by ';', so the last segment of a key names the group whose forms are
 * loaded.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.DataSet
{
    [Model]
    public class FormTreeDsModel : WebTreeDataSet
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public const string _FormTreeTaskId = "FormTreeTaskId";

        /// <summary>
        /// 根节点ID ，数值-1
        /// </summary>
        public const string rootParentId = "-1";

        /// <summary>
        /// 这个列表是表分组树控件中所有节点的集合
        /// </summary>
        public const string _FormDefineListName = "FormTreeFormDefineList";


        public FormTreeDsModel(string name, ScopeCode scope)
            : base(name, scope)
        {
            var isPostBack = IsPostBack;
        }

        /// <summary>
        /// When both keys exist, "FormulaTaskId" overrides this tree's own key because it is read
        /// second; -1 is returned when neither is present.
        /// </summary>
        private int getTaskId()
        {
            int taskId = -1;
            object value = null;
            if (Domain.UserState.TryGetValue(_FormTreeTaskId, out value))
            {
                taskId = Convert.ToInt32(value);
            }
            if (Domain.UserState.TryGetValue("FormulaTaskId", out value))
            {
                taskId = Convert.ToInt32(value);
            }
            return taskId;
        }
        private void setTaskId(int value)
        {
            Domain.UserState[_FormTreeTaskId] = value;
        }



        public override IEnumerable<ResultData> GetScriptObjects()
        {

            char[] cs = ";".ToCharArray();
            var separator = ";";
            var parentId = ParentId;
            TreeItem v = null;

            #region 1
            // The first request has no parent and returns only the root, with key "-1" and tag
            // "-1;;所有表分组", without reading any task data.
            if (string.IsNullOrEmpty(parentId))
            {
                v = new TreeItem(rootParentId, "所有表分组", true);

                v.Tag = string.Join(separator, new string[] { rootParentId, "", "所有表分组" });
                yield return v;
                yield return DataItem.ON_SUCCESS;
                yield break;
            }
            #endregion

            #region 2
            var taskid = this.getTaskId();
            // A null list means no form filter is in force.
            var initFormList = (List<int>)this.GetFormDefineList();

            // String copies of the allowed IDs for the child-form queries; this list stays empty
            // when there is no filter.
            var ls_string = new List<string>();
            if (initFormList != null)
            {
                foreach (var item in initFormList)
                {
                    ls_string.Add(item.ToString());
                }
            }

         

            #endregion

            #region 3
            //如果taskid没有赋值并且没有接受按表选择打开的页面消息，那么先返回成功标记
            if (taskid <= 0 && initFormList == null)
            {
                // A success marker is yielded here, and enumeration then continues into the
                // queries below.
                yield return DataItem.ON_SUCCESS;
            }

            var operation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);

            // Children of the root are groups: a group with ID 7 gets key "-1;7" and tag
            // "7;;Title". The empty code slot keeps the same three fields that form tags use.
            if (parentId == rootParentId)
            {
                var list = operation.GetAllFormGroupByTaskFormIds(taskid, initFormList);
               
               
                int i = 1;
                foreach (var item in list)
                {

                    var key = string.Join(separator, new string[] { parentId, item.ID.ToString() });
                    v = new TreeItem(key, item.Title, true);

                    v.Tag = string.Join(separator, new string[] { item.ID.ToString(), "", item.Title });
                    i = i + 1;
                    yield return v;
                }
            }
            else
            {
                IList<FormDefine> list = null;
                var parentIds = parentId.Split(cs);
                // The last key segment is the group ID, e.g. "-1;7" gives "7"; Convert.ToInt32
                // throws if it is not numeric.
                var first = parentIds[parentIds.Length - 1];
                // A negative segment loads every form of the task instead of a single group's
                // forms.
                if (Convert.ToInt32(first)<0) //返回当前任务所有的表
                {
                    list = operation.GetAllChildFormDefineInTask(taskid, ls_string);

                }
                else //返回当前任务在指定的表分组下的表
                {
                    list = operation.GetAllChildFormDefineByIds(first, ls_string);
                }


                int i = 0;
                foreach (var item in list)
                {
                    var key = string.Join(separator, new string[] { parentId, item.ID.ToString() });
                    // Forms are created with false, making them leaf nodes.
                    v = new TreeItem(key, item.Title, false);

                    // Form tags are "ID;Code;Title".
                    v.Tag = string.Join(separator, new string[] { item.ID.ToString(), item.Code, item.Title });
                    i = i + 1;
                    yield return v;
                }
            }
            yield return DataItem.ON_SUCCESS;
            #endregion
        }

        public override void OnLoad(HttpContext context)
        {
            // Field and formula initialisation messages and task changes all rewrite the task and
            // form list, then reload.
            Register<MsgInitField>(new MessageListener<MsgInitField>(InitTreeDataSet));
            Register<MsgInitFormula>(new MessageListener<MsgInitFormula>(InitTreeDataSetByFormula));
            Register<MsgTaskChange>(new MessageListener<MsgTaskChange>(OnTaskChange));
        }

        protected void OnTaskChange(object sender, MsgTaskChange taskChange)
        {
            this.setTaskId(taskChange.TaskId);
            // A task change clears the form filter, so the new task shows all its groups.
            this.SetFormDefineList(null);
            Provider.EvalScript = new Reload();
        }


        protected void InitTreeDataSet(object sender, MsgInitField msg)
        {
            var operation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), Context);
            int _taskId = msg.FieldAccesses.TaskId;
            // If the message carries no positive task ID, GetCustomTask picks one from TaskIdList.
            if (_taskId <= 0)
            {
                _taskId = operation.GetCustomTask(msg.FieldAccesses.TaskIdList).ID;
            }
            this.setTaskId(_taskId);

            this.SetFormDefineList(msg.FieldAccesses.ShowFormList);
            Provider.EvalScript = new Reload();
        }
        /// <summary>
        /// Unlike InitTreeDataSet, the formula variant stores TaskId as given, with no fallback
        /// lookup.
        /// </summary>
        protected void InitTreeDataSetByFormula(object sender, MsgInitFormula msg)
        {
            this.setTaskId(msg.FormulaAccesses.TaskId);

            this.SetFormDefineList(msg.FormulaAccesses.ShowFormList);
            Provider.EvalScript = new Reload();
        }

        /// <summary>
        /// 取得根节点表的集合
        /// </summary>
        /// <returns></returns>
        private List<int> GetFormDefineList()
        {
            object valueObject = null;
            if (Domain.UserState.TryGetValue(_FormDefineListName, out valueObject))
            {
                string value = valueObject.ToString();
                // An empty string is how SetFormDefineList records a cleared list, so it reads
                // back as null.
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }
                var sp = ";";
                // RemoveEmptyEntries drops blank segments; "3;5" gives [3, 5], and a non-numeric
                // segment makes Convert.ToInt32 throw.
                string[] vs = value.Split(sp.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                List<int> guids = new List<int>(vs.Length);
                foreach (var item in vs)
                {
                    guids.Add(Convert.ToInt32(item));
                }
                return guids;
            }
            return null;
        }


        /// <summary>
        /// 设置根节点表的集合
        /// </summary>
        /// <param name="value"></param>
        private void SetFormDefineList(List<int> value)
        {
            // A null or empty list is stored as "", which GetFormDefineList turns back into null.
            if (value == null || value.Count == 0)
            {
                Domain.UserState[_FormDefineListName] = "";
                return;
            }
            StringBuilder sb = new StringBuilder();
             
            foreach (var item in value)
            {
                sb.Append(item).Append(";");
            }
            // Drops the trailing ';': [3, 5] builds "3;5;" and stores "3;5".
            Domain.UserState[_FormDefineListName] = sb.ToString(0, sb.Length - 1);
        }
    }
}
