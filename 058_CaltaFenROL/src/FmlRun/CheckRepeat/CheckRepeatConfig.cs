/*
 * Holds the repeat-data check settings for one task, a map from form code to the field codes
 * checked for duplicates, stored under a fixed configuration key.
 */
using CaltaFen.ROL.Definitions.BusinessConfig;
using System.Collections.Generic;
using System.Web;

namespace CaltaFen.ROL.FmlRun.CheckRepeat
{
    /// <summary>
    /// 重复数据检查指标配置
    /// </summary>
    public class CheckRepeatConfig
    {
        /// <summary>
        /// Key under which this configuration is stored and looked up for each task.
        /// </summary>
        public const string ConfigKey = "CheckRepeatConfig";

        /// <summary>
        /// 检查指标
        /// </summary>
        public Dictionary<string, List<string>> CheckFields;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CheckRepeatConfig()
        {
            // Starts empty rather than null, so a new instance can be serialized or filled without
            // a null check.
            CheckFields = new Dictionary<string, List<string>>();
        }
    }
}
