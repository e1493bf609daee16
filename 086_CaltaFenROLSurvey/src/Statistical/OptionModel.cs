using System;

namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 选项统计模型
    /// </summary>
    [Serializable]
    public class OptionModel
    {
        /// <summary>
        /// 显示标题
        /// </summary>
        public string Title;

        /// <summary>
        /// 代码
        /// </summary>
        public string OptionKey;

        /// <summary>
        /// 统计类型
        /// </summary>
        public StataisType Type;
    }
}
