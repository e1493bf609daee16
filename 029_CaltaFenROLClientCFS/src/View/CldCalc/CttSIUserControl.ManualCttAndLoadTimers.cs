/*
 * Lets the user manually offset selected records that are not yet offset, and loads the offset and
 * non-offset record containers in the background. The button handler reads selected row keys from
 * the two non-offset grids and matches them to records in CttSIHandler.NonCttRecordList. It checks
 * those records against company relations and subject rule groups, builds a CttSubItems and hands
 * it to frmManualAdjustCtt; an OK result reloads the view through tvwCompany_AfterSelect. Each
 * timer first queries a total count into a handler field while that field is -1. On later ticks it
 * pulls batches and pushes them to the UI thread with Invoke until the loaded count reaches that
 * total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Linq;
using CaltaFen.Framework.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Client.CFS.UIBridge;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.Client.CFS.Task.Task;
using CaltaFen.ROL.Client.Common.Base.WinUI.Interface;

namespace CaltaFen.ROL.Client.CFS.View.CldCalc
{
    public partial class CttSIUserControl : CfsUserControlBaseNew
    {

        /// <summary>
        /// 手工对冲按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsrBtnManual_Click(object sender, EventArgs e)
        {
            // Matching below compares these against "TableID|RowNum" strings built from each
            // record, so the keys are expected in that form.
            List<string> srcRecords = GetNonCttSelectedRecords(jqgvSrcNonCtt);
            List<string> dstRecords = GetNonCttSelectedRecords(jqgvDstNonCtt);
            //双方都未选择，直接退出
            if (srcRecords.Count == 0 && dstRecords.Count == 0)
                return;
            //对冲对象初始化
            CttSubItems cttSubItems = new CttSubItems();
            //一方选中，另一方不选中
            if (srcRecords.Count == 0 ^ dstRecords.Count == 0)
            {
                List<string> recordList = srcRecords.Count == 0 ? dstRecords : srcRecords;
                // The query is lazy, so each check below filters NonCttRecordList again; keys with
                // no matching record are simply dropped.
                var currSelectItems = from s in CttSIHandler.NonCttRecordList
                                      where recordList.Contains(s.TableID + "|" + s.RowNum.ToString())
                                      select s;
                // The minimum of two is checked on the selected keys rather than on the matched
                // records.
                if (recordList.Count < 2)
                {
                    ManualCttError((int)ManualCttErrType.NonCttSelectNumIncorrect);
                    return;
                }
                // Any destination company code ending in "1" rejects the whole selection with
                // PbAndPsSelectError.
                if (currSelectItems.Where(s => s.Ccct_Dstcomp.EndsWith("1")).Count() > 0)
                {
                    ManualCttError((int)ManualCttErrType.PbAndPsSelectError);
                    return;
                }
                if (currSelectItems.Where(s => s.Ccct_Dstcomp.Equals(_currentCompanyNode)).Count() > 0)
                {
                    ManualCttError((int)ManualCttErrType.CrrCompIsSelected);
                    return;
                }
                // This and the next two checks require one source company (DWZDM), one destination
                // company and one subject code among the rows; for example, rows from companies A
                // and B form two groups and fail with CompOnlyOne.
                if (currSelectItems.GroupBy(s => s.DWZDM).Count() > 1)
                {
                    ManualCttError((int)ManualCttErrType.CompOnlyOne);
                    return;
                }
                if (currSelectItems.GroupBy(s => s.Ccct_Dstcomp).Count() > 1)
                {
                    ManualCttError((int)ManualCttErrType.DstCompOnlyOne);
                    return;
                }
                //检查选择的科目是否能看回三合一比值
                if (currSelectItems.GroupBy(s => s.Cfs_T1Code).Count() > 1)
                {
                    ManualCttError((int)ManualCttErrType.SubjectCanNotCtt);
                    return;
                }
                // All rows share one subject after the check above, so the first row's code stands
                // for all of them.
                string subjectCode = currSelectItems.Select(s => s.Cfs_T1Code).ToList()[0];
                int[] secSubjectInfo;
                subjectDirecRuleGroup.TryGetValue(subjectCode, out secSubjectInfo);
                // If the subject has an entry in subjectDirecRuleGroup, its third element is the
                // rule group id; otherwise the first key of ruleGroupSubjects is used.
                cttSubItems.Ccr_Id = (secSubjectInfo == null) ? Convert.ToInt32(ruleGroupSubjects.First().Key) : secSubjectInfo[2];
                cttSubItems.Ccsi_Id = Convert.ToInt32(QueryArgs.CldSystemID);
                cttSubItems.Ccss_Mode = ProduceType.NoReference;
                cttSubItems.Ccss_Curperiod = QueryArgs.CurrentPeriod;
                cttSubItems.Ccss_Clded = false;
                cttSubItems.Ccss_Ctttime = DateTime.Now;
                cttSubItems.Ccss_Status = true;
                cttSubItems.SIInfo = currSelectItems.ToList();
                // For example, three selected rows give MoreCompMode, while two give OneCompMode.
                if (cttSubItems.SIInfo.Count > 2)
                    cttSubItems.Ccss_Type = CldCttModeType.MoreCompMode;
                else
                    cttSubItems.Ccss_Type = CldCttModeType.OneCompMode;
            }
            else
            {
                List<CommonCldModel> nonCttRecord = CttSIHandler.NonCttRecordList;
                List<CommonCldModel> dstRecordInfo = nonCttRecord.Where(s => dstRecords.Contains(s.TableID + "|" + s.RowNum)).ToList();
                // Only the destination side must come from a single company; the source side may
                // hold several.
                if (dstRecordInfo.GroupBy(s => s.DWZDM).Count() > 1)
                {
                    ManualCttError((int)ManualCttErrType.DstCompUnify);
                    return;
                }
                List<CommonCldModel> srcRecordInfo = nonCttRecord.Where(s => srcRecords.Contains(s.TableID + "|" + s.RowNum)).ToList();
                // Union drops records that appear in both lists, by the type's default equality.
                IEnumerable<CommonCldModel> allRecordInfo = srcRecordInfo.Union(dstRecordInfo);
                if (allRecordInfo.Where(s => s.Ccct_Dstcomp.EndsWith("1")).Count() > 0)
                {
                    ManualCttError((int)ManualCttErrType.PbAndPsSelectError);
                    return;
                }
                if (allRecordInfo.Where(s => s.Ccct_Dstcomp.Equals(_currentCompanyNode)).Count() > 0)
                {
                    ManualCttError((int)ManualCttErrType.CrrCompIsSelected);
                    return;
                }
                // The related companies come from CompaniesDict, keyed by the first source
                // record's company code, so this lookup needs at least one matched source record.
                Dictionary<string, CldCompanyModel> srcCompanies = CttSIHandler.CompaniesDict[srcRecordInfo.First().DWZDM];
                // SkipWhile counts everything from the first record that fails the test, so the
                // count is above zero exactly when some destination record targets a company that
                // is neither related to the source company nor the source company itself.
                int error06Num = dstRecordInfo.SkipWhile(s => srcCompanies.ContainsKey(s.Ccct_Dstcomp) || srcRecordInfo.First().DWZDM.Equals(s.Ccct_Dstcomp)).Count();
                if (error06Num > 0)
                {
                    ManualCttError((int)ManualCttErrType.SrcCompNoRelation);
                    return;
                }
                // The same test runs the other way: every source record must target a company
                // related to, or equal to, the destination company.
                Dictionary<string, CldCompanyModel> dstCompanies = CttSIHandler.CompaniesDict[dstRecordInfo.First().DWZDM];
                int error07Num = srcRecordInfo.SkipWhile(s => dstCompanies.ContainsKey(s.Ccct_Dstcomp) || dstRecordInfo.First().DWZDM.Equals(s.Ccct_Dstcomp)).Count();
                if (error07Num > 0)
                {
                    ManualCttError((int)ManualCttErrType.DstCompNoRelation);
                    return;
                }
                //检查选择的科目是否能看回三合一比值
                var result = allRecordInfo.Any(s => !subjectDirecRuleGroup.ContainsKey(s.Cfs_T1Code));
                if (result)
                {
                    ManualCttError((int)ManualCttErrType.SubjectCanNotCtt);
                    return;
                }
                bool isFind = false;
                string ruleGroupID = string.Empty;
                // The first rule group whose subject set contains every selected subject is
                // chosen, so if two groups both qualify, the earlier one in enumeration order is
                // used.
                foreach (var list in ruleGroupSubjects)
                {
                    if (allRecordInfo.All(s => list.Value.ContainsKey(s.Cfs_T1Code)))
                    {
                        isFind = true;
                        ruleGroupID = list.Key;
                        break;
                    }
                }
                if (!isFind)
                {
                    ManualCttError((int)ManualCttErrType.RuleGroupNotContianSubject);
                    return;
                }
                cttSubItems.Ccr_Id = Convert.ToInt32(ruleGroupID);
                cttSubItems.Ccsi_Id = Convert.ToInt32(QueryArgs.CldSystemID);
                cttSubItems.Ccss_Mode = ProduceType.NoReference;
                cttSubItems.Ccss_Curperiod = QueryArgs.CurrentPeriod;
                cttSubItems.Ccss_Clded = false;
                cttSubItems.Ccss_Ctttime = DateTime.Now;
                cttSubItems.Ccss_Status = true;
                // SIInfo is rebuilt from the two lists with the same Union, so it holds the same
                // records as allRecordInfo.
                cttSubItems.SIInfo = srcRecordInfo.Union(dstRecordInfo).ToList();
                if (cttSubItems.SIInfo.Count > 2)
                    cttSubItems.Ccss_Type = CldCttModeType.MoreCompMode;
                else
                    cttSubItems.Ccss_Type = CldCttModeType.OneCompMode;
            }
            // The dialog shares this control's query arguments and subject rule map, and works on
            // the assembled offset object.
            frmManualAdjustCtt mac = new frmManualAdjustCtt();
            mac.QueryArgs = QueryArgs;
            mac.CttSubItems = cttSubItems;
            mac.SubjectDirecRuleGroup = this.subjectDirecRuleGroup;
            mac.ShowDialog();
            // Only an OK result reloads the company view; the handler is called with null
            // arguments, so it must work without sender or event data.
            if (mac.DialogResult == DialogResult.OK)
            {
                tvwCompany_AfterSelect(null, null);
            }
            // Dispose is needed here because a form shown with ShowDialog is not disposed when it
            // closes.
            mac.Dispose();
        }

        /// <summary>
        /// 加载准对冲数据容器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // A count above -1 means the total is known and batches are fetched, while -1 means
            // the total has not been queried yet; this outer test avoids taking the lock on most
            // ticks.
            if (CttSIHandler.CttSiNum > -1 && timer1.Enabled)
            {
                lock (objcetLock1)
                {
                    // System.Timers ticks run on pool threads and can overlap, so the state is
                    // checked again inside the lock before acting.
                    if (CttSIHandler.CttSiNum > -1 && timer1.Enabled)
                    {
                        List<CttSubItems> cttSubList = CttSIHandler.GetCttInfo();
                        // Once the accumulated list reaches the queried total, the timer stops;
                        // the Enabled flag passed to the UI then tells it whether loading
                        // continues.
                        if (CttSIHandler.CttSIList.Count == CttSIHandler.CttSiNum)
                        { timer1.Enabled = false; }
                        try
                        {
                            // Invoke runs UpdateCttUI on the control's UI thread and blocks until
                            // it finishes; any exception from it is discarded, so the tick ends
                            // quietly.
                            Invoke(new UpdateCttUICallBack(UpdateCttUI), cttSubList, timer1.Enabled);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (CttSIHandler.CttSiNum == -1 && timer1.Enabled)
            {
                lock (objcetLock1)
                {
                    if (CttSIHandler.CttSiNum == -1 && timer1.Enabled)
                    {

                        try
                        {
                            // When there is no margin company, an empty code is passed to the
                            // query.
                            string _marginCompDWZDM = QueryArgs.MarginCompInfo == null ? string.Empty : QueryArgs.MarginCompInfo.DWZDM;
                            List<string> joinCompDWZDMList = QueryArgs.JoinCldCompList.Select(s => s.DWZDM).ToList();
                            // The returned total replaces -1, so the next tick moves to the batch
                            // branch.
                            CttSIHandler.CttSiNum = CttSIHandler.QueryCttSiInfo(QueryArgs.TaskID, QueryArgs.CurrentPeriod,
                                                                                    QueryArgs.DataAreaCode, joinCompDWZDMList, _marginCompDWZDM, QueryArgs.CompVersionId);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            // On failure the count is set to 0 instead of staying -1, so the query
                            // is not retried on every tick.
                            CttSIHandler.CttSiNum = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 加载非准对冲数据容器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer2_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // This uses the same two-phase pattern as timer1, for non-offset records, with its own
            // lock so the two loaders do not block each other.
            if (CttSIHandler.NonCttNum > -1 && timer2.Enabled)
            {
                lock (objcetLock2)
                {
                    if (CttSIHandler.NonCttNum > -1 && timer2.Enabled)
                    {
                        List<CommonCldModel> nonCttList = CttSIHandler.GetNonCttInfo();
                        // Loading stops when NonCttRecordList holds as many records as the queried
                        // total.
                        if (CttSIHandler.NonCttRecordList.Count == CttSIHandler.NonCttNum)
                        { timer2.Enabled = false; }
                        try
                        {
                            Invoke(new UpdateNonCttUICallBack(UpdateNonCttUI), nonCttList, timer2.Enabled);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else if (CttSIHandler.NonCttNum == -1 && timer2.Enabled)
            {
                lock (objcetLock2)
                {
                    if (CttSIHandler.NonCttNum == -1 && timer2.Enabled)
                    {

                        try
                        {
                            // Unlike the offset query, this one takes no margin company.
                            CttSIHandler.NonCttNum = CttSIHandler.QueryNonCttInfo(QueryArgs.TaskID, QueryArgs.CurrentPeriod,
                                                                                        QueryArgs.DataAreaCode, QueryArgs.JoinCldCompList.Select(s => s.DWZDM).ToList(), QueryArgs.CompVersionId);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                            // As in timer1, setting 0 stops repeated queries after an error.
                            CttSIHandler.NonCttNum = 0;
                        }
                    }
                }
            }
        }
    }
}
