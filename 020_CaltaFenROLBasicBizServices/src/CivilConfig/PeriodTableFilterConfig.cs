/*
 * Holds the per-task period pick-up configuration: an enable flag and, for each pair of target and
 * source periods, a lowercased key that maps either to the form codes to pick up (set) or to the
 * form codes to leave out (filter). CivilPickUpHelper builds these keys and reads the lists.
 */
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;
using CaltaFen.JavaLib.text;
using CaltaFen.Nep;
using CaltaFen.Nep.Extensions;
using CaltaFen.Framework.Exceptions;
using CaltaFen.ROL.Definitions.BusinessConfig;
using CaltaFen.ROL.DataAccess;
using System.Web.Script.Serialization;

namespace CaltaFen.ROL.BasicBizServices.CivilConfig
{
    /// <summary>
    /// 民政定制，往期数据提取表格的定制化配置
    /// </summary>
    public class PeriodTableFilterConfig
    {
        public const string ConfigKey = @"PeriodTableFilterConfig";

        /// <summary>
        /// 是否开启往期配置定制
        /// </summary>
        public bool EnablePeriodTableFilter;

        //主要存储的数据：{目标周期}_{来源周期}_set=>{表代码集合}，表示往期提取时从来源周期提取到目标周期的表格集合；_filter表示需要排除的表格集合
        //使用 SplitItemKey作为分隔，键值为小写
        public Dictionary<string, List<string>> PeriodTableFilters;

        public PeriodTableFilterConfig()
        {
            EnablePeriodTableFilter = false;
            PeriodTableFilters = new Dictionary<string, List<string>>();
        }
    }
}
