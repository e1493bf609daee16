/*
 * Produces the styled markup pieces that CheckResultExport wraps into divs: statistics, titles and
 * error lists by entity, form or formula. The constructor fixes one BaseStyle and one matching
 * ErrorInfo factory for the instance's whole life. Each generating call first sets IsExport on
 * that shared ErrorInfo, then passes it a query condition built from the context's database type
 * and checkId. Lists are built by placing content between the style's start and end strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlRun;
using CaltaFen.Nep.Extensions.ExcelExport;
using CaltaFen.Nep.Extensions.FoPdfExport;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 生成导出审核结果的详细信息
    /// </summary>
    public class GenerateDetailInfo
    {
        private const string StatisticInfo = "审核统计信息";
        private CaltaFen.Nep.IContext _RolContext;
        private ErrorInfo _errorInfo;
        /// <summary>
        /// Public style object; its FirstUlStatic start/end strings and TitleClass shape every list
        /// and title this class produces.
        /// </summary>
        public BaseStyle _baseStyle;
        /// <summary>
        /// Initializes a new instance of the <see cref="GenerateDetailInfo"/> class.
        /// </summary>
        /// <param name="rolContext">The rol context.</param>
        /// <param name="errorStyle">The error style.</param>
        public GenerateDetailInfo(CaltaFen.Nep.IContext rolContext, ErrorStyleEnum errorStyle)
        {
            this._RolContext = rolContext;
            _baseStyle = BaseStyleManager.NewInstance(errorStyle);
            // Only PDF, Class and TextDefalut create an ErrorInfo; any other style leaves
            // _errorInfo null, so the generating methods need one of these three.
            switch (errorStyle)
            {
                case ErrorStyleEnum.PDF:
                   
                    _errorInfo = ErrorInfo.InstanceWithPdf(rolContext.Dao);
                    break;
                case ErrorStyleEnum.Class:
                    _errorInfo = ErrorInfo.InstanceWithClass(rolContext.Dao);
                    break;
                case ErrorStyleEnum.TextDefalut:
                    _errorInfo = ErrorInfo.InstanceWithStyle(rolContext.Dao);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 生成统计信息的ul内容
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        public string GenerateStatisticUl(Guid checkId)
        {
            // IsExport is set on the shared ErrorInfo before each query so every output from this
            // instance is produced in export mode.
            _errorInfo.IsExport = true;
            // Base information then statistics, both inside one pair of the style's first-list
            // markers.
            return GenerateUl(_baseStyle.FirstUlStaticStart, _baseStyle.FirstUlStaticEnd, _errorInfo.GetCheckBaseInfoHtml(checkId), _errorInfo.GetStasticHtml(checkId));
        }
        /// <summary>
        /// 生成统计信息的li内容
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        public string GenerateStatisticLi(Guid checkId)
        {
            _errorInfo.IsExport = true;
            return string.Format("{0}{1}", _errorInfo.GetCheckBaseInfoHtml(checkId), _errorInfo.GetStasticHtml(checkId));
        }

        /// <summary>
        /// 生成CheckResultTitle
        /// </summary>
        /// <param name="titleContent"></param>
        /// <returns></returns>
        public string GenerateCheckResultTitle(string titleContent)
        {
            // TitleClass is inserted verbatim into the span tag, so it must be complete attribute
            // text or empty.
            return string.Format("<span name=\"checkResultTitle\" {0} >{1}</span>", _baseStyle.TitleClass, titleContent);
        }

        /// <summary>
        /// 生成统计信息标题
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        public string GenerateStatisticTitle(Guid checkId, out ICheckBaseInfo checkBaseInfo)
        {
            // Reads the base record on each call and also returns it, so callers can log the check
            // description without a second read.
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(_RolContext.Dao);
            checkBaseInfo = checkDataAccess.ReadCheckBaseInfo(checkId);
            string content = string.Format("{0}  {1}", checkBaseInfo.CheckDesc, StatisticInfo);

            return GenerateCheckResultTitle(content);
        }

        /// <summary>
        /// 生成ul
        /// </summary>
        /// <param name="ulStart"></param>
        /// <param name="ulEnd"></param>
        /// <param name="contentLi"></param>
        public string GenerateUl(string ulStart, string ulEnd, string contentLi)
        {
            return string.Format("{0}{1}{2}", ulStart, contentLi, ulEnd);
        }

        /// <summary>
        /// 生成ul
        /// </summary>
        /// <param name="ulStart"></param>
        /// <param name="ulEnd"></param>
        /// <param name="contentLi1"></param>
        /// <param name="contentLi2"></param>
        /// <returns></returns>
        public string GenerateUl(string ulStart, string ulEnd, string contentLi1, string contentLi2)
        {
            return string.Format("{0}{1}{2}{3}", ulStart, contentLi1, contentLi2, ulEnd);
        }

        /// <summary>
        /// 生成审核错误信息的li内容
        /// </summary>
        /// <param name="checkId"></param>
        /// <param name="entityKey">单位id</param>
        /// <returns></returns>
        public string GenerateEntityErrorInfoLi(Guid checkId, string[] entityKey, out IEntityErrorManager entityErrorManager)
        {
            _errorInfo.IsExport = true;
            string output = _errorInfo.GetErrorInfoHtmlByEntity(new EntityErrorDetailQueryCondition(_RolContext.Dao.DatabaseType, checkId, entityKey, -1, -1, true, true, true, false), out entityErrorManager);
            return output;
        }

        public string GenerateEntityErrorInfoLi(Guid checkId, List<string> entityKeys, out IEntityErrorManager entityErrorManager)
        {
            return GenerateEntityErrorInfoLi(checkId, entityKeys.ToArray(), out entityErrorManager);
        }

        public string GenerateEntityErrorInfoLi(Guid checkId, out IEntityErrorManager entityErrorManager)
        {
            return GenerateEntityErrorInfoLi(checkId, new string[0], out entityErrorManager);
        }
        public string GenerateErrorInfoByForm(Guid checkId, int formId)
        {
            _errorInfo.IsExport = true;
            // The form query passes null and -1, -1 in the same positions as the other queries in
            // this class; only the check and form ids vary.
            string output = _errorInfo.GetEntityErrorInfoByForm(new FormErrorDetailQueryCondition(_RolContext.Dao.DatabaseType, checkId, formId, null, -1, -1, true, true, true, false));
            return output;
        }

        public string GenerateErrorInfoByFml(Guid checkId, int fmlId)
        {
            _errorInfo.IsExport = true;
            string output = _errorInfo.GetEntityErrorInfoByFml(new EntityErrorDetailQueryConditionByFormula(_RolContext.Dao.DatabaseType, checkId, fmlId, null, -1, -1, true, true, true, false));
            return output;
        }
    }
}
