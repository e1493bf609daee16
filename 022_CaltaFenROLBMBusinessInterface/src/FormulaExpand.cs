using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 公式定义扩展类
    /// </summary>
    public class FormulaExpand
    {
        /// <summary>
        /// Starts null; callers must set Formula before reading members from it.
        /// </summary>
        private FormulaDefine _Formula = null;
        /// <summary>
        /// 公式定义类
        /// </summary>
        public FormulaDefine Formula
        {
            get { return _Formula; }
            set { _Formula = value; }
        }

        /// <summary>
        /// 任务编号
        /// </summary>
        public int TaskID { get; set; }
        /// <summary>
        /// 表单编号
        /// </summary>
        public int FormID { get; set; }

        /// <summary>
        /// 公式定义提示信息
        /// </summary>
        public List<CheckExprType> CheckExprType { get; set; }
    }
}
