/*
 * Supplies a lazily loaded tree of field groups and tables for the current task, sending at most
 * 40 nodes per request. GetScriptObjects reads the task ID from Domain.UserState and fetches the
 * definitions under the requested parent. It then turns each definition into a tree node through
 * GetTreeItem. OnLoad registers OnTaskChange, which stores a new task ID in the same user state
 * and sets a Reload script, so the next GetScriptObjects call reads the new task.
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
    public class FieldDataTreeDataSet : WebTreeDataSet
    {
        public FieldDataTreeDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// 取得树控件Item对象
        /// </summary>
        /// <param name="baseDefine"></param>
        /// <returns></returns>
        protected WebTreeItem GetTreeItem(BaseDefine baseDefine)
        {
            WebTreeItem item = new WebTreeItem();
            StringBuilder html = new StringBuilder();
            StringBuilder sb = new StringBuilder();
            // ShowTableType is fixed to "ShowTableTitle", so tables show only their title and the
            // code and both-values cases do not run.
            var ShowTableType = "ShowTableTitle"; //配置表格的显示类型
            // Tag starts as "ID;Title"; tables append ";Code", e.g. "12;Sales;T01", so every part
            // can be split back out on ';'.
            sb.Append(baseDefine.ID).Append(";").Append(baseDefine.Title);
            if (baseDefine is FieldGroup) //如果是分组
            {
                item.HasChild = true;
                // The "FG" and "TD" prefixes give a group and a table with the same numeric ID
                // different Gids.
                item.Gid = "FG" + baseDefine.ID;
                item.Tag = sb.ToString();
                item.Html = baseDefine.Title;
                item.Title = baseDefine.Title;
            }
            else if (baseDefine is TableDefine) //如果是表格
            {
                #region SetTableConfig
                TableDefine td = (baseDefine as TableDefine);
                switch (ShowTableType)
                {
                    case "ShowTableTitle":
                        html.Append(td.Title);
                        break;
                    case "ShowTableCode":
                        html.Append(td.Code);
                        break;
                    case "ShowTableBoth":
                        html.Append("[").Append(td.Code).Append("]").Append(td.Title);
                        break;
                }
                #endregion

                item.Html = html.ToString();
                sb.Append(";").Append(td.Code);
                item.Tag = sb.ToString();
                // Tables are marked as having children just like groups, so both kinds can be
                // expanded.
                item.HasChild = true;
                item.Title = baseDefine.Title;
                item.Gid = "TD" + baseDefine.ID;
            }
            else//指定类型错误
                throw new System.Exception("指标读取错误，没有指定类型");
            return item;
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {

            var parentId = this.ParentId;
            var operation = DataOperationManager.GetDataOperation(DataOperationManager.CheckIsRunTimeOrNot(Domain), this.Context);
            object valueObj = null;
            // "FieldTaskId" takes precedence, and "FormulaTaskId" is read only when it is absent;
            // with neither key present the request fails.
            if (!Domain.UserState.TryGetValue("FieldTaskId", out valueObj))
            {
                if (!Domain.UserState.TryGetValue("FormulaTaskId", out valueObj))
                {
                    throw new ApplicationException("没有传入任务ID");
                }
            }
            var taskID = Convert.ToInt32(valueObj);

            //通过Tag分离判断返回的是数值还是表格
            var array = operation.GetAllBaseDefineExField(parentId, taskID);
            // Even with no definitions, ON_SUCCESS is still yielded, so the caller always gets a
            // completion marker.
            if (array == null ||array.Length == 0)
            {
                yield return DataItem.ON_SUCCESS;
                yield break;
            }
            int all = array.Length;
            // Provider.Index is the offset of this page. With 95 items and Index 80, end is 15 and
            // items 80 to 94 are sent; with Index 0, end is 40.
            var end = Math.Min(40, all - Provider.Index);

            #region
            WebTreeItem treeItem = null;
            bool openTop = true;
            //展开第一项
            for (int i = 0; i < end; i++)
            {
                treeItem = GetTreeItem(array[i + Provider.Index]);

                // At the root level only (ParentId empty), the first node not titled "字典分组" is
                // opened; clearing openTop keeps it to one node.
                if (openTop && treeItem.Title != "字典分组" && string.IsNullOrEmpty(ParentId))
                {

                    treeItem.Opened = true;
                    openTop = false;
                }
                yield return treeItem;
            }
            // ON_SUCCESS is sent only when Index is at least all - 40. With 95 items, Index 40 (40
            // < 55) ends without it, while Index 80 sends it.
            if (Provider.Index < all - 40)
            {
                yield break;
            }
            yield return DataItem.ON_SUCCESS;
            #endregion
        }

        public override void OnLoad(HttpContext context)
        {
            //接受消息并处理
            Register<MsgTaskChange>(new MessageListener<MsgTaskChange>(OnTaskChange));
        }

        /// <summary>
        /// Virtual so a subclass can store the task under a different UserState key; the Reload
        /// script makes the tree load again with the new task.
        /// </summary>
        protected virtual void OnTaskChange(object sender, MsgTaskChange msg)
        {
            Domain.UserState["FieldTaskId"] = msg.TaskId;
            Provider.EvalScript = new Reload();
        }

    }
}
