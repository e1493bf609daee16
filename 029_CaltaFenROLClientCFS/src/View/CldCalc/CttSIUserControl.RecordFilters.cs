/*
 * Narrows lists of contract sub-items or calculation models by the control's current filter state:
 * the cttType mode string, the subjects and selectedRules collections and the two-element moneys
 * array. It also sets up toolbar state and builds lookup dictionaries from DataTables. The filters
 * run in a fixed order: mode (sub-items only), then subject, rule and amount. As soon as a stage
 * leaves nothing they return null, so callers must treat null as "no matches" rather than expect
 * an empty list. The model filter's rule stage reads subjectDirecRuleGroup, a subject-code-keyed
 * table laid out the way GetSubjectDirecRuleGroup returns it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {
        /// <summary>
        /// Each stage replaces the working list with a new list built by ToList, so the caller's
        /// list is never modified. In the default mode case with no later filter active, the same
        /// list object is returned.
        /// </summary>
        private List<CttSubItems> FilterRecordInfo(List<CttSubItems> cttSubItemses)
        {
            // A null or empty input gives null straight away, matching the null-on-empty result of
            // every later stage.
            if (cttSubItemses == null || cttSubItemses.Count == 0) return null;

            List<CttSubItems> filterReturnCttSubItemses = null;

            // Each known cttType string selects one ProduceType and keeps only items whose
            // Ccss_Mode equals it. Any other string keeps every item.
            switch (cttType)
            {
                case "输入":
                    filterReturnCttSubItemses = cttSubItemses.Where(s => s.Ccss_Mode.Equals(ProduceType.InputProduce)).ToList();
                    break;
                case "自动":
                    filterReturnCttSubItemses = cttSubItemses.Where(s => s.Ccss_Mode.Equals(ProduceType.AutoProduce)).ToList();
                    break;
                case "手动":
                    filterReturnCttSubItemses = cttSubItemses.Where(s => s.Ccss_Mode.Equals(ProduceType.ManualProduce)).ToList();
                    break;
                case "补录":
                    filterReturnCttSubItemses = cttSubItemses.Where(s => s.Ccss_Mode.Equals(ProduceType.Supply)).ToList();
                    break;
                default:
                    filterReturnCttSubItemses = cttSubItemses;
                    break;
            }


            if (filterReturnCttSubItemses == null || filterReturnCttSubItemses.Count == 0) return null;

            // An item passes if at least one of its SIInfo lines has a Cfs_T1Code in subjects. A
            // null or empty subjects collection skips this stage.
            if (subjects != null && subjects.Count > 0)
            {
                var subjectList = from s in filterReturnCttSubItemses where s.SIInfo.Exists(w => subjects.Contains(w.Cfs_T1Code)) select s;

                filterReturnCttSubItemses = subjectList.ToList();

            }
            if (filterReturnCttSubItemses == null || filterReturnCttSubItemses.Count == 0) return null;

            // selectedRules holds rule ids as strings, so Ccr_Id is converted with ToString before
            // the lookup.
            if (selectedRules != null && selectedRules.Count > 0)
            {
                var rulesList = from s in filterReturnCttSubItemses where selectedRules.Contains(s.Ccr_Id.ToString()) select s;

                filterReturnCttSubItemses = rulesList.ToList();
            }
            if (filterReturnCttSubItemses == null || filterReturnCttSubItemses.Count == 0) return null;
            // A null moneys array, or both bounds zero, means no amount filter. When moneys[0] >=
            // moneys[1], only an exact match on moneys[0] counts: {300, 0} keeps items whose sum
            // is 300. Otherwise the range is inclusive: {100, 500} keeps sums from 100 to 500.
            if (moneys != null)
            {
                if (!(moneys[0] == 0 && moneys[1] == 0))
                {
                    if (moneys[0] >= moneys[1])
                    {
                        var moneysList = new List<CttSubItems>();
                        foreach (var s in filterReturnCttSubItemses)
                        {
                            // The amount compared depends on line directions. Mixed debit and
                            // credit lines use the sum of all debit amounts. All-debit items use
                            // only the positive debit amounts. Items with no debit lines use the
                            // positive amounts of all lines.
                            var ccm_Directs = from k in s.SIInfo where k.Ccct_Direct.Equals(DebitCreditDirection.Debit) select k;
                            // Example: a debit line of 200 and a credit line of 200 take this
                            // branch, and the compared sum is 200.
                            if (ccm_Directs != null && ccm_Directs.Count() > 0 && ccm_Directs.Count() != s.SIInfo.Count)
                            {
                                var drMoneys = ccm_Directs.Sum(w => w.Ccct_Cttmoney);
                                if (drMoneys == moneys[0])
                                {
                                    moneysList.Add(s);
                                }
                            }
                            else if (ccm_Directs.Count() == s.SIInfo.Count)
                            {
                                var ccm_Directclds = from d in ccm_Directs where d.Ccct_Cttmoney > 0 select d;
                                var drholeMoneys = ccm_Directclds.Sum(w => w.Ccct_Cttmoney);
                                if (drholeMoneys == moneys[0])
                                {
                                    moneysList.Add(s);
                                }
                            }
                            else
                            {
                                var crCldModes = from w in s.SIInfo where w.Ccct_Cttmoney > 0 select w;
                                var crMoneys = crCldModes.Sum(w => w.Ccct_Cttmoney);
                                if (crMoneys == moneys[0])
                                {
                                    moneysList.Add(s);
                                }
                            }
                        }
                        filterReturnCttSubItemses = moneysList.ToList();
                    }
                    else if (moneys[0] < moneys[1])
                    {
                        var moneysList = new List<CttSubItems>();
                        foreach (var s in filterReturnCttSubItemses)
                        {
                            var ccm_Directs = from k in s.SIInfo where k.Ccct_Direct.Equals(DebitCreditDirection.Debit) select k;
                            if (ccm_Directs != null && ccm_Directs.Count() > 0 && ccm_Directs.Count() != s.SIInfo.Count)
                            {
                                var drMoneys = ccm_Directs.Sum(w => w.Ccct_Cttmoney);
                                if (drMoneys >= moneys[0] && drMoneys <= moneys[1])
                                {
                                    moneysList.Add(s);
                                }
                            }
                            else if (ccm_Directs.Count() == s.SIInfo.Count)
                            {
                                var ccm_Directclds = from d in ccm_Directs where d.Ccct_Cttmoney > 0 select d;
                                var drholeMoneys = ccm_Directclds.Sum(w => w.Ccct_Cttmoney);
                                if (drholeMoneys >= moneys[0] && drholeMoneys <= moneys[1])
                                {
                                    moneysList.Add(s);
                                }
                            }
                            else
                            {
                                var crCldModes = from w in s.SIInfo where w.Ccct_Cttmoney > 0 select w;
                                var crMoneys = crCldModes.Sum(w => w.Ccct_Cttmoney);
                                if (crMoneys >= moneys[0] && crMoneys <= moneys[1])
                                {
                                    moneysList.Add(s);
                                }
                            }
                        }
                        filterReturnCttSubItemses = moneysList.ToList();
                    }
                }
            }
            return filterReturnCttSubItemses;
        }

        /// <summary>
        /// Overload for calculation models. Each model carries one subject code and one amount, so
        /// subject and amount are tested on the model itself rather than on its lines. There is no
        /// mode stage here.
        /// </summary>
        private List<CommonCldModel> FilterRecordInfo(List<CommonCldModel> cldModels)
        {
            if (cldModels == null || cldModels.Count == 0) return null;
            var filterReturnCldModels = cldModels;

            if (subjects != null && subjects.Count > 0)
            {
                var subjectList = from s in cldModels where subjects.Contains(s.Cfs_T1Code) select s;

                filterReturnCldModels = subjectList.ToList();

            }

            if (filterReturnCldModels == null || filterReturnCldModels.Count == 0) return null;

            // A model's rule id is element 2 of its subject's entry in subjectDirecRuleGroup,
            // compared as a string. Models whose subject has no entry are dropped whenever a rule
            // filter is active.
            if (selectedRules != null && selectedRules.Count > 0)
            {
                var rulesList = new List<CommonCldModel>();

                string _cldRuleId = string.Empty;

                foreach (var cldModel in filterReturnCldModels)
                {
                    if (subjectDirecRuleGroup.ContainsKey(cldModel.Cfs_T1Code))
                    {
                        _cldRuleId = subjectDirecRuleGroup[cldModel.Cfs_T1Code][2].ToString();
                        if (selectedRules.Contains(_cldRuleId))
                        {
                            rulesList.Add(cldModel);
                        }
                    }
                }
                filterReturnCldModels = rulesList;
            }

            if (filterReturnCldModels == null || filterReturnCldModels.Count == 0) return null;

            // Uses the same exact-or-range choice as the sub-item overload, applied directly to
            // Ccct_Money. Example: {100, 500} keeps a model with 250, and {250, 0} keeps only
            // models with exactly 250.
            if (moneys != null)
            {
                if (!(moneys[0] == 0 && moneys[1] == 0))
                {
                    if (moneys[0] >= moneys[1])
                    {
                        var moneysList = from s in filterReturnCldModels where moneys[0] == s.Ccct_Money select s;
                        filterReturnCldModels = moneysList.ToList();
                    }
                    else if (moneys[0] < moneys[1])
                    {
                        var moneysList = from s in filterReturnCldModels where s.Ccct_Money >= moneys[0] && s.Ccct_Money <= moneys[1] select s;
                        filterReturnCldModels = moneysList.ToList();
                    }
                }
            }
            return filterReturnCldModels;
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        private void SetButtonsStatus()
        {
            // Only disables the editing buttons when either submission-state flag is set. No
            // branch enables them, so when both flags are false the buttons keep whatever state
            // they already had.
            if (CompanyNodeUpSbState || CfsUserControlBaseNew.MarginCompanyNodeUpSbState)
            {
                tsrBtnManual.Enabled = false;
                tsrDelete.Enabled = false;
                tsrBtnAddCommon.Enabled = false;
                tsrBtnInputAdjust.Enabled = false;
                tsrBtnMarginAdjust.Enabled = false;
                tsrForbid.Enabled = false;
                tsrAllow.Enabled = false;
            }
        }

        private void ControlsStateInit()
        {
            this.chkShowNonCtt.Visible = true;
            this.chkShowNonCtt.Checked = false;
            // Converts an OLE color value to a Color for the toolbar background.
            toolStrip.BackColor = ColorTranslator.FromOle(16250358);//设置工具条背景色
            Dock = DockStyle.Fill;

            tvwCompany.HideSelection = true;
            // Icons are picked by position in the image lists, so reordering images in imageList1
            // to imageList4 changes which button shows which icon.
            tsrBtnManual.Image = imageList1.Images[0];
            tsrAllow.Image = imageList1.Images[1];
            tsrForbid.Image = imageList1.Images[2];
            tsrDelete.Image = imageList1.Images[3];
            tsrBtnColSelect.Image = imageList1.Images[5];
            tsrBtnImport.Image = imageList1.Images[6];

            tsrBtnAddCommon.Image = imageList2.Images[0];

            tsrBtnInputAdjust.Image = imageList4.Images[0];
            tsrBtnMarginAdjust.Image = imageList4.Images[1];

            pictureBox1.Image = imageList3.Images[3];
            pictureBox2.Image = imageList3.Images[8];
            tsrBtnShow.Image = imageList4.Images[3];

            comboClassify.WidthIncrement = 200;
            comboClassify.HeightIncrement = 200;

            comboTreeSuject.WidthIncrement = 200;
            comboTreeSuject.HeightIncrement = 200;

            // Records the browse group's height as it is at initialisation, so initSize holds the
            // designer height before any later resizing.
            initSize = grpBrowseType.Height;
        }

        /// <summary>
        /// Maps column 0 of each row, as a string, to an array of columns 1, 2 and 3 converted to
        /// int. Element 2 is what the model rule filter reads as the rule id. For a repeated key,
        /// the first row wins and later rows are ignored. Convert.ToInt32 throws if a cell cannot
        /// be converted, for example DBNull. A null or empty table gives null.
        /// </summary>
        private Dictionary<string, int[]> GetSubjectDirecRuleGroup(System.Data.DataTable table)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return null;
            }
            var subjectDirecRuleGroup = new Dictionary<string, int[]>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (!subjectDirecRuleGroup.ContainsKey(table.Rows[i][0].ToString()))
                {
                    subjectDirecRuleGroup.Add(table.Rows[i][0].ToString(), new int[] { Convert.ToInt32(table.Rows[i][1]), Convert.ToInt32(table.Rows[i][2]), Convert.ToInt32(table.Rows[i][3]) });
                }
            }
            return subjectDirecRuleGroup;
        }

        /// <summary>
        /// Groups subject codes (column 0) under the value in column 3. The inner dictionary serves
        /// as a set: every value is null and repeated codes are skipped. Example: rows (A, ...,
        /// ..., 7), (B, ..., ..., 7) and (A, ..., ..., 7) give {"7": {A, B}}. A null or empty table
        /// gives null.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> GetRuleGroupSubjects(System.Data.DataTable table)
        {
            if (table == null || table.Rows.Count == 0)
            {
                return null;
            }
            var ruleGroupSbs = new Dictionary<string, Dictionary<string, string>>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (!ruleGroupSbs.ContainsKey(table.Rows[i][3].ToString()))
                {
                    var dSubjectKey = new Dictionary<string, string>();
                    ruleGroupSbs.Add(table.Rows[i][3].ToString(), dSubjectKey);
                }
                if (!ruleGroupSbs[table.Rows[i][3].ToString()].ContainsKey(table.Rows[i][0].ToString()))
                {
                    ruleGroupSbs[table.Rows[i][3].ToString()].Add(table.Rows[i][0].ToString(), null);
                }
            }
            return ruleGroupSbs;
        }
    }
}
