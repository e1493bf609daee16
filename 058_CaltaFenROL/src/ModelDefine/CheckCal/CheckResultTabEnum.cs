using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI2.DefaultBinding;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// The order follows the result view tabs; the values may be used as tab indexes.
    /// </summary>
    public enum CheckResultTabEnum
    {
        /// <summary>
        ///显示统计信息
        /// </summary>
        ShowStastic,
        /// <summary>
        ///显示实体信息
        /// </summary>
        ShowEntity,
        /// <summary>
        ///显示公式结果
        /// </summary>
        ShowFormula,
    }
}
