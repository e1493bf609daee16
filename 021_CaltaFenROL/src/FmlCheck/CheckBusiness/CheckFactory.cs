/*
 * Central factory for check processes, checked entity sets, checked form sets and error
 * processors. Callers choose a processor by what it must record: database saving, grouped saving,
 * per-entity error statistics for upload decisions, or the import variant with workflow checks.
 * Each New method builds a fresh object and passes its arguments through unchanged.
 * GetCheckResultInstance instead hands out one shared instance.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 公式审核4大对象（CheckProcess、CheckEntity、CheckForm、CheckErrorProcesser）工厂
    /// </summary>
    public static class CheckFactory
    {
        /// <summary>
        /// Created once with the class and returned by every GetCheckResultInstance call, so all
        /// callers share and see the same result object.
        /// </summary>
        static readonly CheckResult _CheckResult = new CheckResult();

        # region 新建可以记录错误数的公式审核过程

        ///<summary>
        ///返回可以获取错误数量的公式审核过程，一般用于汇总统计并保存出错。
        ///</summary>
        ///<param name="checkProcess"></param>
        ///<returns></returns>
        public static CheckErrorProcessWithStatic NewCheckErrorProcessWithStatic(CheckProcess checkProcess)
        {
            // Use this when upload decisions are needed: the returned processor keeps per-entity
            // counts by check kind and can answer CanUpload after the check.
            return new CheckErrorProcessWithStatic(checkProcess);
        }

        ///<summary>
        /// Jio上传使用的公式审核记录过程
        ///</summary>
        ///<param name="checkProcess"></param>
        ///<param name="entityIsInWorkFlow"></param>
        ///<returns></returns>
        public static TaltalixImportCheckErrorProcess NewTaltalixImportCheckErrorProcess(CheckProcess checkProcess, Dictionary<string, bool> entityIsInWorkFlow)
        {
            // The workflow map must not be null, or the constructor throws ArgumentNullException.
            return new TaltalixImportCheckErrorProcess(checkProcess, entityIsInWorkFlow);
        }
        #endregion

        #region 新建不记录错误数的公式审核过程

        public static CheckErrorProcesserWithDb NewCheckErrorProcesserWithDb(CheckProcess checkProcess)
        {
            // Saves entities, errors and formula metadata, writing errors in batches during the
            // check.
            return new CheckErrorProcesserWithDb(checkProcess);
        }

        public static CheckErrorProcesserWithDbGroup NewCheckErrorProcessWithDbGroup(CheckProcess checkProcess)
        {
            // Processors made here write neither base info nor formula metadata, so pair them with
            // the group class's static save methods.
            return new CheckErrorProcesserWithDbGroup(checkProcess);
        }

        /// <summary>
        /// Although the return type is the base type, the object is a database-backed processor
        /// built with the detail flag.
        /// </summary>
        public static CheckErrorProgressWithStateAndDetail NewCheckErrorProcesserWithDb(CheckProcess checkProcess, bool isGetEachErrorDetailInfos)
        {
            return new CheckErrorProcesserWithDb(checkProcess, isGetEachErrorDetailInfos);
        }

        public static CheckErrorProcesser NewCheckErrorProcesser(CheckProcess checkProcess)
        {
            return new CheckErrorProcesser(checkProcess);
        }

        public static CheckErrorProgressWithStateAndDetail NewCheckErrorProcessWithState(CheckProcess checkProcess, bool isGetEachErrorDetailInfos)
        {
            return new CheckErrorProgressWithStateAndDetail(checkProcess, isGetEachErrorDetailInfos);
        }

        public static CheckErrorProgressWithStateAndDetail NewCheckErrorProcessWithState(CheckProcess checkProcess)
        {
            // The overload without the flag leaves the detail option to that constructor's
            // default.
            return new CheckErrorProgressWithStateAndDetail(checkProcess);
        }
        #endregion

        # region 新建公式审核过程对象CheckProcess

        /// <summary>
        /// 新建公式审核过程对象CheckProcess，背景工作线程并发为1
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="formIds"></param>
        /// <param name="fmlSchemeIds"></param>
        /// <param name="checkJobTitle"></param>
        /// <param name="checkJobKind"></param>
        /// <param name="totalFormCount"></param>
        /// <param name="runErrorCheck"></param>
        /// <param name="runWarningCheck"></param>
        /// <param name="runInfoCheck"></param>
        /// <returns></returns>
        public static BatchCheck NewBatchCheck(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle,
            CheckJobKind checkJobKind, int totalFormCount, bool runErrorCheck, bool runWarningCheck, bool runInfoCheck)
        {
            // All arguments go to the BatchCheck constructor unchanged.
            return new BatchCheck(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount, runErrorCheck, runWarningCheck, runInfoCheck);
        }

        /// <summary>
        /// 新建公式审核过程对象CheckProcess，背景工作线程并发为1
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="formIds"></param>
        /// <param name="fmlSchemeIds"></param>
        /// <param name="checkJobTitle"></param>
        /// <param name="checkJobKind"></param>
        /// <param name="totalFormCount"></param>
        /// <param name="runErrorCheck"></param>
        /// <param name="runWarningCheck"></param>
        /// <param name="runInfoCheck"></param>
        /// <returns></returns>
        public static AsycCheck NewAsycCheck(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle,
            CheckJobKind checkJobKind, int totalFormCount, bool runErrorCheck, bool runWarningCheck, bool runInfoCheck)
        {
            return new AsycCheck(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount, runErrorCheck, runWarningCheck, runInfoCheck);
        }

        public static AsycCheck NewAsycCheck(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle,
            int totalFormCount)
        {
            // Shorter overload without the job kind or the three run flags, which are left to the
            // AsycCheck constructor.
            return new AsycCheck(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, totalFormCount);
        }

        /// <summary>
        /// 新建公式审核过程对象CheckProcess，并发线程为0
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="formIds"></param>
        /// <param name="fmlSchemeIds"></param>
        /// <param name="checkJobTitle"></param>
        /// <param name="checkJobKind"></param>
        /// <param name="totalFormCount"></param>
        /// <param name="runErrorCheck"></param>
        /// <param name="runWarningCheck"></param>
        /// <param name="runInfoCheck"></param>
        /// <returns></returns>
        public static SyncCheck NewSyncCheck(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle,
            CheckJobKind checkJobKind, int totalFormCount, bool runErrorCheck, bool runWarningCheck, bool runInfoCheck)
        {
            return new SyncCheck(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, checkJobKind, totalFormCount, runErrorCheck, runWarningCheck, runInfoCheck);
        }

        public static SyncCheck NewSyncCheck(int taskId, string period, string dataAreaCode, ICheckForms formIds, List<int> fmlSchemeIds, string checkJobTitle,
            int totalFormCount)
        {
            // Shorter overload without the job kind or the three run flags, which are left to the
            // SyncCheck constructor.
            return new SyncCheck(taskId, period, dataAreaCode, formIds, fmlSchemeIds, checkJobTitle, totalFormCount);
        }

        #endregion

        #region 新建审核单位对象CheckEntity

        public static ICheckEntitys NewCheckEntity(List<string> entityKeys, int totalEntityCount)
        {
            // Entity set built from a key list plus a total count, both passed through.
            return new CheckEntitys(entityKeys, totalEntityCount);
        }

        public static ICheckEntitys NewCheckEntitysForUpload(IList<string> entityKeys)
        {
            // The upload variant accepts any IList of keys.
            return new CheckEntityForUpload(entityKeys);
        }

        public static ICheckEntitys NewCheckEntity(IContext context, int taskId, string period, string dataAreaCode, string entityKey)
        {
            // Single entity resolved with the context, task, period and data area.
            return new CheckEntity(context, taskId, period, dataAreaCode, entityKey);
        }

        public static ICheckEntitys NewCheckEntity(string entityKey, string entityTitle)
        {
            // Single entity built from key and title only, with no context needed.
            return new CheckEntity(entityKey, entityTitle);
        }

        public static ICheckEntitys NewCheckEntityForSequence(IContext context, int taskId, int entityViewID, int entityGroupId, string period, string dataAreaCode, string entityKey, bool isAllChild)
        {
            // The view, group and isAllChild arguments are passed to CheckEntitysForSequence
            // unchanged.
            return new CheckEntitysForSequence(context, taskId, entityViewID, entityGroupId, period, dataAreaCode, entityKey, isAllChild);
        }

        #endregion

        #region 新建结果CheckResult

        public static CheckResult GetCheckResultInstance()
        {
            return _CheckResult;
        }

        #endregion

        #region 新建审核表单CheckForms

        public static ICheckForms NewCheckForms(List<int> formIds, bool isAllForm)
        {
            // Every nonzero id is checked against the form definitions, and construction throws on
            // an unknown id; see CheckForms.
            return new CheckForms(formIds, isAllForm);
        }
        public static ICheckForms NewCheckForms(List<int> formIds,bool isCheckbjgs, bool isAllForm)
        {
            // isCheckbjgs becomes the constructor's second argument, which decides whether the
            // cross-form marker 0 is appended.
            return new CheckForms(formIds,isCheckbjgs, isAllForm);
        }
        public static ICheckForms NewCheckForms()
        {
            // Empty form set: FormIds is null and IsAllForm is false.
            return new CheckForms();
        }
        
        #endregion
    }
}
