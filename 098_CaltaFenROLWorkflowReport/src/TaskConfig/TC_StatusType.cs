namespace CaltaFen.ROL.Workflow.Report.TaskConfig
{
        /// <summary>
        /// 表单状态
        /// </summary>
        public enum TC_StatusType
        {

            /// <summary>
            /// 开启
            /// </summary>
            On = 1,

            /// <summary>
            /// 关闭
            /// </summary>
            Off = 0
        }
}
