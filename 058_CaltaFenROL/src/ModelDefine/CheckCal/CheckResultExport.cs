/*
 * Two implementations of ICheckResultExport render one stored check result, keyed by checkId, in
 * different shapes. CheckResultTxtExport builds a new styled ErrorInfo on each call, passes it a
 * true flag and joins the statistics and entity sections with a line break. CheckResultExport
 * delegates to one GenerateDetailInfo built for the chosen style, then wraps each section in the
 * style's first-list start/end markers and a div. CheckResultExportForm picks one of the two at
 * run time, so both expose the same statistics, entity, form and formula entry points.
 */
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlRun;
using CaltaFen.Nep.Extensions.ExcelExport;
using CaltaFen.Nep.Extensions.FoPdfExport;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI2.App.Common;
using CaltaFen.ROL.UI2.App.Model.ModelDefine;
using CaltaFen.ROL.UI2.App.Model.ModelDefine.EntityResultForm;
using CaltaFen.ROL.UI2.App.MVC;
using CaltaFen.ROL.UI2.Common;
using CaltaFen.ROL.UI2.Extend;
using CaltaFen.ROL.UI2.Extend.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.ModelDefine.CheckCal.DataAccess;
using CaltaFen.ROL.UI.Common.DownLoad;
using System.Drawing.Printing;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// Plain-text exporter: every method asks ErrorInfo for content with a trailing true argument
    /// and adds no div or list markers around it.
    /// </summary>
    public class CheckResultTxtExport : ICheckResultExport
    {
        private CaltaFen.Nep.IContext _RolContext;
        private BaseStyle _baseStyle = BaseStyleManager.NewInstance(ErrorStyleEnum.TextDefalut);
        public CheckResultTxtExport(CaltaFen.Nep.IContext rolContext)
        {
            this._RolContext = rolContext;
        }

        /// <summary>
        /// Builds the statistics block, when requested, followed by all entity errors. When
        /// isShowStatistic is false the statistics part is an empty string but AppendLine still
        /// runs, so the result then starts with a line break.
        /// </summary>
        public string GetAllErrorByCheckId(Guid checkId, bool isShowStatistic)
        {
            string statisticContent;
            if (isShowStatistic)
            {
                statisticContent = GenerateStatisticUl(checkId, true); ;
            }
            else
            {
                statisticContent = "";
            }
            IEntityErrorManager entityErrorManager = null;
            // The entity manager filled here is not passed back to the caller; only the text is
            // returned.
            string entityContent = GenerateEntityErrorInfoLi(checkId, out entityErrorManager);
            // The capacity is only an initial size; StringBuilder grows if the newline takes more
            // than the one extra character reserved.
            StringBuilder info = new StringBuilder(statisticContent.Length + entityContent.Length + 1);
            info.Append(statisticContent).AppendLine();
            info.Append(entityContent);

            return info.ToString();

        }

        /// <summary>
        /// Concatenates the check's base information and its statistics, separated by a line break,
        /// both taken from a styled ErrorInfo.
        /// </summary>
        private string GenerateStatisticUl(Guid checkId, bool isTxt)
        {
            ErrorInfo errorInfo = ErrorInfo.InstanceWithStyle(_RolContext.Dao);
            StringBuilder info = new StringBuilder();
            info.Append(errorInfo.GetCheckBaseInfoHtml(checkId, true));
            info.AppendLine();
            info.Append(errorInfo.GetStasticHtml(checkId, true));

            return info.ToString();
        }

        /// <summary>
        /// Core entity query. The other GenerateEntityErrorInfoLi overloads and both
        /// GetDivHtmlEntityInfo overloads funnel into this one, and entityErrorManager is filled by
        /// ErrorInfo for the caller's logging.
        /// </summary>
        public string GenerateEntityErrorInfoLi(Guid checkId, string[] entityKey, out IEntityErrorManager entityErrorManager)
        {
            ErrorInfo errorInfo = ErrorInfo.InstanceWithStyle(_RolContext.Dao);
            string output = errorInfo.GetErrorInfoHtmlByEntity(new EntityErrorDetailQueryCondition(_RolContext.Dao.DatabaseType, checkId, entityKey, -1, -1, true, true, true, false), true, out entityErrorManager);
            return output;
        }

        public string GenerateEntityErrorInfoLi(System.Guid checkId, List<string> entityKeys, out IEntityErrorManager entityErrorManager)
        {
            return GenerateEntityErrorInfoLi(checkId, entityKeys.ToArray(), out entityErrorManager);
        }

        public string GenerateEntityErrorInfoLi(Guid checkId, out IEntityErrorManager entityErrorManager)
        {
            // Passes an empty key array; GetDivHtmlByCheckId uses this path, and the form calls
            // that method when all entities are to be exported.
            return GenerateEntityErrorInfoLi(checkId, new string[0], out entityErrorManager);
        }
        public string GenerateErrorInfoByForm(Guid checkId, int formId)
        {
            ErrorInfo errorInfo = ErrorInfo.InstanceWithStyle(_RolContext.Dao);
            string output = errorInfo.GetEntityErrorInfoByForm(new FormErrorDetailQueryCondition(_RolContext.Dao.DatabaseType, checkId, formId, null, -1, -1, true, true, true, false), true);
            return output;
        }

        public string GenerateErrorInfoByFml(Guid checkId, int fmlId)
        {
            ErrorInfo errorInfo = ErrorInfo.InstanceWithStyle(_RolContext.Dao);
            // Unlike the GenerateDetailInfo version, this query condition ends with true rather
            // than false, and the extra true argument to GetEntityErrorInfoByFml is the plain-text
            // flag.
            string output = errorInfo.GetEntityErrorInfoByFml(new EntityErrorDetailQueryConditionByFormula(_RolContext.Dao.DatabaseType, checkId, fmlId,null, -1, -1, true, true, true,true), true);
            return output;
        }

        public string GetDivHtmlByCheckId(System.Guid checkId, bool isShowStatistic)
        {
            return GetAllErrorByCheckId(checkId, isShowStatistic);
        }

        /// <summary>
        /// Title line, line break, then the statistics block; checkBaseInfo is returned so the
        /// caller can log the check's description.
        /// </summary>
        public string GetDivHtmlStatisticInfoByCheckId(System.Guid checkId, out ICheckBaseInfo checkBaseInfo)
        {
            string checkResultTitle = GenerateStatisticTitle(checkId, out checkBaseInfo);
            string statisticContent = GenerateStatisticUl(checkId, true);
            StringBuilder info = new StringBuilder(checkResultTitle.Length + statisticContent.Length + 1);
            info.Append(checkResultTitle).AppendLine();
            info.Append(statisticContent);

            return info.ToString();
        }

        /// <summary>
        /// 生成统计信息标题
        /// </summary>
        /// <param name="checkId"></param>
        /// <returns></returns>
        private string GenerateStatisticTitle(System.Guid checkId, out ICheckBaseInfo checkBaseInfo)
        {
            // Reads the check's base record on every call; CheckDesc is used directly, so the
            // record must exist for this to work.
            ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(_RolContext.Dao);
            checkBaseInfo = checkDataAccess.ReadCheckBaseInfo(checkId);
            string statisticInfo = "审核统计信息";
            // Two spaces separate the description from the fixed label, e.g. CheckDesc "Q1" gives
            // "Q1" followed by two spaces and the label.
            return string.Format("{0}  {1}", checkBaseInfo.CheckDesc, statisticInfo);
        }

        public string GetDivHtmlEntityInfo(Guid checkId, string entityKey, out IEntityErrorManager entityErrorManager)
        {
            return GenerateEntityErrorInfoLi(checkId, new string[] { entityKey }, out entityErrorManager);
        }

        public string GetDivHtmlEntityInfo(Guid checkId, string[] entityKey, out IEntityErrorManager entityErrorManager)
        {
            return GenerateEntityErrorInfoLi(checkId, entityKey, out entityErrorManager);
        }

        public string GetDivHtmlFormInfo(Guid checkId, int formId)
        {
            return GenerateErrorInfoByForm(checkId, formId);
        }

        public string GetDivHtmlFormulaInfo(Guid checkId, int formulaId)
        {
            return GenerateErrorInfoByFml(checkId, formulaId);
        }

        /// <summary>
        /// Returns the input unchanged; text output needs no per-page adjustment.
        /// </summary>
        public string GetDivHtmlByCurrentShowPage(string html)
        {
            return html;
        }


        /// <summary>
        /// Text output has no width wrapper, so this implementation always throws
        /// NotSupportedException.
        /// </summary>
        public string SetDivWidth(int width, string html)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// 生成导出或者打印审核结果
    /// </summary>
    /// <seealso cref="ICheckResultExport" />
    public class CheckResultExport : ICheckResultExport
    {
        /// <summary>
        /// All content comes through _GenerateDetail, which is built once per instance with the
        /// same style as _baseStyle, so the list markers and the ErrorInfo markup always match.
        /// </summary>
        private CaltaFen.Nep.IContext _RolContext;
        private GenerateDetailInfo _GenerateDetail;
        private BaseStyle _baseStyle;

        /// <summary>
        /// Initializes a new instance of the<see cref="CheckResultExport"/> class.
        /// </summary>
        /// <param name="rolContext">The rol context.</param>
        /// <param name="errorStyle">The error style.</param>
        public CheckResultExport(CaltaFen.Nep.IContext rolContext, ErrorStyleEnum errorStyle)
        {
            this._RolContext = rolContext;
            _GenerateDetail = new GenerateDetailInfo(_RolContext, errorStyle);
            this._baseStyle = BaseStyleManager.NewInstance(errorStyle);
        }

        /// <summary>
        /// The statistics list from GenerateStatisticUl already carries its own start/end markers,
        /// so when statistics are shown that list is nested inside the outer list that also holds
        /// the entity errors. Passing false, as the form does for "all entities", yields only the
        /// entity part.
        /// </summary>
        public string GetDivHtmlByCheckId(Guid checkId, bool isShowStatistic)
        {
            string statisticContent;
            if (isShowStatistic)
            {
                statisticContent = _GenerateDetail.GenerateStatisticUl(checkId); ;
            }
            else
            {
                statisticContent = "";
            }
            IEntityErrorManager entityErrorManager = null;
            string entityContent = _GenerateDetail.GenerateEntityErrorInfoLi(checkId, out entityErrorManager);
            return GetDivHtml(GetUlHtml(statisticContent, entityContent));
        }

        /// <summary>
        /// Wraps content in a bare div with no attributes.
        /// </summary>
        internal string GetDivHtml(string content)
        {
            return string.Format("<div>{0}</div>", content); ;
        }

        internal string GetUlHtml(string content)
        {
            return string.Format("{0}{1}{2}", _baseStyle.FirstUlStaticStart, content, _baseStyle.FirstUlStaticEnd); ;
        }
        /// <summary>
        /// Places two sections one after the other inside a single pair of list markers; order is
        /// content1 then content2.
        /// </summary>
        internal string GetUlHtml(string content1, string content2)
        {
            return string.Format("{0}{1}{2}{3}", _baseStyle.FirstUlStaticStart, content1, content2, _baseStyle.FirstUlStaticEnd); ;
        }

        public string GetDivHtmlStatisticInfoByCheckId(System.Guid checkId, out ICheckBaseInfo checkBaseInfo)
        {
            // Title span, then statistics list, inside one div. The format arguments are evaluated
            // left to right, so checkBaseInfo is set by the title call before the statistics are
            // read.
            return string.Format("<div>{0}{1}</div>", _GenerateDetail.GenerateStatisticTitle(checkId, out checkBaseInfo), _GenerateDetail.GenerateStatisticUl(checkId));
        }

        public string GetDivHtmlEntityInfo(Guid checkId, string entityKey, out IEntityErrorManager entityErrorManager)
        {
            // A single key is turned into a one-element array so it takes the same query path as a
            // multi-entity request.
            return GetDivHtml(GetUlHtml(_GenerateDetail.GenerateEntityErrorInfoLi(checkId, new string[] { entityKey }, out entityErrorManager)));
        }

        public string GetDivHtmlEntityInfo(Guid checkId, string[] entityKey, out IEntityErrorManager entityErrorManager)
        {
            return GetDivHtml(GetUlHtml(_GenerateDetail.GenerateEntityErrorInfoLi(checkId, entityKey, out entityErrorManager)));
        }

        public string GetDivHtmlFormInfo(Guid checkId, int formId)
        {
            return GetDivHtml(GetUlHtml(_GenerateDetail.GenerateErrorInfoByForm(checkId, formId)));
        }

        public string GetDivHtmlFormulaInfo(Guid checkId, int formulaId)
        {
            return GetDivHtml(GetUlHtml(_GenerateDetail.GenerateErrorInfoByFml(checkId, formulaId)));
        }

        public string GetDivHtmlByCurrentShowPage(string html)
        {
            return html;
        }
        /// <summary>
        /// Wraps the fragment in a minimal HTML page with a fixed-pixel div, e.g. width 800 gives a
        /// div with style width:800px around the html.
        /// </summary>
        public string SetDivWidth(int width, string html)
        {
            StringBuilder sb = new StringBuilder("<html><head></head><body>");
            sb.Append(string.Format("<div style='width:{0}px' >{1}</div></body></html>",width,html));
            return sb.ToString();
        }
    }
}
