/*
 * Client-side helper for Ctt sub-items and non-Ctt records. The static constructor creates a
 * static ICttSIHandler proxy, and almost every data method forwards to it. Two static caches are
 * filled batch by batch: GetCttInfo fills CttSIList and GetNonCttInfo fills NonCttRecordList.
 * QueryBaseData and ManualCtt then keep those caches in step with the service. CompaniesDict and
 * SubjectInfo are filled only when GetCompaniesDict and GetSubjects run, and the other members set
 * up AxJQGridView grids and check text and number input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.UI.QueryPanel.CS;
using AxJQGridViewControl;
using JQGridViewControl;
using CaltaFen.ROL.Communicate;

namespace CaltaFen.ROL.Client.CFS.Task.Task
{
    public class CttSIHandler
    {
        #region 全局变量

        public enum BtnTypeEnum
        {
            新增,
            修改,
            删除,
            应用
        }

        /// <summary>
        /// 是否设置千分号
        /// </summary>
        public static bool IsSetPermillage { get; set; }

        public const int CountNum = 400;
        public static int CttSiNum = -1;

        public static int NonCttNum = -1;

        /// <summary>
        /// 合并单位及外币信息
        /// </summary>
        public static Dictionary<string, Dictionary<string, CldCompanyModel>> CompaniesDict { get; private set; }

        /// <summary>
        /// 会计科目
        /// </summary>
        public static Dictionary<string, Subject> SubjectInfo { get; private set; }

        /// <summary>
        /// These two lists are shared by every caller and live for the whole process. The methods
        /// below append to them and remove from them but never create them, so they must be
        /// assigned before GetCttInfo, GetNonCttInfo, QueryBaseData or ManualCtt runs.
        /// </summary>
        public static List<CttSubItems> CttSIList { get; set; }
        public static List<CommonCldModel> NonCttRecordList { get; set; }

        /// <summary>
        /// Shared service proxy for the methods below. IsShowCorpCode and GetRulesByGroupID use
        /// proxies of their own instead.
        /// </summary>
        static ICttSIHandler provider;
        #endregion

        /// <summary>
        /// The proxy is assigned before SetPermillage because SetPermillage reads the flag through
        /// it. An exception here surfaces as a TypeInitializationException on the first use of any
        /// static member.
        /// </summary>
        static CttSIHandler()
        {
            string taskId;
            string period;
            string cldCompCode;
            LoginInfoMgr.GetCurInfo(out taskId, out period, out cldCompCode);
            provider = Proxy.GetInstance<ICttSIHandler>();

            SetPermillage();
        }

        #region 接口通讯

        /// <summary>
        /// Appends the service's next batch to CttSIList and returns a separate copy of it, so
        /// callers can change the returned list without touching the cache. A null or empty batch
        /// returns null and leaves the cache unchanged.
        /// </summary>
        public static List<CttSubItems> GetCttInfo()
        {
            List<CttSubItems> siList = provider.GetPartCttItems();
            if (siList != null && siList.Count > 0)
            {
                CttSIList.AddRange(siList);
                return siList.ToList();
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetCttInfo for non-Ctt records and NonCttRecordList: it returns a copy
        /// of the batch, or null when the service returns null or nothing.
        /// </summary>
        public static List<CommonCldModel> GetNonCttInfo()
        {
            List<CommonCldModel> cldList = provider.GetPartNonCttItems();
            if (cldList != null && cldList.Count > 0)
            {
                NonCttRecordList.AddRange(cldList);
                return cldList.ToList();
            }
            return null;
        }

        /// <summary>
        /// 查询基本信息明细
        /// </summary>
        /// <param name="cldModel"></param>
        /// <returns></returns>
        public static CommonCldModel QueryBaseData(CommonCldModel cldModel,int taskId)
        {
            // The service call runs first. If the cache then holds no record with the argument's
            // TableID and RowNum, the exception below is thrown after the query has already been
            // made.
            CommonCldModel model = provider.QueryBaseData(cldModel, taskId);
            //刷新内存对象
            var res = NonCttRecordList.Where(s => s.TableID == cldModel.TableID && s.RowNum == cldModel.RowNum);
            if (res == null || res.Count() == 0)
            {
                throw new Exception("在内存中没有找到相应的数据");
            }

            // Only the first match is replaced. The lookup uses the argument's keys, not the
            // returned model's, and the new model is appended, so the record moves to the end of
            // the list.
            var model1 = res.ToList()[0];
            NonCttRecordList.Remove(model1);
            NonCttRecordList.Add(model);

            return model;
        }

        public static string GetBaseInfoFilter(CommonCldModel cldModel,int taskID)
        {
            string filter = provider.GetBaseInfoFilter(taskID,cldModel);

            return filter;
        }

        public static MSGSelectEntitys GetEntityInfo(string[] cldcompCodes,int taskID)
        {
            // provider.GetEntityInfo(taskID) is called twice, and each result goes to one of the
            // first two constructor arguments.
            return new MSGSelectEntitys(provider.GetEntityInfo(taskID), provider.GetEntityInfo(taskID), false, cldcompCodes, "globalbase_selectunit");
        }

        public static List<QuerySelectFieldItem> GetFieldInfo(int tableID , int taskId)
        {
            var fields = provider.GetFieldInfo(tableID,taskId);

            var res = new List<QuerySelectFieldItem>();
            foreach (var queryField in fields)
            {
                var f = new QuerySelectFieldItem();
                f.Code = queryField.Code;
                // The service's numeric FieldType is cast straight to QuerySelectFieldType, so
                // both must use the same underlying values.
                f.FieldType = (QuerySelectFieldType)queryField.FieldType;
                f.Id = queryField.Id;
                f.Title = queryField.Title;
                res.Add(f);
            }

            return res;
        }

        /// <summary>
        /// 查询合并往来数据
        /// </summary>
        /// <returns></returns>
        public static int QueryCttSiInfo(int taskId, string period, string dataArea, List<string> joinCompanies,
            string marginCompany, int compVersion)
        {
             
            return provider.GetCttSiInfo(taskId, period, dataArea, joinCompanies, marginCompany, compVersion);
        }

        public static int QueryNonCttInfo(int taskId, string period, string dataArea, List<string> joinCompanies, int compVersion)
        {
            
            return provider.GetNonCttInfo(taskId, period, dataArea, joinCompanies, compVersion);
        }

        /// <summary>
        /// 删除往来会计分录
        /// </summary>
        /// <param name="itemses">往来会计分录</param>
        /// <returns></returns>
        public static bool DeleteCttSI(List<CttSubItems> itemses,int taskID,string dataAreaCode,string dwzdm,string period)
        {
            return provider.DeleteCttSI(itemses, taskID, dataAreaCode, dwzdm, period);
        }

        /// <summary>
        /// 输入往来会计分录
        /// </summary>
        /// <param name="cttSubItemsList">往来会计分录</param>
        /// <returns></returns>
        public static List<CttSubItems> ModifyInputSI(List<CttSubItems> cttSubItemsList,int taskID,string dataAreaCode,string dwzdm,string period)
        {
            return provider.ModifyInputSI(cttSubItemsList, taskID, dataAreaCode, dwzdm, period);
        }

        /// <summary>
        /// 手动往来
        /// </summary>
        /// <param name="subItem"></param>
        /// <returns></returns>
        public static CttSubItems ManualCtt(CttSubItems subItem,int taskID, string dataAreaCode, string dwzdm, string period)
        {
            // The item returned by the service joins CttSIList. Each SIInfo row it was built from
            // then leaves NonCttRecordList, matched on TableID and RowNum.
            var model = provider.ManualCtt(subItem, taskID, dataAreaCode, dwzdm, period);
            CttSIList.Add(model);
            //在缓存中删除
            foreach (var item in subItem.SIInfo)
            {
                // Each source row must be in the cache. With no match, indexing [0] throws
                // ArgumentOutOfRangeException after the service call has succeeded and CttSIList
                // has been updated. Only the first match is removed.
                var model1 =
                    NonCttRecordList.Where(s => s.TableID == item.TableID && s.RowNum == item.RowNum).ToList()[0];
                NonCttRecordList.Remove(model1);
            }

            return model;
        }

        /// <summary>
        /// Works only when the proxy object also implements IRecordsDao; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        public static void ClearSession()
        {
            ((IRecordsDao)provider).SessionClear();
        }

        /// <summary>
        /// 合并往来是否联查
        /// </summary>
        /// <param name="cttSiIdList"></param>
        /// <param name="IsAllow"></param>
        /// <returns></returns>
        public static bool AllowCtt(List<int> cttSiIdList,int IsAllow)
        {
            return provider.IsAllowCtt(cttSiIdList, IsAllow);
        }
        #endregion


        #region 公共方法

        /// <summary>
        /// 初始化Grid
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="colNames"></param>
        /// <param name="hideCols"></param>
        public static void InitGridView(AxJQGridView gridView, string[] colNames, int[] hideCols)
        {
            gridView.BeginUpdate();
            // Column 0 is kept as a leading column and titles start at column 1. For example,
            // three names give ColCount 4, with titles in cells (1,0) to (3,0).
            gridView.ColCount = colNames.Length + 1;
            // Row 0 holds the titles and row 1 is the single data row.
            gridView.RowCount = 2;
            gridView.GridData.Clear(0, 0, gridView.GridData.ColCount - 1, gridView.GridData.RowCount - 1, true);
            gridView.HeadRowCount = 0;
            gridView.HeadColCount = 0;
            // & binds tighter than |, so this first removes cell resizing from the options and
            // then adds block selection.
            gridView.ActOptions = gridView.ActOptions & ~TxActionOptions.ActionSizeCell |
                                  TxActionOptions.ActionSelectBlock;

            //设置标题
            for (int i = 0; i < colNames.Length; i++)
            {
                ((JQGridCell)gridView.GridData.GetCell(i + 1, 0)).CellData = colNames[i];
            }

            //设置隐藏列
            for (int j = 0; j < hideCols.Length; j++)
            {
                // hideCols holds grid column indexes. Because of the leading column, each index is
                // one more than the position of the matching colNames entry.
                gridView.set_ColVisible(hideCols[j], false);
            }

            // Centring and header styling cover row 0 across all columns, including column 0.
            gridView.GridData.GetCells(0, 0, gridView.ColCount - 1, 0).HorzAlign = TxCellTextAlign.CellTextAlignCenter;
            gridView.GridData.GetCells(0, 0, gridView.ColCount - 1, 0).SilverHead = true;
            gridView.EndUpdate();
            

        }

        public static void SetMoneyCell(JQGridCell cell,string money, int fragDigs)
        {
            // The fragDigs argument is replaced by 2 here, so every money cell gets two decimals
            // and precision 2 whatever the caller passes.
            fragDigs = 2;
            cell.CellData = money;
            cell.DataType = TxCellDataType.CellDataNumber;
            ((JQGridCell)cell).HorzAlign = TxCellTextAlign.CellTextAlignRight;
            // The cell is converted to currency format after its value and number type are set.
            // The thousands mark follows the IsSetPermillage flag read from the service.
            var currencyCell = ((JQGridCell)cell).ConvertToCurrency();
            currencyCell.Decimal = fragDigs; //千分位、小数位
            currencyCell.Precision = fragDigs;
            currencyCell.ChineseNumber = false; //输出中文数字
            currencyCell.IsPercent = false;
            //currency.ThoundsMark表示千分位，根据此参数值控制千分位
            if (IsSetPermillage)
                currencyCell.ThoundsMark = true;
            else
                currencyCell.ThoundsMark = false;

        }

        /// <summary>
        /// 判断字符串是否是货币（小数或者0.00）
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool IsDecimal(string data)
        {
            try
            {
                // decimal.Parse uses the current culture. Any exception, including one for null or
                // for text such as "12a", gives false, while "0", "0.00" and "-3.5" give true.
                decimal d = decimal.Parse(data);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public static int CalcGridRowCount(List<CttSubItems> list)
        {
            // One grid row per detail line: two items with 3 and 2 SIInfo entries need 5 rows.
            return list.Sum(s => s.SIInfo.Count);
        }

        public static int CalcGridRowCount(List<CommonSubItem> list)
        {
            return list.Sum(s => s.commonSiDetails.Count);
        }

        /// <summary>
        /// 设置Grid的列宽
        /// </summary>
        /// <param name="gridView"></param>
        /// <param name="widths"></param>
        public static void SetGridColWidth(AxJQGridView gridView, Dictionary<List<int>, int> widths)
        {
            // Column 0 is skipped. For every other column, the first dictionary entry whose key
            // list contains that index sets the width, in the dictionary's enumeration order;
            // columns in no list keep their width. For example, {[1,2]:80, [2,3]:120} gives
            // columns 1 and 2 width 80 and column 3 width 120.
            for (int i = 1; i < gridView.ColCount; i++)
            {
                foreach (KeyValuePair<List<int>, int> item in widths)
                {
                    if (item.Key.Contains(i))
                    {
                        gridView.GridData.set_ColWidths(i, item.Value);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取常用会计分录
        /// </summary>
        /// <param name="cldCompCode">合并主体单位</param>
        /// <returns></returns>
        public static List<CommonSubItem> GetCommonSI(string cldCompCode,int taskId,string period)
        {
            return provider.GetCommonSI(cldCompCode, taskId, period);
        }

        /// <summary>
        /// 删除常用会计分录
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public static bool DeleteCommonSI(List<int> idList, string dwzdm, string period)
        {
            return provider.DeleteCommonSI(idList,dwzdm,period);
        }

        /// <summary>
        /// 添加常用会计分录
        /// </summary>
        /// <param name="cldModels"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public static int AddCommonSI(List<CommonCldModel> cldModels, string title, string cldCompCode, int taskId, string period,string cldSystemId)
        {
            // Return codes: 1 when an existing common entry for the same company, task and period
            // already has this exact title, 0 when the service saves the entry, and -1 when the
            // service reports failure.
            var cmList = GetCommonSI(cldCompCode, taskId, period);
            if (cmList != null && cmList.Exists(s => s.Ccsi_Title == title))
            {
                return 1;//常用会计分录名称重复
            }

            var commonSI = new CommonSubItem();
            commonSI.Ccsi_Title = title;
            commonSI.DWZDM = cldCompCode;
            // Convert.ToInt32 throws FormatException for non-numeric text and gives 0 for null.
            commonSI.Si_Id = Convert.ToInt32(cldSystemId);
            var commonSiDetails = new List<CommonSiDetail>();

            #region 组装常用会计分录对象
            // Each model becomes one detail line, copying its description, direction and amount,
            // the subject code from Cfs_T1Code and the source company.
            foreach (var cm in cldModels)
            {
                var detail = new CommonSiDetail();
                detail.Ccsid_Desc = cm.Ccct_Desc;
                detail.Ccsid_Direct = cm.Ccct_Direct;
                detail.Ccsid_Money = cm.Ccct_Cttmoney;
                detail.Ccsid_Sujectcode = cm.Cfs_T1Code;
                detail.DWZDM = cm.Ccct_Srccomp;
                commonSiDetails.Add(detail);
            }
            #endregion

            commonSI.commonSiDetails = commonSiDetails;

            bool success = provider.AddCommonSI(commonSI, cldCompCode, period);
            if (success)
            {
                return 0;//保存成功
            }
            return -1;//系统错误
        }
        #endregion

        #region B1

        public static List<CFSRule> GetRules(List<int> rGroups)
        {
            // A null or empty group list returns an empty list without calling the service.
            if (rGroups == null || rGroups.Count == 0)
            {
                return new List<CFSRule>();
            }
            return provider.GetAllRules(rGroups);

        }

        public static void GetCompaniesDict(int taskID, string period, string dataAreaCode, List<string> joinCldCompList, int compVersion)
        {
            // Replaces the whole static dictionary. CompaniesDict stays null until this has run
            // once.
            CompaniesDict = provider.GetCompaniesDict(taskID, period, dataAreaCode, joinCldCompList, compVersion);
        }

        /// <summary>
        /// 获取规则表
        /// </summary>
        /// <param name="ruleGroupID"></param>
        /// <returns></returns>
        public static List<CFSRule> GetRulesByGroupID(int ruleGroupID)
        {
            // Uses a separate IRule proxy, and a null result becomes an empty list.
            IRule rule = Proxy.GetInstance<IRule>();
            var ruleList = rule.GetAllRuleList(ruleGroupID);
            if (ruleList != null)
            {
                return ruleList.ToList();
            }
            return new List<CFSRule>();
        }

        /// <summary>
        /// 获得所有规则组
        /// </summary>
        /// <returns></returns>
        public static List<CFSRuleGroup> GetAllRuleGroups(string systemID)
        {

            return provider.GetAllRuleGroup(systemID);
        }

        public static DataTable GetSujectRuleDirec(List<int> ruleIds)
        {
            if (ruleIds == null || ruleIds.Count == 0)
            {
                // Unlike GetRules, an empty id list gives null, so callers must check for null.
                return null;
            }
            return provider.GetSujectRuleDirec(ruleIds);
        }

        public static void GetSubjects(int taskID, string period)
        {
            // Replaces the static subject dictionary. SubjectInfo stays null until this has run.
            SubjectInfo = provider.GetSubjectInfo(taskID, period);
        }

        public static bool IsShowCorpCode(int systemID)
        {
            // This local proxy hides the static field of the same name.
            var provider = Proxy.GetInstance<ICldSystem>();

            var cldSystem = provider.GetCldSystemById(systemID);
            if (cldSystem == null)
            {
                return false;
            }

            // A missing system and missing options both give false.
            if (cldSystem.Option == null)
            {
                return false;
            }

            return cldSystem.Option.IsShowCorpCode;
        }

        public static void SetPermillage()
        {
            // Refreshes the flag that SetMoneyCell reads. Cells formatted earlier keep the setting
            // they were given.
            IsSetPermillage = provider.IsSetPermillage();
        }

        public static Dictionary<string, bool> CanModifyBaseData(int taskID, string period, string dataAreaCode, List<string> joinCldCompList)
        {
            return provider.CanModifyBaseData(taskID, period, dataAreaCode, joinCldCompList);
        }

        #endregion
        /// <summary>
        /// 判断若字节长度大于100会溢出
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsOverFlow(string text)
        {
            // Null or empty text never overflows.
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            int byteLength = 0;
            // ASCIIEncoding turns every character outside ASCII into byte 63. The loop counts byte
            // 63 as two and every other byte as one, so "ab" plus one Chinese character counts 1 +
            // 1 + 2 = 4.
            ASCIIEncoding ascii = new ASCIIEncoding();
            byte[] arrayASCII = ascii.GetBytes(text);
            int arrayLen = arrayASCII.Length;
            for (int i = 0; i < arrayLen; i++)
            {
                if (arrayASCII[i] == 63)
                    byteLength += 2;
                else
                    byteLength += 1;
            }
            // A count of exactly 100 is still allowed: 50 Chinese characters count 100 and return
            // false, while 51 count 102 and return true.
            if (byteLength > 100)
                return true;
            else
                return false;
        }

    }
}
