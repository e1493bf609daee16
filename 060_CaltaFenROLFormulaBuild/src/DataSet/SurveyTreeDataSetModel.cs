/*
 * Supplies survey trees to the web tree control. The survey form id is kept in the domain's user
 * state. It is stored there when a tab-change message for a survey form arrives, and that same
 * message tells the client to reload. Each script pass loads either the root items (when ParentId
 * is empty) or the children of ParentId, wraps them as TreeItems, and ends with the success
 * marker. Until a form id is stored, only the marker is sent. The formula model makes root nodes
 * expandable and turns children into leaves that carry the item's JSON.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Data;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.FormulaBuild.ModelDefine.MSG;
using CaltaFen.Nep;
using CaltaFen.ROL.FormulaBuild.Public;
using CaltaFen.ROL.Survey;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Survey.Definition;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.Survey.Common;
using CaltaFen.ROL.Survey.Paras;

namespace CaltaFen.ROL.FormulaBuild.DataSet
{
    /// <summary>
    /// 字段选择框调查问卷树数据源模型
    /// </summary>
    [Model]
    public class FieldSurveyTreeDataSetModel : WebTreeDataSet
    {
        /// <summary>
        /// SetFormId writes this user-state key and GetFormId reads it, so the script pass sees
        /// whatever form the last survey tab change stored.
        /// </summary>
        private const string SurveyFormIdStr = "Field_SurveyFormId";

        /// <summary>
        /// GetFormId returns this when nothing is stored under the key.
        /// </summary>
        protected const int InvalidFormId = -1;

        public FieldSurveyTreeDataSetModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            // Before any survey tab change arrives there is no form, so the client receives only
            // the success marker and an empty tree.
            int formId = GetFormId();
            if (formId == InvalidFormId)
            {
                yield return DataItem.ON_SUCCESS;
                yield break;
            }
            bool isRunTime = DataOperationManager.CheckIsRunTimeOrNot(Domain);

            // An empty ParentId means the client wants the top level. Otherwise it is expanding
            // the node with that id, and for this tree that always yields no items.
            if (string.IsNullOrEmpty(ParentId))
            {
                // Every request builds a new tree and so queries the survey again. An unknown form
                // id throws from the tree's constructor.
                List<IChooseItem> chooseItems = FieldSurveyTreeManager.NewFieldSurveyTreeInstance(isRunTime, formId, Context).GetRootTreeItems();
                foreach (ResultData data in GetTreeItem(chooseItems))
                {
                    yield return data;
                }

                yield return DataItem.ON_SUCCESS;
            }
            else
            {
                List<IChooseItem> chooseItems = FieldSurveyTreeManager.NewFieldSurveyTreeInstance(isRunTime, formId, Context).GetChildren(ParentId);
                foreach (ResultData data in GetTreeItem(chooseItems))
                {
                    yield return data;
                }

                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// 获取Tree所有pagenode的脚步对象
        /// </summary>
        /// <param name="chooseItems">返回树结点列表</param>
        /// <returns>Tree所有结点的脚本对象</returns>
        private static IEnumerable<ResultData> GetTreeItem(List<IChooseItem> chooseItems)
        {
            if (chooseItems == null || chooseItems.Count == 0)
                yield break;

            foreach (IChooseItem item in chooseItems)
            {
                // Nodes are created as leaves. The item's JSON is HTML-encoded into the Tag so
                // that quotes and angle brackets survive being placed in markup.
                TreeItem treeItem = new TreeItem(item.Id.ToString(), item.Title, false)
                {
                    Tag = HttpUtility.HtmlEncode(item.GetJsonStr()),
                    ImgClassName = "FieldChooseSurveyTree"
                };

                yield return treeItem;
            }
        }
        /// <summary>
        /// 注册调查表子表改动事件
        /// </summary>
        /// <param name="context">执行上下文</param>
        public override void OnLoad(HttpContext context)
        {
            // Without this registration the form id is never set, and GetScriptObjects returns
            // only the success marker.
            Register<MsgFormTabChange>(OnFormTabChange);
        }

        /// <summary>
        /// 设置调查问卷Id
        /// </summary>
        /// <param name="formId">调查问卷Id</param>
        protected void SetFormId(int formId)
        {
            Domain.UserState[ SurveyFormIdStr ] = formId;
        }

        /// <summary>
        /// 获取问卷调查表Id
        /// </summary>
        /// <returns>已设置返回问卷调查表Id，未设置返回InvalidFormId</returns>
        protected int GetFormId()
        {
            object obj;

            if (Domain.UserState.TryGetValue( SurveyFormIdStr, out obj ))
            {
                // Convert.ToInt32 accepts the boxed int written by SetFormId. A value of another
                // type stored under the key would be converted or would throw.
                return Convert.ToInt32( obj );
            }
            return InvalidFormId;
        }

        /// <summary>
        /// 处理调查表子表改动事件
        /// </summary>
        /// <param name="sender">事件发送对象</param>
        /// <param name="msg">事件参数</param>
        private void OnFormTabChange(object sender, MsgFormTabChange msg)
        {
            //仅调查问卷时处理
            if (msg.FormTabName.FormType != (int)FormType.SurveyForm)
                return;
            // The id is stored before the reload is requested, so the reloaded GetScriptObjects
            // reads the new form.
            SetFormId( msg.FormTabName.Id );
            // The cast throws InvalidCastException if the provider does not implement
            // IResultScriptModelProvider. Setting EvalScript to a Reload asks the client tree to
            // refresh.
            var provider = (IResultScriptModelProvider)Provider;
            provider.EvalScript = new Reload();
        }
    }

    /// <summary>
    /// 公式编辑器调查问卷树数据源模型
    /// </summary>
    [Model]
    public class FormulaSurveyTreeDataSetModel : FieldSurveyTreeDataSetModel
    {
        public FormulaSurveyTreeDataSetModel(string name, ScopeCode scope)
            : base(name, scope)
        {
        }

        /// <summary>
        /// Follows the same flow as the base method but uses the formula tree factory, and it
        /// renders the root and child levels differently.
        /// </summary>
        public override IEnumerable<ResultData> GetScriptObjects()
        {
            int formId = GetFormId();
            if (formId == InvalidFormId)
            {
                yield return DataItem.ON_SUCCESS;
                yield break;
            }
            bool isRunTime = DataOperationManager.CheckIsRunTimeOrNot(Domain);

            if (string.IsNullOrEmpty(ParentId))
            {
                List<IChooseItem> chooseItems = FieldSurveyTreeManager.NewFormulaSurveyTreeInstance(isRunTime, formId, Context).GetRootTreeItems();
                foreach (ResultData data in GetTreeItem(chooseItems, true))
                {
                    yield return data;
                }

                yield return DataItem.ON_SUCCESS;
            }
            else
            {
                List<IChooseItem> chooseItems = FieldSurveyTreeManager.NewFormulaSurveyTreeInstance(isRunTime, formId, Context).GetChildren(ParentId);
                foreach (ResultData data in GetTreeItem(chooseItems, false))
                {
                    yield return data;
                }

                yield return DataItem.ON_SUCCESS;
            }
        }

        /// <summary>
        /// 获取Tree所有pagenode的脚步对象
        /// </summary>
        /// <param name="chooseItems">返回树结点列表</param>
        /// <param name="hasChildren">是否有子节点</param>
        /// <returns>Tree所有结点的脚本对象</returns>
        private static IEnumerable<ResultData> GetTreeItem(List<IChooseItem> chooseItems, bool hasChildren)
        {
            if (chooseItems == null || chooseItems.Count == 0)
                yield break;

            foreach (IChooseItem item in chooseItems)
            {
                // Example: a root topic becomes an expandable node tagged "PARENT", so its Tag
                // holds no item data. A child under it is a leaf whose Tag is the item's encoded
                // JSON.
                TreeItem treeItem = new TreeItem(item.Id.ToString(), item.Title, hasChildren)
                {
                    ImgClassName = "FieldChooseSurveyTree"
                };
                if (hasChildren)
                    treeItem.Tag = "PARENT";
                else
                    treeItem.Tag = HttpUtility.HtmlEncode(item.GetJsonStr());

                yield return treeItem;
            }
        }

    }
}
