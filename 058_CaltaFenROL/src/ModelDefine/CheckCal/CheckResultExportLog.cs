/*
 * Writes one usage-log entry for each print or export of a check result. Each public method builds
 * a human-readable detail line: user name, current local time, output kind and check description,
 * then a clause for what was output (statistics, entities, a form or a formula). It passes that
 * line to LogInsideTransaction with LogKind.Usually, the user id and a fixed module name. All four
 * methods use the same short description text, so the kind of output is only visible in the detail
 * line.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI2.App.Common;
using CaltaFen.ROL.UI2.App.Model.ModelDefine;
using CaltaFen.ROL.UI2.App.Model.Common;
using CaltaFen.ROL.UI2.App.Model.ModelDefine.EntityResultForm;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.Nep.Extensions;
using CaltaFen.ROL.UI2.App.MVC;
using CaltaFen.ROL.UI2.Extend;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 审核结果导出事件记录
    /// </summary>
    public class CheckResultExportLog
    {
        public const string ModuleName = "审核结果查看";

        #region 辅助
        /// <summary>
        /// Output kind label: text when isTxt is true, otherwise the PDF label.
        /// </summary>
        private static string GetTypeStr(bool isTxt)
        {
            return isTxt ? "文本" : "pdf文件";
        }

        private static int GetUserId(IContext context)
        {
            // User id and name are read from the ROL context derived from the passed IContext at
            // each call.
            ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserID;
        }

        private static string GetUserName(IContext context)
        {
            ROLContext rolContext = Context.GetRolContext(context);
            return rolContext.UserName;
        }

        /// <summary>
        /// Logs within the context's transaction through the LogInsideTransaction call, so the
        /// entry belongs to the caller's unit of work.
        /// </summary>
        private static void WriteLog(IContext context, LogKind logKind, string desc, string detail, int userId, string moduleName)
        {
            context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(logKind, desc, detail, userId, moduleName));
        }
        #endregion

        /// <summary>
        /// 写统计信息到日志
        /// </summary>
        /// <param name="checkBaseInfo"></param>
        /// <param name="rolContext"></param>
        public static void WriteStaticOutInfo(ICheckBaseInfo checkBaseInfo, IContext rolContext, bool isExport, bool isTxt)
        {
            // exportStr appears twice in the line: once after the output type and once before the
            // clause naming what was output.
            string exportStr = GetLogStr(isExport);
            string typeStr = GetTypeStr(isTxt);
            StringBuilder info = new StringBuilder(255);
            info.Append("用户 ")
                .Append(GetUserName(rolContext))
                .Append(" 于 ")
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                .Append(" 对审核标题为 ")
                .Append(checkBaseInfo.CheckDesc).Append(" 的审核结果进行")
                .Append(typeStr).Append(exportStr).Append("，")
                .Append(exportStr).Append("其中的统计信息");

            WriteLog(rolContext, LogKind.Usually, "用户" + exportStr + "审核统计信息",
                info.ToString(),
                GetUserId(rolContext), ModuleName);
        }

        /// <summary>
        /// 写单位信息到日志
        /// </summary>
        /// <param name="entityErrorManager"></param>
        /// <param name="checkBaseInfo"></param>
        /// <param name="rolContext"></param>
        /// <param name="isAllEntitys">是否是所有的信息</param>
        public static void WriteEntityOutInfo(IEntityErrorManager entityErrorManager, ICheckBaseInfo checkBaseInfo, IContext rolContext, bool isAllEntitys, bool isExport, bool isTxt)
        {
            string exportStr = GetLogStr(isExport);
            string typeStr = GetTypeStr(isTxt);
            StringBuilder info = new StringBuilder(255);
            info.Append("用户 ")
                .Append(GetUserName(rolContext))
                .Append(" 于 ")
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                .Append(" 对审核结果进行")
                .Append(typeStr).Append(exportStr).Append("，")
                .Append(exportStr).Append("审核标题为 ").Append(checkBaseInfo.CheckDesc).Append(" ");
            if (isAllEntitys)
            {
                info.Append(" 的审核错误信息，其中包含所有有审核错误的单位");
            }
            else if(entityErrorManager != null)
            {
                info.Append("  单位为：");
                // Each entity is written as title[key] followed by a separator, e.g. two entities
                // give "A[1]、B[2]、" before the trim below.
                foreach (KeyValuePair<string, IEntityErrorInfo> keyValue in entityErrorManager.EntityErrorInfo)
                {
                    info.Append(keyValue.Value.EntityTitle)
                        .Append("[").Append(keyValue.Value.EntityKey).Append("]")
                        .Append("、");
                }

                // Drops the last separator so the list ends on an entity, e.g. "A[1]、B[2]".
                info.Length = info.Length - "、".Length;
                info.Append(" 的审核错误信息");
            }

            WriteLog(rolContext, LogKind.Usually, "用户" + exportStr + "审核统计信息",
                info.ToString(),
                GetUserId(rolContext), ModuleName);
        }

        /// <summary>
        /// 写表单信息到日志
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="checkBaseInfo"></param>
        /// <param name="rolContext"></param>
        public static void WriteFormsOutInfo(int formId, ICheckBaseInfo checkBaseInfo, IContext rolContext, bool isAllFormIds, bool isExport, bool isTxt)
        {
            string exportStr = GetLogStr(isExport);
            string typeStr = GetTypeStr(isTxt);
            StringBuilder info = new StringBuilder(255);
            info.Append("用户 ")
                .Append(GetUserName(rolContext))
                .Append(" 于 ")
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                .Append(" 对审核结果进行")
                .Append(typeStr).Append(exportStr).Append("，")
                .Append(exportStr).Append("审核标题为 ").Append(checkBaseInfo.CheckDesc).Append(" ");
            if (isAllFormIds)
            {
                info.Append(" 的所有有审核错误的表单的审核错误信息");
            }
            else
            {
                info.Append(" 表单为 ");
                if (formId != 0)
                {
                    IRunTimeViewController runtimeController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                    // The form definition's Title and Code are read directly after the lookup,
                    // with no check that a form was found.
                    FormDefine formDefine = runtimeController.QueryFormById(formId);
                    info.Append(formDefine.Title)
                        .Append("[").Append(formDefine.Code).Append("]").Append(" 的审核错误信息");
                }
                else
                {
                    info.Append("表间公式").Append(" 的审核错误信息");
                }
            }

            WriteLog(rolContext, LogKind.Usually, "用户" + exportStr + "审核统计信息",
                info.ToString(),
                GetUserId(rolContext), ModuleName);
        }

        /// <summary>
        /// 写公式信息到日志
        /// </summary>
        /// <param name="fmlId"></param>
        /// <param name="checkBaseInfo"></param>
        /// <param name="rolContext"></param>
        public static void WriteFormulaOutInfo(int fmlId, ICheckBaseInfo checkBaseInfo, IContext rolContext, bool isAllFml, bool isExport, bool isTxt)
        {
            string exportStr = GetLogStr(isExport);
            string typeStr = GetTypeStr(isTxt);
            StringBuilder info = new StringBuilder(255);
            info.Append("用户 ")
                .Append(GetUserName(rolContext))
                .Append(" 于 ")
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                .Append(" 对审核结果进行")
                .Append(typeStr).Append(exportStr).Append("，")
                .Append(exportStr).Append("审核标题为 ").Append(checkBaseInfo.CheckDesc).Append(" ");
            if (isAllFml)
            {
                info.Append(" 的所有有审核错误公式的审核错误信息");
            }
            else
            {
                info.Append(" 的审核错误公式为： ");
                IFormulaDefinitionsController fmlRunController = FormulaDefinitionsManagerFactory.NewInstance().getRuntimeController();
                FormulaDefine formulaDefine = fmlRunController.QueryFormulaDefine(fmlId);
                if (formulaDefine != null)
                {
                    info.Append(formulaDefine.Title)
                        .Append("[").Append(formulaDefine.Code).Append("]").Append(" 的审核错误信息");
                }
                else
                {
                    info.Append(fmlId).Append(" 的审核错误信息");
                }
            }
            WriteLog(rolContext, LogKind.Usually, "用户" + exportStr + "审核统计信息",
                info.ToString(),
                GetUserId(rolContext), ModuleName);
        }

        /// <summary>
        /// Action label: export when isExport is true, otherwise print.
        /// </summary>
        private static string GetLogStr(bool isExport)
        {
            return isExport ? "导出" : "打印";
        }
    }
}
