using System.Collections.Generic;

using CaltaFen.Nep;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 公式定义服务提供扩展接口
    /// </summary>
    public interface IFormulaDefinitionsControllerExtend
    {
        #region 其他
        /// <summary>
        /// 获取所有公式
        /// </summary>
        /// <returns></returns>
        List<FormulaDefine> GetAllFormulas();

        /// <summary>
        /// 获取所有公式方案
        /// </summary>
        /// <returns></returns>
        List<FormulaSchemeDefine> GetAllFormulaSchemes();

        /// <summary>
        /// 指定一个方案同步公式
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        void SynFormulaDefinesByScheme(int formulaSchemeID);

        /// <summary>
        /// 指定一个方案同步公式
        /// </summary>
        /// <param name="formulaSchemeID">公式方案ID</param>
        void SynFormulaDefinesByFormInScheme(int formulaSchemeID,int[] formIds);

        /// <summary>
        /// Task-level counterpart of the scheme and form synchronisation methods above.
        /// </summary>
        void SynFormulaDefinesByTask(int taskId);
        #endregion
    }
}
