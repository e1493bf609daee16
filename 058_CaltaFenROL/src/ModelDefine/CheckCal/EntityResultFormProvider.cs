/*
 * Holds page state for showing check result forms by entity, behind IEntityResultFormProvider:
 * selected entities, search text, paging counters, display data, error text, a function name and a
 * data input URL. Every member is an auto-property with no logic, so any checks or syncing must
 * happen in the code that sets them.
 */
using CaltaFen.ROL.FmlRun.CheckResult;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// 按单位展示结果表单
    /// </summary>
    public class EntityResultFormProvider : WebFromProvider, IEntityResultFormProvider
    {
        /// <summary>
        /// 选取的单位
        /// </summary>
        public string[] selectedEntitys { get; set; }

        /// <summary>
        /// alertMsg, like the other string members, is null until assigned.
        /// </summary>
        public string alertMsg { get; set; }

        

        /// <summary>
        /// 搜索的内输入框
        /// </summary>
        public string searchInputBox { get; set; }

        /// <summary>
        /// 前端发数据指示符
        /// </summary>
        public bool cbStatistics { get; set; }

        /// <summary>
        /// 错误提示信息
        /// </summary>
        public string ErrorInfo { get; set; }

        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPageGet { get; set; }

        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPageSet { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public  int  TotalPageGet{ get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPageSet { get; set; }

        /// <summary>
        /// 跳转页数
        /// </summary>
        public int PageCountGet { get; set; }

        /// <summary>
        /// 跳转页数
        /// </summary>
        public int PageCountSet { get; set; }

        /// <summary>
        /// 显示的内容
        /// </summary>
        public string[] InitData { get; set; }

        /// <summary>
        /// A plain flag with no behaviour of its own, like cbStatistics.
        /// </summary>
        public bool cbShowAllEntity { get; set; }

        /// <summary>
        /// The Entity paging values copy the Get/Set pairing of the page counters above; each is an
        /// independent int starting at 0, so nothing keeps a Get and its Set in step.
        /// </summary>
        public int EntityPageCountGet { get; set; }

        public int EntityPageCountSet { get; set; }

        public int EntityTotalCountGet { get; set; }

        public int EntityTotalCountSet { get; set; }

        public int EntityCurrentPageGet { get; set; }

        public int EntityCurrentPageSet { get; set; }

        /// <summary>
        /// An array like InitData that stays null until a caller assigns it.
        /// </summary>
        public string[] ModifyErrorExplainStr { get; set; }

        public string FunctionName { get; set; }

        public string DataInputUrl { get; set; }
        
    }
}
