/*
 * Variant of the database-backed processor for grouped checks. Each instance saves only its own
 * entity counters and error records when it finishes. Base info and formula metadata are written
 * through two static methods: one takes the check process, the other a list of group processors
 * whose formula metadata it merges. No instance writes those two itself, so the caller has to
 * invoke the statics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 分组审核，公式审核过程
    /// </summary>
    public class CheckErrorProcesserWithDbGroup : CheckErrorProcesserWithDb
    {
        internal CheckErrorProcesserWithDbGroup(CheckProcess checkProcess, bool isGetEachErrorDetailInfos)
            :
            base(checkProcess, isGetEachErrorDetailInfos)
        {
            CheckEntityInfoDic = new Dictionary<string, ICheckEntityInfo>();
            CheckFormulaInfoDic = new Dictionary<int, ICheckFormulaInfo>();

            CheckErrorInfos = new List<ICheckErrorInfo>();
        }

        internal CheckErrorProcesserWithDbGroup(CheckProcess checkProcess)
            :
            base(checkProcess)
        {
            CheckEntityInfoDic = new Dictionary<string, ICheckEntityInfo>();
            CheckFormulaInfoDic = new Dictionary<int, ICheckFormulaInfo>();

            CheckErrorInfos = new List<ICheckErrorInfo>();
        }

        /// <summary>
        /// Overrides the base save to leave out base info and formula metadata; the static methods
        /// below write those once.
        /// </summary>
        protected override void SaveCheckErrors(IContext context)
        {
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            checkDataAccess.WriteCheckEntityInfo(context, _checkProcess.TaskId, _checkProcess.Period, _checkProcess.DataAreaCode, CheckEntityInfoDic.Values.ToList());
            checkDataAccess.WriteCheckErrorInfo(CheckErrorInfos);
        }

        /// <summary>
        /// 保存CheckBaseInfo
        /// </summary>
        /// <param name="checkProcess"></param>
        /// <param name="context"></param>
        public static void SaveCheckBaseInfo(CheckProcess checkProcess, IContext context)
        {
            FormulaSchemeDefine formulaSchemeDefine = null;

            int Fml_schem_id = 0;
            string schemeTitle = "";
            string allSchems;

            // Same derivation as the instance-level base info: one scheme id gives that id and its
            // definition title, while several give id 0, a fixed title and the ids joined with
            // ";", such as "3;7".
            if (checkProcess.FormulaSchemeIds.Count == 1)
            {
                formulaSchemeDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaSchemeDefine(checkProcess.FormulaSchemeIds[0]);
                Fml_schem_id = checkProcess.FormulaSchemeIds[0];
                schemeTitle = formulaSchemeDefine.Title;

                allSchems = checkProcess.FormulaSchemeIds[0].ToString();
            }
            else
            {
                StringBuilder schems = new StringBuilder(10);
                foreach (int formulaSchemeId in checkProcess.FormulaSchemeIds)
                {
                    schems.Append(formulaSchemeId).Append(";");
                }
                schems.Length -= ";".Length;

                allSchems = schems.ToString();
                schemeTitle = "多公式方案审核";
            }

            CheckBaseInfoImpl checkBaseInfo = new CheckBaseInfoImpl(checkProcess.CheckId, checkProcess.CheckTime, checkProcess.TaskId,
                checkProcess.CheckJobTitle, Fml_schem_id, schemeTitle, "", CheckErrorProcesserWithDb.GetUserId(context), checkProcess.DataAreaCode, allSchems)
                {
                    EntityStaticCount = checkProcess.CheckEntitys.GetCheckEntityInfo(),
                    FormStaticCount = checkProcess.GetCheckFormCountString(),
                    CheckPeriod = checkProcess.GetCheckPeriodInfoString(context),
                    fmlType = checkProcess.GetCheckFmlTypesString()
                };
            // Written once through this static call rather than by each group processor.
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            checkDataAccess.WriteCheckBaseInfo(checkBaseInfo);
        }

        /// <summary>
        /// 保存CheckFormulaInfo
        /// </summary>
        /// <param name="checkProcessors"></param>
        /// <param name="context"></param>
        public static void SaveCheckFormulaInfo(IList<CheckErrorProcesserWithDbGroup> checkProcessors, IContext context)
        {
            // Merges formula metadata from all given processors, so each formula id is written
            // once.
            Dictionary<int, ICheckFormulaInfo> checkFormulaInfoDic = new Dictionary<int, ICheckFormulaInfo>();
            foreach (CheckErrorProcesserWithDbGroup groupProcessor in checkProcessors)
            {
                foreach (KeyValuePair<int, ICheckFormulaInfo> kvp in groupProcessor.CheckFormulaInfoDic)
                {
                    // Assigning through the indexer overwrites duplicates instead of throwing, so
                    // for an id found in several groups the last processor in the list wins.
                    checkFormulaInfoDic[kvp.Key] = kvp.Value;
                }
            }

            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
            checkDataAccess.WriteCheckFormulaInfo(checkFormulaInfoDic.Values.ToList());
        }
    }
}
