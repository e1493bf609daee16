using System;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 工具条自定义配置
    /// </summary>
    [Serializable]
    public class ToolBarConfig : IToolBarConfig
    {
        /// <summary>
        /// 模块标识
        /// </summary>
        public string ModuleCode { get; set; }

        /// <summary>
        /// 任务标识
        /// </summary>
        public string TaskSign { get; set; }


        /// <summary>
        /// 按钮名称
        /// </summary>
        public string ButtonName { get; set; }

        /// <summary>
        /// 按钮状态
        /// </summary>
        public ButtonStatus Status { get; set; }
    }
}
