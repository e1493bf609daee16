/*
 * Holds the state of a multi-step wizard manager form as plain settable properties: the current
 * step, step titles and info strings, entity and form selection, warning and close messages,
 * counts and initial arguments. It inherits from WebFromProvider and implements
 * IManagerFormProvider. Every member here is an auto-property with no logic, validation or
 * defaults beyond the language's own (0, false, null). Any agreement between Step, AllStepInfo and
 * TitleArray, or between SelectEntity and TotalEntityCount, has to be kept by the code that fills
 * and reads them.
 */
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// The array properties (AllStepInfo, AllStepInfoStr, SelectEntity, TitleArray, InitArgument)
    /// start as null, not empty, so readers must check them before indexing or taking a length.
    /// </summary>
    public class ManagerFormProvider : WebFromProvider, IManagerFormProvider
    {
        /// <summary>
        /// 操作选择第几步
        /// </summary>
        public int IsDefaultExec
        {
            // Despite the Is prefix this is an int, not a flag; per its summary it holds a step
            // number, and it reads 0 until set.
            get;
            set;
        }

        /// <summary>
        /// 当前是第几步主控步骤
        /// </summary>
        public int Step
        {
            get;
            set;
        }

        /// <summary>
        /// 警告信息
        /// </summary>
        public string Warning
        {
            get;
            set;
        }

        /// <summary>
        /// 关闭向导时提示框
        /// </summary>
        public string CloseWithMsg
        {
            get;
            set;
        }
        /// <summary>
        /// This has no summary; it only stores whatever flag the caller sets and reads false until
        /// then.
        /// </summary>
        public bool IsChanged
        {
            get;
            set;
        }

        /// <summary>
        /// 保存当前步骤信息
        /// </summary>
        public string SaveStepInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取当前步骤信息
        /// </summary>
        public string AfterGetStepInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取标题步骤信息
        /// </summary>
        public string[] AllStepInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 获取标题步骤信息(字符串)
        /// </summary>
        public string[] AllStepInfoStr
        {
            get;
            set;
        }

        /// <summary>
        /// 实体选择
        /// </summary>
        public string[] SelectEntity
        {
            get;
            set;
        }

        /// <summary>
        /// 实体选择方式ID
        /// </summary>
        public int EntityViewId
        {
            get;
            set;
        }

        /// <summary>
        /// 实体选择方式Url
        /// </summary>
        public string EntityViewUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 当前URL 
        /// </summary>
        public string CurrentUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 向导Title
        /// </summary>
        public string[] TitleArray
        {
            get;
            set;
        }

        /// <summary>
        /// 关闭向导
        /// </summary>
        public string CloseWindow
        {
            get;
            set;
        }

        /// <summary>
        /// 关闭向导
        /// </summary>
        public string Close
        {
            get;
            set;
        }

        /// <summary>
        /// 总单位个数
        /// </summary>
        public int TotalEntityCount
        {
            get;
            set;
        }

        /// <summary>
        /// 总表单个数
        /// </summary>
        public int TotalFormCount
        {
            get;
            set;
        }

        /// <summary>
        /// 设置JS方法批量审核
        /// </summary>
        public string GoOnDefault
        {
            get;
            set;
        }

        /// <summary>
        ///初始化参数
        /// </summary>
        public string[] InitArgument
        {
            // The array is stored as given; no length or format is checked here.
            get;
            set;
        }

        /// <summary>
        /// 默认的公式id
        /// </summary>
        public int DefaultFmlId
        {
            // This reads 0 when never set, so nothing in this class tells an unset formula id from
            // an id of 0.
            get;
            set;
        }

        /// <summary>
        /// 任务id是否模块执行参数设置
        /// </summary>
        public bool IsModuleParamSetTaskId
        {
            get;
            set;
        }
    }
}
