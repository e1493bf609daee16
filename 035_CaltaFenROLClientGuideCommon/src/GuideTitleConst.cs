namespace CaltaFen.ROL.Client.GuideCommon
{
    /// <summary>
    /// 在向导界面的标题进行定义,整理相关向导界面使用的标题信息
    /// 
    /// 录入标题遵循如下规则:
    /// 模块-动作 例如 数据运算--任务时期 数据审核--单位选择
    /// 
    /// 向导界面使用的标题均存储在这里,按照模块存储,方便后续进行管理
    /// 
    /// </summary>
    public static class GuideTitleConst
    {
        #region 数据计算
        /// <summary>
        /// 数据计算向导
        /// </summary>
        public class CalcGuideConst
        {
            /// <summary>
            /// 任务时期向导
            /// </summary>
            public const string TitlePeriodGuide = "数据运算--任务时期选择";

            /// <summary>
            /// 实体选择界面向导
            /// </summary>
            public const string TitleEntitySelectGuide = "数据运算--实体选择";

            /// <summary>
            /// 公式方案选择向导
            /// </summary>
            public const string TitleFormulaSelect = "数据运算--公式方案选择";

            /// <summary>
            /// 表单选择向导
            /// </summary>
            public const string TitleFormSelect = "数据运算-- 表单选择";

            /// <summary>
            /// 数据运算环境选项
            /// </summary>
            public const string TitleCalcOption = "数据运算--运算选项";
        }
        #endregion
        #region 数据审计
        /// <summary>
        /// 数据审核向导
        /// </summary>
        public class CheckGuideConst
        {
            /// <summary>
            /// 任务时期向导
            /// </summary>
            public const string TitlePeriodGuide = "数据审核--任务时期选择";

            /// <summary>
            /// 实体选择界面向导
            /// </summary>
            public const string TitleEntitySelectGuide = "数据审核--实体选择";

            /// <summary>
            /// 公式方案选择向导
            /// </summary>
            public const string TitleFormulaSelect = "数据审核--公式方案选择";

            /// <summary>
            /// 表单选择向导
            /// </summary>
            public const string TitleFormSelect = "数据审核-- 表单选择";

            /// <summary>
            /// 数据审核选项
            /// </summary>
            public const string TitleCheckOption = "数据审核--审核选项";
        }
        #endregion
        #region 批量打印
        /// <summary>
        /// 批量打印向导标题定义
        /// </summary>
        public class BatchPrintGuideConst
        {
            /// <summary>
            /// 任务时期向导
            /// </summary>
            public const string TitlePeriodGuide = "批量打印--任务时期选择";

            /// <summary>
            /// 实体选择界面向导
            /// </summary>
            public const string TitleEntitySelectGuide = "批量打印--实体选择";

            /// <summary>
            /// 表单选择向导
            /// </summary>
            public const string TitleFormSelect = "批量打印--表单选择";

        }
        #endregion
        #region 批量导出
        /// <summary>
        /// 批量导出向导标题定义
        /// </summary>
        public class BatchExportExcelConst
        {
            /// <summary>
            /// 任务时期向导
            /// </summary>
            public const string TitlePeriodGuide = "数据导出--任务时期选择";

            /// <summary>
            /// 实体选择界面向导
            /// </summary>
            public const string TitleEntitySelectGuide = "数据导出--实体选择";

            /// <summary>
            /// 表单选择向导
            /// </summary>
            public const string TitleFormSelect = "数据导出--表单选择";

            /// <summary>
            /// 数据导出选项
            /// </summary>
            public const string TitleExportOption = "数据导出--导出选项";

        }
        #endregion
    }
}
