/*
 * Tree side of the form picker. MyTreeProvider adds a prefix and a tree query key to the standard
 * tree provider. FormTreeWithSearchTree builds its own query from that key on every load.
 * GetSelectKeys, however, works out the checked forms by replaying the client's tree commands
 * against the query of the data set model with the same prefix.
 */
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.DataSet;
using CaltaFen.ROL.UI.MultiChoiceTree;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.Nep;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    /// <summary>
    /// 自定义表单查询的接口提供者
    /// </summary>
    public class MyTreeProvider : MultiTreeProvider, IMyTreeProvider
    {
        public string Prefix
        {
            get;
            set;
        }

        public string Tag
        {
            get;
            set;
        }
    }

    [ModelAttribute]
    public class FormTreeWithSearchTree : MultiTreeModel<IMyTreeProvider, ITreeDBQuery>
    {
        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            // Makes the same choice as the data set's InitDsQuery: no key means the default
            // FormTreeQuery.
            if (string.IsNullOrEmpty(Provider.Tag))
            {
                TreeQuery = new FormTreeQuery(Context, Domain, FormTreeWithSearchForm.GetDefSelectedForm());
            }
            else
            {
                TreeQuery = FormTreeWithSearchService.GetTreeDbQuery(Provider.Tag, Context, Domain, FormTreeWithSearchForm.GetDefSelectedForm());
            }
        }

        /// <summary>
        /// 得到三态树中的选择节点的标识集合
        /// </summary>
        internal IList<int> GetSelectKeys(string prefix)
        {
            // Uses the data set's query rather than this tree's own, and builds it on demand if no
            // earlier step has.
            if (FormTreeWithSearchDataSet.GetFormTreeDsModel(Domain, prefix).TreeDBQuery == null)
            {
                FormTreeWithSearchDataSet.GetFormTreeDsModel(Domain, prefix).InitDsQuery();
            }
            // The query's preselected nodes seed the helper under this tree's model name; when
            // there are none, it starts from an empty set.
            if (FormTreeWithSearchDataSet.GetFormTreeDsModel(Domain, prefix).TreeDBQuery.SelectedNodes == null)
            {
                MTreeHelper.SetInitNodes(FormTreeWithSearchService.GetFormTreeModelName(prefix), new HashSet<string>());
            }
            else
            {
                MTreeHelper.SetInitNodes(FormTreeWithSearchService.GetFormTreeModelName(prefix),
                    FormTreeWithSearchDataSet.GetFormTreeDsModel(Domain, prefix).TreeDBQuery.SelectedNodes);
            }
            // Applies the commands in Provider.JsCmds to that starting set to get the final
            // checked nodes.
            HashSet<string> set = MTreeHelper.GetNodesByExecCmd(Provider.JsCmds, FormTreeWithSearchDataSet.GetFormTreeDsModel(Domain, prefix).TreeDBQuery, Provider.CustomTreeId);
            // Nothing checked yields null rather than an empty list.
            if (set == null || set.Count == 0) return null;
            IList<int> formIds = new List<int>();
            foreach (string num in set)
            {
                // Node keys must be integer strings; any other key throws here.
                formIds.Add(System.Convert.ToInt32(num));
            }
            return formIds;
        }

        /// <summary>
        /// 得到表单查询选择表单树中的三态树模型
        /// </summary>
        /// <param name="domain">模型域</param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static FormTreeWithSearchTree GetFormTreeModel(ModelDomain domain, string prefix)
        {
            return domain[FormTreeWithSearchService.GetFormTreeModelName(prefix)] as FormTreeWithSearchTree;
        }
    }
}
