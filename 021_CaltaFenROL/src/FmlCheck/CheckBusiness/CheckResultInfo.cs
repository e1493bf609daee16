/*
 * Stores check results. CheckResultInfo adds an entity error manager to the per-level counters,
 * plus a map from error GUID to a detail record. Each CheckEachErrorDetailInfo stores the
 * dimension values, the expression text, the description, the read field UIDs and one warning
 * record per field that has a data link definition. Callers add details under new GUIDs and later
 * look them up by GUID.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.ROL.Definitions.Expression.Functions;
using com.miletra.expression.nodes;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 用于保存检查结果
    /// </summary>
    public class CheckResultInfo : CheckResultForStatic
    {
        /// <summary>
        /// Created in the constructor. The field is readonly, so the reference stays fixed for the
        /// object's lifetime.
        /// </summary>
        public readonly IEntityErrorManager EntityErrorManager;
        //错误键
        private readonly Dictionary<Guid, CheckEachErrorDetailInfo> CheckEachErrorInfos;

        public CheckResultInfo()
        {
            this.EntityErrorManager = new EntityErrorManagerImpl();
            this.CheckEachErrorInfos = new Dictionary<Guid, CheckEachErrorDetailInfo>();
        }

        /// <summary>
        /// Uses Dictionary.Add, so adding the same GUID twice throws ArgumentException.
        /// </summary>
        internal void AddDetailResult(Guid currentErrorGuid,INameValueProvider dimValues, CheckExpression checkExpression, string errorData)
        {
            this.CheckEachErrorInfos.Add(currentErrorGuid, new CheckEachErrorDetailInfo(dimValues,checkExpression, errorData));
        }
        /// <summary>
        /// 获取错误键对应的详细的错误信息
        /// </summary>
        /// <param name="errorGuid"></param>
        /// <param name="checkEachErrorDetail"></param>
        /// <returns></returns>
        public bool TryGetCheckEachErrorInfo(Guid errorGuid, out CheckEachErrorDetailInfo checkEachErrorDetail)
        {
            return this.CheckEachErrorInfos.TryGetValue(errorGuid, out checkEachErrorDetail);
        }
    }

    /// <summary>
    /// 用于保存每个公式每次检查出错误的每个实体的详细错误信息
    /// </summary>
    public class CheckEachErrorDetailInfo
    {
        /// <summary>
        /// Each detail instance gets a runtime view controller from the factory when it is
        /// constructed. It is used to check which read fields have a data link definition.
        /// </summary>
        private readonly IRunTimeViewController _viewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

        public readonly INameValueProvider DimValues;
        //保存该错误下的所有的相应的warningInfo
        public readonly Dictionary<int, GradeWarningInfo> WarningInfos;
        public readonly HashSet<int> ReadFieldUids;
        public readonly string Expression;
        public readonly string Description;

        internal CheckEachErrorDetailInfo(INameValueProvider dimValues, CheckExpression checkExpression, string errorData)
        {
            // The provider is wrapped in a new DimValueSet built from its dimensions. The warning
            // record below keeps the original dimValues object instead.
            this.DimValues = new DimValueSet(dimValues.Dimensions, dimValues);
            this.WarningInfos = new Dictionary<int, GradeWarningInfo>();
            this.ReadFieldUids = checkExpression.ReadFieldUIDs;
            // The text comes from GetFmlReplaceByWild applied to the expression and its wildcard
            // value.
            this.Expression = CheckErrorProcessBase.GetFmlReplaceByWild(checkExpression.Expression, checkExpression.WildcardValue);
            this.Description = checkExpression.Description;

            // One GradeWarningInfo is shared by every matching field. It is created when the first
            // field with a definition is found, so if no field has one, WarningInfos stays empty.
            GradeWarningInfo commonWarningInfo = null;
            //只添加正常字段的;如果global字段，那么是找不到定义的，就跳过
            foreach (var item in checkExpression.ReadFieldUIDs)
            {
                // Fields with no data link definition are skipped and get no warning entry.
                if (this._viewController.QueryDataLinkDefine(item) != null)
                {
                    if (commonWarningInfo == null)
                    {
                        commonWarningInfo = new GradeWarningInfo
                                                {
                                                    WarningLevel = GradeWarningNode.GetLastWarningLevel(checkExpression.MainNode),
                                                    CurrentDimValues = dimValues,
                                                    Expression = checkExpression,
                                                    ErrorData = errorData
                                                };
                    }
                    // Indexer assignment overwrites on a repeated UID instead of throwing. For
                    // example, with UIDs {5, 9} both defined, WarningInfos[5] and WarningInfos[9]
                    // point to the same object, so a change through one entry is visible through
                    // both.
                    this.WarningInfos[item] = commonWarningInfo;
                }
            }
        }
    }
}
