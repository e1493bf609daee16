/*
 * Carries one formula to be calculated: its definition, its expression text and the data links it
 * reads. Formula and FormulaExpression stay null until a caller sets them, and the constructor
 * creates the link list empty so callers fill it.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>计算公式的信息</summary>
    public class CalcFormulaInfo
    {
        /// <summary>公式定义</summary>
        public FormulaDefine Formula
        {
            get
            {
                return m_formula;
            }
            set
            {
                m_formula = value;
            }
        }
        /// <summary>原始公式，加点排除集合点以外其它包含符号 </summary>
        public string FormulaExpression
        {
            get
            {
                return m_formulaExpression;
            }
            set
            {
                m_formulaExpression = value;
            }
        }
        /// <summary>公式引用的数据链接</summary>
        public List<DataLinkDefine> ReadDataLinks
        {
            get { return m_readDataLinks; }
            private set { m_readDataLinks = value; }
        }

        public CalcFormulaInfo()
        {
            // The setter is private, so this is the one list callers add links to. Capacity 0
            // means no storage is allocated until the first link is added.
            ReadDataLinks = new List<DataLinkDefine>(0);
        }

        #region 私有变量
        /// <summary>公式定义</summary>
        private FormulaDefine m_formula;
        /// <summary>原始公式，加点排除集合点以外其它包含符号 </summary>
        private string m_formulaExpression = null;
        /// <summary>引用的数据链接</summary>
        private List<DataLinkDefine> m_readDataLinks = null;
        #endregion
    }
}
