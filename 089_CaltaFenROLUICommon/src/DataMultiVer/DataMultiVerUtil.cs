/*
 * Builds the <option> list for choosing a data version. GetDataVerOptionHtml fetches every version
 * defined for the task, area and master keys from the multi-version service and writes one encoded
 * option per version. It then puts a value-0 option for current data first, selected when no
 * version matched the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using com.miletra.expression.common;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library;

namespace CaltaFen.ROL.UI.Common.DataMultiVer
{
    /// <summary>
    /// 多版本数据辅助方法类
    /// </summary>
    public sealed class DataMultiVerUtil
    {
        /// <summary>
        /// 获取视角版本Option的HTML代码
        /// </summary>
        /// <param name="taskId">填报任务Id</param>
        /// <param name="areaCode">填报方案数据区域代码</param>
        /// <param name="masterKeys">实体维度值集合</param>
        /// <param name="defaultDataVerId">默认选中的版本Id</param>
        /// <returns>视角版本Option的HTML代码</returns>
        public static string GetDataVerOptionHtml(int taskId, string areaCode, INameValueProvider masterKeys, int defaultDataVerId)
        {
            // taskId must be at least 1 and masterKeys must not be null. areaCode is passed on
            // unchecked, and masterKeys reaches the service as its ToString() text.
            if (taskId < 1)
                throw new ArgumentOutOfRangeException("taskId");

            if (masterKeys == null)
                throw new ArgumentNullException("masterKeys");

            List<DataVersionDefine> versionDefines = DataMultiVerFactory.GetDataMultiVerServiceInstance()
                .GetAllDataVersionDefines(taskId, areaCode, masterKeys.ToString());

            StringBuilder sbHtml = new StringBuilder();

            bool hasSel = false;
            foreach (DataVersionDefine def in versionDefines)
            {
                sbHtml.AppendFormat("<option value='{0}' ", HttpUtility.HtmlAttributeEncode(Convert.ToString(def.VersionId)));

                // 默认选中
                if (def.VersionId.Equals(defaultDataVerId))
                {
                    // Every version whose ID equals defaultDataVerId is marked selected, and
                    // hasSel records that one was.
                    sbHtml.Append("selected='selected'");
                    hasSel = true;
                }

                sbHtml.AppendFormat(">{0}</option>", HttpUtility.HtmlEncode(def.VersionTitle));
            }

            // Example: default 5 with versions 3 and 5 selects version 5 and leaves the value-0
            // option plain. Default 0 matches neither, so the value-0 option is selected.
            string defDataStataus = hasSel ? string.Empty : "selected='selected'";
            sbHtml.Insert(0, "<option value='0' " + defDataStataus + ">当前数据</option>");
            return sbHtml.ToString();
        }
    }
}
