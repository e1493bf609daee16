/*
 * Saves formula-check results to the database. For each logged error, LogCheckErrorEx first runs
 * the base handling, then updates the entity's counters, calls the EntityStatic hook for
 * subclasses, buffers an error record and stores the formula's metadata once per formula id.
 * Buffered error records are written in batches while the check runs. When a check finishes,
 * normally or with an exception, SaveCheckErrors writes the base info, the entity counters, the
 * errors still buffered and the formula metadata. The three collections are protected so that
 * subclasses can replace them or save them differently.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.ROL.BLL.FmlCheck;
using CaltaFen.Nep;
using CaltaFen.Framework;
using System.Linq;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    public class CheckErrorProcesserWithDb : CheckErrorProgressWithStateAndDetail
    {
        /// <summary>
        /// Number of errors buffered since the last batch write; it is reset to 0 after each flush.
        /// </summary>
        private int UpDataCount;//保存动态校验过程中每次更新数据库时的数量

        internal CheckErrorProcesserWithDb(CheckProcess checkProcess, bool isGetEachErrorDetailInfos)
            :
            base(checkProcess, isGetEachErrorDetailInfos)
        {
            // All three collections are set here so that LogCheckErrorEx can use them from the
            // first error on.
            CheckEntityInfoDic = new Dictionary<string, ICheckEntityInfo>();
            CheckFormulaInfoDic = new Dictionary<int, ICheckFormulaInfo>();

            CheckErrorInfos = new List<ICheckErrorInfo>();
        }

        internal CheckErrorProcesserWithDb(CheckProcess checkProcess)
            :
            base(checkProcess)
        {
            CheckEntityInfoDic = new Dictionary<string, ICheckEntityInfo>();
            CheckFormulaInfoDic = new Dictionary<int, ICheckFormulaInfo>();

            CheckErrorInfos = new List<ICheckErrorInfo>();
        }

        /// <summary>
        /// Hook called once for each logged error, after the entity counters are updated; it does
        /// nothing here and is overridden to keep extra statistics.
        /// </summary>
        protected virtual void EntityStatic(IContext context, string entityKey, string entityTitle, INameValueProvider nameValueProvider, CheckExpression expression)
        { }

        protected override void LogCheckErrorEx(IContext context, INameValueProvider currentDimValues, CheckExpression expression, string errorData)
        {
            base.LogCheckErrorEx(context, currentDimValues, expression, errorData);

            FormulaInfo formulaInfo = (FormulaInfo)expression.ExtraInfo;

            ICheckEntityInfo checkEntityInfo;
            // _entityErrorInfo is read only after base.LogCheckErrorEx has run, and it supplies
            // the entity of the current error.
            string entityKey = _entityErrorInfo.EntityKey;
            if (CheckEntityInfoDic.TryGetValue(entityKey, out checkEntityInfo))
            {
                switch (formulaInfo.CheckKind)
                {
                    case FormulaCheckKind.Error:
                        checkEntityInfo.AddErrorCount();
                        break;
                    case FormulaCheckKind.Warning:
                        checkEntityInfo.AddWarningCount();
                        break;
                    case FormulaCheckKind.Prompt:
                        checkEntityInfo.AddPromptCount();
                        break;
                    default:
                        // For an entity that already has counters, any check kind other than
                        // Error, Warning or Prompt is rejected.
                        throw new NotSupportedException();
                }
            }
            else
            {
                // On the entity's first error, a four-slot array is zeroed and only the slot at
                // the check kind's value minus one is set to 1. The new counters therefore start
                // with this single error counted under its kind.
                int[] errorInfo = new int[4];
                errorInfo[(int)formulaInfo.CheckKind - 1] = 1;
                var entityTitle = _entityErrorInfo.EntityTitle;
                checkEntityInfo = new CheckEntityInfoImpl(_checkProcess.CheckId, entityKey, entityTitle, "", errorInfo[3], errorInfo[1], errorInfo[0]);
                CheckEntityInfoDic.Add(entityKey, checkEntityInfo);
            }

            // The title comes from the stored counters, so it stays the one recorded on the
            // entity's first error.
            EntityStatic(context, entityKey, checkEntityInfo.EntityTitle, currentDimValues, expression);

            // The stored expression has its wildcards replaced by this error's wildcard value, and
            // a fresh Guid identifies each error record.
            string formulaExpression = GetFmlReplaceByWild(expression.Expression, expression.WildcardValue);
            ICheckErrorInfo checkErrorInfo = new CheckErrorInfoImpl(Guid.NewGuid(), _checkProcess.CheckId, currentDimValues.ToString(),
                formulaInfo.FmlId, formulaExpression, errorData, expression.Description, entityKey, expression.WildcardValue);
            CheckErrorInfos.Add(checkErrorInfo);

            int formId = formulaInfo.FormId;
            string formTitle = ReturnFormTitle(formId);

            CanFmlCheckErrorMakeUploadFailedParameters canFmlCheckErrorMakeUploadFailedParameters = new CanFmlCheckErrorMakeUploadFailedParameters(expression, context, TaskId, currentDimValues, entityKey);
            // Workflow checks pass the configured check kind to the upload-failure test; other
            // checks use the overload without it.
            bool canMakeUploadFailed = _checkProcess.CheckEntitys.IsWorkFlow ? FmlCheckUtils.CanFmlCheckErrorMakeUploadFailed(canFmlCheckErrorMakeUploadFailedParameters, _checkProcess.CheckEntitys.FormulaCheckKind) : FmlCheckUtils.CanFmlCheckErrorMakeUploadFailed(canFmlCheckErrorMakeUploadFailedParameters);
            ICheckFormulaInfo checkFormulaInfo = new CheckFormulaInfoImpl(_checkProcess.CheckId, formulaInfo.FmlId, formId, formTitle, formulaInfo.CheckKind, canMakeUploadFailed);
            // Only the first error of each formula id stores its metadata. Later errors of the
            // same formula keep that entry, including its upload-failure flag.
            if (!CheckFormulaInfoDic.ContainsKey(checkFormulaInfo.FormulaId))
            {
                CheckFormulaInfoDic.Add(checkFormulaInfo.FormulaId, checkFormulaInfo);
            }

            // Batching example: errors 1 to 30 stay buffered. The 31st pushes the count past 30,
            // so all 31 records are written, the buffer is cleared and the count reset. This keeps
            // memory bounded on large checks.
            UpDataCount++;
            if (UpDataCount > 30)
            {
                ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);
                checkDataAccess.WriteCheckErrorInfo(CheckErrorInfos);

                CheckErrorInfos.Clear();
                UpDataCount = 0;
            }
        }

        protected override void CheckFinishedSingle(IContext context)
        {
            base.CheckFinishedSingle(context);
            // The save runs after the base finish handling, so everything logged during the check
            // is included.
            SaveCheckErrors(context);
        }

        protected virtual void SaveCheckErrors(IContext context)
        {
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(context.Dao);

            checkDataAccess.WriteCheckBaseInfo(GetCheckBaseInfo(context));

            // Writes go in this order: base info, entity counters, the errors still buffered after
            // the last batch, then formula metadata.
            checkDataAccess.WriteCheckEntityInfo(context, _checkProcess.TaskId, _checkProcess.Period, _checkProcess.DataAreaCode, CheckEntityInfoDic.Values.ToList());

            checkDataAccess.WriteCheckErrorInfo(CheckErrorInfos);

            checkDataAccess.WriteCheckFormulaInfo(CheckFormulaInfoDic.Values.ToList());
        }

        protected override void CheckFinishedSingleWithEx(IContext context)
        {
            base.CheckFinishedSingleWithEx(context);
            // Same save as the normal finish, so results logged before the exception are kept.
            SaveCheckErrors(context);
        }

        private ICheckBaseInfo GetCheckBaseInfo(IContext context)
        {
            FormulaSchemeDefine formulaSchemeDefine = null;

            int Fml_schem_id = 0;
            string schemeTitle = "";
            string allSchems;

            // With one scheme, its id and title come from the formula-scheme definition. With
            // several, the id stays 0, the title is a fixed multi-scheme label and the ids are
            // joined; for example, 3 and 7 give "3;7;" and the trailing ";" is then removed.
            if (_checkProcess.FormulaSchemeIds.Count == 1)
            {
                formulaSchemeDefine = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController().QueryFormulaSchemeDefine(_checkProcess.FormulaSchemeIds[0]);
                Fml_schem_id = _checkProcess.FormulaSchemeIds[0];
                schemeTitle = formulaSchemeDefine.Title;

                allSchems = _checkProcess.FormulaSchemeIds[0].ToString();
            }
            else
            {
                StringBuilder schems = new StringBuilder(10);
                foreach (int formulaSchemeId in _checkProcess.FormulaSchemeIds)
                {
                    schems.Append(formulaSchemeId).Append(";");
                }
                schems.Length -= ";".Length;

                allSchems = schems.ToString();
                schemeTitle = "多公式方案审核";
            }

            // The count strings and period text are taken from the check process at the moment of
            // saving.
            return new CheckBaseInfoImpl(_checkProcess.CheckId, _checkProcess.CheckTime, _checkProcess.TaskId,
                _checkProcess.CheckJobTitle, Fml_schem_id, schemeTitle, "", GetUserId(context), _checkProcess.DataAreaCode, allSchems)
            {
                EntityStaticCount = _checkProcess.CheckEntitys.GetCheckEntityInfo(),
                FormStaticCount = _checkProcess.GetCheckFormCountString(),
                CheckPeriod = _checkProcess.GetCheckPeriodInfoString(context),
                fmlType = _checkProcess.GetCheckFmlTypesString()
            };
        }

        protected Dictionary<string, ICheckEntityInfo> CheckEntityInfoDic { get; set; }

        protected Dictionary<int, ICheckFormulaInfo> CheckFormulaInfoDic { get; set; }

        protected static int GetUserId(IContext context)
        {
            // User id from the ROL context; the group variant's static base-info save uses it too.
            ROLContext rolContext = Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

        protected IList<ICheckErrorInfo> CheckErrorInfos { get; set; }
    }
}
