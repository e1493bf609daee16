/*
 * Describes the entries of the formula function list as a tree. Each FormulaFunItem carries its
 * own Code, a TreeCode, the ParentCode of its parent, flags for whether it is a group or has
 * children, and a FormulaFunType category. IDesignTimeDefinitionsController returns these items
 * through GetAllFormulaFunItems and GetFormulaFunItem. FormulaFunConst supplies fixed group IDs
 * and titles for the five categories, plus a newline string and a four-space indent.
 * FormulaNewLine is a static field rather than a const because Environment.NewLine is only known
 * at run time.
 */
using System;

namespace CaltaFen.ROL.BM.BusinessInterface
{
    /// <summary>
    /// 公式函数方法
    /// </summary>
    [Serializable]
    public class FormulaFunItem
    {
        /// <summary>
        /// 方法ID
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 显示值
        /// </summary>
        public string ShowText { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 树形结构编码
        /// </summary>
        public string TreeCode { get; set; }

        /// <summary>
        /// 上级节点编码
        /// </summary>
        public string ParentCode { get; set; }

        /// <summary>
        /// 存在子节点
        /// </summary>
        public bool HasChild { get; set; }

        /// <summary>
        /// 组节点
        /// </summary>
        public bool IsGroup { get; set; }
        
        /// <summary>
        /// 公式类型
        /// </summary>
        public FormulaFunType FunType { get; set; }

        /// <summary>
        /// 构造公式方法
        /// </summary>
        public FormulaFunItem()
        {
            // A new item starts as a leaf that is not a group, and FunType keeps its default
            // fft_None (0). Whoever builds the tree must set IsGroup, HasChild and FunType for
            // group and parent nodes.
            IsGroup = false;
            HasChild = false;
        }
    }

    /// <summary>
    /// 公式函数分类常量
    /// </summary>
    public class FormulaFunConst
    {
        /// <summary>
        /// 常用函数分组ID
        /// </summary>
        public const string FormulaCommonId = "FGID";
        /// <summary>
        /// 常用函数分组Title
        /// </summary>
        public const string FormulaCommonTitle = "常用";

        /// <summary>
        /// 操作程序分组ID
        /// </summary>
        public const string FormulaOperationId = "FOID";
        /// <summary>
        /// 操作程序分组Title
        /// </summary>
        public const string FormulaOperationTitle = "操作符";

        /// <summary>
        /// 函数分组ID
        /// </summary>
        public const string FormulaFunctionId = "FFID";
        /// <summary>
        /// 函数分组Title
        /// </summary>
        public const string FormulaFunctionTitle = "函数";

        /// <summary>
        /// 系统函数分组ID
        /// </summary>
        public const string FormulaSystemVarId = "FSID";
        /// <summary>
        /// 系统函数分组Title
        /// </summary>
        public const string FormulaSystemVarTitle = "系统参数";

        /// <summary>
        /// 其他函数分组
        /// </summary>
        public const string FormulaOtherId = "FNID";
        /// <summary>
        /// 其他函数分组Title
        /// </summary>
        public const string FormulaOtherTitle = "其他";

        /// <summary>
        /// 函数换行符
        /// </summary>
        public static string FormulaNewLine = Environment.NewLine;

        /// <summary>
        /// 换行空格
        /// </summary>
        public const string FormulaBlank = "    ";
    }

}
