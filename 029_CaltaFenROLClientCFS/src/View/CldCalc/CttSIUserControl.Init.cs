/*
 * Prepares the consolidation offset screen. ArgsInit loads companies, rule groups, rules,
 * subject-direction rules and the edit state through CttSIHandler. When a segment report has
 * company settings, it also inserts segment columns into the offset grid and both non-offset grids
 * and shifts every later column-index field. The remaining methods build the company tree, rule
 * tree and subject tree, set grid titles, hidden columns and widths, and fill segment cells per
 * company. Shared state includes the column-index fields, ruleGroups, allCompanies and
 * SegmentAndCompanyDict.
 */
using AxJQGridViewControl;
using CaltaFen.GridViewComm.Model;
using CaltaFen.ROL.CFS.ProBar;
using CaltaFen.ROL.CFS.Service;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.CFS.View.CldCalc.CttSIForm;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Window.Common;
using JQGridViewControl;
using System.Collections.Generic;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        private void ArgsInit()
        {
            // The company codes of the joined companies are sent both to the company lookup and to
            // the base-data edit check below.
            var allCldCompCodes = QueryArgs.JoinCldCompList.Select(s => s.DWZDM).ToList();
            // Fills CttSIHandler.CompaniesDict, which GetAllCompanies reads on the next line, so
            // this call must come first.
            CttSIHandler.GetCompaniesDict(QueryArgs.TaskID, QueryArgs.CurrentPeriod, QueryArgs.DataAreaCode,
                                          allCldCompCodes, QueryArgs.CompVersionId);
            GetAllCompanies();
            isShowCorpCode = CttSIHandler.IsShowCorpCode(Convert.ToInt32(QueryArgs.CldSystemID));
            this.chkShowCompCode.Checked = isShowCorpCode;

            // Stored in ruleGroups for RuleTreeInit, AddRuleBranch and GetFirstRuleGroups, which
            // fall back to an empty or null result when it holds no groups.
            ruleGroups = CttSIHandler.GetAllRuleGroups(QueryArgs.CldSystemID);

            // Gathers the rules of every group. Their IDs then fetch one table, and both the
            // subject-direction map and the group-subject map are built from it.
            var rules = CttSIHandler.GetRules(ruleGroups.Select(s => s.ID).ToList());
            DataTable dt = CttSIHandler.GetSujectRuleDirec(rules.Select(s => s.ID).ToList());
            subjectDirecRuleGroup = GetSubjectDirecRuleGroup(dt);
            ruleGroupSubjects = GetRuleGroupSubjects(dt);

            companyState = CttSIHandler.CanModifyBaseData(QueryArgs.TaskID, QueryArgs.CurrentPeriod,QueryArgs.DataAreaCode, allCldCompCodes);

            //分部报告类别
            var segmentReportList = SegmentReportHandler.GetSegmentReportList(CldSysId);
            // Only the first segment report in the list is used. With no report, or no company
            // settings for it, the grids keep their plain layout.
            if (segmentReportList != null && segmentReportList.Count > 0)
            {
                //普通类型口径项关联单位数据集
                var segCldConfigs = SegmentReportHandler.GetSegmentCompany(TaskId, Period, DataArea, segmentReportList[0].Id, CurrentCompanyNode, CmpVersionId);
                if (segCldConfigs.Count > 0)
                {
                    if (SegmentAndCompanyDict == null)
                    {
                        SegmentAndCompanyDict = new Dictionary<int, Dictionary<string, string>>();
                    }
                    // segIndex starts at 1 and serves two roles: the offset from a company column,
                    // and the key in SegmentAndCompanyDict. SetQcItemText relies on this when it
                    // writes to column baseCol + key.
                    int segIndex = 1;

                    foreach (var qc in segmentReportList[0].SegmentRptQCs)
                    {
                        // Inserting at the debit company column + segIndex puts each segment
                        // column after the ones already added. For example, with the debit company
                        // at column 1, the first segment goes to column 2 and the second to column
                        // 3.
                        jqgvCttSI.GridData.InsertCol(jqgvCttSIDebitCompCol + segIndex);
                        jqgvCttSI.GridData.GetCell(jqgvCttSIDebitCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        // Every index to the right of the new column moves by one. This includes
                        // the credit company column, so the credit-side insertion below uses the
                        // shifted position.
                        jqgvCttSIDebitSubjectCol++;
                        jqgvCttSICreditCompCol++;
                        jqgvCttSICreditSubjectCol++;
                        jqgvCttSIDebitMoneyCol++;
                        jqgvCttSICreditMoneyCol++;
                        jqgvCttSISubMoneyCol++;
                        jqgvCttSIDescCol++;
                        jqgvCttSICttIdCol++;
                        jqgvCttSIRuleIdCol++;
                        jqgvCttSIFlagCol++;
                        // Worked example: debit company 1 and credit company 3 before the first
                        // segment. The debit insert at column 2 moves the credit company to 4, so
                        // this insert lands at column 5.
                        jqgvCttSI.GridData.InsertCol(jqgvCttSICreditCompCol + segIndex);
                        jqgvCttSI.GridData.GetCell(jqgvCttSICreditCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        // The debit subject index is not shifted here, because it lies to the left
                        // of the credit-side insert.
                        jqgvCttSICreditSubjectCol++;
                        jqgvCttSIDebitMoneyCol++;
                        jqgvCttSICreditMoneyCol++;
                        jqgvCttSISubMoneyCol++;
                        jqgvCttSIDescCol++;
                        jqgvCttSICttIdCol++;
                        jqgvCttSIRuleIdCol++;
                        jqgvCttSIFlagCol++;

                        // Both non-offset grids get the same insertions at the same indices, so
                        // one set of index fields serves both. The source company index itself
                        // never moves.
                        jqgvSrcNonCtt.GridData.InsertCol(jqgvNonCttSrcCompCol + segIndex);
                        jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        jqgvDstNonCtt.GridData.InsertCol(jqgvNonCttSrcCompCol + segIndex);
                        jqgvDstNonCtt.GridData.GetCell(jqgvNonCttSrcCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        jqgvNonCttDstCompCol++;
                        jqgvNonCttSubjectCodeCol++;
                        jqgvNonCttDebitMoneyCol++;
                        jqgvNonCttCreditMoneyCol++;
                        jqgvNonCttDescCol++;
                        jqgvNonCttFlagCol++;
                        jqgvNonCttRuleCol++;
                        // Uses the destination company index that was already shifted by the
                        // source-side insertion just above.
                        jqgvSrcNonCtt.GridData.InsertCol(jqgvNonCttDstCompCol + segIndex);
                        jqgvSrcNonCtt.GridData.GetCell(jqgvNonCttDstCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        jqgvDstNonCtt.GridData.InsertCol(jqgvNonCttDstCompCol + segIndex);
                        jqgvDstNonCtt.GridData.GetCell(jqgvNonCttDstCompCol + segIndex, 0).CellData = string.Format("{0}口径项", qc.Title);
                        jqgvNonCttSubjectCodeCol++;
                        jqgvNonCttDebitMoneyCol++;
                        jqgvNonCttCreditMoneyCol++;
                        jqgvNonCttDescCol++;
                        jqgvNonCttFlagCol++;
                        jqgvNonCttRuleCol++;

                        Dictionary<string, string> dictTemp = new Dictionary<string, string>();
                        // Collects the settings whose key begins with the segment item Id followed
                        // by "|". Their inner pairs are merged into one map per segment. Add
                        // throws if two such entries carry the same inner key.
                        foreach (var item in from s in segCldConfigs where s.Key.StartsWith(qc.Id + "|") from i in s.Value select new KeyValuePair<string, string>(i.Key, i.Value))
                        {
                            dictTemp.Add(item.Key, item.Value);
                        }
                        // SetQcItemText later looks up company codes in this per-segment map.
                        SegmentAndCompanyDict.Add(segIndex, dictTemp);
                        segIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// 获得所有绑定单位，包括部分绑定单位的关联单位
        /// </summary>
        private void GetAllCompanies()
        {
            // Each associated company is added before the company it is bound under. Every code is
            // stored with a null value.
            foreach (var item in CttSIHandler.CompaniesDict)
            {
                foreach (var set in item.Value)
                {
                    allCompanies.Add(set.Key, null);
                }
                allCompanies.Add(item.Key, null);
            }
        }

        /// <summary>
        /// 初始化类型下拉框
        /// </summary>
        private void CttTypeInit()
        {
            // Index 0, "全部", is the default selection.
            comboCttType.Items.AddRange(new object[] { "全部", "自动", "手动", "输入" });
            comboCttType.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化合并分录的gridview
        /// </summary>
        private void CttGridViewInit()
        {
            string[] gridColTitles = { "形成方式", "借方单位", "借方科目", "贷方单位", "贷方科目", "借方金额", "贷方金额", "差额", "描述", "抵销分录序号", "规则序号", "序号" };
            // Column 0 and the offset-id, rule-id and sequence columns are hidden. Their index
            // fields may already have been shifted by segment-column insertion.
            int[] hiddenColIndices = new int[] { 0, jqgvCttSICttIdCol, jqgvCttSIRuleIdCol, jqgvCttSIFlagCol };
            CttSIHandler.InitGridView(this.jqgvCttSI, gridColTitles, hiddenColIndices);

            // Each key is a group of columns that share one width; the handler applies the value
            // to every column in the group.
            Dictionary<List<int>, int> gridColsWidth = new Dictionary<List<int>, int>();
            gridColsWidth.Add(new List<int> { jqgvCttSISelectCol }, 70);
            gridColsWidth.Add(new List<int> { jqgvCttSIDebitCompCol, jqgvCttSICreditCompCol, jqgvCttSIDescCol }, 200);
            gridColsWidth.Add(new List<int> { jqgvCttSIDebitSubjectCol, jqgvCttSICreditSubjectCol }, 120);
            gridColsWidth.Add(new List<int> { jqgvCttSIDebitMoneyCol, jqgvCttSICreditMoneyCol, jqgvCttSISubMoneyCol }, 100);
            CttSIHandler.SetGridColWidth(this.jqgvCttSI, gridColsWidth);
        }

        /// <summary>
        /// 初始化非合并分录的gridview
        /// </summary>
        private void NotGridViewInit()
        {
            string[] gridColTitles = { "选择", "本方单位", "对方单位", "科目", "借方金额", "贷方金额", "描述", "顺序号", "规则" };
            // Column 0 and the sequence and rule columns are hidden.
            int[] hiddenColIndices = new int[] { 0, jqgvNonCttFlagCol, jqgvNonCttRuleCol };

            // One width map is applied to both the source and destination grids, because they
            // share a column layout.
            Dictionary<List<int>, int> gridColsWidth = new Dictionary<List<int>, int>();
            gridColsWidth.Add(new List<int> { jqgvNonCttSelectCol }, 50);
            gridColsWidth.Add(new List<int> { jqgvNonCttSrcCompCol, jqgvNonCttDstCompCol, jqgvNonCttDescCol }, 200);
            gridColsWidth.Add(new List<int> { jqgvNonCttSubjectCodeCol }, 120);
            gridColsWidth.Add(new List<int> { jqgvNonCttDebitMoneyCol, jqgvNonCttCreditMoneyCol }, 100);

            CttSIHandler.InitGridView(jqgvSrcNonCtt, gridColTitles, hiddenColIndices);
            CttSIHandler.SetGridColWidth(jqgvSrcNonCtt, gridColsWidth);

            CttSIHandler.InitGridView(this.jqgvDstNonCtt, gridColTitles, hiddenColIndices);
            CttSIHandler.SetGridColWidth(jqgvDstNonCtt, gridColsWidth);
        }

        /// <summary>
        /// 初始化单位树
        /// </summary>
        private void CldCompTreeInit()
        {
            // Without the consolidation company or the joined company list, the tree stays empty.
            if (QueryArgs.CldCompInfo == null || QueryArgs.JoinCldCompList == null) return;
            this.tvwCompany.ImageList = imageList3;

            tvwCompany.BeginUpdate();
            TreeNode rootNode = new TreeNode();
            rootNode.Text = QueryArgs.CldCompInfo.CompanyName;
            rootNode.Name = QueryArgs.CldCompInfo.DWZDM;
            rootNode.ImageIndex = 0;
            rootNode.SelectedImageIndex = 0;
            tvwCompany.Nodes.Add(rootNode);
            // Builds the company tree and pairs of companies beneath it.
            AddBranch(rootNode, QueryArgs.JoinCldCompList);
            tvwCompany.SelectedNode = rootNode;
            tvwCompany.EndUpdate();
            // Only the root is expanded, so the first level of companies is visible on load.
            this.tvwCompany.Nodes[0].Expand();
        }

        /// <summary>
        /// Builds a tree that is always three levels deep. The root gets every joined company whose
        /// code differs from its own. Each level-1 node gets every other company, and level-2 nodes
        /// get no children. For example, companies A, B and C give R→A,B,C; A→B,C; B→A,C; C→A,B.
        /// Each child is added to its parent before the recursion, so its Level is correct when the
        /// next call tests it.
        /// </summary>
        private void AddBranch(TreeNode tn, List<CldCompanyModel> joinCldComps)
        {
            tn.Nodes.Clear();
            if (tn.Level == 1)
            {
                // A level-1 node is switched to image 1, replacing the image 2 it was given when
                // added. Only level-2 nodes keep image 2.
                tn.ImageIndex = 1;
                tn.SelectedImageIndex = 1;
            }
            foreach (CldCompanyModel joinCldComp in joinCldComps)
            {
                var newChild = new TreeNode(joinCldComp.CompanyName);
                newChild.Name = joinCldComp.DWZDM;
                if ((tn.Level != 2) && (tn.Name != joinCldComp.DWZDM))
                {
                    newChild.ImageIndex = 2;
                    newChild.SelectedImageIndex = 2;
                    tn.Nodes.Add(newChild);
                    AddBranch(newChild, joinCldComps);
                }
            }
        }

        /// <summary>
        /// 初始化规则树
        /// </summary>
        private void RuleTreeInit()
        {
            // With no rule groups, the combo does not even get its "全部" entry.
            if ((this.ruleGroups == null) || (this.ruleGroups.Count == 0))
            {
                return;
            }

            #region 初始化规则树

            TreeView treeView = comboClassify.TreeView;
            treeView.BeginUpdate();
            comboClassify.Items.Add("全部");
            comboClassify.SelectedIndex = 0;
            // Top-level groups are those with a negative ParentGroupID. The guard above keeps this
            // from returning null here.
            List<CFSRuleGroup> ruleGroups_l = this.GetFirstRuleGroups();
            foreach (var ruleGp in ruleGroups_l)
            {
                TreeNode root = new TreeNode();
                root.Text = ruleGp.Title;
                root.Name = ruleGp.ID.ToString();
                root.Tag = "规则分组";
                // The branch is built before the root is attached to the tree view.
                AddRuleBranch(root, ruleGp.ID);
                treeView.Nodes.Add(root);
            }
            treeView.EndUpdate();

            #endregion
        }

        /// <summary>
        /// 添加规则树枝
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parentID"></param>
        private void AddRuleBranch(TreeNode node, int parentID)
        {
            // Queries the handler once for each group visited. Subgroups are added first and their
            // rules after, so under a node the groups come before the rules.
            var rules = CttSIHandler.GetRulesByGroupID(parentID);
            var ruleGroups_s = this.ruleGroups.Where(s => s.ParentGroupID == parentID);
            foreach (var item in ruleGroups_s)
            {
                TreeNode root = new TreeNode();
                root.Text = item.Title;
                root.Name = item.ID.ToString();
                root.Tag = "规则分组";
                // root.Name holds item.ID as text, so this recurses with that same ID.
                AddRuleBranch(root, Convert.ToInt32(root.Name));
                node.Nodes.Add(root);
            }
            if (rules != null && rules.Count > 0)
            {
                LoadRules(node, rules);
            }
        }

        private void LoadRules(TreeNode root, IList<CFSRule> rules)
        {
            // Rules are shown in ascending Order. Sorting produces a new list, so the caller's
            // list is left as it was.
            rules = rules.OrderBy(rule => rule.Order).ToList();
            foreach (var item in rules)
            {
                TreeNode node = new TreeNode();
                node.Text = item.Title;
                node.Name = item.ID.ToString();
                node.Tag = "规则";
                root.Nodes.Add(node);
            }
        }

        /// <summary>
        /// 获得最顶部的规则分组
        /// </summary>
        /// <returns></returns>
        private List<CFSRuleGroup> GetFirstRuleGroups()
        {
            if (this.ruleGroups == null ||
                this.ruleGroups.Count == 0)
            {
                return null;
            }
            List<CFSRuleGroup> ruleGroupse = ruleGroups.Where(s => s.ParentGroupID < 0).ToList();
            return ruleGroupse;
        }

        /// <summary>
        /// 初始化科目树
        /// </summary>
        /// <param name="subjects"></param>
        private void SubjectTreeInit(Dictionary<string, Subject> subjects)
        {
            comboTreeSuject.Items.Add("全部");
            comboTreeSuject.SelectedIndex = 0;
            TreeView treeView = comboTreeSuject.TreeView;
            treeView.BeginUpdate();
            // A subject is a root when its ParentCode is null or empty. All other subjects form
            // the pool searched for children. A subject whose ParentCode matches no code never
            // appears in the tree.
            var rootSubjects = subjects.Where(s => string.IsNullOrEmpty(s.Value.ParentCode));
            var children = subjects.Except(rootSubjects).ToDictionary(s => s.Key, s => s.Value);
            foreach (var item in rootSubjects)
            {
                TreeNode root = new TreeNode();
                root.Text = item.Value.SubjectName;
                root.Name = item.Value.SubjectCode;
                root.Tag = "科目";
                AddSubjectBranch(root, item.Value.SubjectCode, children);
                treeView.Nodes.Add(root);
            }
            treeView.EndUpdate();
        }

        /// <summary>
        /// 添加科目树枝
        /// </summary>
        /// <param name="node"></param>
        /// <param name="parentCode"></param>
        /// <param name="subjects"></param>
        private void AddSubjectBranch(TreeNode node, string parentCode, Dictionary<string, Subject> subjects)
        {
            // Scans the whole pool at every node. Subjects in the pool have a non-empty
            // ParentCode, so the Equals call has a value to work on.
            var children = subjects.Where(s => s.Value.ParentCode.Equals(parentCode));
            foreach (var item in children)
            {
                TreeNode root = new TreeNode();
                root.Text = item.Value.SubjectName;
                root.Name = item.Value.SubjectCode;
                root.Tag = "科目";
                AddSubjectBranch(root, item.Value.SubjectCode, subjects);
                node.Nodes.Add(root);
            }
        }

        /// <summary>
        /// 设置口径项名称
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="flagNum"></param>
        /// <param name="compCode"></param>
        /// <param name="baseCol"></param>
        private void SetQcItemText(AxJQGridView gridView, int flagNum, string compCode, int baseCol)
        {
            // When no segment columns were added, the map is null and no cell is written.
            if (SegmentAndCompanyDict != null)
            {
                foreach (var item in SegmentAndCompanyDict)
                {
                    // For segment key k, writes into column baseCol + k, which is the column that
                    // ArgsInit inserted for that segment after the company column. Companies with
                    // no entry get an empty string.
                    gridView.GridData.GetCell(baseCol + item.Key, flagNum).CellData = SegmentAndCompanyDict[item.Key].ContainsKey(compCode) ? SegmentAndCompanyDict[item.Key][compCode] : string.Empty;
                }
            }
        }

        /// <summary>
        /// 显示过滤的结果集
        /// </summary>
        /// <param name="listSrc">本方过滤结果集</param>
        /// <param name="listDst">对方过滤结果集</param>
        private void ShowFilterRecordInfo(List<CommonCldModel> listSrc, List<CommonCldModel> listDst)
        {
            // When the root is selected, only the source grid is shown and the lower panel is
            // collapsed. When a company or company pair is selected, both source and destination
            // grids are filled.
            if (tvwCompany.SelectedNode.Level == 0)
            {
                this.splDowmAreaHorizontal.Panel2Collapsed = true;
                showGridInfo(listSrc, jqgvSrcNonCtt, true);
            }
            else
            {
                this.splDowmAreaHorizontal.Panel2Collapsed = false;
                showGridInfo(listSrc, jqgvSrcNonCtt, false);
                showGridInfo(listDst, jqgvDstNonCtt, false);
            }
        }
    }
}
