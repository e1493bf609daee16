/*
 * Data set model that feeds the form tree. On the first load it subscribes to
 * MsgInitFormTreeDataSet. The handler accepts only messages whose prefix gives this model's name;
 * it stores the tree query key, builds the query, records the task id and preset ids in the
 * domain's user state, and tells the client to reload. InitDsQuery picks the default FormTreeQuery
 * or a custom query from the key, and both are seeded with the session's preset selection.
 */
using CaltaFen.ROL.UI.Common.FormSelect;
using static CaltaFen.ROL.UI.Controls.Data.WebDataSet;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.MultiChoiceTree;
using System.Web;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [ModelAttribute]
    public class FormTreeWithSearchDataSet : BaseAnsyTreeDataSet<ITreeDBQuery>
    {
        public FormTreeWithSearchDataSet(string name, ScopeCode scope) : base(name, scope) { }
        /// <summary>
        /// 初始化表单Id
        /// </summary>
        public static readonly string InitFormTreeTaskId = "FormSelectSearchTreeDataSetTaskId";

        /// <summary>
        /// 初始化的表单Id的集合
        /// </summary>
        public static readonly string InitFormTreeFormIds = "FormSelectSearchTreeDataSetFormIds";

        /// <summary>
        /// 得到表单查询选择表单树中数据来源树的模型中的数据集
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="prefix"></param>
        /// <returns></returns>
        internal static FormTreeWithSearchDataSet GetFormTreeDsModel(ModelDomain domain, string prefix)
        {
            return domain[FormTreeWithSearchService.GetTreeDsModelName(prefix)] as FormTreeWithSearchDataSet;
        }

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);
            if (!IsPostBack)
            {
                this.Register<MsgInitFormTreeDataSet>(OnInitFormTreeDataSet);
            }
        }
        private void OnInitFormTreeDataSet(object sender, MsgInitFormTreeDataSet msg)
        {
            // Several pickers can share one domain; this name check leaves data sets of other
            // prefixes untouched.
            if (FormTreeWithSearchService.GetTreeDsModelName(msg.Prefix) != this.Name) return;
            // Tag must be set before InitDsQuery runs, because InitDsQuery reads it to choose the
            // query type.
            Provider.Tag = msg.Key;
            InitDsQuery();
            Domain.UserState[InitFormTreeTaskId] = msg.TaskId.ToString();
            Domain.UserState[InitFormTreeFormIds] = msg.FormIdStrs;
            Provider.EvalScript = new Reload();
        }
        public override ITreeDBQuery InitDsQuery()
        {
            // A null or empty Tag means the default query; GetTreeDbQuery may return null, and
            // that null is stored as is.
            if (string.IsNullOrEmpty((string)Provider.Tag))
            {
                return TreeDBQuery = new FormTreeQuery(Context, Domain,
                    FormTreeWithSearchForm.GetDefSelectedForm());
            }
            else
            {
                var query = FormTreeWithSearchService.GetTreeDbQuery((string)Provider.Tag, Context, Domain,
                    FormTreeWithSearchForm.GetDefSelectedForm());
                return TreeDBQuery = query;
            }
        }
    }
}
