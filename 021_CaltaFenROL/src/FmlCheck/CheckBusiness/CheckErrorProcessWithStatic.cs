/*
 * Counts, for each entity, the formula-check errors of each check kind and whether each error has
 * an explanation, then turns those counts into an upload decision. The base class calls the
 * EntityStatic override for every logged error. The tallies live in a dictionary keyed by entity
 * key that lasts as long as the processor. CanUpload and GetAllEntitysWithErrorCount only read
 * that dictionary, so their answers are meaningful only after the check has run.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.StaticNames.FormulaCheck;

namespace CaltaFen.ROL.FmlCheck.CheckBusiness
{
    /// <summary>
    /// 记录错误统计的相关公式审核过程。其中错误数量用于提交时大批量上传的判断
    /// </summary>
    public class CheckErrorProcessWithStatic : CheckErrorProcesserWithDb
    {
        /// <summary>
        /// One tally per entity key, created on that entity's first logged error; an entity absent
        /// here had no errors logged.
        /// </summary>
        private readonly Dictionary<string, EntityCheckResultForStatic> _entityCheckResultForStatics = new Dictionary<string, EntityCheckResultForStatic>();

        internal CheckErrorProcessWithStatic(CheckProcess checkProcess)
             : base(checkProcess)
        { }

        /// <summary>
        /// 功能：记录公式执行出错的各种相关统计信息
        /// 场景：供计算并保存硬式审核结果用
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entityKey"></param>
        /// <param name="entityTitle"></param>
        /// <param name="nameValueProvider"></param>
        /// <param name="expression"></param>
        protected override void EntityStatic(IContext context, string entityKey, string entityTitle, INameValueProvider nameValueProvider, CheckExpression expression)
        {
            EntityCheckResultForStatic entityCheckResultForStatics;
            // ExtraInfo is expected to hold a FormulaInfo; the cast supplies the check kind that
            // selects which counter is increased.
            FormulaInfo formulaInfo = (FormulaInfo)expression.ExtraInfo;
            if (!_entityCheckResultForStatics.TryGetValue(entityKey, out entityCheckResultForStatics))
            {
                entityCheckResultForStatics = new EntityCheckResultForStatic(entityKey, entityTitle);
                _entityCheckResultForStatics.Add(entityKey, entityCheckResultForStatics);
            }

            // The explanations found for this error's position decide the second argument: any
            // entry at all counts the error as explained.
            Dictionary<string, CheckErrorExplainInfo> explains = GetErrorExplain(context, nameValueProvider, expression);

            entityCheckResultForStatics.AddErrorCount(formulaInfo.CheckKind, explains.Count != 0);
        }

        /// <summary>
        /// 功能：判断调整时系统选项设置，及实际错误数是否容许成功上传
        /// 场景：提交时判断是否容许上传用
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="uploadWhenErrorWithExplain"></param>
        /// <param name="uploadWhenWarningWithExplain"></param>
        /// <param name="uploadWhenPromptWithExplain"></param>
        /// <param name="hasError"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool CanUpload(string entityKey, bool uploadWhenErrorWithExplain, bool uploadWhenWarningWithExplain, bool uploadWhenPromptWithExplain, out bool hasError, out string msg)
        {
            // msg stays empty whenever upload is allowed.
            msg = string.Empty;

            EntityCheckResultForStatic reslt;

            // No tally means no logged error, so upload is allowed and hasError is false.
            if (_entityCheckResultForStatics.TryGetValue(entityKey, out reslt))
            {
                // hasError is true for any entity with a tally, even when the options below still
                // let it upload.
                hasError = true;

                bool canUpload = true;
                // Error, Warning and Prompt are each checked the same way. With its "upload with
                // explanation" option set, a kind blocks only if some of its errors lack an
                // explanation; without the option, any error of that kind blocks. For example,
                // with uploadWhenWarningWithExplain true and two warnings of which one is
                // explained, the result is false.
                if (uploadWhenErrorWithExplain)
                {
                    if (reslt.HasError(FormulaCheckKind.Error) && !reslt.IsAllErrorHasExplain(FormulaCheckKind.Error))
                    {
                        canUpload = false;
                        msg = string.Format("存在没有填写出错说明的【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Error);
                    }
                }
                else if (reslt.HasError(FormulaCheckKind.Error))
                {
                    canUpload = false;
                    msg = string.Format("存在【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Error);
                }

                // Later checks overwrite msg, so when several kinds block, the message names the
                // last one checked, in the order Prompt, then Warning, then Error.
                if (uploadWhenWarningWithExplain)
                {
                    if (reslt.HasError(FormulaCheckKind.Warning) && !reslt.IsAllErrorHasExplain(FormulaCheckKind.Warning))
                    {
                        canUpload = false;
                        msg = string.Format("存在没有填写出错说明的【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Warning);
                    }
                }
                else if (reslt.HasError(FormulaCheckKind.Warning))
                {
                    canUpload = false;
                    msg = string.Format("存在【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Warning);
                }

                if (uploadWhenPromptWithExplain)
                {
                    if (reslt.HasError(FormulaCheckKind.Prompt) && !reslt.IsAllErrorHasExplain(FormulaCheckKind.Prompt))
                    {
                        canUpload = false;
                        msg = string.Format("存在没有填写出错说明的【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Hint);
                    }
                }
                else if (reslt.HasError(FormulaCheckKind.Prompt))
                {
                    canUpload = false;
                    msg = string.Format("存在【{0}】错误，不能" + StaticName.Upload + "。", FormulaCheckKindName.Hint);
                }

                return canUpload;
            }

            hasError = false;
            return true;

        }

        /// <summary>
        /// 获取错误单位列表，ICollection<EntityCheckResultForStatic>包括各单位错误数量
        /// </summary>
        /// <returns></returns>
        public ICollection<EntityCheckResultForStatic> GetAllEntitysWithErrorCount()
        {
            // ToList returns a new list, so callers can change it without touching the stored
            // tallies.
            return _entityCheckResultForStatics.Values.ToList();
        }
    }
}
