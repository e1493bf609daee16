using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 选项模型
    /// </summary>
    [Serializable]
    public class Choice : StatiscalBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Choice()
        {
            // Starts with an empty option list so callers can add to it without a null check.
            Options=new List<OptionModel>();
        }

        /// <summary>
        /// 是否显示选项范例
        /// </summary>
        public bool DisplaySamples { set; get; }

        /// <summary>
        /// 选项列表
        /// </summary>
        public List<OptionModel> Options { get; set; }
    }
}
