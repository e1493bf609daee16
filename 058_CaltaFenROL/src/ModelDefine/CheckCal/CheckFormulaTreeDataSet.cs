/*
 * Builds a lazily loaded tree of check results: a fixed root, one node per form that has errors,
 * and one node per formula error under a form, each level read in pages through the check data
 * access. The selected check id is kept in Domain.UserState under checkIdSessionInResultDs, and
 * the error-type filter is kept in Provider.Tag. OnLoad registers handlers that replace either
 * value and ask the provider to reload. GetScriptObjects reads both values and picks the node kind
 * from the two-letter ParentId prefix via CheckResultTreeType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.FmlRun.CheckResult;


namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    using System.Linq;
    using System.Text;
    using CaltaFen.Nep;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.FmlCheck;

    using UI.Controls.Data;

    using UI.Model;
    using UI.Model.Common;

    [Model]
    public class CheckFormulaTreeDataSet : WebTreeDataSet
    {
        /// <summary>
        /// Page size passed to both the form query and the formula query, together with
        /// Provider.Index + 1.
        /// </summary>
        private int onceReadCount = 40;

        /// <summary>
        /// Key in Domain.UserState for the selected check result id; OnChangeCheckId writes it and
        /// GetScriptObjects reads it.
        /// </summary>
        public string checkIdSessionInResultDs = "CheckIdSessionInResult";

        #region 构造方法
        public CheckFormulaTreeDataSet(string name, ScopeCode scope)
            : base(name, scope)
        {
        }
        #endregion

        public override IEnumerable<ResultData> GetScriptObjects()
        {
            Guid checkResultGid = Guid.Empty;
            object checkUid = null;
            // A missing entry leaves checkUid null, while a present entry is parsed with new Guid,
            // so it must hold a Guid string.
            if (this.Domain.UserState.TryGetValue(this.checkIdSessionInResultDs, out checkUid)) 
                checkResultGid = new Guid(checkUid.ToString());
            // With no check selected, meaning no entry or Guid.Empty, the tree has no nodes but
            // still reports completion.
            if (checkUid == null || checkResultGid == Guid.Empty)
            {
                yield return DataItem.ON_SUCCESS;
                yield break;
            }
            // An empty ParentId requests the top level, which is only the fixed root node.
            if (string.IsNullOrEmpty(this.ParentId))
            {
                TreeItem root = this.ConstructRoot();
                yield return root;
                yield return DataItem.ON_SUCCESS;
            }
            else
            {
                ICheckDataAccess dataAccess = new CheckDataAccessImpl(this.Context.Dao);
                StringBuilder builder = new StringBuilder(128);
                // The first two characters choose the branch, e.g. "FD12" gives FD; an FM prefix
                // or any other prefix falls to default and yields nothing, so formula nodes get no
                // children.
                switch (CheckResultTreeType.GetTreeItemType(this.ParentId))
                {
                    case CheckResultTreeType.RT:
                        // Without a filter from onShowErrorTypeChange, errors, warnings and
                        // prompts are shown and report items are hidden, following IsShowType's
                        // argument order.
                        var isShowType = (IsShowType)this.Provider.Tag ?? new IsShowType(true, true, true, false);
                        // The form id argument here is -1, whereas the FD branch passes the parent
                        // form's id.
                        Dictionary<int, string[]> _forms = dataAccess.GetErrorForm(
                            new FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkResultGid, -1, null, this.Provider.Index + 1, this.onceReadCount,
                                isShowType.IsShowError, isShowType.IsShowWarn, isShowType.IsShowPrompt, isShowType.IsShowReport));
                        foreach (KeyValuePair<int, string[]> item in _forms)
                        {
                            // The builder is reused across items, so it is cleared before each
                            // one.
                            builder.Length = 0;
                            int formId = item.Key;
                            builder.Append(item.Value[0]);
                            builder.Append("【").Append(item.Value[1]).Append("】条");
                            // The node id is FD plus the form id, e.g. form 12 becomes "FD12",
                            // which GetId turns back into 12 when that node is expanded; the text
                            // is value[0] followed by the count from value[1], e.g. "Name【3】条".
                            var treeItem = new TreeItem(CheckResultTreeType.GetFormGId(formId), builder.ToString(), true);
                            treeItem.ToolTip = builder.ToString();
                            treeItem.Tag = formId.ToString();
                            yield return treeItem;
                        }
                        // 表单的结果达到每次读取数说明可能还有更多数据，不返回完成标志。
                        if (_forms.Count != 0 && _forms.Count >= this.onceReadCount) yield break;
                        yield return DataItem.ON_SUCCESS;
                        break;
                    case CheckResultTreeType.FD:
                        var isShowType2 = (IsShowType)this.Provider.Tag ?? new IsShowType(true, true, true, false);
                        // Recovers the form id from the parent node's id, e.g. "FD12" gives 12.
                        int formId2 = Convert.ToInt32(CheckResultTreeType.GetId(this.ParentId));
                        Dictionary<int, string[]> formulas = dataAccess.GetFmlErrorByForm(
                            new FormErrorDetailQueryCondition(Context.Dao.DatabaseType, checkResultGid, formId2, null, this.Provider.Index + 1, this.onceReadCount,
                                isShowType2.IsShowError, isShowType2.IsShowWarn, isShowType2.IsShowPrompt, isShowType2.IsShowReport));
                        IFormulaDefinitionsController fdController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                        StringBuilder ttp = new StringBuilder();
                        foreach (KeyValuePair<int, string[]> item in formulas)
                        {
                            builder.Length = 0;
                            ttp.Length = 0;
                            int formulaId = item.Key;
                            var fd = fdController.QueryFormulaDefine(formulaId);
                            // Falls back to the numeric id when the runtime controller returns no
                            // definition.
                            var formulaCode = fd != null ? fd.Code : formulaId.ToString();
                            builder.Append(formulaCode).Append("：");
                            builder.Append(item.Value[0]);
                            // The tooltip copies the code and value[0] before the type and count
                            // are added, then appends the count with 单位 ahead of the type.
                            ttp.Append(builder);
                            builder.Append("  ").Append("//");
                            // value[1] is parsed as an int and narrowed to a byte so that
                            // FormulaCheckKind can index ErrorTypeString.
                            builder.Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)(byte)Convert.ToInt32(item.Value[1])]);
                            builder.Append("【").Append(item.Value[3]).Append("】个");
                            ttp.Append("  ").Append("//").Append("【").Append(item.Value[3]).Append("】个单位")
                                .Append(ErrorCommonString.ErrorTypeString[(FormulaCheckKind)(byte)Convert.ToInt32(item.Value[1])]);
                            // The id is FM plus the formula id; these nodes pass false where form
                            // nodes and the root pass true.
                            var treeItem = new TreeItem(CheckResultTreeType.GetFmlGId(formulaId), builder.ToString(), false);
                            treeItem.ToolTip = ttp.ToString();
                            treeItem.Tag = formulaId.ToString();
                            yield return treeItem;
                        }
                        // 公式的结果达到每次读取数说明可能还有更多数据，不返回完成标志。
                        if (formulas.Count != 0 && formulas.Count >= this.onceReadCount) yield break;
                        yield return DataItem.ON_SUCCESS;
                        break;
                    default:
                        yield break;
                }
            }
        }

        private TreeItem ConstructRoot()
        {
            // The RT prefix of "RT0" routes this node's expansion to the form query.
            TreeItem root = new TreeItem("RT0", "所有公式", true);
            return root;
        }

        /// <summary>
        /// Stores the new check id under the shared key and sets a reload script, so the tree is
        /// fetched again with that id.
        /// </summary>
        protected void OnChangeCheckId(object sender, MsgCheckId msg)
        {
            this.Domain.UserState[this.checkIdSessionInResultDs] = msg.CheckId;
            this.Provider.EvalScript = new WebDataSet.Reload();
        }

        protected void onShowErrorTypeChange(object sender, MsgShowCheckErrorTypeChange showCheckErrorType)
        {
            // The filter is saved first so the reload triggered through OnChangeCheckId already
            // sees it; the check id is read again from CheckResultForm.
            this.Provider.Tag = new IsShowType(showCheckErrorType.IsShowError, showCheckErrorType.IsShowWarning, showCheckErrorType.IsShowPrompt, showCheckErrorType.IsShowReport);
            this.OnChangeCheckId(this, new MsgCheckId(CheckResultForm.GetCheckId(this.Domain)));
        }

        public override void OnLoad(HttpContext context)
        {
            // Both handlers are registered on every load, postback or not.
            this.Register<MsgCheckId>(this.OnChangeCheckId);
            this.Register<MsgShowCheckErrorTypeChange>(this.onShowErrorTypeChange);
            if (!this.IsPostBack)
            {
                // Only a first load copies the check id from CheckResultForm; postbacks keep the
                // id already in UserState.
                this.OnChangeCheckId(this, new MsgCheckId(CheckResultForm.GetCheckId(this.Domain)));
            }
        }
    }

    /// <summary>
    /// 区分节点的类型
    /// </summary>
    internal class CheckResultTreeType
    {
        public const string RT = "RT";
        public const string FD = "FD";
        public const string FM = "FM";
        /// <summary>
        /// LEN equals the prefix length, though GetTreeItemType and GetId use the literal 2.
        /// </summary>
        public const int LEN = 2;

        public static string GetTreeItemType(String parentId)
        {
            // Needs a ParentId of at least two characters, since Substring throws on anything
            // shorter.
            return parentId.Substring(0, 2);
        }

        public static string GetFormGId(int id)
        {
            StringBuilder builder = new StringBuilder(FD);
            builder.Append(id);
            return builder.ToString();
        }

        public static string GetFmlGId(int id)
        {
            StringBuilder builder = new StringBuilder(FM);
            builder.Append(id);
            return builder.ToString();
        }

        public static string GetRootGId(string id)
        {
            StringBuilder builder = new StringBuilder(RT);
            builder.Append(id);
            return builder.ToString();
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        public static int GetId(String info)
        {
            // Drops the two-letter prefix and parses the rest, e.g. "FM305" gives 305; a
            // non-numeric remainder makes Convert.ToInt32 throw.
            string idStr = info.Substring(2, info.Length - 2);
            return Convert.ToInt32(idStr);
        }
    }



}
